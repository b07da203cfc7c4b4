using System.Collections;

namespace Lists2
{
    /// <summary>
    /// 调整值列表配置
    /// </summary>
    internal class EntryList2
    {
        /// <summary>
        /// 调整值列表
        /// </summary>
        private ArrayList entries;
        /// <summary>
        /// 获取调整值列表
        /// </summary>
        /// <returns></returns>
        internal ArrayList GetEntries()
        {
            // This is null until SetEntries is called.
            return this.entries;
        }
        /// <summary>
        /// 设置调整值列表
        /// </summary>
        /// <param name="entries">调整值列表</param>
        internal void SetEntries(ArrayList entries)
        {
            // The reference is kept as given, without copying.
            this.entries = entries;
        }
    }
}
