/*
 * Shows the logo title fetched through Utility.GetCurrentString, hides the second title line and
 * sets the main title to font size 17.
 */
using System.Windows.Controls;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using ElviLor.Infrastructure.Utilities;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// LogoControl.xaml 的交互逻辑
    /// </summary>
    public partial class LogoControl : UserControl
    {
        public string LogoTitle
        {
            get { return Utility.GetCurrentString("CyneVio", "CyneVio Global","INQUIRY"); }
        }
        public LogoControl()
        {
            InitializeComponent();
            // The title is read only once, here, so later changes in what LogoTitle returns are
            // not shown.
            TitleTextBlock.Text = LogoTitle;

            Title1TextBlock.Visibility = System.Windows.Visibility.Collapsed;
            TitleTextBlock.FontSize = 17;
        }
    }
}
