/*
 * Colours each point of a series by the sign of its Y value, for both fill and stroke. Values at
 * or above zero use the "KLinBodyRedColor" resource brush and negative values use
 * "KLinBodyGreenColor". If the lookup or the cast throws, the error is logged and null is
 * returned.
 */
using ElviLor.Core;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;
using System;
using System.Windows;
using System.Windows.Media;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator
{
	public class MacdPaletteProvier : DependencyObject, IFillPaletteProvider, IStrokePaletteProvider, IPaletteProvider
	{
		public void OnBeginSeriesDraw(IRenderableSeries series)
		{
		}

		public Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata)
		{
			try
			{
				// A value of exactly 0.0 counts as non-negative and gets the red resource, while
				// -0.01 gets the green one.
				return (double)rSeries.DataSeries.YValues[index] >= 0.0
					? (SolidColorBrush)Application.Current.TryFindResource("KLinBodyRedColor")
					: (SolidColorBrush)Application.Current.TryFindResource("KLinBodyGreenColor");
			}
			catch (Exception ex)
			{
				Logger.WriteLineError(ex.ToString());
			}
			return null;
		}

        public Color? OverrideStrokeColor(IRenderableSeries rSeries, int index, IPointMetadata metadata)
		{
			try
			{
				// Applies the same sign rule as the fill but takes the Color of the resource
				// brush, so the stroke matches the fill of the same point.
				return (double)rSeries.DataSeries.YValues[index] >= 0.0
                    ? ((SolidColorBrush)Application.Current.TryFindResource("KLinBodyRedColor")).Color
                    : ((SolidColorBrush)Application.Current.TryFindResource("KLinBodyGreenColor")).Color;
			}
			catch (Exception ex)
			{
				Logger.WriteLineError(ex.ToString());
			}
		    return null;
		}
	}
}
