/*
 * Builds a lookup of parse routines keyed by type pair. Each statement stores a method group in
 * the static Parser member of one closed ParseManager<T, TResult>, so code that names a model type
 * and a second type argument reaches the routine bound to that pair. The body is a static
 * constructor, which the runtime runs once per closed type when that type is first used, so using
 * any pair runs the whole table. Pairs are grouped by feature area, and the second argument is
 * either string or IHttpResultInfo.
 */
using System.Web;
using ElviLor.Core;
using ElviLor.DataManager.Common;
using ElviLor.Infrastructure.Models.ContractModels;
using ElviLor.Infrastructure.Models.Quant;
using ElviLor.Infrastructure.Models.WebResposeModels;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Infrastructure.Models.WebResposeModels.AStock;
using ElviLor.Infrastructure.Models.WebResposeModels.Discuss;
using ElviLor.Infrastructure.Models.WebResposeModels.MarketEarlyWarn;
using ElviLor.Infrastructure.Models.WebResposeModels.MsgCenter;
using ElviLor.Infrastructure.Models.WebResposeModels.News;
using ElviLor.Infrastructure.Models.WebResposeModels.PosBill;
using ElviLor.Infrastructure.Models.WebResposeModels.PosRanking;
using ElviLor.Infrastructure.Models.WebResposeModels.Quotations;
using ElviLor.Infrastructure.Models.WebResposeModels.Synthesis;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.CloudQuant;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.ConditionOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.More;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade.StopOrder;
using ElviLor.Infrastructure.Models.WebResposeModels.Transaction;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using ElviLor.Infrastructure.Models.WebResposeModels.UserSelection;
using ElviLor.Infrastructure.Models.WebResposeModels.Users;
using ElviLor.Infrastructure.Models.WebResposeModels.VirtualTrade;
using Newtonsoft.Json;
using System.Security.Cryptography;

namespace ElviLor.DataManager
{
    public static partial class ParseManager<T, TResult>
    {
        /// <summary>
        /// A generic type's static constructor is not shared across closed types, so
        /// ParseManager&lt;UserLoginModel, IHttpResultInfo&gt; and ParseManager&lt;FundModel,
        /// IHttpResultInfo&gt; each run this body once. Each run performs the same assignments in
        /// the same order, so every slot ends with the same method whichever pair is touched first.
        /// Touching another pair inside the body can start that pair's constructor as well.
        /// </summary>
        static ParseManager()
        {
            //用户
            ParseManager<UserRegisterPageModel, IHttpResultInfo>.Parser = ParseRegisterPage;
            // Each right-hand side is a method group converted to the delegate type of its slot.
            // The named method's parameters and return type must match that slot's declaration or
            // the build fails, and nothing is looked up by name at run time.
            ParseManager<WebResposeBaseModel, IHttpResultInfo>.Parser = ParseBasic;
            ParseManager<UserLoginModel, IHttpResultInfo>.Parser = ParseUserLogin;
            ParseManager<UserInfoModel, IHttpResultInfo>.Parser = ParseUserInfo;
            // Slots are keyed by both type arguments. FuturesCompanysModel is bound with string,
            // unlike the IHttpResultInfo entries around it, so ParseManager<FuturesCompanysModel,
            // IHttpResultInfo> is a different slot that this body does not set.
            ParseManager<FuturesCompanysModel, string>.Parser = ParseFuturesCompany;
            ParseManager<TradeLoginModel, IHttpResultInfo>.Parser = ParseTradeLogin;//登录交易模块
            ParseManager<FundModel, IHttpResultInfo>.Parser = ParseAccountFund;//账户资金
            ParseManager<PositionModel, IHttpResultInfo>.Parser = ParsePosition;//查询持仓
            ParseManager<EntrustModel, IHttpResultInfo>.Parser = ParseEntrust;//查询委托
            ParseManager<DoneModel, IHttpResultInfo>.Parser = ParseDone;//查询成交
            // WebResposeBaseModel also appears with IHttpResultInfo in this body. Those are
            // separate closed types, so the string pair keeps ParseGeneralReq independently of
            // them.
            ParseManager<WebResposeBaseModel, string>.Parser = ParseGeneralReq; //委托下单、委托撤单、查询结算信息、预埋止损点位
            ParseManager<WebResposeBaseModel, IHttpResultInfo>.Parser = ParseGeneralReq2;
            ParseManager<ContractInfoList, IHttpResultInfo>.Parser = ParsePriceOfContracts;//查询合约最新价列表
            ParseManager<SortMainContractModel, IHttpResultInfo>.Parser = ParseSortMainContractModel;//查询行情主力合约
            ParseManager<RealTimeModel, IHttpResultInfo>.Parser = ParseRealTimeBars;//获取折线图
            ParseManager<FutureKLineModel, IHttpResultInfo>.Parser = ParseFutureKLineModel;//获取盘面K线更新（现货）
            ParseManager<ContractModel, string>.Parser = ParseTradeContract;//获取盘面合约
            // Method names are bound exactly as declared, including PareseVirtualAccount here and
            // PareseVarietyList later, so renaming either method means editing its line here too.
            ParseManager<VirtualAccount, string>.Parser = PareseVirtualAccount;//解析用户虚拟账户
            ParseManager<OrderPageModel, IHttpResultInfo>.Parser = ParseOrderPage;//查询下单页面数据
            ParseManager<StopProfitOrLoss, IHttpResultInfo>.Parser = ParseStopProfitOrLoss;//查询止盈止损预设值
            // Worked case: WebZeroOrOneModel gets two independent slots.
            // ParseManager<WebZeroOrOneModel, string> resolves to ParseIsShowVirtualTrade, while
            // ParseManager<WebZeroOrOneModel, IHttpResultInfo>, set further down, resolves to
            // ParseIsUserStock. The caller's choice of second type argument decides which one
            // runs.
            ParseManager<WebZeroOrOneModel, string>.Parser = ParseIsShowVirtualTrade;
            ParseManager<VirtualTradeLoginModel, string>.Parser = ParseVirtualTradeLogin;
            ParseManager<ContractWithPriceModel, string>.Parser = ParseTradeContractWithPrice;//获取盘面套利合约
            ParseManager<StopOrderNotTriggerModel, IHttpResultInfo>.Parser = ParseStopOrderNotTriggerModel;
            ParseManager<StopOrderHasTriggerModel, IHttpResultInfo>.Parser = ParseStopOrderHasTriggerModel;
            ParseManager<UserSelectionListModel, IHttpResultInfo>.Parser = ParseUserSelectionList;//获取用户自选合约
            ParseManager<UserSelectionGroupList, IHttpResultInfo>.Parser = ParseUserSelectionGroups;//获取用户合约列表
            ParseManager<MoneyRecordModel, IHttpResultInfo>.Parser = ParseMoneyRecord; //解析资金流水
            ParseManager<TransactionDetailList, IHttpResultInfo>.Parser = ParseTransactionDetails;  //交易行情筹码-持仓可视化
            ParseManager<TransactionPosition, IHttpResultInfo>.Parser = ParseTransactionPosition;  //交易行情筹码-持仓分析
            ParseManager<FenBiDataModel, IHttpResultInfo>.Parser = ParseFenBiDataModel;  //交易行情汇率
            ParseManager<BankInfoModel, string>.Parser = ParseBankInfo;  //解析银行卡信息
            ParseManager<StopOrderTriggerDetailModel, string>.Parser = ParseStopOrderTriggerDetail;  //解析对应的预埋止损触发详情
            ParseManager<TradeLogModel, IHttpResultInfo>.Parser = ParseTradeLogModel;  //下单记录
            ParseManager<ConOrderModel, IHttpResultInfo>.Parser = ParseConditionOrderModel;  //提交条件单指令
            ParseManager<ConOrderPageModel, IHttpResultInfo>.Parser = ParseConOrderPageModel;  //条件单页面
            // This is the second slot for WebZeroOrOneModel, and it does not replace the string
            // slot set earlier because the closed types differ.
            ParseManager<WebZeroOrOneModel, IHttpResultInfo>.Parser = ParseIsUserStock;  //获取客户自选分类权限
            ParseManager<AboutUs, IHttpResultInfo>.Parser = ParseAboutUs;  //获取关于我们页面
            ParseManager<IndexComponentModel, IHttpResultInfo>.Parser = ParseIndexComponentModel;  //首页获取成分
            ParseManager<IndicatorPermissionModel, IHttpResultInfo>.Parser = ParseIndicatorPermissionModel;  //首页获取指标权限
            ParseManager<OrderConfigModel, IHttpResultInfo>.Parser = ParseOrderConfigModel;  //手续费取值
            ParseManager<OrderConfigByTypeModel, IHttpResultInfo>.Parser = ParseOrderConfigByTypeModel;  //解析单项手续费相关(手续费+保证金)
            ParseManager<TradeCounterModel, IHttpResultInfo>.Parser = ParseTradeCounterModel;  //统计交易笔数
            ParseManager<UserAddressInfoModel, IHttpResultInfo>.Parser = ParseUserAddressInfoModel;  //获取用户联系信息
            ParseManager<StopOrderPosTotalModel, IHttpResultInfo>.Parser = ParseStopOrderPosTotalModel;  //解析预埋止损机会及占用
            ParseManager<UserRecommendSelectionDataModel, IHttpResultInfo>.Parser = ParseUserRecommendSelectionDataModel;  //获取筹码小窗页面数据
            ParseManager<LoginTimeOutModel, IHttpResultInfo>.Parser = ParseLoginTimeOutModel;  //超时检测
            // HttpDnsResult is registered with string as its second argument, so callers must
            // close the type with string to reach ParseHttpDnsResultModel.
            ParseManager<HttpDnsResult, string>.Parser = ParseHttpDnsResultModel;   //HttpDns解析
            ParseManager<BackupCentersModel, IHttpResultInfo>.Parser = ParseBackupCentersModel;
            ParseManager<ProxyDataModel, IHttpResultInfo>.Parser = ParseProxyDataModel;
            ParseManager<AccountModel, IHttpResultInfo>.Parser = ParseAccountModel;
            ParseManager<HisAccountsModel, IHttpResultInfo>.Parser = ParseHisAccountsModel;
            ParseManager<HisAccountDetailModel, IHttpResultInfo>.Parser = ParseHisAccountDetailModel;
            ParseManager<CloudAccountsModel, IHttpResultInfo>.Parser = ParseCloudAccountsModel;
            ParseManager<CloudAccountModel, IHttpResultInfo>.Parser = ParseCloudAccountModel;
            ParseManager<AccountOperateDetailModel, IHttpResultInfo>.Parser = ParseAccountOperateDetailModel;

            // Adding a model needs one more line naming its pair and method. Order in the body
            // matters only when the same pair is written more than once, since the last write in a
            // run is what stays in the slot.
            ParseManager<StrategyCreateFollowPageModel, IHttpResultInfo>.Parser = ParseStrategyCreateFollowPageModel;
            ParseManager<StrategyModifyFollowPageModel, IHttpResultInfo>.Parser = ParseStrategyModifyFollowPageModel;
            ParseManager<DealDetailAnalyzeModel, IHttpResultInfo>.Parser = ParseDealDetailAnalyzeModel;
            ParseManager<GetEarlyWarnModel, IHttpResultInfo>.Parser = ParseGetMarketEarlyWarn;
            ParseManager<GetAllEarlyWranModel, IHttpResultInfo>.Parser = ParseAllMarketEarlyWarn;
            ParseManager<MsgSetListModel, IHttpResultInfo>.Parser = ParseMsgSetListModel;
            ParseManager<MsgCategoryListModel, IHttpResultInfo>.Parser = ParseMsgCategoryListModel;
            ParseManager<MsgListByCategoryIdModel, IHttpResultInfo>.Parser = ParseMsgListByCategoryIdModel;
            ParseManager<QuantStrategyDetailModel, IHttpResultInfo>.Parser = ParseQuantStrategyDetailModel;
            ParseManager<QuantStrategySignalModel, IHttpResultInfo>.Parser = ParseQuantStrategySignalModel;
            ParseManager<QuantStrategyProfits, IHttpResultInfo>.Parser = ParseStrategyProfitList;
            ParseManager<LiveLoginModel, IHttpResultInfo>.Parser = ParseLiveLogin;
            ParseManager<VarietyList, IHttpResultInfo>.Parser = PareseVarietyList;
            ParseManager<QuantStrategyListModel, IHttpResultInfo>.Parser = ParseQuantStrategyList;
            ParseManager<NewsListModel, IHttpResultInfo>.Parser = ParseNewsList;
            ParseManager<FutureCalendarModel, IHttpResultInfo>.Parser = ParseFutureCalendar;

            //A股
            ParseManager<AStockEntityModel, IHttpResultInfo>.Parser = ParseAStockEntityModel;
            // Of the nine A-share registrations, seven close over IHttpResultInfo and two,
            // AStockInfoModel and AStockWithPriceModel, close over string. A lookup with the wrong
            // second argument lands on a slot this body does not set.
            ParseManager<AStockKLineModel, IHttpResultInfo>.Parser = ParseAStockKLineModel;
            ParseManager<AStockRealTimeModel, IHttpResultInfo>.Parser = ParseAStockRealTimeModel;
            ParseManager<AStockTranscationModel, IHttpResultInfo>.Parser = ParseAStockTranscationModel;
            ParseManager<AStockComponentModel, IHttpResultInfo>.Parser = ParseAStockComponentModel;
            ParseManager<AStockInfoModel, string>.Parser = ParseAStockAllInfoModel;
            ParseManager<AStockWithPriceModel, string>.Parser = ParseAStockWithPriceModel;
            ParseManager<AStockUserSelectionModel, IHttpResultInfo>.Parser = ParseAStockUserSelectionModel;
            ParseManager<AStockUserNavigationSelectionModel,IHttpResultInfo>.Parser=ParseAStockUserNavigationSelectionModel;


            //综合统计
            ParseManager<SynthesisDataModel, IHttpResultInfo>.Parser = ParseSynthesisDataModel;
            // From the aggregate statistics group to the end of the body, every pair uses
            // IHttpResultInfo as its second argument.
            ParseManager<PosExchangeDataModel, IHttpResultInfo>.Parser = ParsePosExchangeDataModel;
            ParseManager<PosRankChartDataModel, IHttpResultInfo>.Parser = ParsePosRankChartDataModel;
            ParseManager<PosRankDataModel, IHttpResultInfo>.Parser = ParsePosRankDataModel;

            //头寸统计
            ParseManager<PosBillChartDataModel, IHttpResultInfo>.Parser = ParsePosBillChartDataModel;
            ParseManager<QixianDataModel, IHttpResultInfo>.Parser = ParseQixianDataModel;

            //数据研究
            ParseManager<ArbitrateChartDataModel, IHttpResultInfo>.Parser = ParseArbitrateChartDataModel;
            ParseManager<KuapinzhongDataModel, IHttpResultInfo>.Parser = ParseKuapinzhongDataModel;
            ParseManager<XianhuoDataModel, IHttpResultInfo>.Parser = ParseXianhuoDataModel;
            ParseManager<XianhuoChartDataModel, IHttpResultInfo>.Parser = ParseXianhuoChartDataModel;
            // ParseKuapinzhongChartDataModel and ParseKuapinzhongDataModel fill separate slots
            // because their model types differ, even though both sit in the same research group.
            ParseManager<KuapinzhongChartDataModel, IHttpResultInfo>.Parser = ParseKuapinzhongChartDataModel;

            //合约研究
            ParseManager<ContractDiscussionModel, IHttpResultInfo>.Parser = ParseContractDiscussionModel;


        }
    }
}
