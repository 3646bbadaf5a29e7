namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using ElviLor.Presentation.Controls.Common.SciChartCommon;

    /// <summary>
    /// PosBillControl.xaml 的交互逻辑
    /// </summary>
    public partial class PosBillControl : UserControl
    {
        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="PosBillControl"/> class.
        /// 构造函数
        /// </summary>
        public PosBillControl()
        {
            this.InitializeComponent();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Groups the chart_ on mouse move.
        /// 滑动事件
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void GroupChart_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Moves the shared cursor time with the mouse so every chart in the group follows it.
            // Any sender other than a SciChartGroup is passed on as null.
            ChartUtility.SetCurrentDateTime(sender as SciChart.Charting.Visuals.TradeChart.SciChartGroup, e);
        }

        #endregion
    }
}
