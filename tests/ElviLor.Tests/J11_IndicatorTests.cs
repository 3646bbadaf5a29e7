using System;
using ElviLor.Presentation.ViewModels.Functions;
using Xunit;

namespace ElviLor.Tests
{
    /// <summary>
    /// A test that runs where WPF does. IndicatorAnalysisFunction's static fields are WPF templates and brushes, so
    /// under Mono, which has no PresentationFramework, the type cannot load and the test is skipped.
    /// </summary>
    sealed class WpfFactAttribute : FactAttribute
    {
        public WpfFactAttribute()
        {
            if (Type.GetType("Mono.Runtime") != null)
                Skip = "IndicatorAnalysisFunction needs WPF's PresentationFramework, which Mono lacks";
        }
    }

    /// <summary>
    /// J11: the K-line chart's indicator values, through IndicatorAnalysisFunction as the indicator series creator calls
    /// it: bars 0 to n-1, output arrays of n, results packed from index 0 and belonging to bars outBegIdx on.
    /// </summary>
    public class J11_IndicatorTests
    {
        // Six bars. Their typical prices (H+L+C)/3 are 9, 11, 10, 13, 13, 15, and bar 4 closes unchanged.
        static readonly double[] High = { 11, 13, 12, 15, 14, 17 };
        static readonly double[] Low = { 7, 9, 8, 10, 11, 12 };
        static readonly double[] Close = { 9, 11, 10, 14, 14, 16 };
        static readonly double[] Volume = { 100, 200, 150, 300, 250, 400 };
        const int Last = 5;

        static void AssertBars(int expectedBegIdx, double[] expected, int outBegIdx, int outNbElement, double[] actual)
        {
            Assert.Equal(expectedBegIdx, outBegIdx);
            Assert.Equal(expected.Length, outNbElement);
            for (int i = 0; i < expected.Length; i++)
                Assert.Equal(expected[i], actual[i], 3);
        }

        [WpfFact]
        public void J11_IndicatorValuesMatchHandWorkedFigures()
        {
            int begIdx, nb;
            var a = new double[6];
            var b = new double[6];
            var c = new double[6];

            // RSI 3: changes +2 -1 +4 give gain 6/3, loss 1/3, so 600/7. Wilder: the unchanged close gives gain 4/3,
            // loss 2/9 (600/7 again), then +2 gives gain 14/9, loss 4/27, so 4200/46.
            Assert.True(IndicatorAnalysisFunction.CalcRSI(0, Last, Close, 3, out begIdx, out nb, a));
            AssertBars(3, new[] { 85.714, 85.714, 91.304 }, begIdx, nb, a);

            // Bollinger 2, ±2: over two bars the mean is their midpoint and the population deviation half their gap.
            Assert.True(IndicatorAnalysisFunction.CalcBoll(0, Last, Close, 2, 2, 2, out begIdx, out nb, a, b, c));
            AssertBars(1, new double[] { 12, 11.5, 16, 14, 17 }, begIdx, nb, a);
            AssertBars(1, new double[] { 10, 10.5, 12, 14, 15 }, begIdx, nb, b);
            AssertBars(1, new double[] { 8, 9.5, 8, 14, 13 }, begIdx, nb, c);

            // OBV: the first volume, then +200, -150, +300, unchanged for the unchanged close, +400.
            Assert.True(IndicatorAnalysisFunction.CalcOBV(0, Last, Close, Volume, out begIdx, out nb, a));
            AssertBars(0, new double[] { 100, 300, 150, 450, 450, 850 }, begIdx, nb, a);

            // %R 3 = -100·(HH-C)/(HH-LL): bar 2 (13-10)/(13-7); bars 3 to 5 close a seventh of the range below the high.
            Assert.True(IndicatorAnalysisFunction.CalcWR(0, Last, High, Low, Close, 3, out begIdx, out nb, a));
            AssertBars(2, new[] { -50, -14.286, -14.286, -14.286 }, begIdx, nb, a);

            // CCI 3: bar 2 sits on its mean (0); bar 3 mean 34/3, mean deviation 10/9: (5/3)/(0.015·10/9) = 100;
            // bar 4 mean 12, deviation 4/3: 1/0.02 = 50; bar 5 mean 41/3, deviation 8/9: 100.
            Assert.True(IndicatorAnalysisFunction.CalcCCI(0, Last, High, Low, Close, 3, out begIdx, out nb, a));
            AssertBars(2, new double[] { 0, 100, 50, 100 }, begIdx, nb, a);

            // ADX takes the second DMI period (2). From bar 1: +DM 2 0 3 0 3, -DM 0 1 0 0 0, TR 4 4 5 3 5. Wilder sums
            // (+DM, -DM): bar 2 (1, 1) DX 0; bar 3 (3.5, 0.5) DX 75, ADX 37.5; bar 4 (1.75, 0.25) DX 75, ADX 56.25;
            // bar 5 (3.875, 0.125) DX 93.75, ADX 75.
            Assert.True(IndicatorAnalysisFunction.CalcADX(0, Last, High, Low, Close, 5, 2, out begIdx, out nb, a));
            AssertBars(3, new[] { 37.5, 56.25, 75 }, begIdx, nb, a);
        }

        [WpfFact]
        public void J11_TooFewBarsGiveNoValues()
        {
            int begIdx, nb;
            var a = new double[6];
            var b = new double[6];
            var c = new double[6];

            // Fourteen-bar periods on six bars succeed with nothing to draw, so the chart leaves every bar empty.
            Assert.True(IndicatorAnalysisFunction.CalcRSI(0, Last, Close, 14, out begIdx, out nb, a));
            AssertBars(0, new double[0], begIdx, nb, a);
            Assert.True(IndicatorAnalysisFunction.CalcBoll(0, Last, Close, 14, 2, 2, out begIdx, out nb, a, b, c));
            AssertBars(0, new double[0], begIdx, nb, a);
            Assert.True(IndicatorAnalysisFunction.CalcCCI(0, Last, High, Low, Close, 14, out begIdx, out nb, a));
            AssertBars(0, new double[0], begIdx, nb, a);
            Assert.True(IndicatorAnalysisFunction.CalcADX(0, Last, High, Low, Close, 14, 14, out begIdx, out nb, a));
            AssertBars(0, new double[0], begIdx, nb, a);

            // A period below the minimum is refused.
            Assert.False(IndicatorAnalysisFunction.CalcRSI(0, Last, Close, 1, out begIdx, out nb, a));
        }
    }
}
