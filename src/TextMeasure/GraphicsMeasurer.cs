/*
 * Answers text and region measurements against a single Graphics, so sizes follow that surface's
 * units and dpi. The parameterless constructor owns a Graphics on a private 1x1 bitmap. The other
 * constructor borrows one, as MetafileRenderer does with its metafile Graphics. Dispose releases
 * the Graphics in either case, including a borrowed one.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ek;

namespace TextMeasure
{
    using Graphics = System.Drawing.Graphics;
    /// <summary>
    /// 对Graphics的封装，提供measure的功能
    /// </summary>
    internal class GraphicsMeasurer : GraphicsMeasureBase
    {
        private Bitmap bitmap;
        private System.Drawing.Graphics graphics;

        #region 构造函数
        internal GraphicsMeasurer()
        {
            bitmap = new Bitmap(1, 1);
            graphics = Graphics.FromImage(bitmap);
        }
        /// <summary>
        /// bitmap stays null here, so Dispose frees only the Graphics that was passed in.
        /// </summary>
        internal GraphicsMeasurer(Graphics graphics)
        {
            this.graphics = graphics;

        }
        #endregion

        #region IgraphicsMeasure 成员

        public RectangleF GetBounds(Region region)
        {
            return region.GetBounds(graphics);
        }

        public bool IsEmpty(Region region)
        {
            return region.IsEmpty(graphics);
        }

        /// <summary>
        /// Gives the same answer as IsEmpty.
        /// </summary>
        public bool IsRegionEmpty(Region region)
        {
            return IsEmpty(region);
        }

        /// <summary>
        /// Font.GetHeight uses the units and dpi of the wrapped Graphics, so results differ between
        /// surfaces.
        /// </summary>
        public float GetFontHeight(Font font)
        {
            return font.GetHeight(graphics);
        }

        /// <summary>
        /// imethod_2, GetHeight and GetFontUnit all return this same font height.
        /// </summary>
        public float imethod_2(Font font)
        {
            return GetFontHeight(font);
        }

        public float GetHeight(Font font)
        {
            return GetFontHeight(font);
        }

        public float GetFontUnit(Font font)
        {
            return GetFontHeight(font);
        }

        /// <summary>
        /// Each MeasureString overload forwards to the matching Graphics.MeasureString on the
        /// wrapped surface.
        /// </summary>
        public SizeF MeasureString(string text, Font font)
        {
            return graphics.MeasureString(text, font);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea)
        {
            return graphics.MeasureString(text, font, layoutArea);
        }

        public SizeF MeasureString(string text, Font font, PointF origin, StringFormat
            stringFormat)
        {
            return graphics.MeasureString(text, font, origin, stringFormat);
        }

        public SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat 
            stringFormat)
        {
            return graphics.MeasureString(text, font, layoutArea, stringFormat);
        }

        public SizeF MeasureString(string text, Font font, int width, StringFormat 
            stringFormat)
        {
            return graphics.MeasureString(text, font, width, stringFormat);
        }

        #endregion

        #region IDisposable 成员

        /// <summary>
        /// delete
        /// </summary>
        public void Dispose()
        {
            if (graphics != null)
            {
                graphics.Dispose();
                graphics = null;
            }
            if (bitmap != null)
            {
                bitmap.Dispose();
                bitmap = null;
            }
        }

        #endregion
    }
}
