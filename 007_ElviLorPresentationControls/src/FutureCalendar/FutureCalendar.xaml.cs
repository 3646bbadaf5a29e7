/*
 * Code-behind for a calendar control whose detail list scrolls back to the top whenever its
 * selection changes.
 */
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.FutureCalendar
{
    public partial class FutureCalendar
    {
        public FutureCalendar()
        {
            this.InitializeComponent();
        }


        private void DetailListViewSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var listView = sender as ListView;
            if (listView == null) return;

            // The ScrollViewer inside the ListView is reached through its automation peer's scroll
            // pattern; if any step yields null, the method returns without scrolling.
            var peer = new ListViewAutomationPeer(listView);
            var scrollViewerPeer = peer.GetPattern(PatternInterface.Scroll) as ScrollViewerAutomationPeer;
            if (scrollViewerPeer == null) return;

            var sc = scrollViewerPeer.Owner as ScrollViewer;
            if (sc == null) return;

            sc.ScrollToVerticalOffset(0d);
        }
    }
}
