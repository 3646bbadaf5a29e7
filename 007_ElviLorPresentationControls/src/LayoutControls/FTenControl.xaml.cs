/*
 * Keeps two list boxes scrolled together and asks the view model for more items when the user
 * reaches the end of the list. Each scroll handler copies the vertical offset of the scroll viewer
 * that raised the event onto the scroll viewer inside the other list box. Two of the handlers also
 * test for the bottom of the list. The view model is read from DataContext as FTenViewModel, and
 * nothing is loaded if it is another type.
 */
namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows.Controls;
    using ElviLor.Infrastructure.Utilities;
    using ElviLor.Presentation.ViewModels.CenterContentViews.Trend;

    /// <summary>
    /// FTenControl.xaml 的交互逻辑
    /// </summary>
    public partial class FTenControl : UserControl
    {
        public FTenControl()
        {
            this.InitializeComponent();
        }

        private void ScrollViewer2_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer != null)
            {
                // A list box keeps its scroll viewer inside its visual tree, so the code searches
                // the tree for it; if none is found, the offset is not synced.
                var sc = Utility.FindVisualChild<ScrollViewer>(LstBox1);
                if (sc != null)
                {                    
                    sc.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
                }
            }
        }

        private void ScrollViewer1_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer != null)
            {
                var sc = Utility.FindVisualChild<ScrollViewer>(LstBox2);
                if (sc != null)
                {                                        
                    sc.ScrollToVerticalOffset(scrollViewer.VerticalOffset);
                }

                //下滑到底
                if (scrollViewer.ScrollableHeight <= scrollViewer.VerticalOffset && scrollViewer.ScrollableHeight != 0 && scrollViewer.VerticalOffset != 0)
                {
                    // Bottom means ScrollableHeight <= VerticalOffset with neither value zero.
                    // ScrollableHeight 300 with offset 300 loads more items, while a list short
                    // enough not to scroll (ScrollableHeight 0) never does.
                    var model = DataContext as FTenViewModel;
                    model?.LoadMore();
                }
            }
        }

        private void DiscussLstBox_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            var scrollViewer = e.OriginalSource as ScrollViewer;
            if (scrollViewer != null)
            {
                //下滑到底
                if (scrollViewer.ScrollableHeight <= scrollViewer.VerticalOffset && scrollViewer.ScrollableHeight != 0 && scrollViewer.VerticalOffset != 0)
                {
                    // The same bottom test is used here, but the load request goes to the nested
                    // DisViewModel.
                    var model = DataContext as FTenViewModel;
                    model?.DisViewModel.LoadMore();
                }
            }
        }
    }
}
