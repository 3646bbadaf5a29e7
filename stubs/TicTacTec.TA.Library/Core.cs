// Stand-in: replaces TA-Lib (TicTacTec.TA.Library) for the functions the chart indicators call
// (Bbands, Rsi, WillR, PlusDI, MinusDI, Adx, Adxr, Cci, Obv, MovingAverage, Macd, Trix). Own code,
// written from TA-Lib's published definitions: the same lookbacks, compacted output, Wilder smoothing,
// zero tests and parameter ranges, with the default (non-Metastock) mode and no unstable period.
using System;

namespace TicTacTec.TA.Library
{
    /// <summary>
    /// Technical analysis functions. Each reads its inputs from startIdx to endIdx and writes its results
    /// compacted from output index 0: output 0 belongs to input outBegIdx, and outNBElement values are
    /// written. With too few bars the call succeeds with outBegIdx = outNBElement = 0.
    /// </summary>
    public static class Core
    {
        /// <summary>
        /// Result of a call.
        /// </summary>
        public enum RetCode
        {
            Success,
            BadParam,
            OutOfRangeStartIndex,
            OutOfRangeEndIndex
        }

        /// <summary>
        /// Kind of moving average.
        /// </summary>
        public enum MAType
        {
            Sma
        }

        private const int MaxPeriod = 100000;

        /// <summary>
        /// Bollinger bands: the simple moving average and the population standard deviation around it.
        /// </summary>
        public static RetCode Bbands(int startIdx, int endIdx, double[] inReal, int optInTimePeriod, double optInNbDevUp, double optInNbDevDn, MAType optInMAType, out int outBegIdx, out int outNBElement, double[] outRealUpperBand, double[] outRealMiddleBand, double[] outRealLowerBand)
        {
            outBegIdx = outNBElement = 0;
            var retCode = Check(startIdx, endIdx, optInTimePeriod, 2, inReal, outRealUpperBand, outRealMiddleBand, outRealLowerBand);
            if (retCode != RetCode.Success)
                return retCode;
            if (Math.Abs(optInNbDevUp) > 3e37 || Math.Abs(optInNbDevDn) > 3e37)
                return RetCode.BadParam;
            Sma(startIdx, endIdx, inReal, optInTimePeriod, out outBegIdx, out outNBElement, outRealMiddleBand);
            if (outNBElement == 0)
                return RetCode.Success;
            // Running sum of squares over the window: variance = mean of squares - mean².
            int trailingIdx = outBegIdx - optInTimePeriod + 1;
            double sumSquares = 0;
            for (int i = trailingIdx; i < outBegIdx; i++)
                sumSquares += inReal[i] * inReal[i];
            for (int outIdx = 0; outIdx < outNBElement; outIdx++, trailingIdx++)
            {
                double value = inReal[outBegIdx + outIdx];
                sumSquares += value * value;
                double variance = sumSquares / optInTimePeriod;
                value = inReal[trailingIdx];
                sumSquares -= value * value;
                double middle = outRealMiddleBand[outIdx];
                variance -= middle * middle;
                double deviation = variance < 0.00000001 ? 0.0 : Math.Sqrt(variance);
                outRealUpperBand[outIdx] = middle + deviation * optInNbDevUp;
                outRealLowerBand[outIdx] = middle - deviation * optInNbDevDn;
            }
            return RetCode.Success;
        }

        /// <summary>
        /// Moving average (simple); a period of 1 gives the input itself.
        /// </summary>
        public static RetCode MovingAverage(int startIdx, int endIdx, double[] inReal, int optInTimePeriod, MAType optInMAType, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            var retCode = Check(startIdx, endIdx, optInTimePeriod, 1, inReal, outReal);
            if (retCode != RetCode.Success)
                return retCode;
            Sma(startIdx, endIdx, inReal, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
            return RetCode.Success;
        }

        /// <summary>
        /// Relative strength index with Wilder's smoothing: 100 · avgGain / (avgGain + avgLoss).
        /// </summary>
        public static RetCode Rsi(int startIdx, int endIdx, double[] inReal, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 2, optInTimePeriod, out var retCode, inReal, outReal))
                return retCode;
            // The first averages are the plain means of the first period changes; after that, Wilder's smoothing:
            // avg = (avg · (period - 1) + change) / period.
            int today = startIdx - optInTimePeriod, outIdx = 0;
            double prevValue = inReal[today++];
            double prevGain = 0, prevLoss = 0;
            for (int i = 0; today <= endIdx; i++)
            {
                double diff = inReal[today] - prevValue;
                prevValue = inReal[today++];
                if (i >= optInTimePeriod)
                {
                    prevLoss *= optInTimePeriod - 1;
                    prevGain *= optInTimePeriod - 1;
                }
                if (diff < 0)
                    prevLoss -= diff;
                else
                    prevGain += diff;
                if (i < optInTimePeriod - 1)
                    continue;
                prevLoss /= optInTimePeriod;
                prevGain /= optInTimePeriod;
                outReal[outIdx++] = Ratio(prevGain, prevLoss);
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
            return RetCode.Success;
        }

        /// <summary>
        /// Williams %R: -100 · (highest high - close) / (highest high - lowest low) over the period, today included.
        /// </summary>
        public static RetCode WillR(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 2, optInTimePeriod - 1, out var retCode, inHigh, inLow, inClose, outReal))
                return retCode;
            int outIdx = 0;
            for (int today = startIdx; today <= endIdx; today++)
            {
                double highest = inHigh[today], lowest = inLow[today];
                for (int i = today - optInTimePeriod + 1; i < today; i++)
                {
                    highest = Math.Max(highest, inHigh[i]);
                    lowest = Math.Min(lowest, inLow[i]);
                }
                double diff = (highest - lowest) / -100.0;
                outReal[outIdx++] = diff != 0.0 ? (highest - inClose[today]) / diff : 0.0;
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
            return RetCode.Success;
        }

        /// <summary>
        /// Plus directional indicator: 100 · Wilder-smoothed +DM / Wilder-smoothed true range.
        /// </summary>
        public static RetCode PlusDI(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            return DirectionalIndicator(true, startIdx, endIdx, inHigh, inLow, inClose, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
        }

        /// <summary>
        /// Minus directional indicator: 100 · Wilder-smoothed -DM / Wilder-smoothed true range.
        /// </summary>
        public static RetCode MinusDI(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            return DirectionalIndicator(false, startIdx, endIdx, inHigh, inLow, inClose, optInTimePeriod, out outBegIdx, out outNBElement, outReal);
        }

        /// <summary>
        /// Average directional movement index: the mean of the first period DX values, then Wilder's smoothing of DX.
        /// </summary>
        public static RetCode Adx(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            int lookback = 2 * optInTimePeriod - 1;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 2, lookback, out var retCode, inHigh, inLow, inClose, outReal))
                return retCode;
            int today = startIdx - lookback;
            double plusDM = 0, minusDM = 0, trueRange = 0, dx;
            for (int i = 0; i < optInTimePeriod - 1; i++)
            {
                Movement(inHigh, inLow, inClose, ++today, out double plus, out double minus, out double range);
                plusDM += plus;
                minusDM += minus;
                trueRange += range;
            }
            double sumDX = 0;
            for (int i = 0; i < optInTimePeriod; i++)
            {
                Smooth(inHigh, inLow, inClose, ++today, optInTimePeriod, ref plusDM, ref minusDM, ref trueRange);
                if (DirectionalIndex(plusDM, minusDM, trueRange, out dx))
                    sumDX += dx;
            }
            double prevADX = sumDX / optInTimePeriod;
            int outIdx = 0;
            outReal[outIdx++] = prevADX;
            while (today < endIdx)
            {
                Smooth(inHigh, inLow, inClose, ++today, optInTimePeriod, ref plusDM, ref minusDM, ref trueRange);
                if (DirectionalIndex(plusDM, minusDM, trueRange, out dx))
                    prevADX = (prevADX * (optInTimePeriod - 1) + dx) / optInTimePeriod;
                outReal[outIdx++] = prevADX;
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
            return RetCode.Success;
        }

        /// <summary>
        /// Average directional movement index rating: (ADX today + ADX period - 1 bars ago) / 2.
        /// </summary>
        public static RetCode Adxr(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 2, 3 * optInTimePeriod - 2, out var retCode, inHigh, inLow, inClose, outReal))
                return retCode;
            var adx = new double[endIdx - startIdx + optInTimePeriod];
            Adx(startIdx - (optInTimePeriod - 1), endIdx, inHigh, inLow, inClose, optInTimePeriod, out int adxBegIdx, out int adxNBElement, adx);
            for (int i = 0; i <= endIdx - startIdx; i++)
                outReal[i] = (adx[i + optInTimePeriod - 1] + adx[i]) / 2.0;
            outBegIdx = startIdx;
            outNBElement = endIdx - startIdx + 1;
            return RetCode.Success;
        }

        /// <summary>
        /// Commodity channel index: (TP - SMA(TP)) / (0.015 · mean deviation of TP), TP = (high + low + close) / 3.
        /// </summary>
        public static RetCode Cci(int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 2, optInTimePeriod - 1, out var retCode, inHigh, inLow, inClose, outReal))
                return retCode;
            // A circular buffer of the last period typical prices, summed in buffer order.
            var circBuffer = new double[optInTimePeriod];
            int circIdx = 0, outIdx = 0;
            for (int i = startIdx - optInTimePeriod + 1; i <= endIdx; i++)
            {
                double lastValue = (inHigh[i] + inLow[i] + inClose[i]) / 3;
                circBuffer[circIdx] = lastValue;
                circIdx = (circIdx + 1) % optInTimePeriod;
                if (i < startIdx)
                    continue;
                double average = 0;
                foreach (var value in circBuffer)
                    average += value;
                average /= optInTimePeriod;
                double deviation = 0;
                foreach (var value in circBuffer)
                    deviation += Math.Abs(value - average);
                double distance = lastValue - average;
                outReal[outIdx++] = distance != 0.0 && deviation != 0.0 ? distance / (0.015 * (deviation / optInTimePeriod)) : 0.0;
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
            return RetCode.Success;
        }

        /// <summary>
        /// On balance volume: starts at the first volume, adds the volume when the price rises, subtracts it when it falls.
        /// </summary>
        public static RetCode Obv(int startIdx, int endIdx, double[] inReal, double[] inVolume, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            var retCode = Check(startIdx, endIdx, 1, 1, inReal, inVolume, outReal);
            if (retCode != RetCode.Success)
                return retCode;
            double prevOBV = inVolume[startIdx], prevReal = inReal[startIdx];
            int outIdx = 0;
            for (int i = startIdx; i <= endIdx; i++)
            {
                if (inReal[i] > prevReal)
                    prevOBV += inVolume[i];
                else if (inReal[i] < prevReal)
                    prevOBV -= inVolume[i];
                outReal[outIdx++] = prevOBV;
                prevReal = inReal[i];
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
            return RetCode.Success;
        }

        /// <summary>
        /// MACD: EMA(fast) - EMA(slow), its EMA(signal), and their difference.
        /// </summary>
        public static RetCode Macd(int startIdx, int endIdx, double[] inReal, int optInFastPeriod, int optInSlowPeriod, int optInSignalPeriod, out int outBegIdx, out int outNBElement, double[] outMACD, double[] outMACDSignal, double[] outMACDHist)
        {
            outBegIdx = outNBElement = 0;
            var retCode = Check(startIdx, endIdx, optInSignalPeriod, 1, inReal, outMACD, outMACDSignal, outMACDHist);
            if (retCode != RetCode.Success)
                return retCode;
            if (optInFastPeriod < 2 || optInFastPeriod > MaxPeriod || optInSlowPeriod < 2 || optInSlowPeriod > MaxPeriod)
                return RetCode.BadParam;
            if (optInSlowPeriod < optInFastPeriod)
            {
                int swap = optInSlowPeriod;
                optInSlowPeriod = optInFastPeriod;
                optInFastPeriod = swap;
            }
            int lookbackSignal = optInSignalPeriod - 1;
            if (startIdx < lookbackSignal + optInSlowPeriod - 1)
                startIdx = lookbackSignal + optInSlowPeriod - 1;
            if (startIdx > endIdx)
                return RetCode.Success;
            // Both averages start at the first bar the signal line needs; each is seeded with its own SMA.
            int count = endIdx - startIdx + 1 + lookbackSignal;
            var fastEMA = new double[count];
            var slowEMA = new double[count];
            Ema(startIdx - lookbackSignal, endIdx, inReal, optInSlowPeriod, out int slowBegIdx, out int slowNBElement, slowEMA);
            Ema(startIdx - lookbackSignal, endIdx, inReal, optInFastPeriod, out int fastBegIdx, out int fastNBElement, fastEMA);
            for (int i = 0; i < slowNBElement; i++)
                fastEMA[i] = fastEMA[i] - slowEMA[i];
            Array.Copy(fastEMA, lookbackSignal, outMACD, 0, endIdx - startIdx + 1);
            Ema(0, slowNBElement - 1, fastEMA, optInSignalPeriod, out int signalBegIdx, out int signalNBElement, outMACDSignal);
            for (int i = 0; i < signalNBElement; i++)
                outMACDHist[i] = outMACD[i] - outMACDSignal[i];
            outBegIdx = startIdx;
            outNBElement = signalNBElement;
            return RetCode.Success;
        }

        /// <summary>
        /// TRIX: the one-bar rate of change, in percent, of a triple EMA.
        /// </summary>
        public static RetCode Trix(int startIdx, int endIdx, double[] inReal, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            int emaLookback = optInTimePeriod - 1;
            int lookback = 3 * emaLookback + 1;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 1, lookback, out var retCode, inReal, outReal))
                return retCode;
            // Each EMA pass works in place and leaves emaLookback fewer values.
            int last = endIdx - startIdx + lookback;
            var ema = new double[last + 1];
            Ema(startIdx - lookback, endIdx, inReal, optInTimePeriod, out int begIdx, out int nbElement, ema);
            last -= emaLookback;
            Ema(0, last, ema, optInTimePeriod, out begIdx, out nbElement, ema);
            last -= emaLookback;
            Ema(0, last, ema, optInTimePeriod, out begIdx, out nbElement, ema);
            last -= emaLookback;
            for (int i = 1; i <= last; i++)
                outReal[i - 1] = ema[i - 1] != 0.0 ? (ema[i] / ema[i - 1] - 1.0) * 100.0 : 0.0;
            outBegIdx = startIdx;
            outNBElement = last;
            return RetCode.Success;
        }

        /// <summary>
        /// The index range, array and period checks every function starts with.
        /// </summary>
        private static RetCode Check(int startIdx, int endIdx, int period, int minPeriod, params double[][] arrays)
        {
            if (startIdx < 0)
                return RetCode.OutOfRangeStartIndex;
            if (endIdx < 0 || endIdx < startIdx)
                return RetCode.OutOfRangeEndIndex;
            foreach (var array in arrays)
            {
                if (array == null)
                    return RetCode.BadParam;
            }
            return period < minPeriod || period > MaxPeriod ? RetCode.BadParam : RetCode.Success;
        }

        /// <summary>
        /// Check, then moves startIdx up to the first bar with a full lookback. False when the call ends there: on an
        /// error, or with too few bars (Success and no output).
        /// </summary>
        private static bool Begin(ref int startIdx, int endIdx, int period, int minPeriod, int lookback, out RetCode retCode, params double[][] arrays)
        {
            retCode = Check(startIdx, endIdx, period, minPeriod, arrays);
            if (startIdx < lookback)
                startIdx = lookback;
            return retCode == RetCode.Success && startIdx <= endIdx;
        }

        /// <summary>
        /// TA-Lib's zero test, as in the 0.4 library the C# port comes from: |value| &lt; 1e-8.
        /// </summary>
        private static bool IsZero(double value)
        {
            return value > -0.00000001 && value < 0.00000001;
        }

        /// <summary>
        /// 100 · part / (part + other), or 0 when the sum is zero.
        /// </summary>
        private static double Ratio(double part, double other)
        {
            double sum = part + other;
            return IsZero(sum) ? 0.0 : 100.0 * (part / sum);
        }

        /// <summary>
        /// Simple moving average from a running sum; lookback period - 1.
        /// </summary>
        private static void Sma(int startIdx, int endIdx, double[] inReal, int period, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (startIdx < period - 1)
                startIdx = period - 1;
            if (startIdx > endIdx)
                return;
            int trailingIdx = startIdx - period + 1, i = trailingIdx, outIdx = 0;
            double periodTotal = 0;
            while (i < startIdx)
                periodTotal += inReal[i++];
            while (i <= endIdx)
            {
                periodTotal += inReal[i++];
                double total = periodTotal;
                periodTotal -= inReal[trailingIdx++];
                outReal[outIdx++] = total / period;
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
        }

        /// <summary>
        /// Exponential moving average, k = 2 / (period + 1), seeded with the SMA of its first period values;
        /// lookback period - 1. It may write into its own input.
        /// </summary>
        private static void Ema(int startIdx, int endIdx, double[] inReal, int period, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (startIdx < period - 1)
                startIdx = period - 1;
            if (startIdx > endIdx)
                return;
            double k = 2.0 / (period + 1);
            int today = startIdx - period + 1;
            double sum = 0;
            for (int i = 0; i < period; i++)
                sum += inReal[today++];
            double prevMA = sum / period;
            int outIdx = 0;
            outReal[outIdx++] = prevMA;
            while (today <= endIdx)
            {
                prevMA = (inReal[today++] - prevMA) * k + prevMA;
                outReal[outIdx++] = prevMA;
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
        }

        /// <summary>
        /// Directional movement and true range of bar today against the bar before it.
        /// </summary>
        private static void Movement(double[] inHigh, double[] inLow, double[] inClose, int today, out double plusDM, out double minusDM, out double trueRange)
        {
            double diffP = inHigh[today] - inHigh[today - 1];
            double diffM = inLow[today - 1] - inLow[today];
            plusDM = diffP > 0 && diffP > diffM ? diffP : 0.0;
            minusDM = diffM > 0 && diffM > diffP ? diffM : 0.0;
            double prevClose = inClose[today - 1];
            trueRange = inHigh[today] - inLow[today];
            trueRange = Math.Max(trueRange, Math.Abs(inHigh[today] - prevClose));
            trueRange = Math.Max(trueRange, Math.Abs(inLow[today] - prevClose));
        }

        /// <summary>
        /// One step of Wilder's smoothing of the sums: S = S - S / period + today's value.
        /// </summary>
        private static void Smooth(double[] inHigh, double[] inLow, double[] inClose, int today, int period, ref double plusDM, ref double minusDM, ref double trueRange)
        {
            Movement(inHigh, inLow, inClose, today, out double plus, out double minus, out double range);
            plusDM = plusDM - plusDM / period + plus;
            minusDM = minusDM - minusDM / period + minus;
            trueRange = trueRange - trueRange / period + range;
        }

        /// <summary>
        /// DX = 100 · |+DI - -DI| / (+DI + -DI); false when the true range or the DI sum is zero.
        /// </summary>
        private static bool DirectionalIndex(double plusDM, double minusDM, double trueRange, out double dx)
        {
            dx = 0;
            if (IsZero(trueRange))
                return false;
            double minusDI = 100.0 * (minusDM / trueRange);
            double plusDI = 100.0 * (plusDM / trueRange);
            if (IsZero(minusDI + plusDI))
                return false;
            dx = 100.0 * (Math.Abs(minusDI - plusDI) / (minusDI + plusDI));
            return true;
        }

        /// <summary>
        /// +DI or -DI. The sums are seeded over period - 1 bars and smoothed from then on; lookback period.
        /// </summary>
        private static RetCode DirectionalIndicator(bool plus, int startIdx, int endIdx, double[] inHigh, double[] inLow, double[] inClose, int optInTimePeriod, out int outBegIdx, out int outNBElement, double[] outReal)
        {
            outBegIdx = outNBElement = 0;
            if (!Begin(ref startIdx, endIdx, optInTimePeriod, 1, optInTimePeriod, out var retCode, inHigh, inLow, inClose, outReal))
                return retCode;
            int today = startIdx - optInTimePeriod, outIdx = 0;
            double plusDM, minusDM, trueRange;
            if (optInTimePeriod == 1)
            {
                // No smoothing: TA-Lib gives the plain ratio DM / TR for a period of 1.
                while (today < endIdx)
                {
                    Movement(inHigh, inLow, inClose, ++today, out plusDM, out minusDM, out trueRange);
                    double dm = plus ? plusDM : minusDM;
                    outReal[outIdx++] = dm > 0 && !IsZero(trueRange) ? dm / trueRange : 0.0;
                }
            }
            else
            {
                double sumPlus = 0, sumMinus = 0, sumRange = 0;
                for (int i = 0; i < optInTimePeriod - 1; i++)
                {
                    Movement(inHigh, inLow, inClose, ++today, out plusDM, out minusDM, out trueRange);
                    sumPlus += plusDM;
                    sumMinus += minusDM;
                    sumRange += trueRange;
                }
                while (today < endIdx)
                {
                    Smooth(inHigh, inLow, inClose, ++today, optInTimePeriod, ref sumPlus, ref sumMinus, ref sumRange);
                    outReal[outIdx++] = IsZero(sumRange) ? 0.0 : 100.0 * ((plus ? sumPlus : sumMinus) / sumRange);
                }
            }
            outBegIdx = startIdx;
            outNBElement = outIdx;
            return RetCode.Success;
        }
    }
}
