using System;
using System.Linq;
using MathNet.Numerics.IntegralTransforms;
using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.Interpolation;
using MathNet.Numerics.LinearRegression;
using SeeSharpTools.JY.ArrayUtility;
using SeeSharpTools.JY.DSP.Fundamental;

namespace SeeSharpTools.JY.DSP.Utility
{
    /// <summary>
    /// Static container whose members share no fields; every method works only on its arguments.
    /// </summary>
    public static class SignalOperation
    {
        /// <summary>
        /// 将模拟信号转换为数字信号
        /// </summary>
        /// <param name="analogData">模拟信号</param>
        /// <param name="digitalData">数字信号，阵列中的行代表离散点，列代表bit</param>
        /// <param name="resolution">数字信号的分辨率</param>
        /// <param name="fullScaleRange">满量程范围</param>
        /// <param name="dataFormat">二进制表示形式</param>
        public static void AnalogToDigital(double[] analogData,
                                            ref byte[,] digitalData,
                                            int resolution = 16,
                                            double fullScaleRange = 2,
                                            DataFormat dataFormat = DataFormat.UnsignedBinary)
        {
            // Two's complement needs a sign column plus at least one magnitude column, so its
            // minimum width is 2; the other formats accept a single bit.
            int minResolution = dataFormat == DataFormat.Two_Complement ? 2 : 1;

            // Widths outside the minimum..54 raise a plain Exception before anything is allocated,
            // so digitalData is left as it was when the call fails.
            if (resolution > 54 || resolution < minResolution)
            {
                throw new Exception(@"分辨率不在规定范围内");
            }

            // The ref array is always replaced with a fresh zeroed matrix: one row per input
            // sample, one column per bit, with column 0 holding the most significant bit.
            digitalData = new byte[analogData.Length, resolution];
            // One code step spans the full-scale range divided by 2^resolution; for example,
            // resolution 3 and range 2 give an lsb of 0.25.
            double lsb = fullScaleRange / Math.Pow(2, resolution);
            double value;

            if (dataFormat == DataFormat.UnsignedBinary)
            {
                for (int i = 0; i < digitalData.GetLength(0); i++)
                {
                    // Unsigned codes start at zero volts, so the sample is divided by lsb
                    // directly; a negative sample never reaches any weight and leaves every bit 0.
                    value = analogData[i] / lsb;

                    // Greedy extraction from the top weight down, where each column subtracts its
                    // weight when it fits. Example with lsb 0.25: 1.3 V gives 5.2, then 1
                    // (5.2−4=1.2), 0 (1.2<2), 1 (1.2≥1), so the code is 101 and the fraction is
                    // dropped. A value of 2^resolution or more sets every bit, so out-of-range
                    // input saturates at all ones.
                    for (int j = 0; j < digitalData.GetLength(1); j++)
                    {
                        if (value >= Math.Pow(2, resolution - 1 - j))
                        {
                            value = value - Math.Pow(2, resolution - 1 - j);
                            digitalData[i, j] = 1;
                        }
                    }
                }
            }
            else if (dataFormat == DataFormat.OffsetBinary)
            {
                for (int i = 0; i < digitalData.GetLength(0); i++)
                {
                    // Offset binary shifts by half the range, so −fullScaleRange/2 maps to code 0
                    // and 0 V maps to mid-scale; with range 2 and 3 bits, 0 V gives 4, which is
                    // written 100.
                    value = (analogData[i] + fullScaleRange / 2) / lsb;

                    for (int j = 0; j < digitalData.GetLength(1); j++)
                    {
                        if (value >= Math.Pow(2, resolution - 1 - j))
                        {
                            value = value - Math.Pow(2, resolution - 1 - j);
                            digitalData[i, j] = 1;
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < digitalData.GetLength(0); i++)
                {
                    // Two's complement starts from the same offset-binary value and performs the
                    // same magnitude walk; only the written top bit differs.
                    value = (analogData[i] + fullScaleRange / 2) / lsb;

                    for (int j = 0; j < digitalData.GetLength(1); j++)
                    {
                        // == binds tighter than ^, so this reads cond ^ (j == 0). Column 0 is set
                        // when its weight does not fit, and the other columns are set when it
                        // does. Example with 3 bits and range 2: 0 V has offset code 100 and is
                        // written 000, while −1 V has offset code 000 and is written 100.
                        if ((value >= Math.Pow(2, (resolution - 1 - j))) ^ j == 0)
                        {
                            digitalData[i, j] = 1;
                        }
                        // The subtraction is kept apart from the bit write so the remainder
                        // follows the offset-binary code even though column 0 was written
                        // inverted.
                        if (value >= Math.Pow(2, (resolution - 1 - j)))
                        {
                            value = value - Math.Pow(2, (resolution - 1 - j));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 将数字信号转换为模拟阵列信号
        /// </summary>
        /// <param name="digitalData">数字信号，信号的每行表示采样点，每列表示bit</param>
        /// <param name="analogData">转换后的模拟信号</param>
        /// <param name="fullScaleRange">满量程</param>
        /// <param name="dataFormat">数字信号的二进制表示形式</param>
        public static void DigitalToAnalog(byte[,] digitalData,
                                            ref double[] analogData,
                                            double fullScaleRange = 2,
                                            DataFormat dataFormat = DataFormat.UnsignedBinary)
        {
            // Only the range is validated here; the bit count comes from the matrix shape and is
            // not checked.
            if (fullScaleRange <= 0)
            {
                throw new Exception(@"峰峰值范围必须大于0");
            }

            // The column count fixes the resolution, so lsb matches the one AnalogToDigital used
            // when the matrix came from it with the same range.
            Digital.GetDigitalSize(digitalData, out int sampleCount, out int signalCount);
            // analogData is replaced with a zeroed array holding one value per row; GenerateValue
            // relies on those zeros for rows that have no set bit.
            analogData = new double[sampleCount];
            double lsb = fullScaleRange / Math.Pow(2, signalCount);

            if (dataFormat == DataFormat.UnsignedBinary)
            {
                // Unsigned decoding is the code times lsb; for example, 3-bit 101 with range 2
                // gives 5 × 0.25 = 1.25.
                GenerateValue(digitalData, ref analogData);

                for (int i = 0; i < analogData.Length; i++)
                {
                    analogData[i] = analogData[i] * lsb;
                }
            }
            else if(dataFormat == DataFormat.OffsetBinary)
            {
                GenerateValue(digitalData, ref analogData);

                for (int i = 0; i < analogData.Length; i++)
                {
                    // Offset binary removes the half-range shift that was added on conversion:
                    // with 3 bits and range 2, 000 decodes to −1 and 100 decodes to 0.
                    analogData[i] = analogData[i] * lsb - fullScaleRange / 2;
                }
            }
            else
            {
                // Two's complement is turned back into offset binary by flipping only the sign
                // column, then decoded exactly like the offset branch.
                byte[,] invertData = new byte[sampleCount, signalCount];
                // Digital.Invert counts signalIndex from the last column, so signalCount − 1
                // selects column 0, and its default count of −1 inverts just that column. Example:
                // 3-bit 100 becomes 000, which decodes to −1 V.
                Digital.Invert(digitalData, ref invertData, signalIndex: signalCount - 1);
                GenerateValue(invertData, ref analogData);
                for (int i = 0; i < analogData.Length; i++)
                {
                    analogData[i] = analogData[i] * lsb - fullScaleRange / 2;
                }
            }
        }

        /// <summary>
        /// 根据数字信号生成模拟信号
        /// </summary>
        /// <param name="digitalData">数字信号阵列</param>
        /// <param name="analogData">模拟信号阵列</param>
        private static void GenerateValue(byte[,] digitalData, ref double[] analogData)
        {
            // Each row is read as an unsigned integer with column 0 as the most significant bit. A
            // cell counts as set when it equals 1 or 17; any other value counts as 0.
            Digital.GetDigitalSize(digitalData, out int pointCount, out int signalCount);

            for (int i = 0; i < pointCount; i++)
            {
                double temp = 0;
                for (int j = 0; j < signalCount; j++)
                {
                    if (digitalData[i, j] == 1 || digitalData[i, j] == 17)
                    {
                        temp += Math.Pow(2, signalCount - 1 - j);
                        // The running total is stored only when a set bit is found, so a row with
                        // no set bit keeps whatever analogData already held; DigitalToAnalog
                        // passes a freshly zeroed array, so such rows decode to 0.
                        analogData[i] = temp;
                    }
                }
            }
        }

        /// <summary>
        /// 将信号乘以Kaiser-Bessel窗
        /// </summary>
        /// <param name="x">原始信号</param>
        /// <param name="beta">参数，不小于0</param>
        /// <returns>加窗后的信号</returns>
        private static double[] KaiserBesselWindows(double[] x, double beta)
        {
            // Returns a new array and leaves x unchanged. Each sample is scaled by
            // I0(beta·sqrt(1−d²))/I0(beta), which is 1 at d = 0 and falls to 1/I0(beta) at d = ±1.
            var N = x.Length;
            double[] result = new double[N];
            for (int i = 0; i < N; i++)
            {
                // N / 2 is integer division, so d runs from −1 at i = 0 to 0 at i = N/2. For even
                // N it stops one step short of +1; for example, N = 4 gives −1, −0.5, 0, 0.5.
                // Resampling closes that gap by appending win[0].
                double d = (double)(i - N / 2) / (N / 2);
                // beta = 0 makes every factor I0(0)/I0(0) = 1, which leaves x unchanged; a larger
                // beta narrows the taper toward the ends.
                result[i] = x[i] * SpecialFunctions.BesselI0(beta * Math.Sqrt(1 - Math.Pow(d, 2))) / SpecialFunctions.BesselI0(beta);
            }

            return result;
        }

        /// <summary>
        /// 输出序列最大值的索引
        /// </summary>
        /// <param name="x">输入序列</param>
        /// <returns>最大值的索引</returns>
        private static int ArrayMax<T>(T[] x) where T : IComparable<T>
        {
            // The scan starts from x[0], so an empty array throws IndexOutOfRangeException.
            var temp = x[0];
            int result = 0;
            for (int i = 1; i < x.Length; i++)
            {
                // Strict > keeps the first index among equal maxima; for example, {1, 3, 3}
                // returns 1.
                if (x[i].CompareTo(temp) > 0)
                {
                    temp = x[i];
                    result = i;
                }
            }
            return result;
        }

        /// <summary>
        /// 移动平均滤波器
        /// </summary>
        /// <param name="x">输入序列</param>
        /// <param name="coeffs">滤波器系数</param>
        private static double[] MovingAverageFilter(double[] x, double[] coeffs)
        {
            // Pads (L−1)/2 copies of x[0] in front, where L is the coefficient count, so the
            // filter sees the edge value instead of zeros; Select uses only the zeroed array's
            // length.
            double[] initial = new double[(coeffs.Length - 1) / 2].Select(num => x[0]).ToArray();
            // The tail padding has the same count as the head and is filled with the last sample.
            double[] terminal = initial.Select(num => x[x.Length - 1]).ToArray();
            // FIRFilter output lags by L−1 samples, so skipping them centres each output on its
            // input. Example with L = 7 and 10 samples: 3 + 10 + 3 = 16 padded samples, 16
            // filtered, 6 skipped, 10 left. For an even L the result is one sample shorter than x.
            return Filtering.FIRFilter(initial.Concat(x).Concat(terminal).ToArray(), coeffs).Skip(coeffs.Length - 1).ToArray();
        }

        /// <summary>
        /// 信号滤波
        /// </summary>
        public static class Filtering
        {
            /// <summary>
            /// 中值滤波，将信号通过一个滑动窗口，窗口内采样点的中值替换窗口中第rank个采样点的值
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="leftRank">窗口中间点左侧窗口大小</param>
            /// <param name="rightRank">窗口中间店右侧窗口大小</param>
            /// <returns>滤波后的信号</returns>
            public static double[] MedianFilter(double[] x, int leftRank = 2, int rightRank = -1)
            {
                // The window holds leftRank samples before i, the sample itself, and rightRank
                // samples after. Only leftRank is checked for being negative; a negative
                // rightRank, such as the default −1, is turned into a symmetric window below.
                if (leftRank < 0 || leftRank >= x.Length || rightRank >= x.Length)
                {
                    throw new Exception("输入参数错误");
                }
                else if (rightRank < 0)
                {
                    // With the default leftRank of 2, the window is five samples centred on i.
                    rightRank = leftRank;
                }

                double[] s = new double[x.Length];
                for (int i = 0; i < x.Length; i++)
                {
                    double[] subArray1, subArray2;

                    // Near the start, the missing left neighbours are supplied as zeros, not as
                    // copies of x[0].
                    if (i < leftRank)
                    {
                        subArray1 = new double[leftRank - i];
                        subArray1 = subArray1.Concat(x.Take(i + 1)).ToArray();
                    }
                    else
                    {
                        subArray1 = new double[leftRank + 1];
                        Array.Copy(x, i - leftRank, subArray1, 0, leftRank + 1);
                    }

                    // Near the end, the missing right neighbours are zeros as well. Example: x =
                    // {5, 1, 9, 3} with ranks 1 and 1 gives windows {0,5,1}, {5,1,9}, {1,9,3},
                    // {9,3,0} and outputs 1, 5, 3, 3.
                    if (i + rightRank >= x.Length)
                    {
                        subArray2 = new double[i + rightRank - x.Length + 1];
                        subArray2 = x.Skip(i + 1).Concat(subArray2).ToArray();
                    }
                    else
                    {
                        subArray2 = new double[rightRank];
                        Array.Copy(x, i + 1, subArray2, 0, rightRank);
                    }

                    // Every window holds leftRank + rightRank + 1 values, so the number of values
                    // in each median is the same across the signal.
                    s[i] = Statistics.Median(subArray1.Concat(subArray2).ToArray());
                }

                return s;
            }

            /// <summary>
            /// 对信号施加FIR滤波器
            /// </summary>
            /// <param name="x">输入序列</param>
            /// <param name="coefficients">系数</param>
            public static double[] FIRFilter(double[] x,
                                                    double[] coefficients)
            {
                // Null coefficients return the input array instance itself, not a copy.
                if (coefficients == null)
                {
                    return x;
                }

                // Direct-form convolution y[i] = Σ c[k]·x[i−k] with zero history before x[0]; the
                // output length equals the input length.
                var y = new double[x.Length];
                var M = coefficients.Length;
                var pointer = 0;
                // store is a circular buffer of the last M inputs. pointer moves backwards each
                // sample, so store[pointer] always holds the newest input.
                double[] store = new double[M];
                // The coefficients are stored twice back to back, so b[M − pointer + index] yields
                // c[(index − pointer) mod M] without a modulo; the index never goes past 2M − 1.
                double[] b = new double[M << 1];

                for (int i = 0; i < M; i++)
                {
                    b[i] = b[M + i] = coefficients[i];
                }

                for (int i = 0; i < x.Length; i++)
                {
                    // An empty coefficient array sets pointer to −1 here, and the next line throws
                    // IndexOutOfRangeException.
                    pointer = pointer != 0 ? pointer - 1 : M - 1;
                    store[pointer] = x[i];

                    double _out = 0;
                    int index = 0;
                    // The newest sample, store[pointer], pairs with b[M] = c[0], and older samples
                    // pair with later coefficients through the wrap. Example with M = 3 and
                    // pointer 1: store[0]·c[2] + store[1]·c[0] + store[2]·c[1] = c[2]·x[i−2] +
                    // c[0]·x[i] + c[1]·x[i−1].
                    int indexB = M - pointer;
                    while (index < M)
                    {
                        _out += store[index] * b[indexB];
                        index++;
                        indexB++;
                    }
                    y[i] = _out;
                }

                return y;
            }

            /// <summary>
            /// 对信号施加IIR滤波器
            /// </summary>
            /// <param name="x">输入序列</param>
            /// <param name="forwardCoefficients">正向系数</param>
            /// <param name="reverseCoefficients">反向系数</param>
            public static double[] IIRFilter(double[] x,
                                                    double[] forwardCoefficients,
                                                    double[] reverseCoefficients = null)
            {
                var y = new double[x.Length];

                // Both arrays null returns the input instance; forward coefficients alone reduce
                // to the FIR case.
                if (forwardCoefficients == null && reverseCoefficients == null)
                {
                    return x;
                }

                if (reverseCoefficients == null)
                {
                    return FIRFilter(x, forwardCoefficients);
                }

                // Computes y[i] = Σ a[k]·x[i−k] − Σ b[k]·y[i−k] with zero initial state. Both
                // coefficient sets use the same doubled-array circular-buffer indexing as
                // FIRFilter.
                var M = forwardCoefficients.Length;
                var N = reverseCoefficients.Length;
                var pointerM = 0;
                var pointerN = 0;
                double[] storeM = new double[M];
                double[] storeN = new double[N];
                double[] a = new double[M << 1];
                double[] b = new double[N << 1];

                for (int i = 0; i < M; i++)
                {
                    a[i] = a[M + i] = forwardCoefficients[i];
                }

                for (int i = 0; i < N; i++)
                {
                    b[i] = b[N + i] = reverseCoefficients[i];
                }

                for (int i = 0; i < x.Length; i++)
                {
                    pointerM = pointerM != 0 ? pointerM - 1 : M - 1;
                    pointerN = pointerN != 0 ? pointerN - 1 : N - 1;
                    storeM[pointerM] = x[i];

                    double _out = 0;
                    int indexM = 0;
                    int indexAM = M - pointerM;
                    while (indexM < M)
                    {
                        _out += storeM[indexM] * a[indexAM];
                        indexM++;
                        indexAM++;
                    }
                    // The newest feedback slot is zeroed before the sum, so reverseCoefficients[0]
                    // multiplies 0 and its value has no effect. The slot is then filled with y[i]
                    // for later samples. Example: a = {1} and b = {1, −0.5} give y[i] = x[i] +
                    // 0.5·y[i−1].
                    storeN[pointerN] = 0;
                    int indexN = 0;
                    int indexBN = N - pointerN;
                    while (indexN < N)
                    {
                        _out -= storeN[indexN] * b[indexBN];
                        indexN++;
                        indexBN++;
                    }
                    storeN[pointerN] = _out;
                    y[i] = _out;
                }

                return y;
            }

            /// <summary>
            /// 使用filtflt方法对信号进行双向滤波处理，消除相位延迟
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="forwardCoefficients">正向系数</param>
            /// <param name="reverseCoefficients">反向系数</param>
            /// <returns>处理后的信号</returns>
            public static double[] ZeroPhaseFilter(double[] x,
                                                    double[] forwardCoefficients,
                                                    double[] reverseCoefficients = null)
            {
                // Runs the filter forward, reverses, runs it again and reverses back, so the phase
                // shifts cancel and the magnitude response is applied twice. Each pass starts from
                // zero state, so start-up transients appear at both ends of the result.
                return IIRFilter(IIRFilter(x, forwardCoefficients, reverseCoefficients).Reverse().ToArray(),
                                                                        forwardCoefficients,
                                                                        reverseCoefficients).Reverse().ToArray();
            }
        }

        /// <summary>
        /// 模拟信号操作
        /// </summary>
        public static class Analog
        {
            /// <summary>
            /// 信号求反
            /// </summary>
            /// <param name="x">输入信号</param>
            public static double[] Invert(double[] x)
            {
                // Zipping with a zeroed array of the same length gives 0 − x[i] for each sample,
                // in a new array.
                return new double[x.Length].Zip(x, (a, b) => a - b).ToArray();
            }

            /// <summary>
            /// 两个信号的卷积
            /// </summary>
            /// <param name="x">信号1</param>
            /// <param name="y">信号2</param>
            public static double[] Convolution(double[] x, double[] y)
            {
                int m = x.Length;
                int n = y.Length;
                // Full linear convolution z[i] = Σ x[j]·y[i−j] over the valid j, with length m + n
                // − 1. Example: {1, 2} * {1, 1, 1} = {1, 3, 3, 2}.
                double[] z = new double[m + n - 1];
                int k;

                for (int i = 0; i < m + n - 1; i++)
                {
                    for (int j = 0; j < m; j++)
                    {
                        k = i - j;
                        // The k range test skips terms that fall outside y instead of padding y
                        // with zeros.
                        if (k >= 0 && k < n)
                        {
                            z[i] += x[j] * y[k];
                        }
                    }
                }

                return z;
            }

            /// <summary>
            /// 信号自相关
            /// </summary>
            /// <param name="x">输入信号</param>
            public static double[] AutoCorrelation(double[] x, Normalization normalization = Normalization.None)
            {
                int m = x.Length;
                // Index i holds lag i − (m − 1): y[0] is lag −(m−1), y[m−1] is zero lag and
                // y[2m−2] is lag m−1, so the result is symmetric about the middle.
                double[] y = new double[2 * m - 1];
                int n;

                for (int i = 0; i < 2 * m - 1; i++)
                {
                    for (int j = 0; j < m; j++)
                    {
                        // n is the partner index j plus the lag.
                        n = i + j - (m - 1);

                        if (n >= 0 && n < m)
                        {
                            if (normalization == Normalization.None)
                            {
                                y[i] += x[j] * x[n];
                            }
                            else if (normalization == Normalization.Biased)
                            {
                                // The biased estimate divides every lag by the full length m.
                                y[i] += x[j] * x[n] / m;
                            }
                            else
                            {
                                // The unbiased estimate divides by m − |lag|, the number of
                                // overlapping products; for example, with m = 3 at lag ±2 only one
                                // product exists and it is divided by 1.
                                y[i] += x[j] * x[n] / (m - Math.Abs(i - (m - 1)));
                            }

                        }
                    }
                }

                return y;
            }

            /// <summary>
            /// 信号互相关
            /// </summary>
            /// <param name="x">信号1</param>
            /// <param name="y">信号2</param>
            public static double[] CrossCorrelation(double[] x, double[] y, Normalization normalization = Normalization.None)
            {
                int m = x.Length;
                int n = y.Length;
                // Computes z[i] = Σ x[j]·y[j + lag] with lag = i − (m − 1), running from −(m−1) to
                // n−1; z[m−1] is zero lag.
                double[] z = new double[m + n - 1];
                int k;

                for (int i = 0; i < m + n - 1; i++)
                {
                    for (int j = 0; j < m; j++)
                    {
                        k = i + j - (m - 1);
                        if (k >= 0 && k < n)
                        {
                            if (normalization == Normalization.None)
                            {
                                z[i] += x[j] * y[k];
                            }
                            else if (normalization == Normalization.Biased)
                            {
                                // Both normalisations use the longer length max(m, n) where
                                // AutoCorrelation uses m.
                                z[i] += x[j] * y[k] / Math.Max(m, n);
                            }
                            else
                            {
                                // The unbiased form subtracts |lag| from max(m, n); for m = n it
                                // gives the same divisors as AutoCorrelation.
                                z[i] += x[j] * y[k] / (Math.Max(m, n) - Math.Abs(i - (m - 1)));
                            }
                        }
                    }
                }

                return z;
            }

            /// <summary>
            /// 对信号数组补零
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="ignoreCurrent">是否需要在恰好长度为2的次幂时舍弃</param>
            /// <returns>补零后的信号</returns>
            public static double[] ZeroPadder(double[] x, bool ignoreCurrent = true)
            {
                int power;
                if (ignoreCurrent)
                {
                    // Ceiling keeps a length that is already a power of two: 8 stays 8 and 5
                    // becomes 8.
                    power = (int)Math.Ceiling(Math.Log(x.Length, 2));
                }
                else
                {
                    // Floor + 1 always moves to a strictly larger power: 8 becomes 16 and 5
                    // becomes 8.
                    power = (int)(Math.Floor(Math.Log(x.Length, 2)) + 1);
                }
                power = 1 << power;
                double[] result = new double[power];
                // The original samples occupy the front of the result and the tail stays zero.
                Array.Copy(x, result, x.Length);

                return result;
            }

            /// <summary>
            /// 将存在不连续点的相位信息补充为连续
            /// </summary>
            /// <param name="phase">输入相位信息</param>
            /// <param name="phaseUnit">输入单位</param>
            public static double[] UnwrapPhase(double[] phase, PhaseUnit phaseUnit)
            {
                if (phaseUnit == PhaseUnit.degree)
                {
                    // Degrees are converted to radians so one 2π rule serves both units; the
                    // result is converted back at the end.
                    phase = phase.Select(num => num * 2 * Math.PI / 360).ToArray();
                }
                double[] result = new double[phase.Length];
                // The first sample is the anchor and is never shifted; an empty array throws here.
                result[0] = phase[0];

                for (int i = 1; i < phase.Length; i++)
                {
                    // Each sample is moved by the whole number of turns that brings it within half
                    // a turn of the previous unwrapped sample, and Floor(v + 0.5) rounds to
                    // nearest. Example: previous 3.0 and current −3.0 give (−6.0)/2π ≈ −0.955;
                    // adding 0.5 and flooring gives −1, so the result is −3.0 + 2π ≈ 3.283.
                    result[i] = phase[i] - Math.Floor((phase[i] - result[i - 1]) / (2 * Math.PI) + 0.5) * 2 * Math.PI;
                }

                if (phaseUnit == PhaseUnit.degree)
                {
                    result = result.Select(num => num * 360 / (2 * Math.PI)).ToArray();
                }

                return result;
            }

            /// <summary>
            /// 对信号的数值进行缩放到[-1,1]
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="scale">缩放比例</param>
            /// <param name="offset">偏置量</param>
            /// <returns>缩放后的信号</returns>
            public static double[] Scale(double[] x, out double scale, out double offset)
            {
                double[] result = new double[x.Length];
                // scale is half the peak-to-peak span and offset is the midpoint, so the minimum
                // maps to −1 and the maximum to +1. For example, {2, 4, 6} gives scale 2 and
                // offset 4, so the output is {−1, 0, 1}. A constant signal gives scale 0, and
                // every output is 0/0 = NaN.
                scale = (x.Max() - x.Min()) / 2;
                offset = x.Min() + scale;

                for (int i = 0; i < x.Length; i++)
                {
                    result[i] = (x[i] - offset) / scale;
                }

                return result;
            }

            /// <summary>
            /// 对信号的数值进行标准化
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="standDeviation">标准差</param>
            /// <param name="mean">平均值</param>
            /// <returns>标准化后的信号</returns>
            public static double[] Normalize(double[] x, out double standDeviation, out double mean)
            {
                double[] result = new double[x.Length];
                mean = x.Average();
                // Population standard deviation, dividing by n rather than n − 1. For example, {1,
                // 3} gives mean 2 and deviation 1, so the output is {−1, 1}; a constant signal
                // gives deviation 0 and NaN outputs.
                standDeviation = Math.Sqrt(x.Average(num => Math.Pow(num - x.Sum() / x.Length, 2)));

                for (int i = 0; i < x.Length; i++)
                {
                    result[i] = (x[i] - mean) / standDeviation;
                }
                return result;
            }

            /// <summary>
            /// 对信号数组进行升采样
            /// </summary>
            /// <param name="x">输入信号序列</param>
            /// <param name="upsamplingFactor">升采样因子</param>
            /// <param name="leadingZeros">前导零的数量</param>
            /// <returns>已升采样的序列</returns>
            public static double[] Upsample(double[] x, int upsamplingFactor = 1, int leadingZeros = 0)
            {
                // Requiring leadingZeros < factor keeps the last placed index inside the array;
                // with the default leadingZeros of 0 it also rejects a factor of 0.
                if (leadingZeros >= upsamplingFactor)
                {
                    throw new Exception("前导零的数量必须小于升采样因子");
                }

                // The output is factor times longer than the input, and every position not written
                // below stays zero.
                double[] upsampled = new double[x.Length * upsamplingFactor];

                for (int i = 0; i < x.Length; i++)
                {
                    // Sample i lands at i·factor + leadingZeros. Example: {a, b} with factor 3 and
                    // one leading zero gives {0, a, 0, 0, b, 0}.
                    upsampled[i * upsamplingFactor + leadingZeros] = x[i];
                }

                return upsampled;
            }

            /// <summary>
            /// 对信号数组进行降采样
            /// </summary>
            /// <param name="x">输入数组</param>
            /// <param name="downsamplingFactor">降采样因子</param>
            /// <param name="averaging">是否使用平均值替换对应区段</param>
            /// <returns>降采样后的数组</returns>
            public static double[] Downsample(double[] x, int downsamplingFactor = 1, bool averaging = false)
            {
                // Only an oversized factor is rejected here; a factor of 0 passes this check.
                if (downsamplingFactor > x.Length)
                {
                    throw new Exception("降采样因子必须小于输入序列长度");
                }

                // Integer division drops any partial block at the end and throws
                // DivideByZeroException for a factor of 0. Example: 7 samples with factor 3 give
                // two outputs, {x0, x3} or the means of x0..x2 and x3..x5; x6 is dropped either
                // way.
                double[] downsampled = new double[x.Length / downsamplingFactor];

                for (int i = 0; i < downsampled.Length; i++)
                {
                    if (averaging)
                    {
                        // Averaging uses the block that starts at the kept sample, not a block
                        // centred on it.
                        downsampled[i] = x.ToList().GetRange(i * downsamplingFactor, downsamplingFactor).Average();
                    }
                    else
                    {
                        downsampled[i] = x[i * downsamplingFactor];
                    }
                }

                return downsampled;
            }


            /// <summary>
            /// 从信号中去除趋势信息
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="detrended">去除趋势的信号</param>
            /// <param name="trend">趋势信息</param>
            /// <param name="detrendMethod">趋势提取方法</param>
            /// <param name="order">趋势提取阶数，如选择<see cref="DetrendMethod.Polynomial"/></param>
            public static void Detrend(double[] x,
                                            out double[] detrended,
                                            out double[] trend,
                                            DetrendMethod detrendMethod = DetrendMethod.Linear,
                                            int order = 2)
            {
                trend = new double[x.Length];

                // The regressor is 1, 2, …, N rather than 0-based, so the fitted coefficients
                // refer to that axis; only the trend values evaluated on it reach the output.
                double[] n = MathNet.Numerics.Generate.LinearRange(1, 1, x.Length);

                switch (detrendMethod)
                {
                    case DetrendMethod.Linear:

                        (double p0, double p1) = Fit.Line(n, x);

                        // Fit.Line returns (intercept, slope), so the trend is p0 + p1·n.
                        trend = n.Select(num => num * p1 + p0).ToArray();

                        break;

                    case DetrendMethod.Polynomial:

                        // Least-squares polynomial of the given order, solved with QR and
                        // evaluated at the same sample positions.
                        Func<double, double> p = Fit.PolynomialFunc(n, x, order, DirectRegressionMethod.QR);

                        for (int i = 0; i < x.Length; i++)
                        {
                            trend[i] = p(n[i]);
                        }

                        break;

                    case DetrendMethod.Exponential:

                        // MathNet least-squares exponential fit, evaluated at each sample position
                        // like the polynomial case.
                        Func<double, double> p2= Fit.ExponentialFunc(n, x, DirectRegressionMethod.QR);

                        for (int i = 0; i < x.Length; i++)
                        {
                            trend[i] = p2(n[i]);
                        }

                        break;

                    default:

                        // Any other method leaves the trend all zero, so detrended becomes a copy
                        // of x.
                        break;
                }

                // detrended plus trend reproduces x element by element.
                detrended = x.Zip(trend, (a, b) => a - b).ToArray();
            }

            /// <summary>
            /// 对信号进行做指定权重的滑动平均处理
            /// </summary>
            /// <param name="x">输入信号，此信号至少含有15个采样点</param>
            /// <param name="type">权重列表</param>
            /// <param name="userDefinedWeights">自定义权重列表</param>
            /// <returns>加权后的数组</returns>
            public static double[] WeightMovingAverage(double[] x,
                                                                WeightAverageType type,
                                                                double[] userDefinedWeights = null)
            {
                // These fifteen coefficients sum to 320, which is why this set is divided by 320
                // below. The Henderson sets already sum to about 1 and are applied without
                // rescaling.
                double[] _2x3MovingTotalsCoeffs = new double[] { -3, -6, -5, 3, 21, 46, 67, 74, 67, 46, 21, 3, -5, -6, -3 };
                double[] henderson7TermsCoeffs = new double[] { -0.05874, 0.05874, 0.29371, 0.41259, 0.29371, 0.05874, -0.05874 };
                double[] henderson9TermsCoeffs = new double[] { -0.04072, -0.00987, 0.11847, 0.26656, 0.33114, 0.26656, 0.11847, -0.00987, -0.04072 };
                double[] henderson13TermsCoeffs = new double[] { -0.01935, -0.02786, 0, 0.06549, 0.14736, 0.21434, 0.24006, 0.21434, 0.14736, 0.06549, 0, -0.02786, -0.01935 };
                double[] henderson23TermsCoeffs = new double[]
                {
                        -0.00428,-0.01092,-0.01569,-0.01453,-0.00495,0.01343,0.03893,0.06830,0.09740,0.12195,0.13832,0.14406,0.13832,
                        0.12195,0.09740,0.06830,0.03893,0.01343,-0.00495,-0.01453,-0.01569,-0.01092,-0.00428
                };

                // User weights override type and are divided by their own sum, so they need not be
                // normalised beforehand; weights that sum to zero yield infinite or NaN values.
                if (userDefinedWeights != null)
                {
                    // Every branch goes through MovingAverageFilter, so the edges are padded with
                    // the end samples and an odd-length weight set keeps the input length.
                    var weighted = MovingAverageFilter(x, userDefinedWeights);
                    weighted = weighted.Select(num => num / userDefinedWeights.Sum()).ToArray();

                    return weighted;
                }
                else
                {
                    switch (type)
                    {
                        case WeightAverageType._2x3MovingTotals:

                            var weighted = MovingAverageFilter(x, _2x3MovingTotalsCoeffs);
                            // For example, a constant input c becomes 320·c after filtering and c
                            // again after this division.
                            weighted = weighted.Select(num => num / 320).ToArray();

                            return weighted;

                        case WeightAverageType.Henderson_7_term:

                            return MovingAverageFilter(x, henderson7TermsCoeffs);

                        case WeightAverageType.Henderson_9_term:

                            return MovingAverageFilter(x, henderson9TermsCoeffs);

                        case WeightAverageType.Henderson_13_term:

                            return MovingAverageFilter(x, henderson13TermsCoeffs);

                        default:

                            // The default branch covers Henderson_23_term and any other enum
                            // value.
                            return MovingAverageFilter(x, henderson23TermsCoeffs);
                    }
                }
            }

            /// <summary>
            /// 指数加权平均
            /// </summary>
            /// <param name="x">输入信号</param>
            /// <param name="factors">使用的权重系数</param>
            /// <param name="type">指明使用单指数或者双指数平滑</param>
            /// <param name="seasonPeriod">如果使用的是Triple_Exponential_Smoothing，这里是每一个labor内的size</param>
            public static double[] ExponentialAverage(double[] x,
                                                                WeightingFactors factors,
                                                                ExponentialType type = ExponentialType.Single,
                                                                int seasonPeriod = 1,
                                                                SeasonType seasonType = SeasonType.Multiplicative)
            {
                // The three smoothing factors are each clamped to [0, 1] before any smoothing
                // runs.
                if (factors.Level < 0)
                {
                    factors.Level = 0;
                }
                else if (factors.Level > 1)
                {
                    factors.Level = 1;
                }

                if (factors.Trend < 0)
                {
                    factors.Trend = 0;
                }
                else if (factors.Trend > 1)
                {
                    factors.Trend = 1;
                }

                if (factors.Season < 0)
                {
                    factors.Season = 0;
                }
                else if (factors.Season > 1)
                {
                    factors.Season = 1;
                }

                double[] st = new double[x.Length];
                // The level starts at the first sample, so st[0] = x[0] in every mode and an empty
                // input throws here.
                st[0] = x[0];
                int L = seasonPeriod;

                if (type == ExponentialType.Single)
                {
                    for (int i = 1; i < x.Length; i++)
                    {
                        // Simple exponential smoothing. Example: Level 0.5 and x = {0, 2, 2} give
                        // {0, 1, 1.5}.
                        st[i] = factors.Level * x[i] + (1 - factors.Level) * st[i - 1];
                    }
                }
                else if (type == ExponentialType.Double)
                {
                    double[] bt = new double[x.Length];
                    // The initial trend is the first difference, so Double needs at least two
                    // samples.
                    bt[0] = x[1] - x[0];

                    for (int i = 1; i < x.Length; i++)
                    {
                        // Holt's linear method: the level blends the sample with the previous
                        // level plus trend, then the trend blends the level change with the
                        // previous trend. Only the level array st is returned; bt is used
                        // internally.
                        st[i] = factors.Level * x[i] + (1 - factors.Level) * (st[i - 1] + bt[i - 1]);
                        bt[i] = factors.Trend * (st[i] - st[i - 1]) + (1 - factors.Trend) * bt[i - 1];
                    }
                }
                else
                {
                    double[] bt = new double[x.Length];
                    var initial_t = 0.0;
                    // Holt–Winters: seasonal has L extra slots because each step writes the factor
                    // one season ahead, at i + L.
                    double[] seasonal = new double[x.Length + L];
                    // Only whole seasons go into the initial seasonal factors; leftover samples
                    // are not used there.
                    double[,] xSliced = new double[x.Length / L, L];

                    // Calculate initial value for T
                    for (int i = 0; i < L; i++)
                    {
                        // Averages the per-position change between the first two seasons, so the
                        // input needs at least 2L samples; the total is divided by L once more for
                        // bt[0].
                        initial_t += (x[L + i] - x[i]) / L;
                    }

                    bt[0] = initial_t / L;

                    // Calculate Sum
                    double[] subArray1 = new double[x.Length];
                    double[] sum = new double[x.Length];

                    for (int i = 0; i < x.Length / L; i++)
                    {
                        for (int j = 0; j < L; j++)
                        {
                            xSliced[i, j] = x[i * L + j];
                        }
                    }

                    for (int i = 0; i < x.Length / L; i++)
                    {
                        // Each whole-season row is read out, divided by its own sum, and
                        // accumulated into sum through the ArrayUtility Add extension.
                        xSliced.GetArraySubset(i, ref subArray1, MajorOrder.RowMajor);

                        sum.Add(subArray1.Select(num => num / subArray1.Sum()).ToArray(), sum);
                    }

                    // The accumulated shares are scaled by L divided by the number of whole
                    // seasons and copied into the first x.Length seasonal slots.
                    Array.Copy(sum.Select(num => num * L / (x.Length / L)).ToArray(), seasonal, x.Length);
                    // Position L, the first slot of the second season, takes the factor of
                    // position 0.
                    seasonal[L] = seasonal[0];

                    // The multiplicative form divides the sample by its seasonal factor and the
                    // additive form subtracts it. Each step reads seasonal[i] and writes
                    // seasonal[i + L].
                    if (seasonType == SeasonType.Multiplicative)
                    {
                        for (int i = 1; i < x.Length; i++)
                        {
                            st[i] = factors.Level * x[i] / seasonal[i] + (1 - factors.Level) * (st[i - 1] + bt[i - 1]);
                            bt[i] = factors.Trend * (st[i] - st[i - 1]) + (1 - factors.Trend) * bt[i - 1];
                            seasonal[i + L] = factors.Season * x[i] / st[i] + (1 - factors.Season) * seasonal[i];
                        }
                    }
                    else
                    {
                        for (int i = 1; i < x.Length; i++)
                        {
                            st[i] = factors.Level * (x[i] - seasonal[i]) + (1 - factors.Level) * (st[i - 1] + bt[i - 1]);
                            bt[i] = factors.Trend * (st[i] - st[i - 1]) + (1 - factors.Trend) * bt[i - 1];
                            seasonal[i + L] = factors.Season * (x[i] - st[i]) + (1 - factors.Season) * seasonal[i];
                        }
                    }
                }

                return st;
            }

            /// <summary>
            /// 信号重采样
            /// </summary>
            /// <param name="x">信号</param>
            /// <param name="originalSamplingRate">原始采样频率</param>
            /// <param name="newSamplingRate">新的采样频率</param>
            /// <param name="mode">插值方式</param>
            /// <returns>重采样后的信号</returns>
            public static double[] Resampling(double[] x, double originalSamplingRate, double newSamplingRate, InterpolationMode mode = InterpolationMode.Linear)
            {
                // Sample times are 1/fs, 2/fs, …, n/fs; only the spline branch reads them.
                double[] indexes = Enumerable.Range(1, x.Length).Select(num => num / originalSamplingRate).ToArray();
                double[] result;
                int newN;

                if (mode == InterpolationMode.Linear)
                {
                    // tooth = 1 gives one zero of padding on each side, since Floor(2 − 1e-10) =
                    // 1, so interpolation just past the last sample blends toward zero.
                    double tooth = 1.0;
                    double[] head = new double[(int)Math.Floor(tooth * 2 - 1e-10)];
                    double[] padded = head.Concat(x).Concat(head).ToArray();
                    // This simplifies to ceil(n · new / old); for example, 10 samples taken from
                    // 100 Hz to 250 Hz give 25 outputs.
                    newN = (int)Math.Ceiling(((x.Length + head.Length) / originalSamplingRate - (tooth * 2 - 1) / originalSamplingRate) * newSamplingRate);
                    result = new double[newN];
                    for (int i = 0; i < newN; i++)
                    {
                        // Output i sits at time i/new after the first sample. The +1 skips the
                        // leading pad, so i = 0 lands exactly on x[0].
                        result[i] = ArrayManipulation.Interpolate_1D_Array(padded, i * originalSamplingRate / newSamplingRate + 1);
                    }
                }
                else if (mode == InterpolationMode.Spline)
                {
                    // The spline spans (n − 1)/old seconds, from the first sample time to the
                    // last.
                    double duration = indexes[indexes.Length - 1] - indexes[0];
                    // newN is duration·new when the tested difference is exactly zero, and
                    // otherwise its truncation plus one; for example, 1 s at 10 Hz tests 10 − 0 ≠
                    // 0 and gives 11 points.
                    if (((duration * newSamplingRate) - Math.Round(duration / newSamplingRate)) == 0)
                    {
                        newN = (int)(duration * newSamplingRate);
                    }
                    else
                    {
                        newN = (int)(duration * newSamplingRate + 1);
                    }

                    result = new double[newN];

                    // Natural cubic spline over the ascending sample times, evaluated on a grid
                    // that starts at the first time with step 1/new.
                    CubicSpline f = CubicSpline.InterpolateNaturalSorted(indexes, x);

                    for (int i = 0; i < newN; i++)
                    {
                        result[i] = f.Interpolate(i / newSamplingRate + indexes[0]);
                    }
                }
                else
                {
                    // Any mode other than Linear and Spline uses a Kaiser-windowed sinc prototype.
                    // With these constants the oversampling factor is fs = 2^ceil(55/12.5) = 32,
                    // Alpha_dB is 65, and the transition band runs from 0.4 to 0.6.
                    double Fp = 60;
                    double Fst = 0.4;
                    double fs = Math.Pow(2, Math.Ceiling((Fp - 5) / 12.5));
                    double Alpha_dB = Fp + 5;
                    double ws = 1 - Fst;
                    double wp = Fst;
                    // Beta and N follow Kaiser's window design formulas: Beta = 0.1102·(65 − 8.7)
                    // ≈ 6.204, and N = ceil(57 / (2.285·0.2·2π/32)) = 636, which is already even,
                    // so N_FIR = 636.
                    double Beta = (0.1102 * (Alpha_dB - 8.7));
                    double N = Math.Ceiling((Alpha_dB - 8) / (2.285 * (ws - wp) * 2 * Math.PI / fs));
                    int N_FIR = (int)(2 * Math.Ceiling(N / 2));
                    double[] win = KaiserBesselWindows(Enumerable.Repeat(1.0, N_FIR).ToArray(), Beta);
                    // Appending win[0] makes the window symmetric over N_FIR + 1 = 637 points,
                    // matching the sinc length.
                    win = win.Concat(new double[] { win[0] }).ToArray();
                    double[] sinc = Generation.Analog.SincPattern(N_FIR + 1, 1, N_FIR / (2 * fs), 1 / fs);
                    sinc = sinc.Select(num => num / fs).ToArray();
                    double[] fTemp = win.Zip(sinc, (num1, num2) => num1 * num2).ToArray();
                    // When downsampling, step shrinks by new/old, stretching the prototype over
                    // more input samples and lowering its cutoff; upsampling keeps step = fs.
                    double step = fs * (originalSamplingRate < newSamplingRate ? 1 : newSamplingRate / originalSamplingRate);
                    int mid_point = ArrayMax(fTemp);
                    // tapCount input samples cover the prototype width at this step, and offset is
                    // its half-width in input samples. For instance, a peak at index 318 with step
                    // 32 gives tapCount = ceil(636/32) = 20, offset 9.9375 and k = ceil(11.9375) =
                    // 12.
                    int tapCount = (int)Math.Ceiling(mid_point * 2 / step);
                    double offset = mid_point / step;
                    // For upsampling, multiplying by step cancels the earlier division by fs; for
                    // downsampling, the gain is also scaled by new/old.
                    double[] f = fTemp.Select(num => num * step).ToArray();
                    int k = (int)Math.Ceiling(2.0 + offset);
                    // k is an integer, so Floor(2k − 1e-10) = 2k − 1 zeros pad each side, giving
                    // room for a full set of taps at either end; with k = 12 that is 23 zeros.
                    double[] head = new double[(int)Math.Floor(k * 2 - 1e-10)];
                    var padded = head.Concat(x).Concat(head).ToArray();
                    // This is the same output count as the linear branch, ceil(n · new / old).
                    newN = (int)Math.Ceiling(((x.Length + head.Length) / originalSamplingRate - (k * 2 - 1) / originalSamplingRate) * newSamplingRate);
                    result = new double[newN];

                    for (int i = 0; i < newN; i++)
                    {
                        // Position of output i in the padded array; adding 2k − 1 skips the
                        // leading zeros.
                        double new_x = i * originalSamplingRate / newSamplingRate + 2 * k - 1;
                        double fraction = new_x - Math.Floor(new_x);
                        double[] subArray1 = new double[tapCount];
                        // Copies tapCount consecutive inputs starting Ceiling(offset − fraction)
                        // samples before the integer part of the position.
                        Array.Copy(padded, (int)(Math.Floor(new_x) - Math.Ceiling(offset - fraction)), subArray1, 0, subArray1.Length);
                        double[] subArray2 = new double[tapCount];

                        for (int j = 0; j < tapCount; j++)
                        {
                            // The prototype positions for those inputs are spaced step apart and
                            // shifted by the fractional part; each is read by fractional-index
                            // interpolation of f.
                            double d = j * step + mid_point - step * (fraction + Math.Ceiling(offset - fraction));
                            subArray2[j] = ArrayManipulation.Interpolate_1D_Array(f, d);
                        }

                        // The output is the dot product of the gathered inputs and the
                        // interpolated filter weights.
                        result[i] = subArray1.Zip(subArray2, (first, second) => first * second).Sum();
                    }
                }

                return result;
            }

            /// <summary>
            /// 对信号进行重采样
            /// </summary>
            /// <param name="x">原始信号</param>
            /// <param name="indexes">原始时间索引</param>
            /// <param name="newSamplingRate">新的采样频率</param>
            /// <param name="mode">插值方式</param>
            public static double[] Resampling(double[] x, double[] indexes, double newSamplingRate, InterpolationMode mode = InterpolationMode.Linear)
            {
                int arrayLength;
                double[] result;
                if (mode == InterpolationMode.Spline)
                {
                    // Spline grid of newN equally spaced points from min to max; for example, a
                    // span of 1 s at 10 Hz gives 11 points spaced 0.1 apart.
                    int newN = (int)Math.Floor((indexes.Max() - indexes.Min()) * newSamplingRate + 1);
                    double diff = (indexes.Max() - indexes.Min()) / (newN - 1);
                    double[] newIndexes = MathNet.Numerics.Generate.LinearRange(indexes.Min(), diff, indexes.Max());
                    double[] newSignal = new double[newIndexes.Length];
                    // InterpolateNaturalSorted expects indexes in ascending order, with x aligned
                    // to them.
                    var f = CubicSpline.InterpolateNaturalSorted(indexes, x);

                    for (int i = 0; i < newIndexes.Length; i++)
                    {
                        newSignal[i] = f.Interpolate(newIndexes[i]);
                    }

                    // Only ceil(span·rate − 1e-9) points are kept, so the point at the maximum
                    // time is dropped: 10 of the 11 in the example. The −1e-9 stops a product that
                    // lands just above an integer from adding one more point.
                    arrayLength = (int)Math.Ceiling((indexes.Max() - indexes.Min()) * newSamplingRate - 1e-9);
                    result = new double[arrayLength];
                    Array.Copy(newSignal, 0, result, 0, arrayLength);
                }
                else
                {
                    //定义新的时间基准
                    double init_s = (indexes[0] - indexes.Min()) * newSamplingRate;
                    // When indexes[0] is the minimum, init_s reduces to indexes.Min(), so the
                    // output grid starts at the first sample time.
                    init_s = ((init_s % 1) / newSamplingRate) + indexes.Min() + Math.Max(0, init_s) / newSamplingRate;
                    // Grid points are init_s + i/rate. Example: a span of 1 s at 10 Hz gives
                    // floor(10 − 1e-9) + 1 = 10 points, ending before the maximum time.
                    arrayLength = (int)(Math.Floor((indexes.Max() - init_s) * newSamplingRate - 1e-9) + 1);
                    result = new double[arrayLength];
                    // The search starts at the interval indexes[0]..indexes[1] and resumes from
                    // the last bracket, so an ascending grid over ascending indexes is scanned
                    // once in total. At least two indexes are needed.
                    int searchStart = 2;
                    int position = 0;
                    double x1 = 0, x2 = 0, percent = 0;

                    for (int i = 0; i < arrayLength; i++)
                    {
                        position = searchStart - 1;
                        // Advances until indexes[position] reaches the target time. x1 and x2 keep
                        // the bracketing times, and position ends one past the right bracket,
                        // hence x[position − 2] and x[position − 1] below.
                        while (true)
                        {
                            x1 = indexes[position - 1];
                            x2 = indexes[position];
                            if (indexes[position] >= init_s + i / newSamplingRate)
                            {
                                position++;
                                break;
                            }
                            else
                            {
                                position++;
                            }
                        }
                        // Linear weight within the bracket. Example: times 0 and 0.2 with target
                        // 0.05 give percent 0.25, so the result is 0.75·x_left + 0.25·x_right.
                        percent = (init_s + i / newSamplingRate - x1) / (x2 - x1);
                        result[i] = (1 - percent) * x[position - 2] + percent * x[position - 1];
                        // The next search restarts by retesting the same right bracket, because
                        // searchStart − 1 equals this bracket's index.
                        searchStart = position;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// 数字信号操作
        /// </summary>
        public static class Digital
        {
            /// <summary>
            /// 获得数字信号阵列的形状
            /// </summary>
            /// <param name="signal">数字信号阵列</param>
            /// <param name="sampleCount">采样点个数</param>
            /// <param name="signalCount">信号个数</param>
            public static void GetDigitalSize(byte[,] signal,
                                                    out int sampleCount,
                                                    out int signalCount)
            {
                // Rows are samples and columns are signals (bits); the Digital methods all read
                // matrices in this layout.
                sampleCount = signal.GetLength(0);
                signalCount = signal.GetLength(1);
            }

            /// <summary>
            /// 将数字信号转换为布尔信号
            /// </summary>
            /// <param name="src">原始数字阵列</param>
            /// <param name="dst">转换后的布尔阵列</param>
            /// <param name="mode">数字阵列转换的模式，MSB_First表示阵列第零位为有效信号，LSB_First表示最后一位为有效信号</param>
            public static void DigitalToBool(byte[,] src,ref bool[,] dst, Mode mode)
            {
                // dst is written in place, not allocated, so it must already have the shape of
                // src.
                if (mode == Mode.MSB_First)
                {
                    for (int i = 0; i < src.GetLength(0); i++)
                    {
                        for (int j = 0; j < src.GetLength(1); j++)
                        {
                            // Any non-zero byte maps to true.
                            dst[i, j] = src[i, j] != 0;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < src.GetLength(0); i++)
                    {
                        for (int j = src.GetLength(1) - 1; j >= 0; j--)
                        {
                            // Other modes mirror the column order: source column j lands in column
                            // last − j.
                            dst[i, src.GetLength(1) - 1 - j] = src[i, j] != 0;
                        }
                    }
                }
            }

            /// <summary>
            /// 将布尔信号转换为数字信号
            /// </summary>
            /// <param name="src">原始布尔阵列</param>
            /// <param name="dst">转换后的数字阵列</param>
            /// <param name="mode">数字阵列转换的模式，MSB_First表示阵列第零位为有效信号，LSB_First表示最后一位为有效信号</param>
            public static void BoolToDigital(bool[,] src, ref byte[,] dst, Mode mode)
            {
                // dst is written in place with the shape of src. true becomes 1 and false becomes
                // 0, and the columns are mirrored unless mode is MSB_First.
                if (mode == Mode.MSB_First)
                {
                    for (int i = 0; i < src.GetLength(0); i++)
                    {
                        for (int j = 0; j < src.GetLength(1); j++)
                        {
                            dst[i, j] = src[i, j] == false ? (byte)0 : (byte)1;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < src.GetLength(0); i++)
                    {
                        for (int j = src.GetLength(1) - 1; j >= 0; j--)
                        {
                            dst[i, src.GetLength(1) - 1 - j] = src[i, j] == false ? (byte)0 : (byte)1;
                        }
                    }
                }
            }

            /// <summary>
            /// 将数字信号转换为相应的二进制表示
            /// </summary>
            /// <param name="src">数字信号阵列，每行代表一个时刻，每列代表一个信号，阵列中各个元素可取值0和1</param>
            /// <param name="dst">转换为指定数据类型的一元数组</param>
            public static void DigitalToBinary(byte[,] src, ref byte[] dst)
            {
                GetDigitalSize(src, out int sampleCount, out int signalCount);
                byte[] bytes = new byte[signalCount];
                byte[] subArray1 = new byte[signalCount];

                // Rows wider than the 8 bits of a byte are rejected; the check runs after the
                // buffers have been created.
                if (signalCount > 8)
                {
                    throw new Exception("要转换为指定数据类型的信号数量太多");
                }

                for (int i = 0; i < signalCount; i++)
                {
                    bytes[i] = (byte)(1 << i);
                }
                // After reversing, bytes[j] = 1 << (signalCount − 1 − j), so column 0 is the most
                // significant of the bits in use. Example: 3 columns give masks {4, 2, 1}.
                Array.Reverse(bytes);

                for (int i = 0; i < sampleCount; i++)
                {
                    byte temp = 0;
                    for (int j = 0; j < signalCount; j++)
                    {
                        // Row i is read into subArray1 through the ArrayUtility extension.
                        src.GetArraySubset(i, ref subArray1, MajorOrder.RowMajor);

                        // Only cells equal to 1 set a bit; for example, row {1, 0, 1} gives 4 | 1
                        // = 5.
                        if (subArray1[j] == 1)
                        {
                            temp = (byte)(bytes[j] | temp);
                        }
                    }
                    // dst is written in place and must hold at least one element per row.
                    dst[i] = temp;
                }
            }

            /// <summary>
            /// 将数字信号转换为相应的二进制表示
            /// </summary>
            /// <param name="src">数字信号阵列，每行代表一个时刻，每列代表一个信号，阵列中各个元素可取值0和1</param>
            /// <param name="dst">转换为指定数据类型的一元数组</param>
            public static void DigitalToBinary(byte[,] src, ref ushort[] dst)
            {
                GetDigitalSize(src, out int sampleCount, out int signalCount);
                ushort[] shorts = new ushort[signalCount];
                byte[] subArray1 = new byte[signalCount];

                // Up to 16 columns fit a ushort; the masks and bit order follow the byte overload.
                if (signalCount > 16)
                {
                    throw new Exception("要转换为指定数据类型的信号数量太多");
                }

                for (int i = 0; i < signalCount; i++)
                {
                    shorts[i] = (ushort)(1 << i);
                }

                // After reversing, shorts[j] = 1 << (signalCount − 1 − j), so column 0 is the most
                // significant bit in use.
                Array.Reverse(shorts);
                for (int i = 0; i < sampleCount; i++)
                {
                    ushort temp = 0;
                    for (int j = 0; j < signalCount; j++)
                    {
                        src.GetArraySubset(i, ref subArray1, MajorOrder.RowMajor);

                        if (subArray1[j] == 1)
                        {
                            temp = (ushort)(shorts[j] | temp);
                        }
                    }
                    dst[i] = temp;
                }
            }

            /// <summary>
            /// 将数字信号转换为相应的二进制表示
            /// </summary>
            /// <param name="src">数字信号阵列，每行代表一个时刻，每列代表一个信号，阵列中各个元素可取值0和1</param>
            /// <param name="dst">转换为指定数据类型的一元数组</param>
            public static void DigitalToBinary(byte[,] src, ref uint[] dst)
            {
                GetDigitalSize(src, out int sampleCount, out int signalCount);
                uint[] ints = new uint[signalCount];
                byte[] subArray1 = new byte[signalCount];

                // Up to 32 columns fit a uint; the masks and bit order follow the byte overload.
                if (signalCount > 32)
                {
                    throw new Exception("要转换为指定数据类型的信号数量太多");
                }

                for (int i = 0; i < signalCount; i++)
                {
                    // In the default unchecked context, (uint)(1 << 31) reinterprets the negative
                    // int as 0x80000000, so all 32 columns get distinct masks.
                    ints[i] = (uint)(1 << i);
                }

                Array.Reverse(ints);
                for (int i = 0; i < sampleCount; i++)
                {
                    uint temp = 0;
                    for (int j = 0; j < signalCount; j++)
                    {
                        src.GetArraySubset(i, ref subArray1, MajorOrder.RowMajor);
                        if (subArray1[j] == 1)
                        {
                            temp = ints[j] | temp;
                        }
                    }
                    dst[i] = temp;
                }
            }

            /// <summary>
            /// 将二进制表示的值转换为相应的数字信号阵列
            /// </summary>
            /// <param name="src">一元数组</param>
            /// <param name="dst">数字信号阵列，每行代表一个时刻，每列代表一个信号，阵列中各个元素可取值0和1</param>
            public static void BinaryToDigital(byte[] src, ref byte[,] dst)
            {
                int sampleCount = src.Length;
                // The output width is fixed at 8 columns whatever the values are, and dst is
                // replaced with a new matrix.
                int signalCount = 8;
                byte[] bytes = new byte[signalCount];
                dst = new byte[sampleCount, signalCount];

                for (int i = 0; i < signalCount; i++)
                {
                    bytes[i] = (byte)(1 << i);
                }
                Array.Reverse(bytes);

                for (int i = 0; i < sampleCount; i++)
                {
                    for (int j = 0; j < signalCount; j++)
                    {
                        // Column 0 is the most significant bit; for example, 5 gives {0, 0, 0, 0,
                        // 0, 1, 0, 1}.
                        dst[i, j] = (byte)((src[i] & bytes[j]) > 0 ? 1 : 0);
                    }
                }
            }

            /// <summary>
            /// 将二进制表示的值转换为相应的数字信号阵列
            /// </summary>
            /// <param name="src">一元数组</param>
            /// <param name="dst">数字信号阵列，每行代表一个时刻，每列代表一个信号，阵列中各个元素可取值0和1</param>
            public static void BinaryToDigital(ushort[] src, ref byte[,] dst)
            {
                int sampleCount = src.Length;
                int signalCount = 16;
                short[] shorts = new short[signalCount];
                dst = new byte[sampleCount, signalCount];

                for (int i = 0; i < signalCount; i++)
                {
                    // (short)(1 << 15) is −32768. In the & below both operands widen to int, and
                    // 0x8000 & 0xFFFF8000 is still 0x8000, so the top column reads correctly.
                    shorts[i] = (short)(1 << i);
                }
                Array.Reverse(shorts);

                for (int i = 0; i < sampleCount; i++)
                {
                    for (int j = 0; j < signalCount; j++)
                    {
                        dst[i, j] = (byte)((src[i] & shorts[j]) > 0 ? 1 : 0);
                    }
                }
            }

            /// <summary>
            /// 将二进制表示的值转换为相应的数字信号阵列
            /// </summary>
            /// <param name="src">一元数组</param>
            /// <param name="dst">数字信号阵列，每行代表一个时刻，每列代表一个信号，阵列中各个元素可取值0和1</param>
            public static void BinaryToDigital(uint[] src, ref byte[,] dst)
            {
                int sampleCount = src.Length;
                int signalCount = 32;
                int[] ints = new int[signalCount];
                dst = new byte[sampleCount, signalCount];
                for (int i = 0; i < signalCount; i++)
                {
                    ints[i] = 1 << i;
                }
                Array.Reverse(ints);

                for (int i = 0; i < sampleCount; i++)
                {
                    for (int j = 0; j < signalCount; j++)
                    {
                        // The int mask is cast to uint before the &, so the bit-31 mask from 1 <<
                        // 31 tests as 0x80000000.
                        dst[i, j] = (byte)((src[i] & (uint)ints[j]) > 0 ? 1 : 0);
                    }
                }
            }

            /// <summary>
            /// 数字信号移位
            /// </summary>
            /// <param name="src">原始数字信号</param>
            /// <param name="dst">移位后的数字信号</param>
            /// <param name="shiftCount">移位个数</param>
            /// <param name="direction">移位方向</param>
            public static void Shift(byte[,] src, ref byte[,] dst, int shiftCount, ShiftDirection direction)
            {
                GetDigitalSize(src, out int sampleCount, out int signalCount);
                // dst is replaced with a new matrix before the shift count is validated, so it is
                // overwritten even when the call throws.
                dst = new byte[sampleCount, signalCount];

                // At least one original row must survive, so shiftCount must be below the row
                // count.
                if (shiftCount >= sampleCount)
                {
                    throw new Exception("移位个数超出范围");
                }

                if (shiftCount == 0)
                {
                    // A zero shift returns src itself in dst, so later writes through either
                    // reference affect both.
                    dst = src;
                    return;
                }

                // shiftCount rows of zeros fill the vacated samples.
                byte[,] shiftSrc = new byte[shiftCount, signalCount];
                shiftSrc.InitializeArray((byte)0);
                byte[,] subMatrix = new byte[sampleCount - shiftCount, signalCount];
                byte[] subArray1 = new byte[sampleCount - shiftCount];

                // Right moves each row to a higher sample index, with the zero rows in front: {r0,
                // r1, r2, r3} shifted by 1 gives {0, r0, r1, r2}, and the last shiftCount rows are
                // lost.
                if (direction == ShiftDirection.Right)
                {
                    for (int i = 0; i < sampleCount - shiftCount; i++)
                    {
                        src.GetArraySubset(i, ref subArray1, MajorOrder.RowMajor);
                        subArray1.ReplaceArraySubset(ref subMatrix, i, MajorOrder.RowMajor);
                    }

                    ArrayManipulation.Concatenate(shiftSrc, subMatrix, ref dst, MajorOrder.RowMajor);
                }
                else
                {
                    // Left drops the first shiftCount rows and appends zero rows: {r0, r1, r2, r3}
                    // shifted by 1 gives {r1, r2, r3, 0}.
                    for (int i = shiftCount; i < sampleCount; i++)
                    {
                        src.GetArraySubset(i, ref subArray1, MajorOrder.RowMajor);
                        subArray1.ReplaceArraySubset(ref subMatrix, i - shiftCount, MajorOrder.RowMajor);
                    }

                    ArrayManipulation.Concatenate(subMatrix, shiftSrc, ref dst, MajorOrder.RowMajor);
                }
            }

            /// <summary>
            /// 对指定数字信号进行反转
            /// </summary>
            /// <param name="src">原始数字信号</param>
            /// <param name="dst">取反后的数字信号</param>
            /// <param name="signalIndex">起始反转的信号索引</param>
            /// <param name="count">反转的数量，当小于0时从当前信号一直反转到最后一个</param>
            public static void Invert(byte[,] src, ref byte[,] dst, int signalIndex = 0, int count = -1)
            {
                GetDigitalSize(src, out int sampleCount, out int signalCount);
                // The matrix is transposed so each signal becomes a row that can be read and
                // replaced whole.
                byte[,] srcT = new byte[signalCount, sampleCount];
                byte[] subArray1 = new byte[sampleCount];
                byte[] subArray2 = new byte[sampleCount];
                dst = new byte[sampleCount, signalCount];

                // A negative count means every column from the selected one down to column 0, so
                // only signalIndex itself must fit; otherwise signalIndex + count columns must
                // exist.
                if (signalCount < (count < 0 ? signalIndex + 1 : signalIndex + count))
                {
                    throw new Exception("信号索引超出范围");
                }

                ArrayManipulation.Transpose(src, ref srcT);

                for (int i = 0; i < (count < 0 ? signalCount - signalIndex : count); i++)
                {
                    // signalIndex counts from the last column: with 4 columns, signalIndex 0 and
                    // count 1 invert column 3, while signalIndex 3 with the default count inverts
                    // only column 0. Successive i move toward column 0.
                    srcT.GetArraySubset(signalCount - signalIndex - 1 - i, ref subArray1, MajorOrder.RowMajor);
                    for (int j = 0; j < sampleCount; j++)
                    {
                        // Only bytes equal to 1 become 0; every other value, not just 0, becomes
                        // 1.
                        subArray2[j] = subArray1[j] == 1 ? (byte)0 : (byte)1;
                    }
                    subArray2.ReplaceArraySubset(ref srcT, signalCount - signalIndex - 1 - i, MajorOrder.RowMajor);
                }
                // Transposing back restores the sample-per-row layout in the newly allocated dst.
                ArrayManipulation.Transpose(srcT, ref dst);
            }

            /// <summary>
            /// 获取数字信号指定索引的信号构成的子集
            /// </summary>
            /// <param name="src">原始数字信号</param>
            /// <param name="dst">子集数字信号，列数目根据索引的数量而定</param>
            /// <param name="signalIndexes">指定索引序列，每行为1个采样点，每列代表1种信号类型（取值为0或1）</param>
            public static void GetSubset(byte[,] src, ref byte[,] dst, int[] signalIndexes)
            {
                GetDigitalSize(src, out int sampleCount, out int signalCount);
                // The output has one column per requested index, in the requested order; a
                // repeated index copies the same column again.
                dst = new byte[sampleCount, signalIndexes.Length];
                byte[] subArray1 = new byte[sampleCount];

                // Only the upper bound is checked, and an empty index array makes Max throw
                // InvalidOperationException.
                if (signalIndexes.Max() >= signalCount)
                {
                    throw new Exception("信号索引超出范围");
                }

                for (int i = 0; i < signalIndexes.Length; i++)
                {
                    // ColumnMajor reads and writes whole columns, that is, one signal across all
                    // samples.
                    src.GetArraySubset(signalIndexes[i], ref subArray1, MajorOrder.ColumnMajor);
                    subArray1.ReplaceArraySubset(ref dst, i, MajorOrder.ColumnMajor);
                }
            }

            /// <summary>
            /// 扩展数字信号，每行代表一个采样点，每列代表一个信号
            /// </summary>
            /// <param name="defaultValue">信号数量补齐方式</param>
            private static void AppendSignals(byte[,] src1, byte[,] src2, ref byte[,] dst, DigitalState defaultValue)
            {
                GetDigitalSize(src1, out int sampleCount1, out int signalCount1);
                GetDigitalSize(src2, out int sampleCount2, out int signalCount2);

                // Equal sample counts are joined side by side, with src1's columns first.
                if (sampleCount1 == sampleCount2)
                {
                    dst = new byte[sampleCount1, signalCount1 + signalCount2];
                    ArrayManipulation.Concatenate(src1, src2, ref dst, MajorOrder.ColumnMajor);
                }
                else if (sampleCount1 > sampleCount2)
                {
                    // When src2 is shorter, rows filled with defaultValue are appended under it
                    // until it matches src1's length; then the two are joined side by side.
                    dst = new byte[sampleCount1, signalCount1 + signalCount2];
                    byte[,] subMatrix1 = new byte[sampleCount1 - sampleCount2, signalCount2];
                    byte[,] subMatrix2 = new byte[sampleCount1, signalCount2];
                    subMatrix1.InitializeArray((byte)defaultValue);
                    ArrayManipulation.Concatenate(src2, subMatrix1, ref subMatrix2, MajorOrder.RowMajor);
                    ArrayManipulation.Concatenate(src1, subMatrix2, ref dst, MajorOrder.ColumnMajor);
                }
                else
                {
                    // The mirror case pads src1 with defaultValue rows instead, and src1's columns
                    // still come first.
                    dst = new byte[sampleCount2, signalCount1 + signalCount2];
                    byte[,] subMatrix1 = new byte[sampleCount2 - sampleCount1, signalCount1];
                    byte[,] subMatrix2 = new byte[sampleCount2, signalCount1];
                    subMatrix1.InitializeArray((byte)defaultValue);
                    ArrayManipulation.Concatenate(src1, subMatrix1, ref subMatrix2, MajorOrder.RowMajor);
                    ArrayManipulation.Concatenate(subMatrix2, src2, ref dst, MajorOrder.ColumnMajor);
                }
            }

            /// <summary>
            /// 扩展数字序列，使得较短的序列与较长的同步
            /// </summary>
            /// <param name="src1">数字序列1</param>
            /// <param name="src2">数字序列2</param>
            /// <param name="dst">输出序列</param>
            /// <param name="defaultValue">默认信号值</param>
            private static void AppendSamples(byte[,] src1, byte[,] src2, ref byte[,] dst, DigitalState defaultValue)
            {
                GetDigitalSize(src1, out int sampleCount1, out int signalCount1);
                GetDigitalSize(src2, out int sampleCount2, out int signalCount2);

                // Equal widths are stacked, with src1's samples first.
                if (signalCount1 == signalCount2)
                {
                    dst = new byte[sampleCount1 + sampleCount2, signalCount1];
                    ArrayManipulation.Concatenate(src1, src2, ref dst, MajorOrder.RowMajor);
                }
                else if (signalCount1 > signalCount2)
                {
                    // A narrower src2 gets extra right-hand columns of defaultValue before
                    // stacking.
                    dst = new byte[sampleCount1 + sampleCount2, signalCount1];
                    byte[,] subMatrix1 = new byte[sampleCount2, signalCount1 - signalCount2];
                    byte[,] subMatrix2 = new byte[sampleCount2, signalCount1];
                    subMatrix1.InitializeArray((byte)defaultValue);
                    ArrayManipulation.Concatenate(src2, subMatrix1, ref subMatrix2, MajorOrder.ColumnMajor);
                    ArrayManipulation.Concatenate(src1, subMatrix2, ref dst, MajorOrder.RowMajor);
                }
                else
                {
                    // A narrower src1 is widened the same way, and src1's samples still come
                    // first.
                    dst = new byte[sampleCount1 + sampleCount2, signalCount2];
                    byte[,] subMatrix1 = new byte[sampleCount1, signalCount2 - signalCount1];
                    byte[,] subMatrix2 = new byte[sampleCount1, signalCount2];
                    subMatrix1.InitializeArray((byte)defaultValue);
                    ArrayManipulation.Concatenate(src1, subMatrix1, ref subMatrix2, MajorOrder.ColumnMajor);
                    ArrayManipulation.Concatenate(subMatrix2, src2, ref dst, MajorOrder.RowMajor);
                }
            }
        }


    }
}
