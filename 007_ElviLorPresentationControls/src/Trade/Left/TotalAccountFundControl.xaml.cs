/*
 * Code-behind for a user control that only loads its XAML-defined layout and adds no behaviour of
 * its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ElviLor.Presentation.ViewModels.Trade;

namespace ElviLor.Presentation.Controls.Trade.Left
{
    /// <summary>
    /// TotalAccountFundControl.xaml 的交互逻辑
    /// </summary>
    public partial class TotalAccountFundControl : UserControl
    {
        public TotalAccountFundControl()
        {
            InitializeComponent();
        }
    }
}
