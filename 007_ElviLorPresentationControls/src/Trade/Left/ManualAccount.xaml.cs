/*
 * Code-behind for a control that only loads its XAML layout.
 */
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Trade.Left
{
    /// <summary>
    /// ManualAccount.xaml 的交互逻辑
    /// </summary>
    public partial class ManualAccount
    {
        public ManualAccount()
        {
            InitializeComponent();
        }
    }
}
