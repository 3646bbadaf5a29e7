/*
 * Top function bar whose code-behind only loads its XAML through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// TopFunctionBarControl.xaml 
    /// </summary>
    public partial class TopFunctionBarControl : UserControl
    {
        public TopFunctionBarControl()
        {
            InitializeComponent();
          
        }
    }
}
