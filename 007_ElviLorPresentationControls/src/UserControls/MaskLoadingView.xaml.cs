using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.UserControls
{
    /// <summary>
    /// A dimmed cover with a loading spinner, shown over a view while it loads; its Visibility
    /// turns it on and off.
    /// </summary>
    public partial class MaskLoadingView : UserControl
    {
        public MaskLoadingView()
        {
            InitializeComponent();
        }
    }
}
