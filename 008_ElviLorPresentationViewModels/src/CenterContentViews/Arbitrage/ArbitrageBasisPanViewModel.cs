/*
 * Builds a chart pane that draws one basis series from arbitrage data as coloured columns on a
 * right-hand Y axis, and keeps a header view model in step with the time under the X-axis cursor.
 * The constructor copies formatting and the X-axis label dictionary from the parent multi-pane
 * chart, fills the series from the spot data, and hands the series collection to the header. After
 * that, each change of the base class's current X time reaches OnCurrentAxisXDateTimeChanged,
 * which refreshes the header. Dispose removes the event subscription and empties the series.
 */
using ElviLor.Infrastructure.Enums;
using SciChart;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Numerics.TickProviders;
using SciChart.Charting.Visuals.Axes.LabelProviders;
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Infrastructure.Models.WebResposeModels.Arbitrate;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel;
using ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime;
using ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage.ChartTop;
using ElviLor.Presentation.ViewModels.Common.SciChartCommon;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage
{
    public class ArbitrageBasisPanViewModel : BaseChartPaneViewModel
    {
        public XyDataSeries<DateTime, double> BasisPrices;
        public ArbitrageBaseChartTopViewModel ChartTopViewModel { get; set; }

        public string RightYAxisID { get; set; }


        public VolumeUnit VolumeUnit
        {
            get { return _volumeUnit; }
            set { _volumeUnit = value; }
        }
        public NumericLabelProvider RightAxisYLabelProvider { get; set; }



        /// <summary>
        /// 价格走势图策略ViewModel
        /// </summary>
        public ArbitrageMultiPaneChartViewModel Parent { get; set; }

        private readonly ArbitrageBasicPaletteProvier palette = new ArbitrageBasicPaletteProvier();
        /// <summary>
        /// Field initializers run before the constructor body, so VolumeUnit is already One when
        /// the constructor reads it.
        /// </summary>
        private VolumeUnit _volumeUnit = VolumeUnit.One;
        public ArbitrageBasisPanViewModel(ArbitrageMultiPaneChartViewModel parent, ArbitrateChartData dataSeries,
            Dictionary<double, string> axisY) : base(parent)
        {
            Parent = parent;
            RightYAxisID = "BasicRightYAxisID";
            XAixCursorFormatting = parent.XAxisFormatting;
            XAxisTextFormatting = parent.XAxisFormatting;
            YAxisTextFormatting = ChartCommon.GetDoubleFormat(parent.DecimalPlace);
            ChartTopViewModel = new ArbitrageBasicChartTopViewModel(Parent.FutureType);
            IsVolumeChartPane = true;
            // Times and basis values are both projected from FutureSpotData in the same order, so
            // the i-th time pairs with the i-th value when appended below; an empty list gives an
            // empty series.
            var SpotDates = dataSeries.FutureSpotData.Select(x => x.TimeStamp).ToList();
            this.BasisPrices = new XyDataSeries<DateTime, double> { SeriesName = "基差" };
            RightAxisYLabelProvider = new BasicYLabelProvider(VolumeUnit, parent.DecimalPlace);
            // This assignment replaces the provider set on the line above, so the property ends up
            // holding this one, which is given the axisY dictionary and the parent's decimal
            // places.
            RightAxisYLabelProvider = new RealTimeChartRightAxisYLabelProvider
            {
                RightAxisY = axisY,
                DecimalPlace = parent.DecimalPlace
            };

            AxisYTickProvider = new RealTimeAxisYTickProvider() { PriceRightAxisY = axisY };

            var SpotPrices = dataSeries.FutureSpotData.Select(x => x.BasicNowV).ToList();
            this.BasisPrices.Append(SpotDates, SpotPrices);

            // Every basis value is passed to the palette in series order, before the palette is
            // attached to the column series below.
            foreach (var item in dataSeries.FutureSpotData)
            {
                palette.AddOrUpdate(item.BasicNowV);
            }

            // YAxisId binds the columns to the axis whose ID equals RightYAxisID, and a
            // DataPointWidth of 0.4 makes each column 40% of the spacing between neighbouring
            // points.
            this.ChartSeriesViewModels.Add(new ColumnRenderableSeriesViewModel()
            {
                DataSeries = this.BasisPrices,
                PaletteProvider = palette,
                AntiAliasing = true,
                 DataPointWidth = 0.4,
                YAxisId = this.RightYAxisID
            });

            // The header receives the same collection instance, not a copy, so series added or
            // cleared later are seen by both.
            ChartTopViewModel.SeriesViewModel = ChartSeriesViewModels;

            AxisXCollection = parent.AxisXCollection;
            AxisXTickProvider = new RealTimeAxisXTickProvider { AxisXCollection = AxisXCollection };



            // Subscribed last, after ChartTopViewModel exists, because the handler calls into it.
            CurrentAxisXDateTimeChanged += OnCurrentAxisXDateTimeChanged;
        }

        protected void OnCurrentAxisXDateTimeChanged(object sender, EventArgs e)
        {
            ChartTopViewModel.UpdateChartTopDisplay(this.CurrentOnDateTime, this.YAxisTextFormatting);
        }




        /// <summary>
        /// Linear scan: each stored X value is compared with xValue converted by
        /// Convert.ToDateTime, so a value that cannot be converted throws instead of returning
        /// false; a null xValue or a null series returns false.
        /// </summary>
        public override bool ExistYValueInXValue(object xValue)
        {
            if (BasisPrices != null && BasisPrices.Count >= 0)
            {
                if (xValue != null)
                {
                    return BasisPrices.XValues.Any(x => x == System.Convert.ToDateTime(xValue));
                }
            }
            return false;
        }

        public override string FilePath { get; set; }

        /// <summary>
        /// Unsubscribes first so a later time change cannot reach the header, then clears
        /// BasisPrices and nulls it, so ExistYValueInXValue returns false afterwards; the loop then
        /// clears each series' data, which includes that same BasisPrices instance through the
        /// column series built in the constructor.
        /// </summary>
        public void Dispose()
        {
            CurrentAxisXDateTimeChanged -= this.OnCurrentAxisXDateTimeChanged;
            if (BasisPrices != null)
            {
                BasisPrices.Clear();
                BasisPrices.SuspendUpdates().Dispose();
                BasisPrices = null;
            }
            foreach (var item in this.ChartSeriesViewModels)
            {
                var x = item.DataSeries;
                if (x != null)
                {
                    x.Clear();
                    x.SuspendUpdates().Dispose();
                }
            }
            this.ChartSeriesViewModels.Clear();
        }
    }
}
