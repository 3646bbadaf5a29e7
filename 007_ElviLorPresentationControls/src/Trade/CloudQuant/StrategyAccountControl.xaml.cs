/*
 * Code-behind for a user control that only loads its XAML layout and adds no behavior of its own.
 */
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Trade.CloudQuant
{
    /// <summary>
    /// StrategyAccountControl.xaml 的交互逻辑
    /// </summary>
    public partial class StrategyAccountControl : UserControl
    {
        public StrategyAccountControl()
        {
            InitializeComponent();
        }
    }
}
