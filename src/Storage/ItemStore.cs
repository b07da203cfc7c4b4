using System.Collections;

namespace Storage
{
    /// <summary>
    /// 列表与数值参数
    /// </summary>
    internal class ItemStore
    {
        /// <summary>
        /// 项目列表
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// 第一个数值
        /// </summary>
        private long firstValue;
        /// <summary>
        /// 第二个数值
        /// </summary>
        private long secondValue;

        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        internal ArrayList GetItems()
        {
            // This is null until SetItems is called.
            return this.items;
        }

        /// <summary>
        /// 设置项目列表
        /// </summary>
        /// <param name="items">项目列表</param>
        internal void SetItems(ArrayList items)
        {
            // The list reference itself is stored, not a copy, so later changes made by the caller
            // show up here.
            this.items = items;
        }
        /// <summary>
        /// 获取第一个数值
        /// </summary>
        /// <returns></returns>
        internal long GetFirstValue()
        {
            // Both values default to 0 until set.
            return this.firstValue;
        }
        /// <summary>
        /// 设置第一个数值
        /// </summary>
        /// <param name="value">第一个数值</param>
        internal void SetFirstValue(long value)
        {
            this.firstValue = value;
        }
        /// <summary>
        /// 获取第二个数值
        /// </summary>
        /// <returns></returns>
        internal long GetSecondValue()
        {
            return this.secondValue;
        }
        /// <summary>
        /// 设置第二个数值
        /// </summary>
        /// <param name="value">第二个数值</param>
        internal void SetSecondValue(long value)
        {
            this.secondValue = value;
        }
    }
}
