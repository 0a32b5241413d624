using System;

namespace SeeSharpTools.JY.DSP.Fundamental
{
    /// <summary>
    /// 信号生成
    /// </summary>
    public static class Generation
    {
        /// <summary>
        /// 模拟信号生成
        /// </summary>
        public static class Analog
        {
            /// <summary>
            /// 生成sinc波形，y = amplitude * sin(πt) / (πt)，t = i * dt - delay
            /// </summary>
            /// <param name="sampleCount">采样点数</param>
            /// <param name="amplitude">幅值</param>
            /// <param name="delay">延迟</param>
            /// <param name="dt">采样间隔</param>
            /// <returns>sinc波形</returns>
            public static double[] SincPattern(int sampleCount, double amplitude, double delay, double dt)
            {
                double[] y = new double[sampleCount];

                for (int i = 0; i < sampleCount; i++)
                {
                    double t = i * dt - delay;
                    y[i] = t == 0 ? amplitude : amplitude * Math.Sin(Math.PI * t) / (Math.PI * t);
                }

                return y;
            }
        }
    }
}
