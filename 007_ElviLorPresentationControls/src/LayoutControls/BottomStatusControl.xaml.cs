/*
 * Code-behind for a XAML user control whose only code loads its markup.
 */
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    public partial class BottomStatusControl : UserControl
    {
        public BottomStatusControl()
        {
            InitializeComponent();
        }
    }
}
