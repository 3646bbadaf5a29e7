/*
 * Keeps the view model's DrawRate mirrored in a dependency property so that each positive change
 * recomputes the shared static singleMaxWidth from the width of the ranking grid's sixth column.
 * The binding is rebuilt every time the DataContext changes, and mouse movement over the chart
 * group is passed to ChartUtility.SetCurrentDateTime.
 */
using System;
using ElviLor.Core;
using ElviLor.Presentation.Controls.Common.SciChartCommon;

namespace ElviLor.Presentation.Controls.LayoutControls
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    /// <summary>
    /// PosRankingControl.xaml 的交互逻辑
    /// </summary>
    public partial class PosRankingControl : UserControl
    {
        #region Static Fields

        /// <summary>
        /// The default of 0.0 is below the callback's positive threshold, so nothing is
        /// recalculated until a bound view model supplies a rate above zero.
        /// </summary>
        public static readonly DependencyProperty DrawRateProperty =
            DependencyProperty.Register("DrawRate", typeof(double), typeof(PosRankingControl), new PropertyMetadata(0.0, OnDrawRatePropertyChanged));

        /// <summary>
        /// Static, so one recalculation changes the value for every instance; it stays 2 until the
        /// sixth column is wider than 10.
        /// </summary>
        public static double singleMaxWidth = 2;

        #endregion

        #region Constructors and Destructors

        /// <summary>Initializes a new instance of the <see cref="PosRankingControl"/> class.
        /// 构造函数
        /// </summary>
        public PosRankingControl()
        {
            this.InitializeComponent();
            this.DataContextChanged += this.PosRankingControl_DataContextChanged;
        }

        private void PosRankingControl_DataContextChanged(object sender,
            DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext == null)
            {
                return;
            }

            // SetBinding replaces any earlier binding on the property, so after a DataContext swap
            // only the new context's DrawRate reaches OnDrawRatePropertyChanged.
            Binding binding = new Binding("DrawRate")
            {
                Mode = BindingMode.OneWay,
                Source = this.DataContext
            };
            this.SetBinding(DrawRateProperty, binding);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Charts the group_ on mouse move.
        /// 滑动事件
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void ChartGroup_OnMouseMove(object sender, MouseEventArgs e)
        {
            ChartUtility.SetCurrentDateTime(sender as SciChart.Charting.Visuals.TradeChart.SciChartGroup, e);
        }

        private static void OnDrawRatePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            double drawRate = (double)e.NewValue;

            // Zero and negative rates return at once and leave singleMaxWidth unchanged.
            if (drawRate <= 0)
            {
                return;
            }

            try
            {
                PosRankingControl control = d as PosRankingControl;
                if (control == null)
                {
                    return;
                }

                var context = control.DataContext as ElviLor.Presentation.ViewModels.CenterContentViews.PosRanking.PosRankingViewModel;
                if (context == null)
                {
                    Logger.WriteLineError("OnDrawRatePropertyChanged(): context is null");
                    return;
                }

                // Columns[5] is the sixth column; with fewer columns the indexer throws and the
                // catch below logs it. Example: a width of 210 and DrawRate 4 give (210 - 10) / 4
                // = 50.
                double columnWidth = control.RankDataGrid.Columns[5].ActualWidth;
                if (columnWidth > 10)
                {
                    singleMaxWidth = Math.Round((columnWidth - 10) / context.DrawRate, 2);
                }
            }
            catch (Exception ex)
            {
                Logger.WriteLineError("OnDrawRatePropertyChanged():" + ex);
            }
        }

        #endregion
    }
}
