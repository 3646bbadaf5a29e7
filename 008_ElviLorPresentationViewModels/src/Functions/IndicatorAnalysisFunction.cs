/*
 * Computes technical-analysis indicators over parallel price arrays (open, high, low, close,
 * volume) for charting. One group of methods wraps TA-Lib Core functions: they return true only on
 * RetCode.Success, and they report the first valid input index and the value count through out
 * parameters. The other methods compute their results in-house into arrays aligned index-for-index
 * with the input, and many leave NaN where a window is not yet full. Composite indicators such as
 * KDJ, DKBY, QSMD, QSPD and ZJMD are built from shared helpers: CalcMA, CalcEMA, CalcRecursiveEMA,
 * CalcSimpleMovingAverage and the rolling MaxInInterval, MinInInterval and MoveingAverage. The
 * signal methods return SciChart BoxAnnotation collections that use control templates loaded once
 * by the static constructor, so Application.Current and its resources must exist before this class
 * is first touched.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SciChart.Charting.Visuals.Annotations;
using SciChart.Data.Model;
using System.Windows.Media;
using System.Windows;
using System.Windows.Controls;
using ElviLor.Core;
using System.Data;
using ElviLor.Infrastructure.Enums;
using ElviLor.DataManager;
using ElviLor.Infrastructure.Models;
using ElviLor.Infrastructure.Models.SciData;

namespace ElviLor.Presentation.ViewModels.Functions
{
    /// <summary>
    /// 指标分析计算
    /// </summary>
    public class IndicatorAnalysisFunction
    {
        /// <summary>
        /// Template for the "空" marks that CalcQSMD draws above a bar's high. It is null if the
        /// resource key is missing, because TryFindResource returns null in that case.
        /// </summary>
        private static ControlTemplate UpBoxAn;
        /// <summary>
        /// Template for the "多" marks that CalcQSMD draws below a bar's low.
        /// </summary>
        private static ControlTemplate DownBoxAn;
        /// <summary>
        /// Template for the "B" marks that CalcZJMD places just above its low line.
        /// </summary>
        private static ControlTemplate ZJMDBBoxAn;
        /// <summary>
        /// Template for the "S" marks that CalcZJMD places just below its high line.
        /// </summary>
        private static ControlTemplate ZJMDSBoxAn;
        /// <summary>
        /// Foreground brush for the "B" marks in CalcZJMD.
        /// </summary>
        private static SolidColorBrush greenColor;

        /// <summary>
        /// Runs once, before the first use of any static member. The four templates use
        /// TryFindResource, so a missing key only leaves that field null. FindResource throws when
        /// "GreenColor" is missing, and that would surface as a TypeInitializationException on
        /// every later call into this class.
        /// </summary>
        static IndicatorAnalysisFunction()
        {
            UpBoxAn = Application.Current.TryFindResource("UpBoxAnTemplate") as ControlTemplate;
            DownBoxAn = Application.Current.TryFindResource("DownBoxAnTemplate") as ControlTemplate;
            ZJMDBBoxAn = Application.Current.TryFindResource("ZJMDBBoxAnTemplate") as ControlTemplate;
            ZJMDSBoxAn = Application.Current.TryFindResource("ZJMDSBoxAnTemplate") as ControlTemplate;
            greenColor = (SolidColorBrush)Application.Current.FindResource("GreenColor");
        }
        /// <summary>
        /// 计算TaLib
        /// </summary>
        /// <param name="inClose"></param>
        /// <param name="sPeriod"></param>
        /// <param name="lPeriod"></param>
        /// <param name="mPeriod"></param>
        /// <param name="outDIFF"></param>
        /// <param name="outDEA"></param>
        /// <param name="outMacdHist"></param>
        /// <returns></returns>
        public static bool CalcMacdByTaLib(int start, int end, double[] inClose, int sPeriod, int lPeriod, int mPeriod, double[] outDIFF, double[] outDEA, double[] outMacdHist, out int outBegIdx, out int outNBElement)
        {
            // TA-Lib writes results packed from output index 0. outBegIdx is the first input index
            // that has a value, and outNBElement is how many values were written. The caller must
            // size the three output arrays and shift the results to align them with the bars.
            var retCode = TicTacTec.TA.Library.Core.Macd(start,end,inClose, sPeriod, lPeriod, mPeriod, out outBegIdx, out outNBElement, outDIFF, outDEA, outMacdHist);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算Macd
        /// https://github.com/FreeQuant/FreeQuant/blob/master/Indicators/Macd.cs
        /// 
        /// Macd国内的公式错误，网上一般都是错误的
        /// 原公式http://baike.baidu.com/view/85498.htm
        /// </summary>
        /// <param name="inClose"></param>
        /// <param name="sPeriod"></param>
        /// <param name="lPeriod"></param>
        /// <param name="mPeriod"></param>
        /// <param name="outDIFF"></param>
        /// <param name="outDEA"></param>
        /// <param name="outMACDHist"></param>
        /// <returns></returns>
        public static bool CalcMacd(double[] inClose, int sPeriod, int lPeriod, int mPeriod, double[] outDIFF, double[] outDEA, double[] outMACDHist)
        {
            // Any exception is logged and turned into a false result. An example is an output
            // array shorter than inClose, which throws IndexOutOfRangeException.
            try
            {
                //计算DIF
                double[] sEMAList = CalcRecursiveEMA(sPeriod, inClose);
                double[] lEMAList = CalcRecursiveEMA(lPeriod, inClose);
                // DIFF is the short EMA minus the long EMA, both seeded with the first close. With
                // closes 10 and 11, sPeriod 12 and lPeriod 26: the short EMA at bar 1 is 132/13 ≈
                // 10.154, the long EMA is 272/27 ≈ 10.074, so DIFF[1] ≈ 0.080 and DIFF[0] = 0.
                for (int i = 0; i < inClose.Length; i++)
                {
                    outDIFF[i] = sEMAList[i]- lEMAList[i];
                }
                // DEA is the recursive EMA of the whole outDIFF array, so its length is
                // outDIFF.Length and outDEA must be at least that long. Continuing the example
                // with mPeriod 9: DEA[0] = 0 and DEA[1] = 2 × 0.080 / 10 ≈ 0.016.
                double[] macdDemaData = CalcRecursiveEMA(mPeriod, outDIFF);
                for (int i = 0; i < macdDemaData.Length; i++)
                {
                    outDEA[i] = macdDemaData[i];
                }
                //TaLib的计算方法
                for (int i = 0; i < inClose.Length; i++)
                {
                    // The histogram is twice DIFF minus DEA. In the example that gives 2 × (0.080
                    // − 0.016) ≈ 0.128 at bar 1.
                    outMACDHist[i] = 2 * (outDIFF[i] - outDEA[i]);
                }
            }
            catch (Exception ex)
            {
                // Only this path logs. Success returns true after all three output arrays have
                // been filled.
                Logger.WriteLineError(ex.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// 计算Boll 
        /// http://baike.sogou.com/v64741.htm
        /// </summary>
        /// <param name="optInNbDevUp">上轨线标准差(方差)</param>
        /// <param name="optInNbDevDn">下轨线标准差(方差)</param>
        /// <returns></returns>
        public static bool CalcBoll(int startIdx, int endIdx, double[] inReal, int optInTimePeriod, double optInNbDevUp, double optInNbDevDn,out int outBegIdx, out int outNBElement, double[] outRealUpperBand, double[] outRealMiddleBand, double[] outRealLowerBand, TicTacTec.TA.Library.Core.MAType optInMAType = TicTacTec.TA.Library.Core.MAType.Sma)
        {
            // The MA type goes to TA-Lib ahead of the out parameters, which differs from this
            // method's own parameter order. Like the other TA-Lib wrappers, the bands come back
            // packed from index 0, starting at outBegIdx.
            var retCode = TicTacTec.TA.Library.Core.Bbands(startIdx,endIdx,inReal, optInTimePeriod, optInNbDevUp, optInNbDevDn,optInMAType,out outBegIdx, out outNBElement, outRealUpperBand, outRealMiddleBand, outRealLowerBand);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// KDJ国内外计算方法有差距，
        /// （指标来源：威廉·杜尔研究出的KD基础上进行修改而得。）
        /// KD和KDJ计算区别
        /// 反正国内的方法计算出来的和软件的一样
        /// </summary>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <param name="closeData"></param>
        /// <param name="k"></param>
        /// <param name="d"></param>
        /// <param name="j"></param>
        /// <param name="period1"></param>
        /// <param name="period2"></param>
        /// <param name="period3"></param>
        /// <returns></returns>
        public static bool CalcKDJ(double[] highData, double[] lowData, double[] closeData, out double[] k, out double[] d, out double[] j, int period1 = 9, int period2 = 3, int period3 = 3)
        {
            // highData and lowData must be at least as long as closeData, because they are read at
            // every close index.
            int dataLength = closeData.Length;
            // 国内计算的方法
            double[] RSV = new double[dataLength];
            var lowNList = MinInInterval(lowData, period1);
            var highNList = MaxInInterval(highData, period1);
            for (int i = 0; i < dataLength; i++)
            {
                // RSV places the close within the lowest-low to highest-high range of the last
                // period1 bars. The window is shorter for the first period1 − 1 bars. For example,
                // close 12 with range 10 to 14 gives 50. When the window's high equals its low,
                // the double division by zero yields NaN or an infinity, and that value carries
                // into K, D and J.
                RSV[i] = (closeData[i] - lowNList[i]) / (highNList[i] - lowNList[i]) * 100;
            }


            // K and D use the weight-1 smoothing of CalcSimpleMovingAverage, seeded with their
            // first input. With RSV 50 then 80 and period 3: K is 50 then (80 + 2 × 50) / 3 = 60,
            // and D is 50 then (60 + 2 × 50) / 3 = 53.33.
            k = CalcSimpleMovingAverage(RSV, period2, 1);
            d = CalcSimpleMovingAverage(k, period3, 1);
            j = new double[k.Length];
            for (int i = 0; i < k.Length; i++)
            {
                // J = 3K − 2D. In the example above that is 180 − 106.66 = 73.34 at bar 1.
                j[i] = 3 * k[i] - 2 * d[i];
            }
            return true;
        }
        /// <summary>
        /// 计算RSI
        /// </summary>
        /// <param name="inReal"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="outReal"></param>
        /// <returns></returns>
        public static bool CalcRSI(int startIdx, int endIdx,double[] inReal, int optInTimePeriod,out int outBegIdx, out int outNBElement, double[] outReal)
        {
            // Wraps TA-Lib RSI. The output is packed from index 0, and its first value belongs to
            // input index outBegIdx.
            var retCode = TicTacTec.TA.Library.Core.Rsi(startIdx,endIdx, inReal, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算WR https://github.com/FreeQuant/FreeQuant/blob/master/Indicators/WmsR.cs
        /// http://wiki.mbalib.com/wiki/%E5%A8%81%E5%BB%89%E9%9A%8F%E6%9C%BA%E6%8C%87%E6%A0%87
        /// </summary>
        /// <returns></returns>
        public static bool CalcWR(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod,out int outBegIdx, out int outNBElement, double[] outReal)
        {
            // Wraps TA-Lib Williams %R over the high, low and close arrays. The output is packed
            // from index 0.
            var retCode = TicTacTec.TA.Library.Core.WillR(startIdx,endIdx, inHigh, inLow, inClose, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// BollingerBands计算方法
        /// </summary>
        /// <param name="closeData"></param>
        /// <param name="upperBand"></param>
        /// <param name="middleBand"></param>
        /// <param name="downBand"></param>
        /// <param name="period"></param>
        /// <param name="factor"></param>
        public static void CalcBollingerBands(double[] closeData, out double[] upperBand, out double[] middleBand, out double[] downBand, int period, int factor)

        {
            // Keeps a running sum and a running sum of squares over the last period closes.
            // Entries before index period − 1 stay at 0, the array default, not NaN.
            double sum = 0;
            double sumSquare = 0;
            upperBand = new double[closeData.Length];
            middleBand = new double[closeData.Length];
            downBand = new double[closeData.Length];
            for (int i = 0; i < closeData.Length; i++)
            {
                sum += closeData[i];
                sumSquare += Math.Pow(closeData[i], 2);
                if (i >= period - 1)
                {
                    var mean = sum / period;
                    // This is the population standard deviation, sqrt((Σx² − (Σx)²/n) / n). For
                    // period 3 and closes 1, 2, 3: the mean is 2 and the variance is (14 − 36/3) /
                    // 3 ≈ 0.667, so the deviation is ≈ 0.816. With factor 2 the bands are ≈ 3.633
                    // and ≈ 0.367.
                    var stddev = Math.Sqrt((sumSquare - Math.Pow(sum, 2) / period) / period);
                    upperBand[i] = mean + factor * stddev;
                    middleBand[i] = mean;
                    downBand[i] = mean - factor * stddev;
                    // Removing the oldest close after computing, not before, keeps exactly period
                    // values in the sums when the next close is added.
                    sum -= closeData[i - period + 1];
                    sumSquare -= Math.Pow(closeData[i - period + 1], 2);
                }
            }
        }
        /// <summary>
        /// 计算PDI
        /// </summary>
        /// <param name="inHigh"></param>
        /// <param name="inLow"></param>
        /// <param name="inClose"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="optInTimePeriodADX"></param>
        /// <param name="outPDI"></param>
        /// <returns></returns>
        public static bool CalcPDI(int startIdx,int endIdx,double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, int optInTimePeriodADX,out int outBegIdx, out int outNBElement, double[] outPDI)
        {
            // Wraps TA-Lib +DI, using optInTimePeriod as the smoothing period. The output is
            // packed from index 0.
            var retCode = TicTacTec.TA.Library.Core.PlusDI(startIdx,endIdx, inHigh, inLow, inClose, optInTimePeriod, out outBegIdx, out outNBElement, outPDI);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算MDI
        /// </summary>
        /// <param name="inHigh"></param>
        /// <param name="inLow"></param>
        /// <param name="inClose"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="optInTimePeriodADX"></param>
        /// <param name="outMDI"></param>
        /// <returns></returns>
        public static bool CalcMDI(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, int optInTimePeriodADX,out int outBegIdx, out int outNBElement, double[] outMDI)
        {
            // Wraps TA-Lib −DI, using optInTimePeriod. The output is packed from index 0.
            var retCode = TicTacTec.TA.Library.Core.MinusDI(startIdx,endIdx, inHigh, inLow, inClose, optInTimePeriod, out outBegIdx, out outNBElement, outMDI);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算ADX
        /// </summary>
        /// <param name="inHigh"></param>
        /// <param name="inLow"></param>
        /// <param name="inClose"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="optInTimePeriodADX"></param>
        /// <param name="outADX"></param>
        /// <returns></returns>
        public static bool CalcADX(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, int optInTimePeriodADX,out int outBegIdx, out int outNBElement, double[] outADX)
        {
            // ADX gets optInTimePeriodADX as its period, not optInTimePeriod.
            var retCode = TicTacTec.TA.Library.Core.Adx(startIdx,endIdx, inHigh, inLow, inClose, optInTimePeriodADX, out outBegIdx, out outNBElement, outADX);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算ADXR
        /// </summary>
        /// <param name="inHigh"></param>
        /// <param name="inLow"></param>
        /// <param name="inClose"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="optInTimePeriodADX"></param>
        /// <param name="outADXR"></param>
        /// <returns></returns>
        public static bool CalcADXR(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, int optInTimePeriodADX, out int outBegIdx, out int outNBElement, double[] outADXR)
        {
            // ADXR also takes its period from optInTimePeriodADX.
            var retCode = TicTacTec.TA.Library.Core.Adxr(startIdx,endIdx, inHigh, inLow, inClose, optInTimePeriodADX,out outBegIdx, out outNBElement, outADXR);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算CCI
        /// </summary>
        /// <param name="inHigh"></param>
        /// <param name="inLow"></param>
        /// <param name="inClose"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="outReal"></param>
        /// <returns></returns>
        public static bool CalcCCI(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod,out int outBegIdx, out int outNBElement, double[] outReal)
        {
            // Wraps TA-Lib CCI over high, low and close. The output is packed from index 0.
            var retCode = TicTacTec.TA.Library.Core.Cci(startIdx,endIdx, inHigh, inLow, inClose, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算OBV
        /// https://github.com/FreeQuant/FreeQuant/blob/master/Indicators/Obv.cs
        /// </summary>
        /// <param name="inReal"></param>
        /// <param name="inVolume"></param>
        /// <param name="outReal"></param>
        /// <returns></returns>
        public static bool CalcOBV(int startIdx,int endIdx, double[] inReal, double[] inVolume, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            // Wraps TA-Lib OBV, which accumulates volume by the direction of inReal. The output is
            // packed from index 0.
            var retCode = TicTacTec.TA.Library.Core.Obv(startIdx,endIdx, inReal, inVolume, out outBegIdx, out outNBElement, outReal);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算Trix version2
        /// https://github.com/FreeQuant/FreeQuant/blob/master/Indicators/Trix.cs
        /// </summary>
        /// <param name="inReal"></param>
        /// <param name="optInTimePeriod"></param>
        /// <param name="outReal"></param>
        /// <returns></returns>
        public static bool CalcTRIX(int startIdx, int endIdx, double[] inReal, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            // This overload uses TA-Lib TRIX and returns packed output. The overload with n and m
            // further down computes TRIX in-house and keeps it aligned to the bars.
            var retCode = TicTacTec.TA.Library.Core.Trix(startIdx,endIdx, inReal, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
            return retCode == TicTacTec.TA.Library.Core.RetCode.Success;
        }
        /// <summary>
        /// 计算psy
        /// </summary>
        /// <param name="inClose"></param>
        /// <param name="optInTimeN"></param>
        /// <param name="outPsy"></param>
        /// <returns></returns>
        public static bool CalcPSY(int startIdx, int endIdx, double[] inClose, int optInTimeN, int optInTimeM, double[] outPsy)
        {
            try
            {
                List<double> upList = new List<double>();
                // Walks bars from endIdx down to 0 and fills outPsy only there. Indices above
                // endIdx keep whatever the caller's array held.
                for (int i = endIdx; i >= 0; i--)
                {
                    double up = 0;
                    // Counts the up-closes among the last optInTimeN bars ending at i. The j − 1
                    // >= 0 guard skips comparisons before the first bar.
                    for (int j = i; j > i - optInTimeN; j--)
                    {
                        if (j - 1 >= 0)
                        {
                            if (inClose[j] > inClose[j - 1])
                            {
                                up++;
                            }
                        }
                    }
                    upList.Add(up);
                    // The divisor is always optInTimeN, even when fewer comparisons were possible.
                    // With optInTimeN 12 at i = 3 and three rising closes, up is 3 and PSY is 3 /
                    // 12 × 100 = 25.
                    double psyValue = up / optInTimeN * 100;
                    outPsy[i] = psyValue;
                }
            }
            catch (Exception ex)
            {
                //方便调试
                return false;
            }
            return true;
        }
        /// <summary>
        /// 计算ENV
        /// </summary>
        /// <param name="inClose"></param>
        /// <param name="outUpper"></param>
        /// <param name="outLower"></param>
        /// <returns></returns>
        public static bool CalcENV(int startIdx, int endIdx, double[] inClose, int optInTime, double[] outUpper, double[] outLower)
        {
            double env = 6;
            double[] outRealTemp = new double[inClose.Length];
            int a;
            int b;
            // The moving-average period here is the fixed 14. TA-Lib returns the averages packed
            // from index 0, with the first one belonging to input index a.
            var retCode = TicTacTec.TA.Library.Core.MovingAverage(startIdx, endIdx, inClose, 14, TicTacTec.TA.Library.Core.MAType.Sma, out a, out b, outRealTemp);
            //计算出来的数据需要在前面补齐
            double[] ma14Data = new double[inClose.Length];
            // Shifts the packed averages back onto their bars: ma14Data[i] = outRealTemp[i − a],
            // with NaN in front. For example, with a = 13, bar 13 takes outRealTemp[0].
            for (int i = 0; i < inClose.Length; i++)
            {
                if (i < a)
                {
                    ma14Data[i] = double.NaN;
                }
                else
                {
                    ma14Data[i] = outRealTemp[i - a];
                }
            }
            //计算轨线格子
            for (int i = 0; i < inClose.Length; i++)
            {
                if (ma14Data[i] == double.NaN)
                {
                    outUpper[i] = double.NaN;
                    outLower[i] = double.NaN;
                }
                else
                {
                    // The envelope is ±6% around the 14-bar average, so an average of 100 gives
                    // 106 and 94. NaN padding stays NaN in both bands, because NaN times any
                    // factor is NaN.
                    outUpper[i] = ma14Data[i] * (1 + env / 100);
                    outLower[i] = ma14Data[i] * (1 - env / 100);
                }
            }
            return true;
        }
        /// <summary>
        /// 计算Bias
        /// </summary>
        /// <param name="inClose"></param>
        /// <param name="optInTime"></param>
        /// <param name="outBias"></param>
        /// <returns></returns>
        public static bool CalcBias(int startIdx, int endIdx, double[] inClose, double optInTime, double[] outBias)
        {
            double[] ma12Data = new double[inClose.Length];
            var sma = new MovingAverage((int)optInTime);
            var maList = inClose.ToList().Select(x => sma.Push(x).Current);
            // A plain windowed average from CalcMA. The first (int)optInTime − 1 entries are NaN.
            ma12Data = CalcMA((int)optInTime, inClose);
            // Only indices startIdx to endIdx are written. Bias is the percent distance of the
            // close from its average: close 110 over an average of 100 gives 10. Warm-up bars
            // produce NaN through the arithmetic.
            for (int i=startIdx;i<=endIdx;i++)
            {
                if (ma12Data[i] == double.NaN)
                {
                    outBias[i] = double.NaN;
                }
                else
                    outBias[i] = (inClose[i] - ma12Data[i]) / ma12Data[i] * 100;
            }
            return true;
        }
        /// <summary>
        /// 计算MA
        /// </summary>
        /// <param name="period"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static double[] CalcMA(int period, double[] data)
        {
            // Each output re-sums the full window, so the cost grows with length × period. For
            // period 3 and data 1, 2, 3, 4 the result is NaN, NaN, 2, 3. Any NaN inside a window
            // makes that average NaN.
            double[] ma = new double[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                // Bars that have fewer than period values behind them get NaN rather than a
                // partial average.
                if (i < period - 1)
                {
                    ma[i] = double.NaN;
                }
                else
                {
                    double sum = 0;
                    for (int t = 0; t < period; t++)
                    {
                        sum += data[i - t];
                    }
                    ma[i] = sum / (period);
                }
            }
            return ma;
        }

        /// <summary>
        /// 计算EMA
        /// 第一天的数据使用当天收盘价
        /// http://baike.sina.com.cn/view/973346.htm
        /// 第二天开始的计算公式 EMA1=2/(n+1)*Current+(n-1)/(n+1)*ema0
        /// </summary>
        /// <param name="period"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static double[] CalcEMA(int period, double[] data)
        {
            // The first value is the raw data point. Bars before period − 1 use a period equal to
            // their own index, so the depth grows with the available history. Later bars use the
            // full period.
            double[] outEma = new double[data.Length];
            for (int i = 0; i < data.Length; i++)
            {
                if (i < period - 1)
                {
                    if (i == 0)
                    {
                        outEma[i] = data[i];
                    }
                    else
                    {
                        // For example, at i = 1 this calls CalcEmaSingle(1, data, 1), which
                        // returns data[1] unchanged.
                        outEma[i] = CalcEmaSingle(i, data, i);
                    }

                }
                else
                {
                    // With data 10, 20, 30 and period 3, bar 2 becomes 2 × 30 / 4 + 2 × (50/3) / 4
                    // ≈ 23.33, where 50/3 is the period-2 value at bar 1.
                    outEma[i] = CalcEmaSingle(period, data, i);
                }
            }
            return outEma;
        }

        /// <summary>
        /// A standard EMA with α = 2 / (period + 1), seeded with data[0]. Each value depends on the
        /// previous output, unlike CalcEMA. For period 3 and data 10, 20, 30 the result is 10, 15,
        /// 22.5.
        /// </summary>
        public static double[] CalcRecursiveEMA(int period,double[] data)
        {
            double[] emaData = new double[data.Length];
            for (int i=0;i<data.Length;i++)
            {
                if (i==0)
                {
                    emaData[i] = data[i];
                }
                else
                {
                    emaData[i] = 2 * data[i] / (period + 1) + (period - 1) * emaData[i - 1] / (period + 1);
                }
            }
            return emaData;
        }
        /// <summary>
        /// 计算单个EMA
        /// </summary>
        /// <param name="period"></param>
        /// <param name="data"></param>
        /// <param name="currentIndex"></param>
        /// <returns></returns>
        public static double CalcEmaSingle(int period, double[] data, int currentIndex)
        {
            // A recursive finite weighting. The value for period p at an index combines
            // data[index] with the period p − 1 value at index − 1, and it stops when the period
            // counts down to 1. For that reason callers pass period ≥ 1 and currentIndex ≥ period
            // − 1. With period 2: 2/3 × data[i] + 1/3 × data[i − 1]. The recursion depth equals
            // period.
            int temp1 = (period - 1);
            double resultEMA0 = 0;
            if (temp1 == 0)
            {
                resultEMA0 = 0;
            }
            else
            {
                int newIndex = currentIndex - 1;
                resultEMA0 = CalcEmaSingle(temp1, data, newIndex);
            }

            // At the base, resultEMA0 is 0, so period 1 returns 2 × x / 2 = x.
            double ema1 = 2d * data[currentIndex] / (period + 1) + (period - 1) * resultEMA0 / (period + 1);
            return ema1;
        }
        /// <summary>
        /// 计算ARBR
        /// 
        /// </summary>
        /// <param name="period"></param>
        /// <param name="closeData">收盘价</param>
        /// <param name="openData">开盘价</param>
        /// <param name="lowData">最低价</param>
        /// <param name="highData">最高价</param>
        /// <param name="arData"></param>
        /// <param name="brData"></param>
        /// <returns></returns>
        public static bool CalcARBR(int period, double[] closeData, double[] openData, double[] lowData, double[] highData,
            out double[] arData,out double[] brData)
        {
            // Every input array must be at least as long as closeData.
            arData = new double[closeData.Length];
            brData = new double[closeData.Length];
            for (int i=0;i<closeData.Length;i++)
            {
                // The window holds up to period bars ending at i, and fewer near the start. For
                // example, with period 26, bar 4 uses 5 bars.
                int step = 0;
                if (i+1< period)
                {
                    step = i+1;
                }
                else
                {
                    step = period;
                }
                double HO = 0;
                double CO = 0;
                double HC = 0;
                double OL = 0;

                double CPK15CPK16 = 0;
                double HMax14CPK16 = 0;


                double temp = 0;
                for (int j=0;j<step;j++)
                {
                    HO += openData[i - j];
                    CO += closeData[i - j];
                    HC += highData[i - j];
                    OL += lowData[i - j];
                    // Terms that need the previous close are added only when a previous bar
                    // exists, so bar 0 contributes nothing to the BR sums.
                    if (i-j>0)
                    {
                        CPK15CPK16 += Math.Max(closeData[i - j-1] - lowData[i - j], 0);
                        HMax14CPK16 += Math.Max(highData[i-j] - closeData[i - j - 1], 0);
                        temp += closeData[i - j - 1];
                    }

                }
                
                // AR is (sum of highs − sum of opens) / (sum of opens − sum of lows) × 100, with
                // HC holding highs, HO opens and OL lows. A single bar with open 10, high 12 and
                // low 9 gives 2 / 1 × 100 = 200.
                arData[i] = (HC - HO) / (HO - OL) *100;
                if (i==0)
                {
                    brData[i] = double.NaN;
                }
                else
                {
                    // BR is Σ max(high − previous close, 0) / Σ max(previous close − low, 0) ×
                    // 100. It is NaN at bar 0, where no previous close exists.
                    brData[i] = HMax14CPK16 / CPK15CPK16 * 100;
                }
                

            }

            return true;
        }
        /// <summary>
        /// 计算多空线DKX和多空线的签率线MADKX
        /// </summary>
        /// <param name="period"></param>
        /// <param name="openData"></param>
        /// <param name="closeData"></param>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <param name="bData"></param>
        /// <param name="dData"></param>
        /// <returns></returns>
        public static bool CalcDKX(int period, double[] openData, double[] closeData, double[] highData, double[] lowData, out double[] bData, out double[] dData)
        {
            // The mid price weights the close three times: (3C + L + O + H) / 6.
            double[] mData = new double[openData.Length];
            bData = new double[openData.Length];
            for (int i=0;i< openData.Length;i++)
            {
                mData[i] = (3 * closeData[i] + lowData[i] + openData[i] + highData[i]) / 6;
            }
            int step = 0;
            for (int i=0;i< openData.Length;i++)
            {
                if (i+1<20)
                {
                    step = i + 1;
                }
                else
                {
                    step = 20;
                }
                double bTemp = 0;
                // Bars before index 20 are NaN, so the first value appears at bar 20, one bar
                // after the 20-bar window is first full.
                if (i<20)
                {
                    bTemp = double.NaN;
                }
                else{
                    for (int j = 0; j < step; j++)
                    {
                        bTemp += (step - j) * mData[i - j];

                    }
                }
                
                // Weights 20 down to 1 sum to 210, so constant mid prices of 10 give exactly 10.
                bData[i] = bTemp / 210;
            }
            // A 10-bar CalcMA over bData, which is NaN through bar 19, so dData is NaN up to bar
            // 28.
            dData = CalcMA(10, bData);
            
            return true;
        }
        /// <summary>
        /// 计算CR及各均线
        /// https://www.jisilu.cn/explore/col/127/
        /// </summary>
        /// <param name="period"></param>
        /// <param name="openData"></param>
        /// <param name="closeData"></param>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <param name="crData"></param>
        /// <param name="crM1Data"></param>
        /// <param name="crM2Data"></param>
        /// <param name="crM3Data"></param>
        /// <returns></returns>
        public static bool CalcCR(int period, int periodM1, int periodM2, int periodM3,
            double[] openData, double[] closeData, double[] highData, double[] lowData,
            out double[] crData, out double[] crM1Data, out double[] crM2Data, out double[] crM3Data)
        {
            // The midpoint is the typical price (H + L + C) / 3. Each window reads the midpoint of
            // the prior bar, which was filled on an earlier pass of this same loop.
            double[] midData = new double[openData.Length];
            crData = new double[openData.Length];
            //计算CR
            for (int i=0;i<openData.Length;i++)
            {
                midData[i] = (highData[i] + lowData[i] + closeData[i]) / 3;
                int step = 0;
                if (i+1< period)
                {
                    step = i + 1;
                }
                else
                {
                    step = period;
                }
                double p1 = 0;
                double p2 = 0;
                for (int j=0;j<step;j++)
                {
                    // Bars without a predecessor add nothing. Because of this, bar 0 gives 0 / 0
                    // and crData[0] is NaN.
                    if(i-j>0)
                    {
                        p2 += Math.Max(midData[i - j - 1] - lowData[i - j],0);
                        p1 += Math.Max(highData[i - j] - midData[i - j - 1],0);
                    }
                    
                }
                // CR is Σ max(high − previous midpoint, 0) / Σ max(previous midpoint − low, 0) ×
                // 100 over up to period bars.
                crData[i] = p1 / p2 * 100;
            }
            //对CR数据取N维移动平均数，得到N日的均值，包括k01、k05、k10
            double[] crMa1 = CalcMA(periodM1, crData);
            double[] crMa2 = CalcMA(periodM2, crData);
            double[] crMa3 = CalcMA(periodM3, crData);
            crM1Data = new double[openData.Length];
            crM2Data = new double[openData.Length];
            crM3Data = new double[openData.Length];
            
            //课后参考文献：
            //在周期选择的问题上，仍可以象MA指标那样，对3种周期的输入参数进行组合，得到新的指标。因为k01、k05、k10三条的时间跨度分别为6日、12日和22日，  
            //相当于日数均值指标MA的6日、12日和22日，结果与原日数均值指标MA相同，即nMa1=nCr1/2.5+1、nMa2=nCr2/2.5+1、nMa3=nCr3/2.5+1；在当前天数确定后，将某一条或某几条的日数均值指标的日数增加一倍或几倍，与某一条或某几条的CR指标组合，如
            //k02=MA(CR,24)、k03=MA(CR,36)或k04=MA(CR,18)等，以此类推直至符合实际需要为止。此外，为了尽早从CR中发现顶或底位置的信号，也可以将CR(10)和MA(CR,6)组合使用，以减小滞后区。 

            int temp1 = (int)(periodM1 / 2.5 + 1);
            int temp2 = (int)(periodM2 / 2.5 + 1);
            int temp3 = (int)(periodM3 / 2.5 + 1);
            // Each CR average is moved forward by (int)(periodM / 2.5 + 1) bars, with NaN in
            // front. For example, periodM1 10 gives a shift of 5, so crM1Data[i] = crMa1[i − 5].
            // Periods 5 and 20 give shifts of 3 and 9. The NaN at crData[0] also makes the first
            // full window of each average NaN.
            for (int i=0;i<openData.Length;i++)
            {
                if (i - temp1 >= 0)
                {
                    crM1Data[i] = crMa1[i - temp1];
                }
                else
                {
                    crM1Data[i] = double.NaN;
                }
                if (i - temp2 >= 0)
                {
                    crM2Data[i] = crMa2[i - temp2];
                }
                else
                {
                    crM2Data[i] = double.NaN;
                }
                if (i - temp3 >= 0)
                {
                    crM3Data[i] = crMa3[i - temp3];
                }
                else
                {
                    crM3Data[i] = double.NaN;
                }

            }
            return true;

        }
        /// <summary>
        /// 计算ROC
        /// 变动率（Rateof Change,ROC）参见 https://github.com/FreeQuant/FreeQuant/blob/master/Indicators/RateOfChange.cs
        /// 公式是错误的，N应该是9，与k值统一
        /// </summary>
        /// <param name="n"></param>
        /// <param name="closeData"></param>
        /// <param name="rocData"></param>
        /// <param name="rocMaData"></param>
        /// <returns></returns>
        public static bool CalcROC(int n, int m, double[] closeData, out double[] rocData, out double[] rocMaData)
        {
            rocData = new double[closeData.Length];
            //计算ROC
            for (int i=0;i< closeData.Length;i++)
            {
                if (i-n>=0)
                {
                    // ROC is the percent change against n bars back: close 110 against 100 gives
                    // 10. The first n bars are NaN, so after the m-bar CalcMA rocMaData is NaN
                    // through index n + m − 2.
                    rocData[i] = (closeData[i] - closeData[i - n])/ closeData[i - n] *100;
                }
                else
                {
                    rocData[i] = double.NaN;
                }
            }
            //计算ROCMA
            rocMaData = CalcMA(m, rocData);
            return true;
        }
        /// <summary>
        /// 计算TRIX
        /// 从本质上来说，TRIX指标是一个三重指数平滑的移动平均指标
        /// 
        /// 参考华泰文件和https://www.jisilu.cn/explore/col/143/
        /// https://github.com/FreeQuant/FreeQuant/blob/master/Indicators/Trix.cs
        /// </summary>
        /// <param name="n"></param>
        /// <param name="m"></param>
        /// <param name="closeData"></param>
        /// <param name="trixData"></param>
        /// <param name="trmaData"></param>
        /// <returns></returns>
        public static bool CalcTRIX(int n, int m, double[] closeData, out double[] trixData, out double[] trmaData)
        {
            trixData = new double[closeData.Length];
            // Triple-smooths the closes with the recursive-weight CalcEMA before taking changes.
            double[] temp = CalcEMA(n, CalcEMA(n, CalcEMA(n, closeData)));
            for (int i=0;i< closeData.Length;i++)
            {
                if (i-1>=0)
                {
                    // TRIX is the one-bar percent change of the triple-smoothed series.
                    // trixData[0] stays 0, which is the array default.
                    trixData[i] = (temp[i] - temp[i - 1]) / temp[i - 1] * 100;
                }
            }
            // A plain m-bar average of TRIX, NaN for the first m − 1 bars.
            trmaData = CalcMA(m, trixData);

            return true;
        }
        /// <summary>
        /// 计算LHSK线
        /// 
        /// </summary>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <param name="highPeriod"></param>
        /// <param name="lowPeriod"></param>
        /// <param name="hLine"></param>
        /// <param name="lLine"></param>
        /// <param name="flagData"></param>
        /// <returns></returns>
        public static bool CalcLHSK(double[] highData, double[] lowData, int highPeriod, int lowPeriod,
            out double[] hLine, out double[] lLine, out int[] flagData)
        {
            hLine = null;
            lLine = null;
            flagData = null;
            // Unequal lengths leave all three outputs null and return false, so callers must check
            // the result before reading them.
            if (highData.Length!=lowData.Length)
            {
                Logger.WriteLineError("highdata and lowdata  not same length");
                return false;
            }
            //计算n日日内最高价格平均值和n日日内最低价格平均值
            double[] highMAN = new double[highData.Length];
            double[] lowMAN = new double[lowData.Length];
            int?[] highN = new int?[highData.Length];
            int?[] lowN = new int?[lowData.Length];
            hLine = new double[highData.Length];
            lLine = new double[lowData.Length];
            flagData = new int[highData.Length];
            // Despite the highMAN and lowMAN names, these are 3-bar rolling maximum highs and
            // minimum lows. The window is shorter on the first two bars.
            highMAN = MaxInInterval(highData, 3);
            lowMAN = MinInInterval(lowData, 3);
            //计算H和L
            for (int i=0;i<highMAN.Length;i++)
            {
                int? tempHN = null;
                int? tempLN = null;
                bool isTempH = false;
                bool isTempL = false;
                // Scans backward from bar i and records the latest index where the rolling high
                // rose over its predecessor, and the latest where the rolling low fell. The scan
                // stops once both are found. If one is never found, it stays null.
                for (int j=i; j > 0 ; j--)
                {
                    if (!isTempL)
                    {
                        double tH1 = highMAN[j - 1];
                        double tH2 = highMAN[j];
                        
                        //循环判断高与低
                        if (tH2 > tH1)
                        {
                            tempHN = j;
                            isTempL = true;
                        }
                    }
                    
                    if (!isTempH)
                    {
                        double tL1 = lowMAN[j - 1];
                        double tL2 = lowMAN[j];
                        if (tL2 < tL1)
                        {
                            tempLN = j;
                            isTempH = true;
                        }
                    }
                    if(isTempL&& isTempH)
                    {
                        break;
                    }
                    
                }
                // highN is the number of bars since the last rise in the rolling high, and lowN
                // the number since the last fall in the rolling low. When the rise is older than
                // the fall (highN > lowN, both set), hLine takes the rolling low and lLine the
                // rolling high. Otherwise hLine is the rolling high and lLine the rolling low. For
                // example, highN 3 and lowN 1 swap them.
                if (tempHN!=null)
                {
                    highN[i] = i - tempHN;
                }
                if (tempLN!=null)
                {
                    lowN[i] = i - tempLN;
                }

                //计算H线和L缉拿线
                hLine[i] = ((highN[i] > lowN[i] && highN[i] != null && lowN[i] != null) ? lowMAN[i] : highMAN[i]);
                lLine[i] = ((highN[i] > lowN[i] && highN[i] != null && lowN[i] != null) ? highMAN[i] : lowMAN[i]);
                //计算买卖标志
                if(i>0)
                {
                    bool isNormalBuy = false;
                    bool isNormalSell = false;
                    if (highN[i] != null && lowN[i] != null)
                    {
                        // A buy is highN moving from ≤ lowN on the previous bar to > lowN now.
                        // Comparisons with a null int? are false in C#, so a null on the previous
                        // bar yields no flag.
                        if (highN[i] > lowN[i] && highN[i - 1] <= lowN[i - 1])
                        {
                            isNormalBuy = true;
                        }
                        if (highN[i] < lowN[i] && highN[i - 1] >= lowN[i - 1])
                        {
                            isNormalSell = true;
                        }
                    }

                    // Flag codes: 2 marks a buy crossing, 1 a sell crossing and 0 no signal. Bar 0
                    // is always 0.
                    if (isNormalBuy)
                    {
                        flagData[i] = 2;
                    }else if(isNormalSell)
                    {
                        flagData[i] = 1;
                    }
                    else
                    {
                        flagData[i] = 0;
                    }
                }
                else
                {
                    flagData[i] = 0;
                }
            }
            return true;
        }
        /// <summary>
        /// 计算大空趋势
        /// </summary>
        /// <param name="closeData"></param>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <param name="speedLine"></param>
        /// <param name="flagData"></param>
        /// <returns></returns>
        public static bool CalcDKBY(double[] closeData, double[] highData, double[] lowData,out double[] speedLine, out int[] flagData)
        {
            speedLine = null;
            flagData = null;
            int dateCount = highData.Length;
            // All three arrays must match in length. Otherwise both outputs stay null and the
            // method returns false.
            if (dateCount!= lowData.Length || dateCount!=closeData.Length)
            {
                Logger.WriteLineError("highdata and lowdata  not same length");
                return false;
            }
            double[] rsvData = new double[dateCount];
            double[] kData = new double[dateCount];
            double[] dData = new double[dateCount];
            //计算日及随机指标值rsv的数据
            double[] minLow9 = MinInInterval(lowData, 9);
            double[] maxHigh9 = MaxInInterval(highData, 9);
            int i = 0;
            while (i < dateCount)
            {
                double max = maxHigh9[i];
                double min = minLow9[i];
                // A flat 9-bar window repeats the previous RSV, so the division by zero is not
                // reached. At bar 0 no previous value exists, and the division is still done.
                if (max == min && i > 0)
                {
                    rsvData[i] = rsvData[i - 1];
                }
                else
                {
                    double currentClose = closeData[i];
                    double r = (currentClose - minLow9[i]) / (max - min) * 100;
                    rsvData[i] = r;
                }
                i++;
            }
            // K and D come from weight-1 smoothing over period 3, the same scheme CalcKDJ uses,
            // and speedK is the J-style 3K − 2D.
            kData = CalcSimpleMovingAverage(rsvData, 3, 1);
            dData = CalcSimpleMovingAverage(kData, 3, 1);
            double[] speedK = new double[dateCount];
            i = 0;
            while (i < dateCount)
            {
                speedK[i] = kData[i] * 3 - dData[i] * 2;
                i++;
            }
            // With period 2, CalcEMA gives 2/3 of the current speedK plus 1/3 of the raw previous
            // speedK. For example, 30 after 0 gives 20.
            speedLine = CalcEMA(2, speedK);

            //计算买卖信号
            flagData = new int[dateCount];
            i = 0;
            while (i < dateCount)
            {
                if (i == 0)
                {
                }
                else
                {
                    double currentSpeed = speedLine[i];
                    double prevSpeed = speedLine[i - 1];

                    // The crossings are tested in order and the first match wins: 1 for rising
                    // through 100, 2 for rising through −6, 3 for falling through 80 and 4 for
                    // rising through 6. A jump from −10 to 10 crosses both −6 and 6, but it gets
                    // flag 2. Bar 0 and bars with no match keep 0.
                    if (currentSpeed >= 100 && prevSpeed < 100)
                    {
                        flagData[i] = 1;
                    }
                        
                    else if (currentSpeed >=-6 && prevSpeed < -6)
                    {
                        flagData[i] = 2;
                    }
                    else if (currentSpeed <=80 && prevSpeed > 80)
                    {
                        flagData[i] = 3;
                    }
                    else if (currentSpeed>=6&& prevSpeed <6)
                    {
                        flagData[i] = 4;
                    }
                }
                i++;
            }
            return true;
        }
        /// <summary>
        /// QSPD七彩波段
        /// </summary>
        /// <param name="closeData"></param>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <returns></returns>
        public static void CalcQSPD(double[] closeData, double[] highData, double[] lowData,
            out double[] maxYLine, out double[] minYLine, out int[] colorData,out double[] yellowLine, out double[] greenLine, out double[] redLine)
        {
            // Both averages use weight-1 smoothing seeded with the first close, so neither has a
            // NaN warm-up.
            double[] ma6Data = CalcSimpleMovingAverage(closeData, 6, 1);
            double[] ma13Data = CalcSimpleMovingAverage(closeData, 13, 1);
            minYLine = new double[closeData.Length];
            maxYLine = new double[closeData.Length];
            double[] jj = new double[closeData.Length];
            colorData = new int[closeData.Length];
            for (int i=0;i<closeData.Length;i++)
            {
                // The weighted price (2C + H + L) / 4 is rounded to 2 decimals before feeding the
                // three lines.
                jj[i] = Math.Round((2 * closeData[i] + highData[i] + lowData[i]) / 4, 2);
                //m Line
                if (ma6Data[i] >= ma13Data[i])//多头
                {
                    colorData[i] = 1;//红色
                    minYLine[i] = ma13Data[i];
                    maxYLine[i] = ma6Data[i];
                }
                // Only one of the two branches runs for numeric values. If either average is NaN,
                // neither runs, and the bar keeps color 0 with both band edges at 0.
                if (ma6Data[i] < ma13Data[i])//空头
                {
                    colorData[i] = 2;//绿色
                    minYLine[i] = ma6Data[i];
                    maxYLine[i] = ma13Data[i];
                }
            }
            // Yellow is a 5-bar rolling mean of the weighted price, and green and red are its
            // 20-bar rolling minimum and maximum. All three use shorter windows at the start.
            yellowLine = MoveingAverage(jj, 5);
            greenLine = MinInInterval(jj, 20);
            redLine = MaxInInterval(jj, 20);
        }
        /// <summary>
        /// QSMD清水明底
        /// </summary>
        /// <param name="openData"></param>
        /// <param name="highData"></param>
        /// <param name="lowData"></param>
        /// <param name="closeData"></param>
        /// <param name="emaData"></param>
        /// <param name="ma60"></param>
        /// <param name="anCollection"></param>
        /// <param name="colorValue"></param>
        /// <returns></returns>
        public static void CalcQSMD(double[] openData, double[] highData, double[] lowData, double[] closeData,
            out double[] emaData, out double[] ma60, out AnnotationCollection anCollection, out QSMDKLineColorEnum[] colorValue)
        {
            // Annotations use bar indices as X, so they line up with an index-based axis.
            int dataCount = closeData.Length;
            anCollection = new AnnotationCollection();
            // A 200-period CalcEMA recurses up to 200 levels for each bar, so this call dominates
            // the method's cost on long series.
            emaData = CalcEMA(200, closeData);//EMA(C,200)
            double[] ema1Data = CalcEMA(5, closeData);
            ma60 = CalcMA(60, closeData);
            double[] k;
            double[] d;
            double[] j;
            CalcKDJ(highData, lowData, closeData, out k, out d, out j,9, 3, 3);
            double[] rsiData4;
            CalcQSMDRSI(closeData, 4, out rsiData4);
            double[] rsiData12;
            CalcQSMDRSI(closeData, 12, out rsiData12);
            List<int> isSx = new List<int>();
            List<int> isXx = new List<int>();
            int bSxCount = 0;
            // Runs from bar 1 to the second-to-last bar, because each test reads both i − 1 and i
            // + 1. A mark on bar i therefore depends on the next bar's values.
            for (int i=1;i<dataCount-1;i++)
            {
                double rsi4L = rsiData4[i-1];
                double rsi4C = rsiData4[i + 1];
                double rsi12Pre = rsiData12[i-1];
                // Records bars where the 4-period RSI moves from below 30 to above 30 across i − 1
                // and i + 1, while the 12-period RSI was below 30 at i − 1. The overbought list
                // mirrors this around 70.
                if(rsi4L < 30 && rsi4C >30 && rsi12Pre < 30)
                {
                    isSx.Add(i);
                }
                if (rsi4L > 70 && rsi4C < 70 && rsi12Pre > 70)
                {
                    isXx.Add(i);
                }
                double lN = k[i - 1];
                double cN = k[i + 1];
                double ln3 = j[i - 1];
                double cn3 = j[i + 1];
                // The long trigger is any of three cases: J rising through 0, K rising through 10,
                // or the RSI condition, and the 5-period EMA must be above the 200-period EMA.
                if (ln3 < 0&&cn3 > 0|| lN < 10 && cN > 10 || isSx.Contains(i))
                {
                    if (ema1Data[i] > emaData[i])
                    {
                        // The cooldown is shared by long and short marks. After a mark the counter
                        // is 20, and it drops by one per bar. A mark at bar 50 therefore blocks
                        // new marks until bar 61, where the counter reads 9.
                        if(bSxCount < 10)
                        {
                            BoxAnnotation boxAn = new BoxAnnotation()
                            {
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Bottom,
                                X1 = i,
                                Y1 = lowData[i],
                                Width = 20,
                                Margin = new Thickness() { Top = 5 },
                                Foreground = (SolidColorBrush)Application.Current.TryFindResource("FontWhiteColor"),
                                Template = DownBoxAn,
                                Content = "多",
                            };
                            // Setting the counter here also stops a short mark on the same bar,
                            // because the short check reads 20.
                            bSxCount = 20;
                            anCollection.Add(boxAn);
                        }
                        
                    }
                    
                }
                // The short trigger mirrors the long one: J falling through 100, K falling through
                // 90, or the overbought RSI condition, with the 5-period EMA below the 200-period
                // EMA.
                if (ln3 > 100 && cn3 <100 || lN > 90 && cN < 90 || isXx.Contains(i))
                {
                    if (ema1Data[i] < emaData[i])
                    {
                        if (bSxCount < 10)
                        {
                            BoxAnnotation boxAn = new BoxAnnotation()
                            {
                                HorizontalAlignment = HorizontalAlignment.Center,
                                VerticalAlignment = VerticalAlignment.Center,
                                X1 = i,
                                Y1 = highData[i] ,
                                Width = 20,
                                Margin = new Thickness() { Top = -25 },
                                Foreground = (SolidColorBrush)Application.Current.TryFindResource("FontWhiteColor"),
                                Template = UpBoxAn,
                                Content = "空",

                            };
                            bSxCount = 20;
                            anCollection.Add(boxAn);
                        }

                    }
                }
                // This runs on every bar, so without new marks the counter keeps falling below 0
                // and stays eligible.
                bSxCount--;
            }
            colorValue = new QSMDKLineColorEnum[ema1Data.Length];
            //颜色配置
            if (ema1Data.Length == emaData.Length && ema1Data.Length == dataCount)
            {
                
                for (int i = 0; i < emaData.Length; i++)
                {
                    
                    double cEma = emaData[i];
                    double cEma1 = ema1Data[i];
                    // The trend side comes from the 5-period EMA against the 200-period EMA, and
                    // the fill style from whether the bar closed at or above its open.
                    if (cEma1>=cEma)
                    {
                        if (closeData[i] >= openData[i])
                        {
                            colorValue[i] = QSMDKLineColorEnum.RedFill;
                        }
                        else
                        {
                            colorValue[i] = QSMDKLineColorEnum.RedLineWithTrans;
                        }
                    }
                    else
                    {
                        if (closeData[i] >= openData[i])
                        {
                            colorValue[i] = QSMDKLineColorEnum.RedWithTransparent;
                        }
                        else
                        {
                            colorValue[i] = QSMDKLineColorEnum.Transparent;
                        }
                    }
                }
            }
            else
            {
                Logger.WriteLineError("CalcQSMD ema1Data.Length!=emaData.Length");
            }
        }
        /// <summary>
        /// QSMD清水明底算法
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="period"></param>
        /// <param name="outData"></param>
        /// <returns></returns>
        private static bool CalcQSMDRSI(double[] inputData, int period, out double[] outData)
        {
            // A smoothed RSI: the upward moves divided by the absolute moves, both smoothed with
            // weight-1 CalcSimpleMovingAverage over the given period. Bar 0 has no move and is set
            // to 0.
            outData = new double[inputData.Length];
            double[] cData = new double[inputData.Length];
            double[] omData = new double[inputData.Length];
            int i=0;
            while (i< inputData.Length)
            {
                if (i < 1)
                {
                    cData[i] = 0;
                    omData[i] = 0;
                }
                else
                {
                    double diff = inputData[i] - inputData[i-1];
                    cData[i] = diff > 0 ? diff : 0;
                    omData[i] = Math.Abs(diff);
                }
                i++;
            }
            var smaData = CalcSimpleMovingAverage(cData, period, 1);
            var smaData2 = CalcSimpleMovingAverage(omData, period, 1);
            for (int p=0;p< inputData.Length;p++)
            {
                // At bar 0 both smoothed values are 0, so outData[0] is NaN. With period 4 and a
                // first move of +2, both smooth to 0.5 and bar 1 reads 100.
                outData[p] = smaData[p] / smaData2[p] * 100;
            }
            return true;
        }
        /// <summary>
        /// 制动精测
        /// </summary>
        /// <param name="closeData"></param>
        /// <param name="openData"></param>
        /// <param name="highLine"></param>
        /// <param name="middleLine"></param>
        /// <param name="lowLine"></param>
        /// <param name="anCollection"></param>
        /// <returns></returns>
        public static bool CalcZJMD(double[] closeData, double[] openData, out double[] highLine, out double[] middleLine ,out double[] lowLine, out AnnotationCollection anCollection)
        {
            // Unequal lengths set every output to null and return false.
            int dateCount = closeData.Length;
            if (dateCount!=openData.Length)
            {
                highLine = null;
                middleLine = null;
                lowLine = null;
                anCollection = null;
                Logger.WriteLineError("closeData and openData  not same length");
                return false;
            }
            
            highLine = new double[dateCount];
            lowLine = new double[dateCount];
            middleLine = new double[dateCount];
            double[] diffData = new double[dateCount];
            double[] absDiffData = new double[dateCount];
            bool[] condition3 = new bool[dateCount];
            int k = 0;
            double diff;
            while (k < dateCount)
            {
                if (k == 0)
                {
                    
                }
                else
                {
                    diff = closeData[k] - closeData[k - 1]; //收盘价格的差价
                    absDiffData[k] = Math.Abs(diff);
                    diffData[k] = diff > 0 ? diff : 0;

                    // Marks bars whose candle body, |close − open|, is larger than the previous
                    // bar's body. Bar 0 stays false.
                    condition3[k] = (Math.Abs(closeData[k] - openData[k]) > Math.Abs(closeData[k - 1] - openData[k - 1]));//今日的K线大于昨日的K线
                }
                k++;
            }
            // The up-move and absolute-move series start with 0 at bar 0 and are smoothed with
            // weight-1 over 4 and 12 bars.
            double[] ma4DiffData = CalcSimpleMovingAverage(diffData, 4, 1);// MA(((DIFF>0)?DIFF:0),4)
            double[] ma4AbsDiffData = CalcSimpleMovingAverage(absDiffData, 4, 1);//MA(ABS(DIFF),4)
            double[] ma12DiffData = CalcSimpleMovingAverage(diffData, 12, 1);//MA(((DIFF>0)?DIFF:0),12)
            double[] ma12AbsDiffData = CalcSimpleMovingAverage(absDiffData, 12, 1);//MA(ABS(DIFF),12)
            double[] m1Data = new double[dateCount];
            double[] m2Data = new double[dateCount];
            anCollection = new AnnotationCollection();
            SolidColorBrush upColor = (SolidColorBrush)Application.Current.TryFindResource("QSMDUpperLineColor");
            k = 0;
            while (k < dateCount)
            {
                // m1 and m2 are RSI-style ratios rounded to 2 decimals. At bar 0 both are 0 / 0,
                // which gives NaN, and every comparison against NaN is false, so bar 1 cannot
                // fire.
                m1Data[k] = Math.Round(ma4DiffData[k] / ma4AbsDiffData[k] * 100, 2);
                m2Data[k] = Math.Round(ma12DiffData[k] / ma12AbsDiffData[k] * 100, 2);
                // The high line sits at 10 and the middle line at 5 on every bar. The low line
                // stays at 0 except on buy bars.
                highLine[k] = 10;
                middleLine[k] = 5;

                if (k == 0)
                {
                }
                else
                {
                    // A buy needs four things: m1 rising through 30, m2 below 30 on the previous
                    // bar, an up candle, and a body larger than yesterday's. The low line then
                    // steps to 2, and "B" is anchored at 3.
                    if (m1Data[k - 1] < 30 && m1Data[k] > 30 && m2Data[k - 1] < 30 && closeData[k] > openData[k] && condition3[k])
                    {
                        lowLine[k] = 2;

                        BoxAnnotation boxAn = new BoxAnnotation()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Bottom,
                            X1 = k,
                            Y1 = lowLine[k] + 1,
                            Width = 20,
                            Margin = new Thickness() { Top = -15 },
                            Foreground = greenColor,
                            Template = ZJMDBBoxAn,
                            Content = "B",
                        };
                        anCollection.Add(boxAn);
                    }
                    //下降刻度80序列
                    if (m1Data[k - 1] > 70 && m1Data[k] < 70 && m2Data[k - 1] > 70 && closeData[k] < openData[k] && condition3[k])
                    {
                        // On a sell, meaning m1 falling through 70, m2 above 70 before, a down
                        // candle and a larger body, the high line dips to 8 and "S" is anchored at
                        // 7.
                        highLine[k] = 8;

                        BoxAnnotation boxAn = new BoxAnnotation()
                        {
                            HorizontalAlignment = HorizontalAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            X1 = k,
                            Y1 = highLine[k] - 1,
                            Width = 20,
                            Margin = new Thickness() { Top = -5 },
                            Foreground = upColor,
                            Template = ZJMDSBoxAn,
                            Content = "S",
                        };
                        anCollection.Add(boxAn);



                    }
                }
                k++;
            }
            return true;
        }
        /// <summary>
        /// 制动彩虹
        /// </summary>
        /// <param name="closeData"></param>
        /// <returns></returns>
        public static bool CalcZDJC(double[] closeData, out double[] csLine,out double[] middleLine)
        {
            // The middle line is the constant 40. The first 5 bars of csLine are NaN, matching the
            // warm-up of the sums.
            int dateCount = closeData.Length;
            csLine = new double[dateCount];
            middleLine = new double[dateCount];
            // w[i] is the total absolute close-to-close movement over the five changes that end at
            // bar i.
            var w = CalcSumDiffData(5, closeData);
            int i = 0;
            while (i< dateCount)
            {
                middleLine[i] = 40;
                if (i < 5)
                {
                    csLine[i] = double.NaN;
                }
                else
                {
                    // The net move spans closes i − 4 to i. With closes rising by 1 per bar, the
                    // net move is 4 and w is 5, so csLine is 80. Constant closes give 0 / 0, which
                    // is NaN.
                    double temp1 = Math.Abs(closeData[i] - closeData[i - 4]);
                    csLine[i] = Math.Round(temp1 / w[i] * 100);
                }
                i++;
            }
            return true;
        }
        /// <summary>
        /// 制动彩虹算路
        /// </summary>
        /// <param name="period"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        private static double[] CalcSumDiffData(int period, double[] data)
        {
            // A period of 0 returns null, and callers index the result directly.
            if (period == 0)
                return null;
            double[] sums = new double[data.Length];
            Queue<double> list = new Queue<double>(period);
            var count = data.Length;
            for (int i = 0; i < count; ++i)
            {
                if (i > 0)
                {
                    // Changes start at bar 1, so after bar i the queue holds the changes up to bar
                    // i. Before the first Dequeue that is i items.
                    list.Enqueue(Math.Abs(data[i] - data[i - 1]));//取收盘价的差值
                }
                if (i < period)
                    sums[i] = double.NaN;
                else
                {
                    // From bar period onward the queue holds exactly period changes, and the
                    // oldest one is dropped after summing. With period 5, bar 6 sums the changes
                    // at bars 2 to 6.
                    sums[i] = list.Sum();
                    list.Dequeue();
                }
            }
            return sums;
        }
        /// <summary>
        /// 计算简易移动平均线(注:此处简易移动平均并不是简单移动平均)
        /// </summary>
        /// <param name="inputData">输入</param>
        /// <param name="period">周期</param>
        /// <param name="multiplier">权重</param>
        public static double[] CalcSimpleMovingAverage(double[] inputData, int period, long multiplier)
        {
            // A period of 0 returns null. Empty input throws at smas[0].
            if (period == 0)
                return null;
            var count = inputData.Length;
            double[] smas = new double[count];
            smas[0] = (inputData[0]);
            // Each value is (M × x + (N − M) × previous) / N, rounded to 2 decimals. The seed is
            // the unrounded first input. With N = 3 and M = 1, a previous value of 50 and input 80
            // give 60.
            for (int i = 1; i < count; ++i)
            {
                //Sa=M*Sc+(N-M)*Sc/N=(M*Sc+(N-M)*Sy)/N   (Sa:a周期SMA，Sc:当日价格，Sy:昨日SMA，M：权重，N：周期)
                smas[i] = Math.Round((multiplier * inputData[i] + (period - multiplier) * smas[i - 1]) / period, 2);
            }
            return smas;
        }
        /// <summary>
        /// 取区间最大值
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static double[] MaxInInterval(double[] inputData, int period)
        {
            // Slides a window of up to period values, so early outputs cover fewer bars and
            // outData[0] = inputData[0]. For period 3 and data 1, 5, 2, 0, 0 the result is 1, 5,
            // 5, 5, 2. Each step scans the whole queue.
            Queue<double> queue = new Queue<double>(period);
            double[] outData = new double[inputData.Length];
            for (int i = 0; i < inputData.Length; i++)
            {
                // With period 0 the count is already 0, so Dequeue on the empty queue throws
                // InvalidOperationException.
                if (queue.Count == period)
                {
                    queue.Dequeue();
                }
                queue.Enqueue(inputData[i]);
                double max = queue.Max();
                outData[i] = max;
            }
            return outData;
        }
        /// <summary>
        /// 取区间最小值
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static double[] MinInInterval(double[] inputData, int period)
        {
            // The minimum-side mirror of MaxInInterval. For period 3 and data 4, 1, 3, 5, 6 the
            // result is 4, 1, 1, 1, 3.
            Queue<double> queue = new Queue<double>(period);
            double[] outData = new double[inputData.Length];
            for (int i = 0; i < inputData.Length; i++)
            {
                if (queue.Count == period)
                {
                    queue.Dequeue();
                }
                queue.Enqueue(inputData[i]);
                double min = queue.Min();
                outData[i] = min;
            }
            return outData;
        }
        /// <summary>
        /// 取区间平均值
        /// </summary>
        /// <param name="inputData"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public static double[] MoveingAverage(double[] inputData, int period)
        {
            // Unlike CalcMA, it has no NaN warm-up and averages whatever is in the window so far.
            // Period 2 over 2, 4, 6 gives 2, 3, 5.
            Queue<double> queue = new Queue<double>(period);
            double[] outData = new double[inputData.Length];
            for (int i = 0; i < inputData.Length; i++)
            {
                if (queue.Count == period)
                {
                    queue.Dequeue();
                }
                queue.Enqueue(inputData[i]);
                double avg = queue.Average();
                outData[i] = avg;
            }
            return outData;
        }
    }
}
