/*
 * Code-behind for a view whose only logic is loading its XAML in the constructor.
 */
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// Interaction logic for UserSelectionControl.xaml
    /// </summary>
    public partial class UserSelectionControl 
    {
        public UserSelectionControl()
        {
            InitializeComponent();
        }
    }
}
