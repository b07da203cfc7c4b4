using System.Drawing;
using bhr;

namespace Text.Layout
{
    /// <summary>
    /// 行尺寸属性类
    /// </summary>
    internal class TextItem
    {
        /// <summary>
        /// 行矩形框
        /// </summary>
        internal RectangleF bounds;
        /// <summary>
        /// 行信息类型
        /// </summary>
        internal RunKind runKind;
        /// <summary>
        /// 行尺寸
        /// </summary>
        internal SizeF size;
        /// <summary>
        /// 行信息类型 (runKind)
        /// </summary>
        internal ref RunKind order => ref runKind;
        /// <summary>
        /// 行尺寸 (size)
        /// </summary>
        internal ref SizeF Width_Height => ref size;
        /// <summary>
        /// 行文字字体
        /// </summary>
        private Font font;
        /// <summary>
        /// 行文字内容
        /// </summary>
        private string text;
        /// <summary>
        /// 行文字颜色
        /// </summary>
        private Color color;
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="text">行文字内容</param>
        /// <param name="font">行文字字体</param>
        /// <param name="color">行文字颜色</param>
        /// <param name="runKind">行信息类型</param>
        internal TextItem(string text, Font font, Color color, RunKind runKind)
        {
            // bounds starts as an empty rectangle at the origin, and size starts as zero.
            this.bounds = new RectangleF(0f, 0f, 0f, 0f);
            this.text = "";
            this.text = text;
            this.font = font;
            this.color = color;
            this.runKind = runKind;
            // A text run with null or empty text becomes Empty, so later code can skip it. Other
            // kinds keep their given kind even when the text is empty.
            if (runKind == RunKind.Text)
            {
                if (text == null || text == "")
                {
                    this.runKind = RunKind.Empty;
                }
            }
        }
        /// <summary>
        /// 获取行文字
        /// </summary>
        /// <returns></returns>
        public string GetText()
        {
            return this.text;
        }
        /// <summary>
        /// 设置行文字字符串
        /// </summary>
        /// <param name="text">设置行文字内容</param>
        public void SetText(string text)
        {
            // The run kind is not re-checked here, so an Empty run stays Empty even after text is
            // set, and a Text run can end up holding empty text.
            this.text = text;
        }
        /// <summary>
        /// 获取行文字字体
        /// </summary>
        /// <returns></returns>
        public Font GetFont()
        {
            return this.font;
        }
        /// <summary>
        /// 获取行文字颜色
        /// </summary>
        /// <returns></returns>
        public Color GetColor()
        {
            return this.color;
        }
    }
}
