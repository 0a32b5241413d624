/*
 * Tests SignalOperation.Digital, where a byte[,] holds one row per sample and one column per line,
 * each entry being 0 or 1. FromBytes and ToBytes build 8-line arrays from byte values and read
 * them back, so most cases can be written as plain numbers.
 */
using System;
using SeeSharpTools.JY.DSP.Utility;
using Xunit;

namespace SeeSharpTools.JY.DSP.Utility.Tests
{
    public class DigitalTests
    {
        /// <summary>
        /// Each byte becomes an 8-column row with column 0 as its most significant bit, so 133
        /// gives 1,0,0,0,0,1,0,1.
        /// </summary>
        private static byte[,] FromBytes(params byte[] values)
        {
            byte[,] digital = null;
            SignalOperation.Digital.BinaryToDigital(values, ref digital);
            return digital;
        }

        /// <summary>
        /// The output array is sized to the sample count before the call.
        /// </summary>
        private static byte[] ToBytes(byte[,] digital)
        {
            byte[] values = new byte[digital.GetLength(0)];
            SignalOperation.Digital.DigitalToBinary(digital, ref values);
            return values;
        }

        [Fact]
        public void GetDigitalSizeGivesSamplesAndLines()
        {
            // Dimension 0 counts samples and dimension 1 counts lines.
            SignalOperation.Digital.GetDigitalSize(new byte[3, 2], out int sampleCount, out int signalCount);
            Assert.Equal(3, sampleCount);
            Assert.Equal(2, signalCount);
        }

        [Theory]
        [InlineData(Mode.MSB_First)]
        [InlineData(Mode.LSB_First)]
        public void DigitalToBoolAndBack(Mode mode)
        {
            byte[,] digital = { { 1, 0 }, { 1, 1 } };
            bool[,] bools = new bool[2, 2];
            SignalOperation.Digital.DigitalToBool(digital, ref bools, mode);
            bool msb = mode == Mode.MSB_First;
            // MSB_First copies the columns in order, while LSB_First reverses each row, so {1,0}
            // reads as false, true. Converting back with the same mode restores the original.
            Assert.Equal(new bool[,] { { msb, !msb }, { true, true } }, bools);

            byte[,] back = new byte[2, 2];
            SignalOperation.Digital.BoolToDigital(bools, ref back, mode);
            Assert.Equal(digital, back);
        }

        [Fact]
        public void DigitalToBinaryWords()
        {
            Assert.Equal(new byte[] { 5, 2 }, ToBytes(new byte[,] { { 1, 0, 1 }, { 0, 1, 0 } }));

            byte[,] lines = new byte[1, 16];
            lines[0, 0] = lines[0, 15] = 1;
            ushort[] shorts = new ushort[1];
            SignalOperation.Digital.DigitalToBinary(lines, ref shorts);
            Assert.Equal(new ushort[] { 0x8001 }, shorts);

            lines = new byte[1, 32];
            lines[0, 0] = lines[0, 31] = 1;
            uint[] ints = new uint[1];
            SignalOperation.Digital.DigitalToBinary(lines, ref ints);
            Assert.Equal(new uint[] { 0x80000001 }, ints);
        }

        [Fact]
        public void DigitalToBinaryRejectsTooManyLines()
        {
            byte[] bytes = new byte[1];
            ushort[] shorts = new ushort[1];
            uint[] ints = new uint[1];
            // Each word type throws once the line count exceeds its bit width.
            Assert.Throws<Exception>(() => SignalOperation.Digital.DigitalToBinary(new byte[1, 9], ref bytes));
            Assert.Throws<Exception>(() => SignalOperation.Digital.DigitalToBinary(new byte[1, 17], ref shorts));
            Assert.Throws<Exception>(() => SignalOperation.Digital.DigitalToBinary(new byte[1, 33], ref ints));
        }

        [Fact]
        public void BinaryWordsToDigitalAndBack()
        {
            Assert.Equal(new byte[,] { { 1, 0, 0, 0, 0, 1, 0, 1 } }, FromBytes(133));

            byte[,] digital = null;
            ushort[] shorts = new ushort[2];
            SignalOperation.Digital.BinaryToDigital(new ushort[] { 0x8001, 0x1234 }, ref digital);
            // The ref array is replaced with one sized to the word type: 16 columns for ushort
            // here, then 32 for uint on the same variable.
            Assert.Equal(16, digital.GetLength(1));
            SignalOperation.Digital.DigitalToBinary(digital, ref shorts);
            Assert.Equal(new ushort[] { 0x8001, 0x1234 }, shorts);

            uint[] ints = new uint[2];
            SignalOperation.Digital.BinaryToDigital(new uint[] { 0x80000001, 0x12345678 }, ref digital);
            Assert.Equal(32, digital.GetLength(1));
            SignalOperation.Digital.DigitalToBinary(digital, ref ints);
            Assert.Equal(new uint[] { 0x80000001, 0x12345678 }, ints);
        }

        [Fact]
        public void ShiftRightAndLeft()
        {
            byte[,] shifted = null;
            // Shifting moves samples along the time axis, not bits. Right by 1 puts a zero sample
            // first and drops 128, left by 2 drops the first two samples and pads two zeros, and a
            // shift equal to the sample count throws.
            SignalOperation.Digital.Shift(FromBytes(1, 2, 3, 128), ref shifted, 1, ShiftDirection.Right);
            Assert.Equal(new byte[] { 0, 1, 2, 3 }, ToBytes(shifted));

            SignalOperation.Digital.Shift(FromBytes(1, 2, 3, 128), ref shifted, 2, ShiftDirection.Left);
            Assert.Equal(new byte[] { 3, 128, 0, 0 }, ToBytes(shifted));

            Assert.Throws<Exception>(() => SignalOperation.Digital.Shift(FromBytes(1, 2), ref shifted, 2, ShiftDirection.Right));
        }

        [Fact]
        public void InvertChosenLines()
        {
            byte[,] inverted = null;
            SignalOperation.Digital.Invert(FromBytes(5), ref inverted);
            Assert.Equal(new byte[] { 250 }, ToBytes(inverted));

            SignalOperation.Digital.Invert(FromBytes(5), ref inverted, 1, 2);
            Assert.Equal(new byte[] { 3 }, ToBytes(inverted));

            Assert.Throws<Exception>(() => SignalOperation.Digital.Invert(FromBytes(5), ref inverted, 8));
            Assert.Throws<Exception>(() => SignalOperation.Digital.Invert(FromBytes(5), ref inverted, 7, 2));
        }

        [Fact]
        public void GetSubsetOfLines()
        {
            byte[,] subset = null;
            // Here the indices are columns, with column 0 as the most significant bit. Taking
            // columns 7, 0, 1 gives 1, 1, 0 for 129 and 0, 0, 1 for 64, and index 8 throws for
            // eight lines.
            SignalOperation.Digital.GetSubset(FromBytes(129, 64), ref subset, new[] { 7, 0, 1 });
            Assert.Equal(new byte[,] { { 1, 1, 0 }, { 0, 0, 1 } }, subset);

            Assert.Throws<Exception>(() => SignalOperation.Digital.GetSubset(FromBytes(1), ref subset, new[] { 8 }));
        }
    }
}
