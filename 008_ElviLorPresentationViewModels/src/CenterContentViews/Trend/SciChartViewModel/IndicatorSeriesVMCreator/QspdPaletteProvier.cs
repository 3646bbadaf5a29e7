/*
 * Colours a SciChart series per point from ColorData. A value of 1 picks the "QspdHighLinearBursh"
 * gradient; any other value picks "QspdLowerLinearBursh". The stroke is always transparent, so
 * only the fill shows.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Interfaces;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator
{
    public class QspdPaletteProvier : DependencyObject, IFillPaletteProvider, IStrokePaletteProvider,
        IPaletteProvider
       
    {
       
        /// <summary>
        /// Indexed by data point index, one entry per point.
        /// </summary>
        public int[] ColorData { get; set; }

       
      
        public void OnBeginSeriesDraw(IRenderableSeries series)
        {
        }

        public Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            try
            {
                // A negative index returns null. An index past the end, or an unset ColorData,
                // throws and is logged, giving null.
                if (index < 0 || ColorData.Length < 0)
                {

                    return null;
                }


              var   color = ColorData[index];
                if (color==1)
                {
                    // The resource is looked up on every call, so the brush follows whatever the
                    // application resources hold at draw time. A resource of another type makes
                    // the cast throw into the catch.
                    return (LinearGradientBrush)Application.Current.TryFindResource("QspdHighLinearBursh");
                }
                else
                {
                    return (LinearGradientBrush)Application.Current.TryFindResource("QspdLowerLinearBursh");
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
                return null;
            }

        }

        public System.Nullable<Color> OverrideStrokeColor(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            try
            {
                return  Colors.Transparent;
            }
            catch (Exception e)
            {
                
                Logger.WriteLineError(e.ToString());
                return null;
            }
        }
    }
}
