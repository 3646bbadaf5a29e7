/*
 * Builds SciChart renderable series view models for chart indicators from a BasePriceSeries, and
 * returns a short parameter caption through displayText. Create picks one private builder per
 * IndicatorType, while the QSPD, QSMD, ZJMD, ZDJC, DKBY and LHSK builders are public and can be
 * called directly; several of them also hand back an AnnotationCollection of text labels. A
 * typical builder reads its periods from the first matching model in
 * IndicatorSettingManager.IndicatorMergedSettings and runs a routine from
 * IndicatorAnalysisFunction. Where that routine reports a start index, the builder puts NaN on the
 * warm-up bars. It then pairs each output array with priceSeries.Time in an XyDataSeries and
 * strokes it with a colour from the application resources. The only shared state is the static
 * pointMarker, which the marker-bearing lines reuse.
 */
using ElviLor.Core;
using ElviLor.Infrastructure;
using ElviLor.Infrastructure.Enums;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.Parameter;
using ElviLor.Infrastructure.Models.SciData;
using ElviLor.Presentation.ViewModels.Functions;
using SciChart.Charting.Model.ChartSeries;
using SciChart.Charting.Visuals.PointMarkers;
using SciChart.Charting.Visuals.RenderableSeries;
using SciChart.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using TicTacTec.TA.Library;


using SciChart.Charting.Model.DataSeries;
using System.Windows.Media;
using SciChart.Charting.Visuals.Annotations;

namespace ElviLor.Presentation.ViewModels.CenterContentViews.Trend.SciChartViewModel.IndicatorSeriesVMCreator
{
    public static class IndicatorSeriesVmCreator
    {
        /// <summary>
        /// Resolved once, when the class is first used, from the current Application's resources,
        /// so Application.Current must already exist at that point. The same BitmapSpriteBase
        /// instance is assigned as PointMarker on both the DKBY speed line and the LHSK lower line,
        /// so those series share one marker object rather than each getting its own.
        /// </summary>
        static readonly BitmapSpriteBase pointMarker = (BitmapSpriteBase)Application.Current.TryFindResource("NormalPointMarker");
        /// <summary>
        /// 根据指标们创建图表序列
        /// </summary>
        /// <param name="priceSeries">指标数据</param>
        /// <param name="type">指标类型</param>
        /// <returns>图表序列</returns>
        public static List<BaseRenderableSeriesViewModel> Create(BasePriceSeries priceSeries, IndicatorType type, out string displayText)
        {
            // Assigned up front because C# requires every out parameter to be set on every return
            // path, including the one that falls through the switch without a matching case.
            displayText = string.Empty;
            // Returned only when no case matches, so an IndicatorType without a case yields an
            // empty list rather than null. Most builders reached by the switch return null instead
            // when no settings model exists for their type, so callers have to handle both an
            // empty list and null.
            List<BaseRenderableSeriesViewModel> list = new List<BaseRenderableSeriesViewModel>();
            // Each case returns the builder's list unchanged, and the builder's caption passes
            // straight out. For example, MACD with parameters 12, 26 and 9 gives displayText
            // "（12,26,9）".
            switch (type)
            {
                case IndicatorType.BOLL:
                    return CreateBOLL(priceSeries, out displayText);
                case IndicatorType.MA:
                    return CreateMA(priceSeries, out displayText);
                case IndicatorType.MACD:
                    return CreateMACD(priceSeries, out displayText);
                case IndicatorType.VolMA:
                    return CreateVOLMA(priceSeries, out displayText);
                case IndicatorType.RSI:
                    return CreateRSI(priceSeries, out displayText);
                case IndicatorType.KDJ:
                    return CreateKDJ(priceSeries, out displayText);
                case IndicatorType.WR:
                    return CreateWR(priceSeries, out displayText);
                case IndicatorType.DMI:
                    return CreateDMI(priceSeries, out displayText);
                case IndicatorType.CCI:
                    return CreateCCI(priceSeries, out displayText);
                case IndicatorType.OBV:
                    return CreateOBV(priceSeries, out displayText);
                case IndicatorType.PSY:
                    return CreatePSY(priceSeries, out displayText);
                case IndicatorType.ENV:
                    return CreateENV(priceSeries, out displayText);
                case IndicatorType.BIAS:
                    return CreateBIAS(priceSeries, out displayText);
                case IndicatorType.ARBR:
                    return CreateARBR(priceSeries, out displayText);
                case IndicatorType.DKX:
                    return CreateDKX(priceSeries, out displayText);
                case IndicatorType.CR:
                    return CreateCR(priceSeries, out displayText);
                case IndicatorType.ROC:
                    return CreateROC(priceSeries, out displayText);
                case IndicatorType.TRIX:
                    return CreateTRIX(priceSeries, out displayText);
                case IndicatorType.ZDJC:
                    return CreateZDJC(priceSeries, out displayText);
            }
            return list;
        }


        /// <summary>
        /// Forwards to the private three-argument CreateLHSK and does not read the type argument.
        /// The two overloads differ only by that extra IndicatorType parameter, which is why this
        /// call resolves to the private method rather than to itself.
        /// </summary>
        public static List<BaseRenderableSeriesViewModel> CreateLHSK(BasePriceSeries priceSeries, IndicatorType type, out string displayText, out AnnotationCollection anCollection)
        {
            return CreateLHSK(priceSeries, out displayText, out anCollection);
        }

        /// <summary>
        /// 计算QSPD指标的系列
        /// </summary>
        public static List<BaseRenderableSeriesViewModel> CreateQSPD(BasePriceSeries priceSeries, out string displayText)
        {
            // The three brushes are cast from resources and their Color is read below without a
            // null check. The QSPDShortLineColor, QSPDMiddleLineColor and QSPDLongLineColor
            // resources must therefore exist and be SolidColorBrush instances when this runs.
            var shortSolidColorBrush = (SolidColorBrush)Application.Current.TryFindResource("QSPDShortLineColor");
            var middleSolidColorBrush = (SolidColorBrush)Application.Current.TryFindResource("QSPDMiddleLineColor");
            var longSolidColorBrush = (SolidColorBrush)Application.Current.TryFindResource("QSPDLongLineColor");
            displayText = "";
            double[] maxYLine, baseLine, colorValue;
            int[] colorData;
            double[] shortPro, longPro;
            // CalcQSPD reads the close, high and low arrays and fills six outputs, and every one
            // of them is used below. colorValue becomes the middle line, shortPro the support line
            // and longPro the pressure line, while maxYLine, baseLine and colorData together drive
            // the coloured candles.
            IndicatorAnalysisFunction.CalcQSPD(priceSeries.Close.ToArray(), priceSeries.High.ToArray(), priceSeries.Low.ToArray(), out maxYLine, out baseLine, out colorData, out colorValue, out shortPro, out longPro);

            var result = new List<BaseRenderableSeriesViewModel>();

            // Every series in this method pairs its values with this one time collection, so each
            // output array has to hold exactly one value per bar of priceSeries.Time.
            var Date = priceSeries.Time;

            // The middle line is stroked with the middle brush, the support line with the short
            // brush and the pressure line with the long brush. These pairings follow the variable
            // names, not the SeriesName text.
            var caoPanModel = new XyDataSeries<DateTime, double>() { SeriesName = "操盘线" };
            caoPanModel.Append(Date, colorValue);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = caoPanModel,
                AntiAliasing = true,
                Stroke = middleSolidColorBrush.Color
            });

            var supportLevel = new XyDataSeries<DateTime, double>() { SeriesName = "支撑位" };
            supportLevel.Append(Date, shortPro);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = supportLevel,
                AntiAliasing = true,
                Stroke = shortSolidColorBrush.Color
            });

            var pressureLevel = new XyDataSeries<DateTime, double>() { SeriesName = "压力位" };
            pressureLevel.Append(Date, longPro);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = pressureLevel,
                AntiAliasing = true,
                Stroke = longSolidColorBrush.Color
            });

            // The candles here are synthetic bars that run from baseLine to maxYLine. Open and low are
            // both baseLine, and high and close are both maxYLine, so each candle spans the gap
            // between the two values whatever their direction.
            var candleData = new OhlcDataSeries<DateTime, double>();

            candleData.Append(Date, baseLine, maxYLine, baseLine, maxYLine);

            // The palette reads colorData by bar index, so the array must line up with candleData.
            // This is added last so the candles draw above the three lines.
            result.Add(new CandlestickRenderableSeriesViewModel()
            {
                PaletteProvider = new QspdPaletteProvier() { ColorData = colorData },
                DataSeries = candleData,
                AntiAliasing = false,
                DataPointWidth = 0.72
            });

            return result;
        }


        /// <summary>
        /// 计算QSMD指标的系列
        /// </summary>
        public static List<BaseRenderableSeriesViewModel> CreateQSMD(BasePriceSeries priceSeries, out string displayText, out AnnotationCollection anCollection)
        {
            // MA5LineColor strokes the trend line and QSMDLowerLineColor strokes the velocity
            // line. Both brushes are dereferenced directly, so both resources must exist.
            SolidColorBrush brushForeground = (SolidColorBrush)Application.Current.TryFindResource("MA5LineColor");
            SolidColorBrush brushBackground = (SolidColorBrush)Application.Current.TryFindResource("QSMDLowerLineColor");
            displayText = "";
            double[] trend, velocity;
            var n = priceSeries.Close.Count;

            // CalcQSMD replaces this array through its out argument, so the array handed to the
            // palette provider is the one the routine returns, not this allocation.
            QSMDKLineColorEnum[] klinesColorEnum = new QSMDKLineColorEnum[n];

            // CalcQSMD takes open, high, low and close in that order. It supplies the annotation
            // collection itself, and that collection becomes the caller's anCollection unchanged.
            IndicatorAnalysisFunction.CalcQSMD(priceSeries.Open.ToArray(), priceSeries.High.ToArray(), priceSeries.Low.ToArray(), priceSeries.Close.ToArray(), out trend, out velocity, out anCollection, out klinesColorEnum);

            var result = new List<BaseRenderableSeriesViewModel>();

            var Date = priceSeries.Time;

            var trendLine = new XyDataSeries<DateTime, double>() { SeriesName = "大势线" };
            trendLine.Append(Date, trend);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = trendLine,
                AntiAliasing = true,
                Stroke = brushForeground.Color
            });

            var changeLine = new XyDataSeries<DateTime, double>() { SeriesName = "变速线" };
            changeLine.Append(Date, velocity);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = changeLine,
                AntiAliasing = true,
                Stroke = brushBackground.Color
            });

            var qsmdSeries = new OhlcDataSeries<DateTime, double>();

            // Unlike QSPD, these candles are the real OHLC bars. Only their colours come from the
            // indicator, through klinesColorEnum, which the palette provider reads per bar, so
            // that array must be as long as the price series.
            qsmdSeries.Append(Date, priceSeries.Open, priceSeries.High,priceSeries.Low, priceSeries.Close);

            // Added after the two lines, so the candles come last in the list given to the chart.
            result.Add(new CandlestickRenderableSeriesViewModel()
            {
                PaletteProvider = new QsmdPlatterProvider() { ColorValue = klinesColorEnum },
                DataSeries = qsmdSeries,
                AntiAliasing = false,
                DataPointWidth = 0.72
            });

            return result;
        }

        /// <summary>
        /// 计算ZJMD指标的系列
        /// </summary>
        public static List<BaseRenderableSeriesViewModel> CreateZJMD(BasePriceSeries priceSeries, out string displayText, out AnnotationCollection anCollection)
        {
            SolidColorBrush brushForeground = (SolidColorBrush)Application.Current.TryFindResource("FontWhiteColor");
            // A literal colour rather than a resource. The same RGB value is used as the
            // third-line colour in several other builders in this class.
            SolidColorBrush brushPlus = new SolidColorBrush(Color.FromRgb(0xff, 0x3e, 0x81));
            SolidColorBrush brushBackground = (SolidColorBrush)Application.Current.TryFindResource("QSMDLowerLineColor");
            displayText = "";
            double[] plus, min;
            double[] buyHigh;
            // CalcZJMD takes close before open, the reverse of CalcQSMD's argument order. It
            // returns three lines and the annotation collection that becomes the caller's out
            // value.
            IndicatorAnalysisFunction.CalcZJMD(priceSeries.Close.ToArray(), priceSeries.Open.ToArray(),out plus,out min,out buyHigh,out anCollection);

            var result = new List<BaseRenderableSeriesViewModel>();

            var Date = priceSeries.Time;

            var plusLine = new XyDataSeries<DateTime, double>() { SeriesName = "高抛" };
            plusLine.Append(Date, plus);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = plusLine,
                AntiAliasing = true,
                Stroke = brushForeground.Color
            });

            // The middle line has an empty SeriesName, so it carries no label of its own; it is
            // stroked with the literal pink brush.
            var minLine = new XyDataSeries<DateTime, double>() { SeriesName = "" };
            minLine.Append(Date, min);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = minLine,
                AntiAliasing = true,
                Stroke = brushPlus.Color
            });

            var buyHighLine = new XyDataSeries<DateTime, double>() { SeriesName = "低吸" };
            buyHighLine.Append(Date, buyHigh);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = buyHighLine,
                AntiAliasing = true,
                Stroke = brushBackground.Color
            });

            return result;
        }


        public static List<BaseRenderableSeriesViewModel> CreateZDJC(BasePriceSeries priceSeries, out string displayText)
        {
            // Both brushes are read without a null check, so FontWhiteColor and QSMDLowerLineColor
            // must exist as SolidColorBrush resources.
            SolidColorBrush brushForeground = (SolidColorBrush)Application.Current.TryFindResource("FontWhiteColor");
            SolidColorBrush brushBackground = (SolidColorBrush)Application.Current.TryFindResource("QSMDLowerLineColor");
            displayText = "";
            double[] up, down;
            // CalcZDJC fills two arrays. The first out argument, held in down, feeds the series
            // named CS and is stroked with FontWhiteColor. The second, held in up, feeds an
            // unnamed series stroked with QSMDLowerLineColor.
            IndicatorAnalysisFunction.CalcZDJC(priceSeries.Close.ToArray(),out down,out up);

            var result = new List<BaseRenderableSeriesViewModel>();

            var Date = priceSeries.Time;

            var upLine = new XyDataSeries<DateTime, double>() { SeriesName = "CS" };
            upLine.Append(Date, down);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = upLine,
                AntiAliasing = true,
                Stroke = brushForeground.Color
            });

            var downLine = new XyDataSeries<DateTime, double>() { SeriesName = "" };
            downLine.Append(Date, up);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = downLine,
                AntiAliasing = true,
                Stroke = brushBackground.Color
            });

            return result;
        }



        /// <summary>
        /// 计算DKBY指标的系列
        /// </summary>
        public static List<BaseRenderableSeriesViewModel> CreateDKBY(BasePriceSeries priceSeries, out string displayText, out AnnotationCollection anCollection)
        {
            // Five line brushes and two text brushes are resolved here. The text brushes are
            // assigned whole to TextAnnotation.Foreground, while the line brushes only give up
            // their Color.
            var largeTopBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYLargeTopLineColor");
            var topBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYTopLineColor");
            var bottomBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYBottomLineColor");
            var largeBottomBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYLargeBottomLineColor");
            var speedBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYSpeedLineColor");

            var shortTextBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYShortTextColor");
            var longTextBrush = (SolidColorBrush)Application.Current.TryFindResource("DKBYLongTextColor");
            // SciChart draws SelectedPointMarker on points whose metadata has IsSelected set, and
            // the shared static pointMarker on the rest.
            var markerSelectedPointMarker = (BitmapSpriteBase)Application.Current.TryFindResource("SelectedPointMarker");

            displayText = "";

            var n = priceSeries.Close.Count;

            double[] speed = new double[n];
            int[] flag = new int[n];
            double[] Top = new double[n];
            double[] Bottom = new double[n];
            double[] LargeTop = new double[n];
            double[] LargeBottom = new double[n];

            // Fills the four horizontal guide levels on every bar: LargeBottom at -10, Bottom at
            // 10, Top at 80 and LargeTop at 100. Each guide therefore plots as a flat line across
            // the whole time range.
            for (var i = 0; i < n; i++)
            {
                LargeBottom[i] = -10;
                Bottom[i] =10;
                LargeTop[i] = 100;
                Top[i]=80;
            }
            // CalcDKBY replaces speed and flag with arrays of its own, so their lengths come from
            // the routine. The loop below walks flag and indexes speed with the same i, so the two
            // must match in length, and the metadata built from flag must match Date.
            IndicatorAnalysisFunction.CalcDKBY(priceSeries.Close.ToArray(), priceSeries.High.ToArray(), priceSeries.Low.ToArray(), out speed, out flag);


            var result = new List<BaseRenderableSeriesViewModel>();

            var Date = priceSeries.Time;

            // Four guide series and the speed series are named here. The guides are filled and
            // added first, which puts the speed line last in the result list.
            var largeTopLine = new XyDataSeries<DateTime, double>() { SeriesName = "大顶" };
            var topLine = new XyDataSeries<DateTime, double>() { SeriesName = "顶" };
            var bottomLine = new XyDataSeries<DateTime, double>() { SeriesName = "底" };
            var largeBottomLine = new XyDataSeries<DateTime, double>() { SeriesName = "大底" };
            var speedLine = new XyDataSeries<DateTime, double>() { SeriesName = "加速" };

            largeTopLine.Append(Date, LargeTop);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = largeTopLine,
                AntiAliasing = true,
                Stroke = largeTopBrush.Color
            });

            topLine.Append(Date, Top);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = topLine,
                AntiAliasing = true,
                Stroke = topBrush.Color
            });

            bottomLine.Append(Date, Bottom);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = bottomLine,
                AntiAliasing = true,
                Stroke = bottomBrush.Color
            });

            largeBottomLine.Append(Date, LargeBottom);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = largeBottomLine,
                AntiAliasing = true,
                Stroke = largeBottomBrush.Color
            });

            // Holds one metadata entry per bar, selected or not. This keeps the list aligned index
            // by index with Date and speed when the three are appended together.
            List<IPointMetadata> selectedPoints = new List<IPointMetadata>();

            // A new collection on each call; it only gets entries for bars with a nonzero flag, so
            // it is empty when nothing is flagged.
            anCollection = new AnnotationCollection();

            for (var i = 0; i < flag.Length; i++)
            {
                var item = flag[i];
                // A new SelectedPointMetadata is created for every bar. IsSelected is only set
                // when the flag is nonzero.
                SelectedPointMetadata point = new SelectedPointMetadata();

                if (item != 0)
                {
                    point.IsSelected = true;

                    TextAnnotation txt = new TextAnnotation();
                    // The flag value picks the label text and placement. Values 1 and 3 use the
                    // short text brush and sit at the speed value itself. Value 2 and any other
                    // nonzero value use the long text brush and sit 20 units higher. For example,
                    // flag 2 with speed 35 puts its label at Y1 = 55, while flag 1 with the same
                    // speed puts it at 35.
                    if (item == 1)
                    {
                        txt.Foreground = shortTextBrush;
                        txt.Text = "注意顶";
                        txt.Y1 = speed[i];
                    }
                    else if (item == 3)
                    {
                        txt.Foreground = shortTextBrush;
                        txt.Text = "空";
                        txt.Y1 = speed[i];
                    }
                    else if (item == 2)
                    {
                        txt.Foreground = longTextBrush;
                        txt.Text = "关注底";
                        txt.Y1 = speed[i]+20;
                    }
                    else
                    {
                        txt.Foreground = longTextBrush;
                        txt.Text = "多";
                        txt.Y1 = speed[i] + 20;
                    }
                    // X1 is the bar index i, not the bar's DateTime.
                    txt.X1 = i;

                    anCollection.Add(txt);
                }
                // Added outside the if, so unflagged bars also get an entry and the list length
                // stays equal to flag.Length.
                selectedPoints.Add(point);
            }

            // This Append overload attaches the metadata list point by point, which is how the
            // selected marker knows which bars to highlight.
            speedLine.Append(Date, speed, selectedPoints);


            // The speed line is the only DKBY series with StrokeThickness 2 and point markers; the
            // guide lines keep the view model's default thickness and have no markers.
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = speedLine,
                StrokeThickness = 2,
                AntiAliasing = true,
                Stroke = speedBrush.Color,
                PointMarker = pointMarker,
                SelectedPointMarker = markerSelectedPointMarker
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateBOLL(BasePriceSeries priceSeries, out string displayText)
        {
            // FirstOrDefault gives null when no BOLL model exists, and model.Parameters is read
            // right away. BOLL therefore needs a settings entry with at least two parameters.
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.BOLL);
            var result = new List<BaseRenderableSeriesViewModel>();
            int timePeriod = Convert.ToInt32(model.Parameters[0].Value);
            // The second parameter is passed below as both the upper and the lower deviation
            // multiplier, so the two bands sit at the same distance from the middle line.
            int nbDevUp = Convert.ToInt32(model.Parameters[1].Value);
            int outBegIdx;
            int outNbElement;

            var tempUpperBand = new double[priceSeries.Close.Count];
            var tempMiddleBand = new double[priceSeries.Close.Count];
            var tempLowerBand = new double[priceSeries.Close.Count];

            // The range 0 to Count-1 asks for every bar. The copies below treat each temp array as
            // holding outNbElement results from index 0, the first of which belongs to bar
            // outBegIdx.
            IndicatorAnalysisFunction.CalcBoll(0, priceSeries.Close.Count - 1, priceSeries.Close.ToArray(),
                timePeriod, nbDevUp, nbDevUp, out outBegIdx, out outNbElement,
                tempUpperBand, tempMiddleBand, tempLowerBand);

            var upperBand = new double[priceSeries.Close.Count];
            var middleBand = new double[priceSeries.Close.Count];
            var lowerBand = new double[priceSeries.Close.Count]; 
            // Each Array.Copy shifts the results right by outBegIdx. With 100 closes, outBegIdx 19
            // and outNbElement 81, temp[0..80] lands in [19..99]. The using block only wraps the
            // copies in a Performance scope.
            using (var b = new ElviLor.Infrastructure.Performance("Copy RSI"))
            {
                Array.Copy(tempUpperBand, 0, upperBand, outBegIdx, outNbElement);
                Array.Copy(tempMiddleBand, 0, middleBand, outBegIdx, outNbElement);
                Array.Copy(tempLowerBand, 0, lowerBand, outBegIdx, outNbElement);
            }

            // Bars before outBegIdx would otherwise keep the default 0 and draw as a line along
            // zero; NaN leaves them undrawn. In the example above, bars 0 to 18 become NaN.
            for (var i = 0; i < outBegIdx; i++)
            {
                if (i < outBegIdx)
                {
                    upperBand[i] = Double.NaN;
                    middleBand[i] = Double.NaN;
                    lowerBand[i] = Double.NaN;
                }
            }


            // The upper band is stroked with a literal grey, while the MID and DOWN lines take the
            // MA3LineColor and MA2LineColor resources.
            var upperLine = new XyDataSeries<DateTime, double>() { SeriesName = "UPPER" };
            upperLine.Append(priceSeries.Time, upperBand);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = upperLine,
                Stroke = Color.FromRgb(0x84, 0x8e, 0xa0),
                StrokeThickness = 1,
                AntiAliasing = true
            });

            var brushMa3 = (SolidColorBrush)Application.Current.TryFindResource("MA3LineColor");
            var brushMa2 = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");

            var midLine = new XyDataSeries<DateTime, double>() { SeriesName = "MID" };
            midLine.Append(priceSeries.Time, middleBand);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = midLine,
                Stroke = brushMa3.Color,
                StrokeThickness = 1,
                AntiAliasing = true
            });

            var downLine = new XyDataSeries<DateTime, double>() { SeriesName = "DOWN" };
            downLine.Append(priceSeries.Time, lowerBand);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = downLine,
                Stroke = brushMa2.Color,
                StrokeThickness = 1,
                AntiAliasing = true
            });


            // The caption holds the period and the deviation, for example "(20,2)". It uses ASCII
            // parentheses, while the other builders use full-width ones.
            displayText = string.Format("({0},{1})", timePeriod, nbDevUp);

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateMA(BasePriceSeries priceSeries, out string displayText)
        {
            // MA draws one line per configured parameter, however many there are, and each line is
            // a moving average of the close at that parameter's period.
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.MA);
            var result = new List<BaseRenderableSeriesViewModel>();
            // The caption is built up across the loop. With periods 5, 10 and 20 it becomes
            // "（5,10,20）".
            displayText = "（";
            for (var i = 0; i < model.Parameters.Count; i++)
            {
                IndicatorParameter para = model.Parameters[i];
                int timePeriod = Convert.ToInt32(para.Value);
                var data = new XyDataSeries<DateTime, double>() { SeriesName = $"MA{para.Value}" };
                // A new MovingAverage is needed for each period because Push accumulates state.
                // Reusing one would carry the previous period's closes into the next line.
                var sma = new MovingAverage(timePeriod);
                // Only the last parameter gets no trailing comma. IndexOf finds para's first
                // position in the list, which equals i as long as each entry appears once.
                if (model.Parameters.IndexOf(para) == model.Parameters.Count - 1)
                {
                    displayText = displayText + timePeriod;
                }
                else
                {
                    displayText = displayText + timePeriod + ",";
                }

                var tempData = new List<double>(priceSeries.Close.Count);
                // Push is called once per close, in order, and Current is read right after each
                // push. This gives exactly one value per bar, so tempData lines up with Time.
                tempData.AddRange(priceSeries.Close.Select(close => sma.Push(close).Current));
                data.Append(priceSeries.Time, tempData);
                // Parameter i takes the resource MA{i+1}LineColor; for example, the third period
                // uses MA3LineColor. Its Color is read directly, so a resource must exist for
                // every configured period.
                SolidColorBrush colorBrush = (SolidColorBrush)Application.Current.TryFindResource($"MA{i + 1}LineColor");
                result.Add(new LineRenderableSeriesViewModel()
                {
                    DataSeries = data,
                    Stroke = colorBrush.Color,
                    StrokeThickness = 1,
                    AntiAliasing = true
                });

            }

            displayText = displayText + "）";

            double[] testData = new double[result[0].DataSeries.YValues.Count];
            result[0].DataSeries.YValues.CopyTo(testData, 0);
            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateVOLMA(BasePriceSeries priceSeries, out string displayText)
        {
            // Follows the same steps as CreateMA, but averages volume instead of close and
            // prefixes the caption with VOLMA.
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.VolMA);
            var result = new List<BaseRenderableSeriesViewModel>();
            displayText = "VOLMA（";
            for (var i = 0; i < model.Parameters.Count; i++)
            {
                var para = model.Parameters[i];
                int timePeriod = Convert.ToInt32(para.Value);
                var data = new XyDataSeries<DateTime, double>() { SeriesName = $"VOLMA{para.Value}" };
                var sma = new MovingAverage(timePeriod);
                if (model.Parameters.IndexOf(para) == model.Parameters.Count - 1)
                {
                    displayText = displayText + timePeriod;
                }
                else
                {
                    displayText = displayText + timePeriod + ",";
                }

                SolidColorBrush colorBrush = (SolidColorBrush)Application.Current.TryFindResource($"MA{i + 1}LineColor");
                // A fresh MovingAverage per period is pushed once per volume value, producing one
                // average per bar.
                List<double> tempData = priceSeries.Volume.Select(volume => sma.Push(volume).Current).ToList();

                // A length mismatch between Time and the averaged volume is only logged. Append
                // still runs afterwards with both collections as they are.
                if (priceSeries.Time.Count != tempData.Count)
                {
                    Logger.WriteLineError("CreateVOLMA(),priceSeries.Time.Count={0},tempData.Count={1}", priceSeries.Time.Count, tempData.Count);
                }
                data.Append(priceSeries.Time, tempData);
                result.Add(new LineRenderableSeriesViewModel()
                {
                    DataSeries = data,
                    Stroke = colorBrush.Color,
                    StrokeThickness = 1,
                    AntiAliasing = true
                });

            }

            displayText = displayText + "）";

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateMACD(BasePriceSeries priceSeries, out string displayText)
        {
            // MACD needs a settings model with three parameters, read in order and passed in the
            // same order to CalcMacd.
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.MACD);
            var result = new List<BaseRenderableSeriesViewModel>();
            int timePeriodAsk = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriodShort = Convert.ToInt32(model.Parameters[1].Value);
            int timePeriodLong = Convert.ToInt32(model.Parameters[2].Value);
            displayText = string.Format("（{0},{1},{2}）", timePeriodAsk, timePeriodShort, timePeriodLong);

            // The three arrays, sized to the bar count, are filled in place by CalcMacd. No
            // start-index shifting happens here, so whatever CalcMacd leaves in the early bars is
            // plotted as is.
            var diffData = new double[priceSeries.Close.Count];
            var deaData = new double[priceSeries.Close.Count];
            var macdData = new double[priceSeries.Close.Count];

            SolidColorBrush colorBrushDiff = (SolidColorBrush)Application.Current.TryFindResource("MA3LineColor");
            SolidColorBrush colorBrushDea = (SolidColorBrush)Application.Current.TryFindResource("MA1LineColor");

            IndicatorAnalysisFunction.CalcMacd(priceSeries.Close.ToArray(),
                    timePeriodAsk, timePeriodShort, timePeriodLong,
                    diffData, deaData, macdData);

            // DIFF is stroked with the MA1 colour and DEA with the MA3 colour.
            var diffDataSet = new XyDataSeries<DateTime, double>() { SeriesName = "DIFF" };
            diffDataSet.Append(priceSeries.Time, diffData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = diffDataSet,
                AntiAliasing = true,
                Stroke = colorBrushDea.Color
            });

            var deaDataSet = new XyDataSeries<DateTime, double>() { SeriesName = "DEA" };
            deaDataSet.Append(priceSeries.Time, deaData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = deaDataSet,
                AntiAliasing = true,
                Stroke = colorBrushDiff.Color
            });
            var macdDataSet = new XyDataSeries<DateTime, double>() { SeriesName = "MACD" };

            // MacdPaletteProvier supplies per-point colours for the histogram columns.
            var paletteProvier = new MacdPaletteProvier();
            macdDataSet.Append(priceSeries.Time, macdData);
            // Insert at 0 puts the MACD columns ahead of DIFF and DEA in the list, so the columns
            // come first and the two lines after them.
            result.Insert(0, new ColumnRenderableSeriesViewModel()
            {
                DataSeries = macdDataSet,
                AntiAliasing = false,
                DataPointWidth = 0.72,
                PaletteProvider = paletteProvier

            });

            return result;
        }


        private static List<BaseRenderableSeriesViewModel> CreateRSI(BasePriceSeries priceSeries, out string displayText)
        {
            // This Performance scope covers the whole method, including the early null return,
            // because that return happens inside the using block.
            using (var a = new ElviLor.Infrastructure.Performance("Creat RSI"))
            {
                displayText = "";
                var model =
                  IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(
                      x => x.IndicatorType == IndicatorType.RSI);
                // Returns null, not an empty list, when no RSI settings exist; displayText has
                // already been set to an empty string.
                if (model == null)
                    return null;

                int outBegIdx1, outBegIdx2, outBegIdx3, outNbElement1, outNbElement2, outNbElement3;
                int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
                int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
                int timePeriod3 = Convert.ToInt32(model.Parameters[2].Value);
                displayText = string.Format("（{0},{1},{2}）", timePeriod1, timePeriod2, timePeriod3);

                var tempRsiData1 = new double[priceSeries.Close.Count];
                var tempRsiData2 = new double[priceSeries.Close.Count];
                var tempRsiData3 = new double[priceSeries.Close.Count];

                using (var b = new ElviLor.Infrastructure.Performance("Cacl RSI"))
                {
                    // Three independent passes over the same closes, one per period. Each pass
                    // reports its own start index and element count into separate variables.
                    IndicatorAnalysisFunction.CalcRSI(0, priceSeries.Close.Count - 1, priceSeries.Close.ToArray(),
                        timePeriod1, out outBegIdx1, out outNbElement1, tempRsiData1);

                    IndicatorAnalysisFunction.CalcRSI(0, priceSeries.Close.Count - 1, priceSeries.Close.ToArray(),
                      timePeriod2, out outBegIdx2, out outNbElement2, tempRsiData2);

                    IndicatorAnalysisFunction.CalcRSI(0, priceSeries.Close.Count - 1, priceSeries.Close.ToArray(),
                        timePeriod3, out outBegIdx3, out outNbElement3, tempRsiData3);
                }

                var RSIFine1 = new double[priceSeries.Close.Count];
                var RSIFine2 = new double[priceSeries.Close.Count];
                var RSIFine3 = new double[priceSeries.Close.Count];

                using (var c = new ElviLor.Infrastructure.Performance("Copy RSI"))
                {
                    // Each result is shifted right by its own start index, as in CreateBOLL, so
                    // the three lines can start at different bars.
                    Array.Copy(tempRsiData1, 0, RSIFine1, outBegIdx1, outNbElement1);
                    Array.Copy(tempRsiData2, 0, RSIFine2, outBegIdx2, outNbElement2);
                    Array.Copy(tempRsiData3, 0, RSIFine3, outBegIdx3, outNbElement3);
                }

                // The loop bound is the third start index, and each array is set to NaN only where
                // i is below its own start index.
                for (var i = 0; i < outBegIdx3; i++)
                {
                    if (i < outBegIdx1)
                        RSIFine1[i] = Double.NaN;
                    if (i < outBegIdx2)
                        RSIFine2[i] = Double.NaN;
                    if (i < outBegIdx3)
                        RSIFine3[i] = Double.NaN;
                }
                SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
                var result = new List<BaseRenderableSeriesViewModel>();

                var rsi1 = new XyDataSeries<DateTime, double>() { SeriesName = "RSI1" };
                rsi1.Append(priceSeries.Time, RSIFine1);
                // RSI1 uses GetMainOrangeColor, RSI2 uses MA2LineColor and RSI3 uses the literal
                // pink.
                result.Add(new LineRenderableSeriesViewModel()
                {
                    DataSeries = rsi1,
                    AntiAliasing = true,
                    Stroke = GetMainOrangeColor()
                });

                var rsi2 = new XyDataSeries<DateTime, double>() { SeriesName = "RSI2" };
                rsi2.Append(priceSeries.Time, RSIFine2);
                result.Add(new LineRenderableSeriesViewModel()
                {
                    DataSeries = rsi2,
                    AntiAliasing = true,
                    Stroke = brushOrange.Color
                });

                var rsi3 = new XyDataSeries<DateTime, double>() { SeriesName = "RSI3" };
                rsi3.Append(priceSeries.Time, RSIFine3);
                result.Add(new LineRenderableSeriesViewModel()
                {
                    DataSeries = rsi3,
                    AntiAliasing = true,
                    Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
                });

                return result;
            }
        }

        private static List<BaseRenderableSeriesViewModel> CreateKDJ(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.KDJ);
            // Returns null when no KDJ settings model exists, after displayText has already been
            // set to an empty string.
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
            int timePeriod3 = Convert.ToInt32(model.Parameters[2].Value);
            displayText = string.Format("（{0},{1},{2}）", timePeriod1, timePeriod2, timePeriod3);

            double[] output1, output2, output3;
            var result = new List<BaseRenderableSeriesViewModel>();
            // CalcKDJ takes high, low and close and returns the K, D and J arrays as out values;
            // the three periods follow the outputs in the argument list. No warm-up padding is
            // applied here, so the arrays are plotted exactly as returned.
            IndicatorAnalysisFunction.CalcKDJ(priceSeries.High.ToArray(),
                    priceSeries.Low.ToArray(),
                    priceSeries.Close.ToArray(),
                    out output1, out output2, out output3, timePeriod1, timePeriod2, timePeriod3);

            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");


            var k = new XyDataSeries<DateTime, double>() { SeriesName = "K" };
            k.Append(priceSeries.Time, output1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = k,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });


            var d = new XyDataSeries<DateTime, double>() { SeriesName = "D" };
            d.Append(priceSeries.Time, output2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = d,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            var j = new XyDataSeries<DateTime, double>() { SeriesName = "J" };
            j.Append(priceSeries.Time, output3);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = j,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateWR(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.WR);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
            displayText = string.Format("（{0},{1}）", timePeriod1, timePeriod2);

            int outBegIdx1, outBegIdx2, outNbElement1, outNbElement2;


            var tempData1 = new double[priceSeries.Open.Count];
            var tempData2 = new double[priceSeries.Open.Count];

            // Both WR calls use Open.Count as the bar count, so Open, High, Low, Close and Time
            // have to be the same length.
            IndicatorAnalysisFunction.CalcWR(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
                priceSeries.Low.ToArray(), priceSeries.Close.ToArray(),
                timePeriod1, out outBegIdx1, out outNbElement1, tempData1);

            IndicatorAnalysisFunction.CalcWR(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
          priceSeries.Low.ToArray(), priceSeries.Close.ToArray(),
          timePeriod2, out outBegIdx2, out outNbElement2, tempData2);

            var wrData1 = new double[priceSeries.Open.Count];
            var wrData2 = new double[priceSeries.Open.Count];

            // The shift is done by hand here instead of with Array.Copy: bar i reads temp[i -
            // outBegIdx], so with outBegIdx 13, bar 13 gets temp[0]. Because the temp arrays have
            // Count entries and i - outBegIdx is always below Count, every read stays in range.
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx1)
                {
                    wrData1[i] = Double.NaN;
                }
                else
                {
                    wrData1[i] = tempData1[i - outBegIdx1];
                }

                if (i < outBegIdx2)
                {
                    wrData2[i] = Double.NaN;
                }
                else
                {
                    wrData2[i] = tempData2[i - outBegIdx2];
                }
            }

            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            var result = new List<BaseRenderableSeriesViewModel>();
            var wr1 = new XyDataSeries<DateTime, double>() { SeriesName = "WR1" };
            wr1.Append(priceSeries.Time, wrData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = wr1,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            var wr2 = new XyDataSeries<DateTime, double>() { SeriesName = "WR2" };
            wr2.Append(priceSeries.Time, wrData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = wr2,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateDMI(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.DMI);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
            displayText = string.Format("（{0},{1}）", timePeriod1, timePeriod2);
            // DMI reuses outBegIdx1 and outNbElement1 for all four calls. Each padding loop must
            // therefore run right after its own call, before the next call overwrites them.
            int outBegIdx1, outNbElement1;

            var tempData1 = new double[priceSeries.Open.Count];
            var tempData2 = new double[priceSeries.Open.Count];
            var tempData3 = new double[priceSeries.Open.Count];
            var tempData4 = new double[priceSeries.Open.Count];
            // PDI, MDI, ADX and ADXR each receive both periods and write into their own temp
            // array, so the four results never share storage.
            IndicatorAnalysisFunction.CalcPDI(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
                priceSeries.Low.ToArray(), priceSeries.Close.ToArray(), timePeriod1, timePeriod2,
                out outBegIdx1, out outNbElement1, tempData1);


            var pdiData = new double[priceSeries.Open.Count];
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx1)
                {
                    pdiData[i] = Double.NaN;
                }
                else
                {
                    pdiData[i] = tempData1[i - outBegIdx1];
                }

            }

            IndicatorAnalysisFunction.CalcMDI(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
                priceSeries.Low.ToArray(), priceSeries.Close.ToArray(), timePeriod1, timePeriod2,
                out outBegIdx1, out outNbElement1, tempData2);



            var mdiData = new double[priceSeries.Open.Count];
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx1)
                {
                    mdiData[i] = Double.NaN;
                }
                else
                {
                    mdiData[i] = tempData2[i - outBegIdx1];
                }
            }

            IndicatorAnalysisFunction.CalcADX(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
                priceSeries.Low.ToArray(), priceSeries.Close.ToArray(), timePeriod1, timePeriod2,
                out outBegIdx1, out outNbElement1, tempData3);

            var adxData = new double[priceSeries.Open.Count];
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx1)
                {
                    adxData[i] = Double.NaN;
                }
                else
                {
                    adxData[i] = tempData3[i - outBegIdx1];
                }

            }
            IndicatorAnalysisFunction.CalcADXR(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
                priceSeries.Low.ToArray(), priceSeries.Close.ToArray(), timePeriod1, timePeriod2,
                out outBegIdx1, out outNbElement1, tempData4);

            var adxrData = new double[priceSeries.Open.Count];
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx1)
                {
                    adxrData[i] = Double.NaN;
                }
                else
                {
                    adxrData[i] = tempData4[i - outBegIdx1];
                }

            }
            // PDI uses GetMainOrangeColor, MDI uses MA2LineColor, ADX the literal pink and ADXR
            // MA3LineColor.
            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            SolidColorBrush brushMa3 = (SolidColorBrush)Application.Current.TryFindResource("MA3LineColor");

            var result = new List<BaseRenderableSeriesViewModel>();

            var pdi = new XyDataSeries<DateTime, double>() { SeriesName = "PDI" };
            pdi.Append(priceSeries.Time, pdiData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = pdi,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            var mdi = new XyDataSeries<DateTime, double>() { SeriesName = "MDI" };
            mdi.Append(priceSeries.Time, mdiData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = mdi,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            var adx = new XyDataSeries<DateTime, double>() { SeriesName = "ADX" };
            adx.Append(priceSeries.Time, adxData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = adx,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });

            var adxr = new XyDataSeries<DateTime, double>() { SeriesName = "ADXR" };
            adxr.Append(priceSeries.Time, adxrData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = adxr,
                AntiAliasing = true,
                Stroke = brushMa3.Color
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateCCI(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.CCI);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            displayText = string.Format("（{0}）", timePeriod1);

            int outBegIdx, outNbElement;
            var tempData1 = new double[priceSeries.Open.Count];


            // CCI reads high, low and close; its single period comes from the first parameter.
            IndicatorAnalysisFunction.CalcCCI(0, priceSeries.Open.Count - 1, priceSeries.High.ToArray(),
                priceSeries.Low.ToArray(), priceSeries.Close.ToArray(),
                timePeriod1, out outBegIdx, out outNbElement, tempData1);

            var cciData = new double[priceSeries.Open.Count];
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx)
                {
                    cciData[i] = Double.NaN;
                }
                else
                {
                    cciData[i] = tempData1[i - outBegIdx];
                }

            }

            var result = new List<BaseRenderableSeriesViewModel>();
            var cci = new XyDataSeries<DateTime, double>() { SeriesName = "CCI" };
            cci.Append(priceSeries.Time, cciData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = cci,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateOBV(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.CCI);
            if (model == null)
                return null;

            int outBegIdx, outNbElement;
            var tempData1 = new double[priceSeries.Open.Count];

            // Volume.Select(x => x).ToArray() turns the volume collection into an array for
            // CalcOBV, which takes close and volume.
            IndicatorAnalysisFunction.CalcOBV(0, priceSeries.Open.Count - 1, priceSeries.Close.ToArray(),
                priceSeries.Volume.Select(x => x).ToArray(), out outBegIdx, out outNbElement, tempData1);
            var obvData = new double[priceSeries.Open.Count];
            // Uses the same hand-written shift as CreateWR, with NaN on bars before outBegIdx.
            for (var i = 0; i < priceSeries.Open.Count; i++)
            {
                if (i < outBegIdx)
                {
                    obvData[i] = Double.NaN;
                }
                else
                {
                    obvData[i] = tempData1[i - outBegIdx];
                }

            }


            var result = new List<BaseRenderableSeriesViewModel>();
            var obv = new XyDataSeries<DateTime, double>() { SeriesName = "OBV" };
            obv.Append(priceSeries.Time, obvData);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = obv,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreatePSY(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.PSY);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
            displayText = string.Format("（{0},{1}）", timePeriod1, timePeriod2);


            var tempData1 = new double[priceSeries.Open.Count];

            // CalcPSY writes its values straight into tempData1 and returns no start index, so
            // nothing is padded here.
            IndicatorAnalysisFunction.CalcPSY(0, priceSeries.Open.Count - 1, priceSeries.Close.ToArray(),
                timePeriod1, timePeriod2, tempData1);
            // PSYMA is a moving average of the PSY values themselves, using the second period,
            // which CalcPSY also received.
            var sma = new MovingAverage(timePeriod2);

            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            var result = new List<BaseRenderableSeriesViewModel>();

            var psy = new XyDataSeries<DateTime, double>() { SeriesName = "PSY" };
            psy.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = psy,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            var data = new XyDataSeries<DateTime, double>() { SeriesName = "PSYMA" };
            // The Select is lazy, so sma is pushed while Append enumerates, one value per PSY
            // point in order.
            data.Append(priceSeries.Time, tempData1.ToList().Select(x => sma.Push(x).Current));
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = data,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });
            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateBIAS(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.BIAS);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
            int timePeriod3 = Convert.ToInt32(model.Parameters[2].Value);
            displayText = string.Format("（{0},{1},{2}）", timePeriod1, timePeriod2, timePeriod3);

            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];
            var tempData3 = new double[count];

            // CalcBias runs three times on the same closes, once per period, and each call writes
            // a full-length array in place.
            IndicatorAnalysisFunction.CalcBias(0, count - 1, priceSeries.Close.ToArray(),
                timePeriod1, tempData1);

            IndicatorAnalysisFunction.CalcBias(0, count - 1, priceSeries.Close.ToArray(),
                timePeriod2, tempData2);

            IndicatorAnalysisFunction.CalcBias(0, count - 1, priceSeries.Close.ToArray(),
                timePeriod3, tempData3);

            var result = new List<BaseRenderableSeriesViewModel>();
            var bias1 = new XyDataSeries<DateTime, double>() { SeriesName = "BIAS1" };
            bias1.Append(priceSeries.Time, tempData1);
            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            // Only BIAS1 sets DrawNaNAs to ClosedLines, so that line joins across NaN points,
            // while BIAS2 and BIAS3 keep the series default.
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = bias1,
                AntiAliasing = true,
                DrawNaNAs = LineDrawMode.ClosedLines,
                Stroke = GetMainOrangeColor()
            });

            var bias2 = new XyDataSeries<DateTime, double>() { SeriesName = "BIAS2" };
            bias2.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = bias2,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            var bias3 = new XyDataSeries<DateTime, double>() { SeriesName = "BIAS3" };
            bias3.Append(priceSeries.Time, tempData3);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = bias3,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateENV(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.ENV);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            displayText = string.Format("（{0}）", timePeriod1);


            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];

            // CalcENV fills both the upper and the lower envelope from one period in a single
            // call.
            IndicatorAnalysisFunction.CalcENV(0, count - 1, priceSeries.Close.ToArray(),
                timePeriod1, tempData1, tempData2);


            var result = new List<BaseRenderableSeriesViewModel>();

            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            var upper = new XyDataSeries<DateTime, double>() { SeriesName = "UPPER" };
            upper.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = upper,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            var lower = new XyDataSeries<DateTime, double>() { SeriesName = "LOWER" };
            lower.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = lower,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateARBR(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.ARBR);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            displayText = string.Format("（{0}）", timePeriod1);


            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];

            // CalcARBR takes the period first, then close, open, low and high in that order. Its
            // AR and BR outputs replace the two arrays allocated above.
            IndicatorAnalysisFunction.CalcARBR(timePeriod1,
                priceSeries.Close.ToArray(), priceSeries.Open.ToArray(), priceSeries.Low.ToArray(), priceSeries.High.ToArray(),
                out tempData1, out tempData2);


            var result = new List<BaseRenderableSeriesViewModel>();

            var ar = new XyDataSeries<DateTime, double>() { SeriesName = "AR" };
            ar.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = ar,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            SolidColorBrush brushMa1 = (SolidColorBrush)Application.Current.TryFindResource("MA1LineColor");
            var br = new XyDataSeries<DateTime, double>() { SeriesName = "BR" };
            br.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = br,
                AntiAliasing = true,
                Stroke = brushMa1.Color
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateDKX(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.ARBR);
            if (model == null)
                return null;

            // The caption is the fixed text DKX. No parameter is read from the settings model,
            // which only decides whether null is returned.
            displayText = "DKX";


            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];

            // The value 10 is passed as the first argument of CalcDKX. The two outputs become the
            // series named B and D.
            IndicatorAnalysisFunction.CalcDKX(10, priceSeries.Open.ToArray(), priceSeries.Close.ToArray(),
                priceSeries.High.ToArray(), priceSeries.Low.ToArray(), out tempData1, out tempData2);

            var result = new List<BaseRenderableSeriesViewModel>();

            var a = new XyDataSeries<DateTime, double>() { SeriesName = "B" };
            a.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = a,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            SolidColorBrush brushMa1 = (SolidColorBrush)Application.Current.TryFindResource("MA1LineColor");
            var d = new XyDataSeries<DateTime, double>() { SeriesName = "D" };
            d.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = d,
                AntiAliasing = true,
                Stroke = brushMa1.Color
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateCR(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.CR);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);
            int timePeriod3 = Convert.ToInt32(model.Parameters[2].Value);
            int timePeriod4 = Convert.ToInt32(model.Parameters[3].Value);

            displayText = string.Format("（{0},{1},{2},{3}）", timePeriod1, timePeriod2, timePeriod3, timePeriod4);

            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];
            var tempData3 = new double[count];
            var tempData4 = new double[count];

            // All four periods go to a single CalcCR call, whose four outputs become CR, CRM1,
            // CRM2 and CRM3 in that order.
            IndicatorAnalysisFunction.CalcCR(timePeriod1, timePeriod2, timePeriod3, timePeriod4,
                priceSeries.Open.ToArray(), priceSeries.Close.ToArray(), priceSeries.High.ToArray(), priceSeries.Low.ToArray(),
                out tempData1, out tempData2, out tempData3, out tempData4);

            SolidColorBrush brushMa2 = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            SolidColorBrush brushMa3 = (SolidColorBrush)Application.Current.TryFindResource("MA3LineColor");

            var result = new List<BaseRenderableSeriesViewModel>();


            var cr = new XyDataSeries<DateTime, double>() { SeriesName = "CR" };
            cr.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = cr,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            var crma1 = new XyDataSeries<DateTime, double>() { SeriesName = "CRM1" };
            crma1.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = crma1,
                AntiAliasing = true,
                Stroke = brushMa2.Color
            });

            var crma2 = new XyDataSeries<DateTime, double>() { SeriesName = "CRM2" };
            crma2.Append(priceSeries.Time, tempData3);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = crma2,
                AntiAliasing = true,
                Stroke = Color.FromRgb(0xff, 0x3e, 0x81)
            });

            var crma3 = new XyDataSeries<DateTime, double>() { SeriesName = "CRM3" };
            crma3.Append(priceSeries.Time, tempData4);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = crma3,
                AntiAliasing = true,
                Stroke = brushMa3.Color
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateROC(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.ROC);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);

            displayText = string.Format("（{0},{1}）", timePeriod1, timePeriod2);
            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];

            // CalcROC returns the ROC line and its average in one call, and both are plotted
            // without padding.
            IndicatorAnalysisFunction.CalcROC(timePeriod1, timePeriod2, priceSeries.Close.ToArray(), out tempData1, out tempData2);


            var result = new List<BaseRenderableSeriesViewModel>();

            var roc = new XyDataSeries<DateTime, double>() { SeriesName = "ROC" };
            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            roc.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = roc,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            var rocma = new XyDataSeries<DateTime, double>() { SeriesName = "ROCMA" };
            rocma.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = rocma,
                AntiAliasing = true,
                Stroke = brushOrange.Color
            });

            return result;
        }

        private static List<BaseRenderableSeriesViewModel> CreateTRIX(BasePriceSeries priceSeries, out string displayText)
        {
            displayText = "";
            IndicatorSettingModel model = IndicatorSettingManager.IndicatorMergedSettings.FirstOrDefault(x => x.IndicatorType == IndicatorType.TRIX);
            if (model == null)
                return null;

            int timePeriod1 = Convert.ToInt32(model.Parameters[0].Value);
            int timePeriod2 = Convert.ToInt32(model.Parameters[1].Value);

            displayText = string.Format("（{0},{1}）", timePeriod1, timePeriod2);
            int count = priceSeries.Open.Count;
            var tempData1 = new double[count];
            var tempData2 = new double[count];

            // CalcTRIX returns TRIX and TRMA in one call from the two periods, and both are
            // plotted without padding.
            IndicatorAnalysisFunction.CalcTRIX(timePeriod1, timePeriod2, priceSeries.Close.ToArray(), out tempData1, out tempData2);

            SolidColorBrush brushMa2 = (SolidColorBrush)Application.Current.TryFindResource("MA2LineColor");
            var result = new List<BaseRenderableSeriesViewModel>();
            var trix = new XyDataSeries<DateTime, double>() { SeriesName = "TRIX" };
            trix.Append(priceSeries.Time, tempData1);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = trix,
                AntiAliasing = true,
                Stroke = GetMainOrangeColor()
            });

            var trma = new XyDataSeries<DateTime, double>() { SeriesName = "TRMA" };
            trma.Append(priceSeries.Time, tempData2);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = trma,
                AntiAliasing = true,
                Stroke = brushMa2.Color
            });


            return result;
        }

        /// <summary>
        /// Unlike the other resource lookups in this class, a missing MA4LineColor resource does
        /// not throw here.
        /// </summary>
        private static Color GetMainOrangeColor()
        {
            SolidColorBrush brushOrange = (SolidColorBrush)Application.Current.TryFindResource("MA4LineColor");
            if (brushOrange != null)
            {
                return brushOrange.Color;
            }
            // Transparent is the fallback, so the line is still built but draws invisibly.
            return Colors.Transparent;
        }

        /// <summary>
        /// Builds the LHSK pair: an upper line, and a lower line that carries point markers and
        /// text annotations at signal bars.
        /// </summary>
        private static List<BaseRenderableSeriesViewModel> CreateLHSK(BasePriceSeries priceSeries, out string displayText, out AnnotationCollection annotatioCollection)
        {

            // The LHSKShortLineColor brush is held in longColor and strokes the lower line, while
            // the LHSKLongLineColor brush is held in shortColor and strokes the upper line.
            var longColor = (SolidColorBrush)Application.Current.TryFindResource("LHSKShortLineColor");
            var shortColor = (SolidColorBrush)Application.Current.TryFindResource("LHSKLongLineColor");

            var shortTextColor = (SolidColorBrush)Application.Current.TryFindResource("LHSKShortTextColor");
            var longTextColor = (SolidColorBrush)Application.Current.TryFindResource("LHSKLongTextColor");

            var markerSelectedPointMarker = (BitmapSpriteBase)Application.Current.TryFindResource("SelectedPointMarker");

            annotatioCollection = new AnnotationCollection();

            displayText = "";

            var n = priceSeries.Open.Count;
            int[] points = new int[n];
            double[] lowerPoints = new double[n];
            double[] upperPoints = new double[n];

            // CalcLHSK gets high and low with two fixed arguments of 3. It returns the upper and
            // lower arrays and a per-bar signal code, all replacing the allocations above.
            IndicatorAnalysisFunction.CalcLHSK(priceSeries.High.ToArray(), priceSeries.Low.ToArray(), 3, 3, out upperPoints, out lowerPoints, out points);

            var result = new List<BaseRenderableSeriesViewModel>();
            //状态 0观望 1开多 2开空

            var trendLine = new XyDataSeries<DateTime, double>() { SeriesName = "" };
            trendLine.Append(priceSeries.Time, upperPoints);
            result.Add(new LineRenderableSeriesViewModel()
            {
                DataSeries = trendLine,
                AntiAliasing = true,
                Stroke = shortColor.Color
            });

            var changeLine = new XyDataSeries<DateTime, double>() { SeriesName = "" };
            // The lower line's view model is created before its data series is filled. DataSeries
            // is assigned only after the append that attaches the metadata.
            var lineConnect = new LineRenderableSeriesViewModel()
            {
                AntiAliasing = true,
                Stroke = longColor.Color,
                PointMarker = pointMarker,
                SelectedPointMarker = markerSelectedPointMarker
            };

            List<IPointMetadata> selectedPoints = new List<IPointMetadata>();

            // Adds one metadata entry per bar, so selectedPoints stays aligned with Time and
            // lowerPoints.
            for (int i = 0; i < points.Length; i++)
            {
                SelectedPointMetadata point = new SelectedPointMetadata();
                int item2 = points[i];

                if (item2 != 0)
                {
                    TextAnnotation txt = new TextAnnotation();
                    txt.X1 = i;
                    // Signal code 1 gets the long text colour and code 2 the short text colour.
                    // Both place the label at the lower line's value on that bar, with X1 as the
                    // bar index.
                    if (item2 == 1)
                    {
                        txt.Y1 = lowerPoints[i];
                        txt.X1 = i;
                        txt.Text = "开多";
                        txt.Foreground = longTextColor;
                    }
                    else if (item2 == 2)
                    {
                        txt.Y1 = lowerPoints[i];
                        txt.X1 = i;
                        txt.Text = "开空";
                        txt.Foreground = shortTextColor;
                    }
                    // Any nonzero code marks the point as selected and adds the annotation. A code
                    // other than 1 or 2 adds an annotation whose text is never set.
                    point.IsSelected = true;
                    annotatioCollection.Add(txt);
                }
                selectedPoints.Add(point);
            }

            // Attaching the metadata here is what makes SelectedPointMarker appear on the signal
            // bars of the lower line.
            changeLine.Append(priceSeries.Time, lowerPoints, selectedPoints);
            lineConnect.DataSeries = changeLine;

            // The upper line is added first and the marked lower line second.
            result.Add(lineConnect);

            return result;
        }
    }
}
