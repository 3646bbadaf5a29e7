/*
 * Holds one entry of a chart header: a text and the brush it is drawn with, each raising change
 * notifications through the ViewModel base, plus a command slot. The header view models build a
 * new list of these for the time under the cursor.
 */
using ElviLor.Infrastructure.Commands;
using ElviLor.Infrastructure.ViewModels;
using System.Windows.Media;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.TopOfChartTool
{
    /// <summary>
    /// 在线和指标图表头显示的本身
    /// </summary>
    public class ChartTopDisplayModel:ViewModel
    {
        private SolidColorBrush _foreground;
        /// <summary>
        /// 显示的颜色
        /// </summary>
        public SolidColorBrush Foreground
        {
            get { return _foreground; }
            set
            {
                _foreground = value;
                RaisePropertyChanged(() => this.Foreground);
            }
        }

        private string _displayText;
        /// <summary>
        /// 显示的数据，属于MVVM中的VM层
        /// </summary>
        public string DisplayText
        {
            get { return _displayText; }
            set
            {
                _displayText = value;
                RaisePropertyChanged(() => this.DisplayText);
            }
        }

        private Command _command;

        /// <summary>
        /// The setter raises no change notification, so a bound control only sees a new command if
        /// it reads the property again.
        /// </summary>
        public Command Command
        {
            get => _command;
            set => _command = value;
        }
    }
}
