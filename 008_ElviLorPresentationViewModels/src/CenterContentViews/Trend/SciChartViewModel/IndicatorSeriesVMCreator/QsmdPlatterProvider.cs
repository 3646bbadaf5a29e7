/*
 * Chooses a per-point fill brush and stroke colour for a SciChart series from the ColorValue entry
 * at each data point's index. The brushes are static, loaded from application resources in the
 * static constructor and reloaded on every SetSkinChangeEvent, so all instances switch colours
 * together when the skin changes. Lookup failures are logged and give null.
 */
using System;
using System.Windows;
using System.Windows.Media;
using ElviLor.Core;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Events;
using ElviLor.Infrastructure.Events.CustomEvents;
using SciChart.Charting.Model.DataSeries;
using SciChart.Charting.Visuals.PaletteProviders;
using SciChart.Charting.Visuals.RenderableSeries;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator
{
    public class QsmdPlatterProvider : DependencyObject, IFillPaletteProvider, IStrokePaletteProvider,
        IPaletteProvider
       
    {
        /// <summary>
        /// Shared by every instance. geenColor holds resource "QSMDUpperLineColor", redColor holds
        /// "KLinBodyRedColor", and transColor is fixed transparent.
        /// </summary>
        private static SolidColorBrush geenColor;
        private static SolidColorBrush redColor;
        private static SolidColorBrush transColor;

        /// <summary>
        /// Must hold one entry per data point, in the same order as the series indices that
        /// SciChart passes in.
        /// </summary>
        public QSMDKLineColorEnum[] ColorValue { get; set; }

        static QsmdPlatterProvider()
        {
            geenColor = (SolidColorBrush)Application.Current.TryFindResource("QSMDUpperLineColor");
            redColor = (SolidColorBrush)Application.Current.TryFindResource("KLinBodyRedColor");
            
            transColor = new SolidColorBrush(Colors.Transparent);
            // Runs once per application domain. The handler is static, so the subscription keeps
            // no instance alive.
            EventAggregator.Instance.GetEvent<SetSkinChangeEvent>().Subscribe(OnSetSkinChangeEvent);
        }

        private static void OnSetSkinChangeEvent(int obj)
        {
            geenColor = (SolidColorBrush)Application.Current.TryFindResource("QSMDUpperLineColor");
            redColor = (SolidColorBrush)Application.Current.TryFindResource("KLinBodyRedColor");
        }


        public void OnBeginSeriesDraw(IRenderableSeries series)
        {
        }

        public Brush OverrideFillBrush(IRenderableSeries rSeries, int index, IPointMetadata metadata)
        {
            try
            {
                // A negative index returns null. An index past the end, or an unset ColorValue,
                // throws and ends in the catch below.
                if (index < 0 || ColorValue.Length < 0)
                {

                    return null;
                }


                var color = ColorValue[index];
                // RedWithTransparent gets the geenColor body. Transparent and RedLineWithTrans get
                // a hollow, transparent body. Every other value gets the redColor body.
                if (color == QSMDKLineColorEnum.RedWithTransparent)
                {
                    return geenColor;
                }
                else if (color == QSMDKLineColorEnum.Transparent || color == QSMDKLineColorEnum.RedLineWithTrans)
                {
                    return transColor;
                   
                }
                else
                {
                    return redColor;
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
                // Same index guard as the fill path.
                if (index < 0 || ColorValue.Length < 0)
                {

                    return null;
                }

                var color = ColorValue[index];
                // Outline mapping: RedWithTransparent and Transparent draw in geenColor,
                // everything else in redColor. Combined with the fill mapping, RedLineWithTrans is
                // a red outline with a hollow body, and Transparent is a geenColor outline with a
                // hollow body.
                if (color == QSMDKLineColorEnum.RedWithTransparent||color==QSMDKLineColorEnum.Transparent)
                {
                    // If the resource was not found the brush is null, and reading Color throws
                    // into the catch, giving null.
                    return geenColor.Color;
                }
                else 
                {
                    return redColor.Color;
                }
            }
            catch (Exception e)
            {
                Logger.WriteLineError(e.ToString());
                return null;
            }
        }
    }
}
