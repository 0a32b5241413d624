/*
 * Tests SignalOperation's analog/digital conversion and its Filtering members on short inputs
 * whose outputs can be traced by hand.
 */
using System;
using SeeSharpTools.JY.DSP.Utility;
using Xunit;

namespace SeeSharpTools.JY.DSP.Utility.Tests
{
    public class ConversionAndFilteringTests
    {
        /// <summary>
        /// Packs each row into an integer with column 0 as the most significant bit, so {1,1,0,0}
        /// becomes 12.
        /// </summary>
        private static int[] Codes(byte[,] digital)
        {
            int[] codes = new int[digital.GetLength(0)];
            for (int i = 0; i < codes.Length; i++)
            {
                for (int j = 0; j < digital.GetLength(1); j++)
                {
                    codes[i] = codes[i] * 2 + digital[i, j];
                }
            }
            return codes;
        }

        [Theory]
        [InlineData(DataFormat.UnsignedBinary, new double[] { 0, 0.5, 1.5 }, new[] { 0, 4, 12 })]
        [InlineData(DataFormat.OffsetBinary, new double[] { -1, 0, 0.5 }, new[] { 0, 8, 12 })]
        [InlineData(DataFormat.Two_Complement, new double[] { 0, 0.5, -0.5, -1 }, new[] { 0, 4, 12, 8 })]
        public void AnalogToDigitalAndBackInEachFormat(DataFormat format, double[] analog, int[] expectedCodes)
        {
            byte[,] digital = null;
            // Resolution 4 and range 2 give a step of 2/16 = 0.125, so 0.5 becomes code 4. Offset
            // binary adds 8, so -1 maps to 0, and two's complement wraps negatives, so -0.5
            // becomes 16 - 4 = 12.
            SignalOperation.AnalogToDigital(analog, ref digital, 4, 2, format);
            Assert.Equal(expectedCodes, Codes(digital));

            double[] back = null;
            SignalOperation.DigitalToAnalog(digital, ref back, 2, format);
            Assert.Equal(analog, back);
        }

        [Fact]
        public void ConversionRejectsResolutionAndRangeOutOfBounds()
        {
            byte[,] digital = null;
            double[] analog = null;
            // A resolution of 55, a 1-bit two's-complement code and a range of 0 must each throw.
            Assert.Throws<Exception>(() => SignalOperation.AnalogToDigital(new double[] { 0 }, ref digital, 55));
            Assert.Throws<Exception>(() => SignalOperation.AnalogToDigital(new double[] { 0 }, ref digital, 1, 2, DataFormat.Two_Complement));
            Assert.Throws<Exception>(() => SignalOperation.DigitalToAnalog(new byte[1, 4], ref analog, 0));
        }

        [Fact]
        public void MedianFilterTakesMedianOfZeroPaddedWindow()
        {
            // Rank 1 gives a 3-sample window with zeros beyond the ends: {0,1,9} gives 1, {9,2,8}
            // gives 8 and {8,3,0} gives 3.
            Assert.Equal(new double[] { 1, 2, 8, 3, 3 }, SignalOperation.Filtering.MedianFilter(new double[] { 1, 9, 2, 8, 3 }, 1));
        }

        [Fact]
        public void MedianFilterRejectsBadRanks()
        {
            double[] x = { 1, 2, 3 };
            Assert.Throws<Exception>(() => SignalOperation.Filtering.MedianFilter(x, -1));
            Assert.Throws<Exception>(() => SignalOperation.Filtering.MedianFilter(x, 3));
            Assert.Throws<Exception>(() => SignalOperation.Filtering.MedianFilter(x, 1, 3));
        }

        [Fact]
        public void FIRFilterConvolvesWithCoefficients()
        {
            // The output keeps the input length, so the final 3 of the full convolution 1,3,5,3 is
            // dropped.
            Assert.Equal(new double[] { 1, 3, 5 }, SignalOperation.Filtering.FIRFilter(new double[] { 1, 2, 3 }, new double[] { 1, 1 }));
        }

        [Theory]
        [InlineData(new double[] { 1, -0.5 }, new double[] { 1, 0.5, 0.25, 0.125, 0.0625, 0.03125 })]
        [InlineData(new double[] { 1, -0.5, 0.06 }, new double[] { 1, 0.5, 0.19, 0.065, 0.0211, 0.00665 })]
        public void IIRFilterImpulseResponse(double[] reverse, double[] expected)
        {
            // A reverse coefficient of -0.5 feeds back +0.5 of the previous output. The second
            // case also subtracts 0.06 times the output two steps back, so y[2] = 0.25 - 0.06 =
            // 0.19.
            double[] y = SignalOperation.Filtering.IIRFilter(new double[] { 1, 0, 0, 0, 0, 0 }, new double[] { 1 }, reverse);
            for (int i = 0; i < expected.Length; i++)
            {
                Assert.Equal(expected[i], y[i], 12);
            }
        }

        [Fact]
        public void ZeroPhaseFilterRunsForwardThenBackward()
        {
            // The forward pass gives 1, 0.5, 0.25, 0.125. Filtering that sequence reversed gives
            // 0.125, 0.3125, 0.65625, 1.328125, which reversed again is the expected result.
            double[] y = SignalOperation.Filtering.ZeroPhaseFilter(new double[] { 1, 0, 0, 0 }, new double[] { 1 }, new double[] { 1, -0.5 });
            Assert.Equal(new double[] { 1.328125, 0.65625, 0.3125, 0.125 }, y);
        }
    }
}
