using System.Collections;

namespace Collections2
{
    /// <summary>
    /// 参数配置
    /// </summary>
    internal class ItemCollection
    {
        /// <summary>
        /// 布局信息
        /// </summary>
        private bnt.LayoutInfo layoutInfo;
        /// <summary>
        /// 项目列表
        /// </summary>
        private ArrayList items;
        /// <summary>
        /// 获取布局信息
        /// </summary>
        /// <returns></returns>
        internal bnt.LayoutInfo GetLayoutInfo()
        {
            // Both getters return null until their setters are called.
            return this.layoutInfo;
        }
        /// <summary>
        /// 设置布局信息
        /// </summary>
        /// <param name="layoutInfo">布局信息</param>
        internal void SetLayoutInfo(bnt.LayoutInfo layoutInfo)
        {
            this.layoutInfo = layoutInfo;
        }
        /// <summary>
        /// 获取项目列表
        /// </summary>
        /// <returns></returns>
        internal ArrayList GetItems()
        {
            return this.items;
        }
        /// <summary>
        /// 设置项目列表
        /// </summary>
        /// <param name="items">项目列表</param>
        internal void SetItems(ArrayList items)
        {
            // The reference is kept as given, without copying, so later changes made by the caller
            // show up here.
            this.items = items;
        }
    }
}
