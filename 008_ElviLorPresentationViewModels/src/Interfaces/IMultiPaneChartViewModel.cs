using System.Collections.ObjectModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;

namespace ElviLor.Presentation.ViewModels.Interfaces
{
    /// <summary>
    /// A chart made of several panes (K-line, time-share ...). The drawing tools act only on the
    /// active one, and the position lines sit on its first pane.
    /// </summary>
    public interface IMultiPaneChartViewModel
    {
        /// <summary>
        /// 是否是当前正在操作的图
        /// </summary>
        bool IsActive { get; }

        /// <summary>
        /// 图表窗格，第一个是主图
        /// </summary>
        ObservableCollection<BaseChartPaneViewModel> ChartPaneViewModels { get; }
    }
}
