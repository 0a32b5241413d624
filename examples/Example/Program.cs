/*
 * Runs four SignalOperation demonstrations and prints each result to the console: an IIR filter
 * applied to a unit impulse, linear resampling of a ramp from 10 to 20 samples per second, a round
 * trip of four analog values through two's-complement digital form, and a one-position right shift
 * of four bytes after converting them to digital lines and back.
 */
using System;
using SeeSharpTools.JY.DSP.Utility;

namespace Example
{
    public static class Program
    {
        public static void Main()
        {
            // 滤波：y[n] = x[n] + 0.5 * y[n-1]
            double[] impulse = { 1, 0, 0, 0 };
            // The numerator is {1} and the denominator is {1, -0.5}, which matches the recursive
            // term in the difference equation above.
            double[] filtered = SignalOperation.Filtering.IIRFilter(impulse, new double[] { 1 }, new double[] { 1, -0.5 });
            Console.WriteLine("IIR: " + string.Join(", ", filtered));

            // 重采样：10 S/s 升至 20 S/s
            double[] ramp = { 0, 1, 2, 3 };
            double[] resampled = SignalOperation.Analog.Resampling(ramp, 10, 20, InterpolationMode.Linear);
            Console.WriteLine("Resampling: " + string.Join(", ", resampled));

            // A/D 与 D/A 往返
            byte[,] digital = null;
            double[] analog = null;
            SignalOperation.AnalogToDigital(new double[] { 0, 0.5, -0.5, -1 }, ref digital, 4, 2, DataFormat.Two_Complement);
            SignalOperation.DigitalToAnalog(digital, ref analog, 2, DataFormat.Two_Complement);
            Console.WriteLine("A/D/A: " + string.Join(", ", analog));

            // 数字信号右移一位
            byte[,] lines = null;
            byte[,] shifted = null;
            // The array is pre-sized to the four input bytes and passed by ref when the lines are
            // converted back.
            byte[] words = new byte[4];
            SignalOperation.Digital.BinaryToDigital(new byte[] { 1, 2, 3, 128 }, ref lines);
            SignalOperation.Digital.Shift(lines, ref shifted, 1, ShiftDirection.Right);
            SignalOperation.Digital.DigitalToBinary(shifted, ref words);
            Console.WriteLine("Shift: " + string.Join(", ", words));
        }
    }
}
