/*
 * Static helpers for sizing images, reading path bounds, copying and converting System.Drawing
 * value types, and measuring text through font metrics looked up by name and style.
 */
namespace GraphicsUtilities
{
    using FontMetrics;
    using Fonts2;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    internal class GraphicsHelper
    {
        /// <summary>
        /// Returns the pixel width and height. Resolution defaults to 96 and is replaced by the
        /// image's own values when flag bit 0x1000 is set. Scaling is size times finalWidth over
        /// resolution, plus 0.5, truncated: 600 pixels at 300 dpi with finalWidth 96 gives 192.5,
        /// stored as 192. When IsAspectRatio is set and the flag is clear, the raw pixel size is
        /// returned unscaled.
        /// </summary>
        internal static int[] GetImageSize(bool IsAspectRatio, byte[] imageData, int finalWidth)
        {
            var memoryStream = new System.IO.MemoryStream(imageData);
            var image = Image.FromStream(memoryStream);
            var array = new int[2];
            var flag = (image.Flags & 0x1000) == 4096;
            double num = 96.0;
            double num2 = 96.0;
            if (flag)
            {
                num = (double)image.HorizontalResolution;
                num2 = (double)image.VerticalResolution;
            }

            if (IsAspectRatio)
            {
                if (flag)
                {
                    array[0] = (int)(image.Width * finalWidth / num + 0.5);
                    array[1] = (int)(image.Height * finalWidth / num2 + 0.5);
                }
                else
                {
                    array[0] = image.Width;
                    array[1] = image.Height;
                }
            }
            else
            {
                array[0] = (int)(image.Width * finalWidth / num + 0.5);
                array[1] = (int)(image.Height * finalWidth / num2 + 0.5);
            }

            // The image is disposed before the stream is closed, because an image from
            // Image.FromStream needs its stream for its whole lifetime.
            image.Dispose();
            memoryStream.Close();
            return array;
        }

        internal static RectangleF GetBounds(GraphicsPath graphicsPath)
        {
            return graphicsPath.GetBounds();
        }

        /// <summary>
        /// Size and the rectangle types are structs, so these helpers return equal values that
        /// share nothing with the argument.
        /// </summary>
        internal static Size CloneSize(Size size)
        {
            return new Size(size.Width, size.Height);
        }

        internal static RectangleF CloneRectF(RectangleF rectangleObj)
        {
            return new RectangleF(rectangleObj.X, rectangleObj.Y, rectangleObj.Width, rectangleObj.Height);
        }

        internal static Rectangle CloneRect(Rectangle rectangleObj)
        {
            return new Rectangle(rectangleObj.X, rectangleObj.Y, rectangleObj.Width, rectangleObj.Height);
        }

        /// <summary>
        /// Uses the implicit Rectangle-to-RectangleF conversion; ToSizeF does the same for Size.
        /// </summary>
        internal static RectangleF ToRectF(Rectangle rect)
        {
            return rect;
        }

        internal static SizeF ToSizeF(Size size)
        {
            return size;
        }

        internal static TextMetrics2 CreateFont(string familyName, FontStyle fontStyle)
        {
            return FontManager.GetFont(familyName, fontStyle, false);
        }

        internal static int MeasureString(string text, TextMetrics2 fontFamilyInfo, int fontSize)
        {
            return fontFamilyInfo.MeasureStringPixels(text, fontSize);
        }

        /// <summary>
        /// Looks the font up on every call, whereas MeasureString takes metrics already fetched.
        /// </summary>
        internal static int MeasureStringWithFont(string text, string fontName, int fontSize, FontStyle fontStyle)
        {
            TextMetrics2 metrics = FontManager.GetFont(fontName, fontStyle, false);
            return metrics.MeasureStringPixels(text, fontSize);
        }

        internal static float MeasureChar(char ch, TextMetrics2 fontFamilyInfo, int fontSize)
        {
            return fontFamilyInfo.GetGlyphAdvance(ch, fontSize);
        }

        /// <summary>
        /// Like MeasureStringWithFont, this repeats the font lookup on each call for a single
        /// character's advance.
        /// </summary>
        internal static float MeasureCharWithFont(char ch, string fontName, int fontSize, FontStyle fontStyle)
        {
            TextMetrics2 metrics = FontManager.GetFont(fontName, fontStyle, false);
            return metrics.GetGlyphAdvance(ch, fontSize);
        }
    }
}
