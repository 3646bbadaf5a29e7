/*
 * Shows or hides the entrust grid's horizontal scrollbar as the grid is resized. The first
 * non-zero width it sees becomes a baseline. Any later width below that baseline shows the
 * scrollbar, and a width at or above it hides it.
 */
using System.Windows.Controls;

namespace ElviLor.Presentation.Controls.Trade.CloudQuant
{
    /// <summary>
    /// StrategyAccountRightControl.xaml 的交互逻辑
    /// </summary>
    public partial class StrategyAccountRightControl
    {

        public StrategyAccountRightControl()
        {
            InitializeComponent();
            EntrustGrid.SizeChanged += GridStopRecord_SizeChanged;
        }

        private void GridStopRecord_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            // Height-only changes and zero widths, such as while collapsed, are ignored.
            if (e.WidthChanged && e.NewSize.Width > 0)
            {
                if (gridOriginalWidth == 0)
                {
                    // The first width only records the baseline and leaves scrollbar visibility as
                    // the XAML set it.
                    gridOriginalWidth = e.NewSize.Width;
                }
                else
                {
                    var thisControl = sender as DataGrid;

                    if (thisControl == null)
                    {
                        return;
                    }
                    if (e.NewSize.Width >= gridOriginalWidth)
                    {
                        thisControl.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Hidden;
                    }
                    else
                    {
                        thisControl.HorizontalScrollBarVisibility = System.Windows.Controls.ScrollBarVisibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Static, so one baseline is shared by every instance and never reset. For example, with a
        /// baseline of 800, a resize to 600 shows the scrollbar and a resize to 820 hides it.
        /// </summary>
        static double gridOriginalWidth = 0;
    }
}
