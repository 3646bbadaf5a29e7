using System.Collections.ObjectModel;
using System.Windows;
using ElviLor.Infrastructure.Events.Base;
using ElviLor.Infrastructure.Events.CustomEventAgrs;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;

namespace ElviLor.Infrastructure.Events.CustomEvents
{
    /// <summary>
    /// 自动更新完成事件
    /// </summary>
    public class AutoUpdateCompletedEvent : CompositePresentationEvent<Window>
    {
    }

    /// <summary>
    /// 条件单改变事件
    /// </summary>
    public class ConOrderChangeEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 选中合约改变事件
    /// </summary>
    public class ContractSelectedChangedEvent : CompositePresentationEvent<IContent>
    {
    }

    /// <summary>
    /// 当前激活视图改变事件
    /// </summary>
    public class CurrentViewActiveChangedEvent : CompositePresentationEvent<CurrentActiveViewChangedArgs>
    {
    }

    /// <summary>
    /// 预警改变事件
    /// </summary>
    public class EarlyWarnChangeEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 窗口闪烁事件
    /// </summary>
    public class FlickWindowEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 功能栏触发事件
    /// </summary>
    public class FunctionBarTriggerEvent : CompositePresentationEvent<TrggerEventArgs>
    {
    }

    /// <summary>
    /// 止盈止损单修改事件
    /// </summary>
    public class GeneralStopOrderModifyEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 图表指标参数改变事件
    /// </summary>
    public class MapIndicatorParameterChangedEvent : CompositePresentationEvent<IndicatorSettingModel>
    {
    }

    /// <summary>
    /// 网络状态改变事件
    /// </summary>
    public class NetworkChangedEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 选中持仓改变事件
    /// </summary>
    public class PositionInfoSelectedChangedEvent : CompositePresentationEvent<PositionInfo>
    {
    }

    /// <summary>
    /// 上一个/下一个合约改变事件
    /// </summary>
    public class PreNextContractChangedEvent : CompositePresentationEvent<IContent>
    {
    }

    /// <summary>
    /// 持仓查询返回事件
    /// </summary>
    public class QryPositionBackChangedEvent : CompositePresentationEvent<ObservableCollection<PositionInfo>>
    {
    }

    /// <summary>
    /// 行情选中合约改变事件
    /// </summary>
    public class QuoteContractSelectedChangedEvent : CompositePresentationEvent<IContent>
    {
    }

    /// <summary>
    /// 滚动位置事件
    /// </summary>
    public class ScrollIndexEvent : CompositePresentationEvent<int>
    {
    }

    /// <summary>
    /// 搜索框选中项事件
    /// </summary>
    public class SearchBoxItemSelectedEvent : CompositePresentationEvent<IContent>
    {
    }

    /// <summary>
    /// 皮肤改变事件
    /// </summary>
    public class SetSkinChangeEvent : CompositePresentationEvent<int>
    {
    }

    /// <summary>
    /// 交易命令改变事件
    /// </summary>
    public class TradeCommandChangedEvent : CompositePresentationEvent<object>
    {
    }

    /// <summary>
    /// 交易合约下拉框选中改变事件
    /// </summary>
    public class TradeContractInfoComboxSelectChangedEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// 交易合约选中改变事件
    /// </summary>
    public class TradeContractInfoSelectedChangedEvent : CompositePresentationEvent<string>
    {
    }

    /// <summary>
    /// 资金改变事件
    /// </summary>
    public class TradeFundChangedEvent : CompositePresentationEvent<FundInfo>
    {
    }

    /// <summary>
    /// 交易登录结果事件
    /// </summary>
    public class TradeLoginResultEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 走势导航选中合约改变事件
    /// </summary>
    public class TrendNavigationContractSelectChangedEvent : CompositePresentationEvent<IContent>
    {
    }

    /// <summary>
    /// 用户登录事件
    /// </summary>
    public class UserLoginEvent : CompositePresentationEvent<UserLoginModel>
    {
    }

    /// <summary>
    /// 自选结果事件
    /// </summary>
    public class UserSelectionResultEvent : CompositePresentationEvent<bool>
    {
    }

    /// <summary>
    /// 窗口加载完成事件
    /// </summary>
    public class WindowsLoadedEvent : CompositePresentationEvent<Window>
    {
    }
}
