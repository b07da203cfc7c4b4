using System.Drawing;

namespace Text
{
    /// <summary>
    /// 帮助类
    /// </summary>
    internal class TextFormat
    {
        /// <summary>
        /// 水平对齐
        /// </summary>
        private StringAlignment horizontalAlignment;
        /// <summary>
        /// 垂直对齐
        /// </summary>
        private StringAlignment verticalAlignment;
        /// <summary>
        /// 样式设置
        /// </summary>
        private axe.Geometry6 styleSettings;
        /// <summary>
        /// 图形单位
        /// </summary>
        private Fills4.BorderStyle2 graphicsUnit;


        /// <summary>
        /// 获取水平对齐值
        /// </summary>
        /// <returns>水平对齐</returns>
        public StringAlignment GetHorizontalAlignment()
        {
            // Both alignments default to StringAlignment.Near until set, because Near is the
            // enum's zero value.
            return this.horizontalAlignment;
        }

        /// <summary>
        /// 设置水平对齐
        /// </summary>
        /// <param name="alignment">水平对齐</param>
        public void SetHorizontalAlignment(StringAlignment alignment)
        {
            this.horizontalAlignment = alignment;
        }
        /// <summary>
        /// 获取垂直对齐值
        /// </summary>
        /// <returns>垂直对齐</returns>
        public StringAlignment GetVerticalAlignment()
        {
            return this.verticalAlignment;
        }
        /// <summary>
        /// 设置垂直对齐
        /// </summary>
        /// <param name="alignment">垂直对齐</param>
        public void SetVerticalAlignment(StringAlignment alignment)
        {
            this.verticalAlignment = alignment;
        }
        /// <summary>
        /// 设置样式
        /// </summary>
        /// <param name="settings">样式设置</param>
        public void SetStyleSettings(axe.Geometry6 settings)
        {
            // The reference is stored as given. There is no getter in this class.
            this.styleSettings = settings;
        }
        /// <summary>
        /// 设置图形单位
        /// </summary>
        /// <param name="unit">图形单位</param>
        public void SetGraphicsUnit(Fills4.BorderStyle2 unit)
        {
            this.graphicsUnit = unit;
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TextFormat()
        {
            // Only the graphics unit gets a non-default starting value. styleSettings stays null
            // until SetStyleSettings is called.
            this.graphicsUnit = Fills4.BorderStyle2.Standard;
        }
    }
}
