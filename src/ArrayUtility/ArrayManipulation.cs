/*
 * Provides generic helpers for two-dimensional arrays, plus linear interpolation at a fractional
 * index and element-wise addition of double arrays. The subset, fill, concatenation and transpose
 * methods all index arrays as src[row, column], and MajorOrder decides whether a fixed index
 * selects a row or a column. Methods that take dst by ref can hand a newly allocated array back to
 * the caller. ReplaceArraySubset and Add instead write into arrays the caller has already sized.
 */
using System;

namespace SeeSharpTools.JY.ArrayUtility
{
    /// <summary>
    /// 二维数组的存取方向
    /// </summary>
    public enum MajorOrder
    {
        /// <summary>
        /// 按行
        /// </summary>
        RowMajor,

        /// <summary>
        /// 按列
        /// </summary>
        ColumnMajor
    }

    /// <summary>
    /// 数组操作
    /// </summary>
    public static class ArrayManipulation
    {
        /// <summary>
        /// 获取二维数组的指定行或列
        /// </summary>
        /// <param name="src">二维数组</param>
        /// <param name="index">行或列的索引</param>
        /// <param name="dst">取出的行或列，长度与该行或列一致</param>
        /// <param name="order">按行或按列</param>
        public static void GetArraySubset<T>(this T[,] src, int index, ref T[] dst, MajorOrder order)
        {
            // A row holds GetLength(1) elements and a column holds GetLength(0) elements; for a
            // 3×5 array, RowMajor gives 5 and ColumnMajor gives 3.
            int length = src.GetLength(order == MajorOrder.RowMajor ? 1 : 0);
            // An existing dst of the right length is reused, so repeated calls do not allocate;
            // otherwise dst is replaced and the caller's variable is updated through ref.
            if (dst == null || dst.Length != length)
            {
                dst = new T[length];
            }

            for (int i = 0; i < length; i++)
            {
                dst[i] = order == MajorOrder.RowMajor ? src[index, i] : src[i, index];
            }
        }

        /// <summary>
        /// 用一维数组替换二维数组的指定行或列
        /// </summary>
        /// <param name="src">一维数组</param>
        /// <param name="dst">二维数组</param>
        /// <param name="index">行或列的索引</param>
        /// <param name="order">按行或按列</param>
        public static void ReplaceArraySubset<T>(this T[] src, ref T[,] dst, int index, MajorOrder order)
        {
            // Nothing checks src against dst, so src must not be longer than the target row or
            // column, or the indexing throws IndexOutOfRangeException.
            for (int i = 0; i < src.Length; i++)
            {
                if (order == MajorOrder.RowMajor)
                {
                    dst[index, i] = src[i];
                }
                else
                {
                    dst[i, index] = src[i];
                }
            }
        }

        /// <summary>
        /// 将二维数组的每个元素设为指定值
        /// </summary>
        /// <param name="array">二维数组</param>
        /// <param name="value">指定值</param>
        public static void InitializeArray<T>(this T[,] array, T value)
        {
            for (int i = 0; i < array.GetLength(0); i++)
            {
                for (int j = 0; j < array.GetLength(1); j++)
                {
                    array[i, j] = value;
                }
            }
        }

        /// <summary>
        /// 连接两个二维数组
        /// </summary>
        /// <param name="src1">数组1</param>
        /// <param name="src2">数组2</param>
        /// <param name="dst">连接后的数组</param>
        /// <param name="order">RowMajor将数组2的行接在数组1之下，ColumnMajor将数组2的列接在数组1右侧</param>
        public static void Concatenate<T>(T[,] src1, T[,] src2, ref T[,] dst, MajorOrder order)
        {
            // The offsets place src2 below src1 (RowMajor) or to its right (ColumnMajor); for
            // example, 2×3 and 4×3 arrays in RowMajor give rowOffset 2 and a 6×3 result.
            int rowOffset = order == MajorOrder.RowMajor ? src1.GetLength(0) : 0;
            int columnOffset = order == MajorOrder.RowMajor ? 0 : src1.GetLength(1);
            // The dimension that is not joined comes from src2 alone, so src1 must not exceed src2
            // there, and any cells src1 does not cover stay default(T).
            dst = new T[rowOffset + src2.GetLength(0), columnOffset + src2.GetLength(1)];

            for (int i = 0; i < src1.GetLength(0); i++)
            {
                for (int j = 0; j < src1.GetLength(1); j++)
                {
                    dst[i, j] = src1[i, j];
                }
            }

            for (int i = 0; i < src2.GetLength(0); i++)
            {
                for (int j = 0; j < src2.GetLength(1); j++)
                {
                    dst[rowOffset + i, columnOffset + j] = src2[i, j];
                }
            }
        }

        /// <summary>
        /// 二维数组转置
        /// </summary>
        /// <param name="src">原始数组</param>
        /// <param name="dst">转置后的数组</param>
        public static void Transpose<T>(T[,] src, ref T[,] dst)
        {
            // A fresh array is always allocated, so any array the caller passed in dst is
            // discarded rather than reused.
            dst = new T[src.GetLength(1), src.GetLength(0)];

            for (int i = 0; i < src.GetLength(0); i++)
            {
                for (int j = 0; j < src.GetLength(1); j++)
                {
                    dst[j, i] = src[i, j];
                }
            }
        }

        /// <summary>
        /// 按小数索引对一维数组进行线性插值，索引小于0时取首元素，超过末索引时取末元素
        /// </summary>
        /// <param name="array">一维数组</param>
        /// <param name="index">小数索引</param>
        /// <returns>插值结果</returns>
        public static double Interpolate_1D_Array(double[] array, double index)
        {
            // Indices outside the valid range clamp to the end values; an empty array throws on
            // either branch.
            if (index <= 0)
            {
                return array[0];
            }
            if (index >= array.Length - 1)
            {
                return array[array.Length - 1];
            }

            // Between the ends the result blends neighbouring elements; index 2.25 gives lower 2
            // and fraction 0.25, so the result is 0.75*array[2] + 0.25*array[3].
            int lower = (int)Math.Floor(index);
            double fraction = index - lower;
            return array[lower] * (1 - fraction) + array[lower + 1] * fraction;
        }

        /// <summary>
        /// 两个数组逐元素相加，长度取两者中较短的
        /// </summary>
        /// <param name="a">数组1</param>
        /// <param name="b">数组2</param>
        /// <param name="result">相加的结果</param>
        public static void Add(this double[] a, double[] b, double[] result)
        {
            // Only min(a.Length, b.Length) elements are written, so result must be at least that
            // long, and any later entries keep their values.
            for (int i = 0; i < Math.Min(a.Length, b.Length); i++)
            {
                result[i] = a[i] + b[i];
            }
        }
    }
}
