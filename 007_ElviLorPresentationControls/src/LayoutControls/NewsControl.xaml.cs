/*
 * Asks the NewsPageViewModel in DataContext to load more items whenever its list is scrolled to
 * the bottom.
 */
namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows.Controls;
    using ElviLor.Presentation.ViewModels.CenterContentViews;

    /// <summary>
    /// NewsControl.xaml 的交互逻辑
    /// </summary>
    public partial class NewsControl : UserControl
    {
        public NewsControl()
        {
            this.InitializeComponent();
        }

        private void NewsLstBox_OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // Bottom means ScrollableHeight <= VerticalOffset with neither value zero, so a list
            // too short to scroll never loads more; any other DataContext type is ignored.
            var scrollViewer = e.OriginalSource as ScrollViewer;
            //下滑到底
            if (scrollViewer != null && scrollViewer.ScrollableHeight <= scrollViewer.VerticalOffset && scrollViewer.ScrollableHeight != 0 && scrollViewer.VerticalOffset != 0)
            {
                var model = DataContext as NewsPageViewModel;
                model?.LoadMore();
            }
        }
    }
}
