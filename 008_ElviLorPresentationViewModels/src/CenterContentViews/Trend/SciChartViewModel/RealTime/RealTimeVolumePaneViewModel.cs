/*
 * Builds the volume pane of the intraday chart from the parent chart's current intraday data. The
 * constructor picks a volume unit from the largest bar volume and divides every bar by the
 * matching divisor into VolumePrices. It also feeds the palette each bar's price change against
 * the bar before, which sets the column colour. AppendBar and UpdateBar keep using that same
 * divisor, so the unit chosen at construction holds for the pane's lifetime. FilePath puts the
 * pane's settings under the user data root, per contract.
 */
using System;
using System.IO;
using System.Linq;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using ElviLor.Presentation.ViewModels.CenterContentViews.Arbitrage;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Model.DataSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.RealTime
{
    /// <summary>
    /// Volume pane of the intraday chart: one column per bar, red when the price did not fall
    /// against the bar before, green when it fell. Large volumes are shown in 万 or 亿.
    /// </summary>
    public class RealTimeVolumePaneViewModel : BaseChartPaneViewModel
    {
        /// <summary>
        /// Receives one price difference per appended bar, in step with the points of VolumePrices;
        /// UpdateBar does not touch it.
        /// </summary>
        private readonly ArbitrageBasicPaletteProvier _palette = new ArbitrageBasicPaletteProvier();

        /// <summary>
        /// Fixed at construction: bars appended later are divided by it too, so a volume that later
        /// passes a threshold stays in the original unit.
        /// </summary>
        private readonly double _divisor;

        public RealTimeVolumePaneViewModel(MultiPaneRealTimeChartsViewModel parentViewModel)
            : base(parentViewModel)
        {
            ParentViewModel = parentViewModel;
            StockChartPaneType = StockChartPaneType.VolumePane;
            IsVolumeChartPane = true;
            IsOpen = true;

            var data = parentViewModel.ParentViewModel.CurrentRealTimeData;
            var bars = data.RealTimerBars;
            // An empty bar list gives max 0 and the unit One. With max 250,000,000 the unit is
            // Billion and that bar shows 2.5; with max 35,000 it is TenThousand and that bar shows
            // 3.5.
            var max = bars.Count == 0 ? 0 : bars.Max(x => x.Volume);
            if (max >= 100000000)
            {
                VolumeUnit = VolumeUnit.Billion;
                _divisor = 100000000;
            }
            else if (max >= 10000)
            {
                VolumeUnit = VolumeUnit.TenThousand;
                _divisor = 10000;
            }
            else
            {
                VolumeUnit = VolumeUnit.One;
                _divisor = 1;
            }

            VolumePrices = new XyDataSeries<DateTime, double>();
            for (var i = 0; i < bars.Count; i++)
            {
                // The first bar is compared with its own price, so its change is 0; every other
                // bar is compared with the bar before it.
                AppendBar(bars[i], i == 0 ? bars[i].Price : bars[i - 1].Price);
            }

            ChartSeriesViewModels.Add(new ColumnRenderableSeriesViewModel
            {
                DataSeries = VolumePrices,
                PaletteProvider = _palette,
                DataPointWidth = 0.5,
                AntiAliasing = false
            });
            YAxisTextFormatting = "0.##";
            // X ticks come from the intraday data's axis collection, and Y ticks from a volume
            // tick provider that is given this pane.
            AxisXTickProvider = new RealTimeAxisXTickProvider { AxisXCollection = data.AxisXCollection };
            AxisYTickProvider = new RealTimeVolumeTickProvider(this);
        }

        /// <summary>
        /// 父ViewModel
        /// </summary>
        public new MultiPaneRealTimeChartsViewModel ParentViewModel { get; private set; }

        /// <summary>
        /// 成交量（以 VolumeUnit 计）
        /// </summary>
        public XyDataSeries<DateTime, double> VolumePrices { get; private set; }

        public VolumeUnit VolumeUnit { get; private set; }

        /// <summary>
        /// Settings folder of the pane, beside the price pane's (per contract, "FenShi").
        /// </summary>
        public override string FilePath
        {
            get
            {
                // Yields null when the owning chart is not a RealTimeViewModel or no contract is
                // current.
                var owner = ParentViewModel == null ? null : ParentViewModel.ParentViewModel as RealTimeViewModel;
                if (owner == null || owner.Parent == null || owner.Parent.CurrentContract == null) return null;
                var contract = owner.Parent.CurrentContract;
                // Futures paths have no board category folder; other boards insert it, for example
                // root/AStock/contractId/FenShi/VolumePane.
                if (contract.BoardCategory != BoardCategory.Future)
                {
                    return Path.Combine(ServiceManager.UserDataRootPath, contract.BoardCategory.ToString(), contract.ContractId.ToString(), "FenShi", StockChartPaneType.ToString());
                }
                return Path.Combine(ServiceManager.UserDataRootPath, contract.ContractId.ToString(), "FenShi", StockChartPaneType.ToString());
            }
            // Assignments are ignored, so the path always follows the current contract.
            set
            {
            }
        }

        public void AppendBar(IRealTimeBar bar, double previousPrice)
        {
            VolumePrices.Append(bar.Time, bar.Volume / _divisor);
            // The colour comes from the difference against the price the caller passes, not from
            // the series itself.
            _palette.AddOrUpdate(bar.Price - previousPrice);
        }

        public void UpdateBar(IRealTimeBar bar)
        {
            VolumePrices.Update(bar.Time, bar.Volume / _divisor);
        }

        public override bool ExistYValueInXValue(object xValue)
        {
            // True only for a point with exactly this DateTime; a value of any other type gives
            // false.
            return VolumePrices != null && xValue is DateTime && VolumePrices.XValues.Contains((DateTime)xValue);
        }
    }
}
