/*
 * Chooses the template for each item in the small box in the lower right corner by matching the
 * item's runtime type, in order, against a list of box and push-message view models, each mapped
 * to a named application resource. TryFindResource plus the "as" cast make a missing or wrongly
 * typed resource give null instead of throwing.
 */
using System.Windows;
using System.Windows.Controls;
using ElviLor.Presentation.ViewModels;
using ElviLor.Presentation.ViewModels.Quant;
using ElviLor.Presentation.ViewModels.Trade;
using ElviLor.Presentation.ViewModels.Trade.ConditionOrder;
using ElviLor.Presentation.ViewModels.Trade.StopOrder;
using ElviLor.Presentation.ViewModels.Views.MsgCenter;


namespace ElviLor.Presentation.Controls.DataTemplateSelector
{
    /// <summary>
    /// 右下小窗口
    /// </summary>
    public class RightBottomBoxTemplateSelector : System.Windows.Controls.DataTemplateSelector
    {

        /// <summary>
        /// There is no explicit null check: every "is" test is false for null, so null goes
        /// straight to the base call.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if(item is StopOrderMsgBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("StopOrderBoxTemplate") as DataTemplate;
            }
            if(item is CloudStrategyBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("CloudStrategyBoxTemplate") as DataTemplate;
            }
            if(item is ExecutionReportBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("ExecutionReportBoxTemplate") as System.Windows.DataTemplate;
            }
            // Virtual reports reuse the execution report template, so that template's bindings
            // must resolve against both view models.
            if (item is VirtualReportBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("ExecutionReportBoxTemplate") as System.Windows.DataTemplate;
            }
            if (item is LiveStrategyBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("LiveStrategyBoxTemplate") as System.Windows.DataTemplate;
            }
            if(item is SystemMsgBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("SystemMsgTemplate") as System.Windows.DataTemplate;
            }
            if(item is MarketEarlyWarnPushMsgViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("MarketEarlyWarnTemplate") as System.Windows.DataTemplate;
            }
            if(item is CloudPushBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("CloudPushBoxTemplate") as System.Windows.DataTemplate;
            }
            if (item is ConOrderPushBoxViewModel)
            {
                return System.Windows.Application.Current.TryFindResource("ConOrderMsgTemplate") as System.Windows.DataTemplate;
            }
            // Anything not listed, including null, gets the base result of null.
            return base.SelectTemplate(item, container);
        }
    }
}
