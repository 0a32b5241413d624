/*
 * Pins the numeric behaviour of SignalOperation.Analog with small inputs whose results are worked
 * out by hand. The tests share nothing but the AssertClose helper. Exact Assert.Equal is kept for
 * results that are exact in binary floating point, and AssertClose for results that carry
 * rounding, such as 8/3. Assert.Throws<Exception> demands exactly System.Exception, not a derived
 * type.
 */
using System;
using System.Linq;
using SeeSharpTools.JY.DSP.Utility;
using Xunit;

namespace SeeSharpTools.JY.DSP.Utility.Tests
{
    public class AnalogTests
    {
        /// <summary>
        /// Checks the lengths first, then compares each element rounded to precision decimal
        /// places.
        /// </summary>
        private static void AssertClose(double[] expected, double[] actual, int precision = 9)
        {
            Assert.Equal(expected.Length, actual.Length);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], actual[i], precision);
            }
        }

        [Fact]
        public void InvertNegatesEverySample()
        {
            Assert.Equal(new double[] { -1, 2 }, SignalOperation.Analog.Invert(new double[] { 1, -2 }));
        }

        [Fact]
        public void ConvolutionOfTwoSignals()
        {
            Assert.Equal(new double[] { 1, 3, 3, 2 }, SignalOperation.Analog.Convolution(new double[] { 1, 2 }, new double[] { 1, 1, 1 }));
        }

        [Fact]
        public void AutoCorrelationInEachNormalization()
        {
            // Lag 0 is 1+4+9 = 14, lag ±1 is 1*2 + 2*3 = 8, and lag ±2 is 1*3 = 3. Biased divides
            // every lag by N = 3, while unbiased divides by N - |lag|, so 8/2 = 4.
            double[] x = { 1, 2, 3 };
            AssertClose(new double[] { 3, 8, 14, 8, 3 }, SignalOperation.Analog.AutoCorrelation(x));
            AssertClose(new double[] { 1, 8.0 / 3, 14.0 / 3, 8.0 / 3, 1 }, SignalOperation.Analog.AutoCorrelation(x, Normalization.Biased));
            AssertClose(new double[] { 3, 4, 14.0 / 3, 4, 3 }, SignalOperation.Analog.AutoCorrelation(x, Normalization.Unbiased));
        }

        [Fact]
        public void CrossCorrelationInEachNormalization()
        {
            // The outer lags are 2*3 = 6 and 1*4 = 4, and the centre is 1*3 + 2*4 = 11. Biased
            // halves all three, while unbiased halves only the centre, where 2 samples overlap.
            double[] x = { 1, 2 };
            double[] y = { 3, 4 };
            AssertClose(new double[] { 6, 11, 4 }, SignalOperation.Analog.CrossCorrelation(x, y));
            AssertClose(new double[] { 3, 5.5, 2 }, SignalOperation.Analog.CrossCorrelation(x, y, Normalization.Biased));
            AssertClose(new double[] { 6, 5.5, 4 }, SignalOperation.Analog.CrossCorrelation(x, y, Normalization.Unbiased));
        }

        [Fact]
        public void ZeroPadderPadsToPowerOfTwo()
        {
            // A length that is already a power of two is kept by default, but it grows to the next
            // power, 8, when false is passed.
            Assert.Equal(new double[] { 1, 2, 3, 0 }, SignalOperation.Analog.ZeroPadder(new double[] { 1, 2, 3 }));
            Assert.Equal(4, SignalOperation.Analog.ZeroPadder(new double[4]).Length);
            Assert.Equal(8, SignalOperation.Analog.ZeroPadder(new double[4], false).Length);
        }

        [Fact]
        public void UnwrapPhaseInRadianAndDegree()
        {
            // A jump of more than half a turn is undone by a full turn. From 3 to -3, 2π is added;
            // from 170 to -170, 360 is added, and that offset carries on to -150, giving 210.
            AssertClose(new double[] { 0, 3, 2 * Math.PI - 3 }, SignalOperation.Analog.UnwrapPhase(new double[] { 0, 3, -3 }, PhaseUnit.radian));
            AssertClose(new double[] { 170, 190, 210 }, SignalOperation.Analog.UnwrapPhase(new double[] { 170, -170, -150 }, PhaseUnit.degree));
        }

        [Fact]
        public void ScaleMapsToMinusOneOne()
        {
            // The offset is the midpoint of the range and the scale is its half width, so each x
            // maps to (x - 5) / 5.
            Assert.Equal(new double[] { -1, 0, 1 }, SignalOperation.Analog.Scale(new double[] { 0, 5, 10 }, out double scale, out double offset));
            Assert.Equal(5, scale);
            Assert.Equal(5, offset);
        }

        [Fact]
        public void NormalizeGivesZeroMeanUnitDeviation()
        {
            // A deviation of 1 means the squared distances are divided by N; dividing by N - 1
            // would give √2.
            Assert.Equal(new double[] { -1, 1 }, SignalOperation.Analog.Normalize(new double[] { 1, 3 }, out double deviation, out double mean));
            Assert.Equal(1, deviation);
            Assert.Equal(2, mean);
        }

        [Fact]
        public void UpsampleInsertsZeros()
        {
            // Factor 3 with phase 1 puts each sample at slot 1 of its block of 3. A phase equal to
            // the factor throws.
            Assert.Equal(new double[] { 0, 1, 0, 0, 2, 0 }, SignalOperation.Analog.Upsample(new double[] { 1, 2 }, 3, 1));
            Assert.Throws<Exception>(() => SignalOperation.Analog.Upsample(new double[] { 1, 2 }, 2, 2));
        }

        [Fact]
        public void DownsampleWithAndWithoutAveraging()
        {
            double[] x = { 1, 2, 3, 4, 5 };
            // Five samples at factor 2 give two outputs, so the trailing 5 is dropped. Averaging
            // takes the block means (1+2)/2 and (3+4)/2, and a factor above the length throws.
            Assert.Equal(new double[] { 1, 3 }, SignalOperation.Analog.Downsample(x, 2));
            Assert.Equal(new double[] { 1.5, 3.5 }, SignalOperation.Analog.Downsample(x, 2, true));
            Assert.Throws<Exception>(() => SignalOperation.Analog.Downsample(x, 6));
        }

        [Fact]
        public void DetrendWithEachMethod()
        {
            double[] square = { 1, 4, 9, 16 };
            // The least-squares line through the squares has slope 25/5 = 5 and intercept 7.5 -
            // 5*1.5 = 0, leaving residuals of ±1. The quadratic and exponential fits below match
            // their inputs exactly.
            SignalOperation.Analog.Detrend(square, out double[] detrended, out double[] trend);
            AssertClose(new double[] { 1, -1, -1, 1 }, detrended);
            AssertClose(new double[] { 0, 5, 10, 15 }, trend);

            SignalOperation.Analog.Detrend(square, out detrended, out trend, DetrendMethod.Polynomial, 2);
            AssertClose(new double[4], detrended);

            SignalOperation.Analog.Detrend(new double[] { 2, 4, 8, 16 }, out detrended, out trend, DetrendMethod.Exponential);
            AssertClose(new double[4], detrended);
        }

        [Theory]
        [InlineData(WeightAverageType._2x3MovingTotals, 74.0 / 320)]
        [InlineData(WeightAverageType.Henderson_7_term, 0.41259)]
        [InlineData(WeightAverageType.Henderson_9_term, 0.33114)]
        [InlineData(WeightAverageType.Henderson_13_term, 0.24006)]
        [InlineData(WeightAverageType.Henderson_23_term, 0.14406)]
        public void WeightMovingAverageCentersEachWeightSet(WeightAverageType type, double centerWeight)
        {
            // The centred impulse stays clear of both ends even for 23 terms, so index 15 reads
            // back the kernel's centre weight.
            double[] impulse = new double[31];
            impulse[15] = 1;
            double[] y = SignalOperation.Analog.WeightMovingAverage(impulse, type);
            Assert.Equal(31, y.Length);
            Assert.Equal(centerWeight, y[15], 9);
        }

        [Fact]
        public void WeightMovingAverageWithUserWeights()
        {
            // User weights replace the chosen type and are divided by their sum, 4, which spreads
            // the 4 into 1, 2, 1.
            double[] y = SignalOperation.Analog.WeightMovingAverage(new double[] { 0, 0, 4, 0, 0 }, WeightAverageType.Henderson_7_term, new double[] { 1, 2, 1 });
            Assert.Equal(new double[] { 0, 1, 2, 1, 0 }, y);
        }

        [Fact]
        public void ExponentialAverageSingleAndDouble()
        {
            var factors = new WeightingFactors { Level = 0.5, Trend = 0.5 };
            // Level 0.5 mixes each input with the previous output: 0.5*4 + 0.5*0 = 2, then 0.5*4 +
            // 0.5*2 = 3.
            Assert.Equal(new double[] { 0, 2, 3 }, SignalOperation.Analog.ExponentialAverage(new double[] { 0, 4, 4 }, factors));
            Assert.Equal(new double[] { 0, 2, 5 }, SignalOperation.Analog.ExponentialAverage(new double[] { 0, 2, 6 }, factors, ExponentialType.Double));

            // An out-of-range level is clamped to 1 on the caller's own object, so the output then
            // equals the input.
            factors.Level = 2;
            Assert.Equal(new double[] { 0, 4, 4 }, SignalOperation.Analog.ExponentialAverage(new double[] { 0, 4, 4 }, factors));
            Assert.Equal(1, factors.Level);
        }

        [Theory]
        [InlineData(SeasonType.Multiplicative, new double[] { 1, 1.5, 1.875, 437.0 / 224 })]
        [InlineData(SeasonType.Additive, new double[] { 1, 1.25, 0.9375, 1.109375 })]
        public void ExponentialAverageTripleInEachSeasonType(SeasonType seasonType, double[] expected)
        {
            var factors = new WeightingFactors { Level = 0.5, Trend = 0.5, Season = 0.5 };
            double[] y = SignalOperation.Analog.ExponentialAverage(new double[] { 1, 3, 1, 3 }, factors, ExponentialType.Triple, 2, seasonType);
            AssertClose(expected, y);
        }

        [Theory]
        [InlineData(InterpolationMode.Linear)]
        [InlineData(InterpolationMode.Spline)]
        [InlineData(InterpolationMode.FIRFilter)]
        public void ResamplingAtDoubleRateKeepsOriginalSamples(InterpolationMode mode)
        {
            // Two periods of a 10-sample sine are resampled at double the rate, so each even
            // output index should fall on an original sample.
            double[] x = Enumerable.Range(0, 20).Select(i => Math.Sin(2 * Math.PI * i / 10)).ToArray();
            double[] y = SignalOperation.Analog.Resampling(x, 10, 20, mode);
            Assert.True(y.Length >= 39);
            for (int k = 0; k < x.Length; k++)
            {
                Assert.Equal(x[k], y[2 * k], 3);
            }
            if (mode == InterpolationMode.Linear)
            {
                // Index 7 = 2*3 + 1 lies halfway between samples 3 and 4.
                Assert.Equal((x[3] + x[4]) / 2, y[7], 9);
            }
        }

        [Fact]
        public void ResamplingAtGivenTimes()
        {
            // Samples 0, 2, 6 sit at times 0, 1, 3, and reading at 2 per unit time gives times 0
            // to 2.5. Both spans have slope 2, so the output runs 0, 1, 2 and then 3, 4, 5, with
            // no point at time 3.
            double[] linear = SignalOperation.Analog.Resampling(new double[] { 0, 2, 6 }, new double[] { 0, 1, 3 }, 2);
            AssertClose(new double[] { 0, 1, 2, 3, 4, 5 }, linear);

            // The spline passes through the points at whole times and gives 0.75, 0.5 and 0.25 at
            // the half steps.
            double[] spline = SignalOperation.Analog.Resampling(new double[] { 0, 1, 0, 1 }, new double[] { 0, 1, 2, 3 }, 2, InterpolationMode.Spline);
            AssertClose(new double[] { 0, 0.75, 1, 0.5, 0, 0.25 }, spline);
        }
    }
}
