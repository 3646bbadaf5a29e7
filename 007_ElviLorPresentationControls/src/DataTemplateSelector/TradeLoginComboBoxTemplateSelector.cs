/*
 * Supplies per-item templates for the trade login ComboBoxes, giving company entries and trade
 * counter entries their own named resource templates. Other items, including null, get the base
 * result of null.
 */
using System.Windows;
using System.Windows.Controls;
using ElviLor.Infrastructure.Models.WebResposeModels.Trade;

namespace ElviLor.Presentation.Controls.DataTemplateSelector
{
    /// <summary>
    /// 交易登录界面公司及交易柜台ComboBox的模版选择器
    /// </summary>
    public class TradeLoginComboBoxTemplateSelector:System.Windows.Controls.DataTemplateSelector
    {

        /// <summary>
        /// Selection is per item, so the same selector can serve both ComboBoxes, and a list mixing
        /// both types still gets the matching template for each entry.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            if (item is CompanyInfo)
            {
                return System.Windows.Application.Current.TryFindResource("TradeLoginCompanyComboBoxDataTemplate") as System.Windows.DataTemplate;
            }
            if (item is TradeCounterEntity)
            {
                return System.Windows.Application.Current.TryFindResource("TradeLoginCounterComboBoxDataTemplate") as System.Windows.DataTemplate;
            }
            return base.SelectTemplate(item, container);
        }
    }
}
