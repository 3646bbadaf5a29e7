/*
 * Colours each volume column by the price bar at the same index. When that bar's open is above its
 * close, the column takes the KLinBodyGreenColor brush from application resources; otherwise, with
 * close at or above open, it takes KLinBodyRedColor. Fill and stroke follow the same rule, so a
 * column's outline matches its body. The BasePriceSeries is read by index, so it must stay aligned
 * point for point with the volume data series being drawn.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Infrastructure.Models.WebResposeModels.Trend;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.StockChart
{
    public class VolumePaletteProvier : DependencyObject, IFillPaletteProvider, IStrokePaletteProvider
    {
        /// <summary>
        /// The same instance that VolumePaneViewModel builds its volume series from; being
        /// readonly, it is never reassigned after construction.
        /// </summary>
        private readonly BasePriceSeries _priceSeries;

        /// <summary>
        /// Nothing is prepared per draw; each colour is chosen per point in the overrides below.
        /// </summary>
        public void OnBeginSeriesDraw(IRenderableSeries series)
        {
        }

        public Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            try
            {
                var open = _priceSeries.Open[index];
                var close = _priceSeries.Close[index];
                if (open > close)
                    return (SolidColorBrush)Application.Current.TryFindResource("KLinBodyGreenColor");
                return (SolidColorBrush)Application.Current.TryFindResource("KLinBodyRedColor");
            }
            catch (Exception ex)
            {
                // An index past the end of Open or Close lands here; the error is logged and null
                // is returned instead of a brush.
                Logger.WriteLineError(ex.ToString());
                return null;
            }
        }

        public Color? OverrideStrokeColor(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            try
            {
                var open = _priceSeries.Open[index];
                var close = _priceSeries.Close[index];
                if (open > close)
                    return ((SolidColorBrush)Application.Current.TryFindResource("KLinBodyGreenColor")).Color;
                // A resource that isn't found gives a null brush, and reading Color from it
                // throws, which the catch below logs before returning null.
                return ((SolidColorBrush)Application.Current.TryFindResource("KLinBodyRedColor")).Color;
            }
            catch (Exception ex)
            {
                Logger.WriteLineError(ex.ToString());
                return null;
            }
        }

        public VolumePaletteProvier(BasePriceSeries priceSeries)
        {
            _priceSeries = priceSeries;
        }
    }
}
