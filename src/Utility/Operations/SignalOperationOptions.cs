namespace SeeSharpTools.JY.DSP.Utility
{
    /// <summary>
    /// 数字信号的二进制表示形式
    /// </summary>
    public enum DataFormat
    {
        /// <summary>
        /// 无符号二进制
        /// </summary>
        UnsignedBinary,

        /// <summary>
        /// 偏移二进制
        /// </summary>
        OffsetBinary,

        /// <summary>
        /// 二进制补码
        /// </summary>
        Two_Complement
    }

    /// <summary>
    /// 相关运算的归一化方式
    /// </summary>
    public enum Normalization
    {
        /// <summary>
        /// 不归一化
        /// </summary>
        None,

        /// <summary>
        /// 有偏归一化
        /// </summary>
        Biased,

        /// <summary>
        /// 无偏归一化
        /// </summary>
        Unbiased
    }

    /// <summary>
    /// 相位单位
    /// </summary>
    public enum PhaseUnit
    {
        /// <summary>
        /// 弧度
        /// </summary>
        radian,

        /// <summary>
        /// 角度
        /// </summary>
        degree
    }

    /// <summary>
    /// 趋势提取方法
    /// </summary>
    public enum DetrendMethod
    {
        /// <summary>
        /// 线性趋势
        /// </summary>
        Linear,

        /// <summary>
        /// 多项式趋势
        /// </summary>
        Polynomial,

        /// <summary>
        /// 指数趋势
        /// </summary>
        Exponential
    }

    /// <summary>
    /// 滑动平均的权重类型
    /// </summary>
    public enum WeightAverageType
    {
        /// <summary>
        /// 2x3移动总和权重
        /// </summary>
        _2x3MovingTotals,

        /// <summary>
        /// 7项Henderson权重
        /// </summary>
        Henderson_7_term,

        /// <summary>
        /// 9项Henderson权重
        /// </summary>
        Henderson_9_term,

        /// <summary>
        /// 13项Henderson权重
        /// </summary>
        Henderson_13_term,

        /// <summary>
        /// 23项Henderson权重
        /// </summary>
        Henderson_23_term
    }

    /// <summary>
    /// 指数平滑的类型
    /// </summary>
    public enum ExponentialType
    {
        /// <summary>
        /// 单指数平滑
        /// </summary>
        Single,

        /// <summary>
        /// 双指数平滑
        /// </summary>
        Double,

        /// <summary>
        /// 三指数平滑
        /// </summary>
        Triple
    }

    /// <summary>
    /// 三指数平滑的季节类型
    /// </summary>
    public enum SeasonType
    {
        /// <summary>
        /// 乘性季节
        /// </summary>
        Multiplicative,

        /// <summary>
        /// 加性季节
        /// </summary>
        Additive
    }

    /// <summary>
    /// 重采样的插值方式
    /// </summary>
    public enum InterpolationMode
    {
        /// <summary>
        /// 线性插值
        /// </summary>
        Linear,

        /// <summary>
        /// 三次样条插值
        /// </summary>
        Spline,

        /// <summary>
        /// Kaiser窗sinc函数FIR插值
        /// </summary>
        FIRFilter
    }

    /// <summary>
    /// 数字阵列的转换模式
    /// </summary>
    public enum Mode
    {
        /// <summary>
        /// 阵列第零位为有效信号
        /// </summary>
        MSB_First,

        /// <summary>
        /// 阵列最后一位为有效信号
        /// </summary>
        LSB_First
    }

    /// <summary>
    /// 数字信号的移位方向
    /// </summary>
    public enum ShiftDirection
    {
        /// <summary>
        /// 左移
        /// </summary>
        Left,

        /// <summary>
        /// 右移
        /// </summary>
        Right
    }

    /// <summary>
    /// 数字信号的状态
    /// </summary>
    public enum DigitalState
    {
        /// <summary>
        /// 低电平
        /// </summary>
        Low = 0,

        /// <summary>
        /// 高电平
        /// </summary>
        High = 1
    }

    /// <summary>
    /// 指数平滑的权重系数，取值范围为[0,1]
    /// </summary>
    public class WeightingFactors
    {
        /// <summary>
        /// 水平分量的权重
        /// </summary>
        public double Level { get; set; }

        /// <summary>
        /// 趋势分量的权重
        /// </summary>
        public double Trend { get; set; }

        /// <summary>
        /// 季节分量的权重
        /// </summary>
        public double Season { get; set; }
    }
}
