/*
 * Code-behind for a chart layout view whose only logic forwards mouse movement over a chart group
 * to ChartUtility.SetCurrentDateTime.
 */
using System.Windows.Controls;
using System.Windows.Input;
using ElviLor.Presentation.Controls.Common.SciChartCommon;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    /// <summary>
    /// ArbitrageControl.xaml 的交互逻辑
    /// </summary>
    public partial class ArbitrageControl : UserControl
    {
        public ArbitrageControl()
        {
            InitializeComponent();
        }

        private void ChartGroup_OnMouseMove(object sender, MouseEventArgs e)
        {
            // The sender is cast with "as", so a sender that is not a SciChartGroup is passed on
            // as null.
            ChartUtility.SetCurrentDateTime(sender as SciChart.Charting.Visuals.TradeChart.SciChartGroup, e);
        }
    }
}
