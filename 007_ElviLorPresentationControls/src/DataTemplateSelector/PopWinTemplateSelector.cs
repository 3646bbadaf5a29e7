/*
 * Picks the DataTemplate for a popup window's content by testing the runtime type of its data
 * context against a fixed list of view model types and looking up a named resource in the
 * application-wide resources. Tests run top to bottom and the first match returns, so a type that
 * derives from an earlier-tested one gets the earlier template. A missing key, or a resource that
 * is not a DataTemplate, yields null rather than an exception, because TryFindResource returns
 * null for unknown keys and the "as" cast returns null on a type mismatch. Null and unmatched
 * objects fall through to the base selector.
 */
using System.Windows;
using System.Windows.Controls;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.Transaction;
using ElviLor.Presentation.ViewModels.IndicatorSetting;
using ElviLor.Presentation.ViewModels.Quant;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.Done;
using ElviLor.Presentation.ViewModels.Trade.Entrust;
using ElviLor.Presentation.ViewModels.Trade.Position;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Trade.TradeMenu;
using ElviLor.Presentation.ViewModels.UserLogin;
using ElviLor.Presentation.ViewModels.Views.ChangeSite;
using ElviLor.Presentation.ViewModels.Views.MarketEarlyWarn;
using ElviLor.Presentation.ViewModels.Views.MsgCenter;

namespace ElviLor.Presentation.Controls.DataTemplateSelector
{
    /// <summary>
    /// 弹出窗口DataTemplateSelector类
    /// </summary>
    public class PopWinTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {
        /// <summary>
        /// WPF calls this with the popup's content object as dataContext; container is only passed
        /// on to the base call.
        /// </summary>
        public override DataTemplate SelectTemplate(object dataContext, DependencyObject container)
        {
            // The "is" tests below are all false for null, so this check only skips them; null
            // still reaches the base call at the end.
            if (dataContext != null)
            {
                if (dataContext is MsgSetViewModel)
                {
                    return Application.Current.TryFindResource("MsgSetTemplate") as DataTemplate;
                }
                if (dataContext is BackHandOrderViewModel)
                {
                    return Application.Current.TryFindResource("BackHandOrderTemplate") as DataTemplate;
                }
                if (dataContext is MsgCenterViewModel)
                {
                    return Application.Current.TryFindResource("MsgCenterTemplate") as DataTemplate;
                }
                if (dataContext is ClosePosViewModel)
                {
                    // The resource key does not follow the view model name, so search by key
                    // rather than by type when tracing which template a popup uses.
                    return Application.Current.TryFindResource("QuickCloseTemplate") as DataTemplate;
                }
                if (dataContext is HisEntrustViewModel)
                {
                    return Application.Current.TryFindResource("HisEntrustTemplate") as DataTemplate;
                }
                if (dataContext is HisDoneViewModel)
                {
                    return Application.Current.TryFindResource("HisDoneTemplate") as DataTemplate;
                }
                //指令单
                if (dataContext is StopOrderHasTriggerViewModel)
                {
                    return Application.Current.TryFindResource("HisStopOrderTemplate") as DataTemplate;
                }
                //条件单
                if (dataContext is HisConOrderViewModel)
                {
                    return Application.Current.TryFindResource("HisConOrderTemplate") as DataTemplate;
                }
                //预警
                if (dataContext is GetAllEarlyWarnViewModel)
                {
                    return Application.Current.TryFindResource("MyEarlyWarnTemplate") as DataTemplate;
                }
                // 下单终端切换
                if (dataContext is ChangeSiteViewModel)
                {
                    return Application.Current.TryFindResource("ChangeSiteTemplate") as DataTemplate;
                }
                // Creating and modifying share one template, so its bindings must work against
                // both view model types.
                if (dataContext is ModifyCloudFollowViewModel || dataContext is CreateCloudFollowViewModel)
                {
                    return Application.Current.TryFindResource("ModifyCloudFollowTemplate") as DataTemplate;
                }
                if (dataContext is FirstLoginAlterPwdViewModel)
                {
                    return Application.Current.TryFindResource("FirstLoginTradeAlterPwdTemplate") as DataTemplate;
                }
                if (dataContext is TradeLoginWithoutSignViewModel)
                {
                    return Application.Current.TryFindResource("TradeLoginWithoutSignTemplate") as DataTemplate;
                }
                if (dataContext is IndicatorParamterSettingViewModel)
                {
                    return Application.Current.TryFindResource("IndicatorSettingTemplate") as DataTemplate;
                }

                if (dataContext is OrderConfigViewModel)
                {
                    return Application.Current.TryFindResource("TradeOrderConfigTemplate") as DataTemplate;
                }
                //修改密码
                if (dataContext is AlterPwdViewModel)
                {
                    return Application.Current.TryFindResource("AlterPwdTemplate") as DataTemplate;
                }

                if (dataContext is BankTransferViewModel)
                {
                    return Application.Current.TryFindResource("BankTransferTemplate") as DataTemplate;
                }
                #region 设置止盈止损
                //设置止盈止损
                if (dataContext is StopLossOrProfitViewModel)
                {
                    // Setting and modifying a stop order use different keys.
                    return Application.Current.TryFindResource("SetStopOrderTemplate") as DataTemplate;
                }
                //修改止盈止损
                if (dataContext is StopLossOrderModifyViewModel)
                {
                    return Application.Current.TryFindResource("StopLossOrderTemplate") as DataTemplate;
                }
                #endregion
                //设置用户头像
                if (dataContext is SetUserHeadViewModel)
                {
                    return Application.Current.TryFindResource("SetUserHeadTemplate") as DataTemplate;
                }
                // Keys are matched character for character against the resource dictionary,
                // including the spelling "Tmplate" here and in the next lookup; renaming a key
                // means renaming the resource too.
                if (dataContext is EntrustConfirmBoxViewModel)
                {
                    return Application.Current.TryFindResource("EntrustConfirmBoxTmplate") as DataTemplate;
                }
                //登录超时弹出窗口
                if (dataContext is LoginTimeOutViewModel)
                {
                    return Application.Current.TryFindResource("LoginTimeOutTmplate") as DataTemplate;
                }

                if (dataContext is CountViewModel)
                {
                    // The key is not derived from the type name, so the resource dictionary must
                    // use exactly this spelling.
                    return Application.Current.TryFindResource("TranscationCounterTemplate") as DataTemplate;
                }

                if (dataContext is DealDetailAnalyzeViewModel)
                {
                    return Application.Current.TryFindResource("DealDetailAnalyzeTemplate") as DataTemplate;
                }
            }

            // The base DataTemplateSelector returns null, leaving the content host to resolve a
            // template by its usual means.
            return base.SelectTemplate(dataContext, container);
        }
    }
}
