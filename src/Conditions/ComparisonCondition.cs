/*
 * Holds a comparison operator and a fixed right-hand number, and tests left-hand values against
 * them. Evaluate dispatches on a TypeCode. Integers, doubles and dates are reduced to a double and
 * handed to Compare. Booleans and strings pass unconditionally, and every other code fails.
 */
using System;

namespace Conditions
{
    /// <summary>
    /// 判断两个数的大小关系的类
    /// </summary>
    internal class ComparisonCondition
    {
        // 判断的计算符
        private mt.DataType comparison;

        // 右操作数
        private double threshold;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="comparison">判断的计算符</param>
        /// <param name="threshold">右操作数</param>
        internal ComparisonCondition(mt.DataType comparison, double threshold)
        {
            this.comparison = comparison;
            this.threshold = threshold;
        }

        /// <summary>
        /// 左操作数判断是否与右操作数满足设计的计算符描述的大小关系
        /// </summary>
        /// <param name="value">左操作数</param>
        /// <returns>true:满足大小关系 false:不满足大小关系</returns>
        internal bool Compare(double value)
        {
            // Each operator tests value as the left operand against threshold, using exact double
            // comparison. For example, with threshold 10, Greater rejects 10 while GreaterOrEqual
            // accepts it. A NaN value fails every operator except NotEqual.
            switch (this.comparison)
            {
                case mt.DataType.Equal:
                    return value == this.threshold;

                case mt.DataType.Greater:
                    return value > this.threshold;
                 
                case mt.DataType.GreaterOrEqual:
                    return value >= this.threshold;

                case mt.DataType.Less:
                    return value < this.threshold;

                case mt.DataType.LessOrEqual:
                    return value <= this.threshold;

                case mt.DataType.NotEqual:
                    return value != this.threshold;
            }
            // An operator value not matched above yields false rather than an exception.
            return false;
        }

        /// <summary>
        /// 左操作数判断是否与右操作数满足设计的计算符描述的大小关系
        /// </summary>
        /// <param name="typeCode">TypeCode代码的枚举类型值</param>
        /// <param name="value">对象值</param>
        /// <param name="dateFlag">日期转换标志</param>
        /// <returns>true:满足大小关系 false:不满足大小关系</returns>
        internal bool Evaluate(TypeCode typeCode, object value, bool dateFlag)
        {
            bool result;
            switch (typeCode)
            {
                // Booleans and strings pass without looking at the threshold.
                case TypeCode.Boolean:
                case TypeCode.String:
                    result = true;
                    break;
                case TypeCode.Int32:
                    // The casts unbox, so typeCode must match the boxed type of value. An int is
                    // widened to double before Compare.
                    result = this.Compare((int)value);
                    break;
                case TypeCode.Double:
                    result = this.Compare((double)value);
                    break;
                case TypeCode.DateTime:
                    // Dates are compared as their serial number, computed with dateFlag, so the
                    // threshold has to be a serial produced the same way.
                    result = this.Compare(DateSerialization.DateConverter.ToSerial((DateTime)value, dateFlag));
                    break;
                default:
                    result = false;
                    break;
            }
            return result;
        }
    }
}
