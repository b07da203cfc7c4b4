/*
 * Measures cell text in pixels for a workbook. A cell format is turned into a System.Drawing Font,
 * FontManager metrics give its width in points, and the result is converted at the workbook's dpi.
 * FindFittingLength estimates how many characters fit in a width from the average character width.
 * It then corrects the estimate one character at a time with MeasureOverflow and caches the answer
 * in fitCache, keyed by format, text and width. The point and pixel conversions use 72 points per
 * inch.
 */
namespace TextMeasuring
{
    using Metadata7;
    using Config2;
    using App.Formatting2;
    using em;
    using Formatting3;
    using Fonts2;
    using FontMetrics;
    using Runtime3;
    using TextFormatting;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Drawing.Text;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;

    internal class TextMetrics2
    {
        private Graphics graphics;
        private Font defaultFont;
        private int dpi;
        private Hashtable widthCache;
        private Hashtable fitCache;

        internal TextMetrics2(Workbook2 workbook)
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
            // Starts at 96 and is replaced by the workbook's dpi at the end of the constructor.
            this.dpi = 0x60;
            this.widthCache = new Hashtable();
            this.fitCache = new Hashtable();
            Bitmap image = new Bitmap(10, 10);
            this.graphics = Graphics.FromImage(image);
            // Used whenever no cell format applies.
            this.defaultFont = this.CreateFont(workbook.Worksheets().GetDefaultFont());
            this.dpi = workbook.Worksheets().GetDpi();
        }

        internal int MeasureRunWidth(CellStyle cellStyle, string text)
        {
            CellFormat cellFormat = null;
            if (cellStyle != null)
            {
                cellFormat = cellStyle.GetPropertiesRaw();
                // A format whose source index is 0 counts as no format, so the default font is
                // measured instead.
                if ((cellFormat != null) && (cellFormat.GetSourceIndex() == 0))
                {
                    cellFormat = null;
                }
            }
            return this.MeasureTextWidth(cellFormat, text);
        }

        internal int MeasureTextWidth(CellFormat dataCellStyle, string text)
        {
            if (!FeatureFlags.atbg(23100))
            {
                // Null or empty text measures 0, and so does everything when the flag is set.
                if ((text != null) && (text.Length != 0))
                {
                    MeasureCacheKey key = new MeasureCacheKey(dataCellStyle, text);
                    object obj = this.widthCache[key];
                    if (obj != null)
                    {
                        return (int) obj;
                    }
                    Font textFont = this.defaultFont;
                    if (dataCellStyle != null)
                    {
                        textFont = this.CreateFont(dataCellStyle);
                    }
                    CharacterRange[] ranges = new CharacterRange[] { new CharacterRange(0, text.Length) };
                    StringFormat format = new StringFormat();
                    format.SetMeasurableCharacterRanges(ranges);
                    // The width comes from FontManager metrics for the font's name and style at
                    // its point size. It is then converted to pixels at the current dpi.
                    FontMetrics.TextMetrics2 metrics = FontManager.GetFont(textFont.Name, textFont.Style, false);
                    float num = metrics.MeasureStringPoints(text, textFont.Size);
                    int num2 = MarkupHelpers.ConvertPointsToPixels(this.dpi, num);
                    return num2;
                }
            }
            return 0;
        }

        internal int FitCharCount(CellStyle cellStyle, string text, int width)
        {
            CellFormat cellFormat = null;
            if (cellStyle != null)
            {
                cellFormat = cellStyle.GetPropertiesRaw();
                if ((cellFormat != null) && (cellFormat.GetSourceIndex() == 0))
                {
                    cellFormat = null;
                }
            }
            return this.FindFittingLength(cellFormat, text, width);
        }

        internal int MeasureOverflow(CellFormat dataCellStyle, string text, int width, int width1)
        {
            // Pixels left after the first width1 characters, less a fixed margin of 4. For
            // example, width 100 with a prefix measuring 90 gives 6, and a negative result means
            // the prefix is too wide.
            return (width - this.MeasureTextWidth(dataCellStyle, text.Substring(0, width1)) - 4);
        }

        internal int FindFittingLength(CellFormat dataCellStyle, string text, int width)
        {
            if (!FeatureFlags.atbg(23104))
            {
                MeasureCacheKey key = new MeasureCacheKey(dataCellStyle, text, width);
                object obj = this.fitCache[key];
                if (obj != null)
                {
                    return (int) obj;
                }
                int num = this.MeasureTextWidth(dataCellStyle, text);
                int num2;
                // -1 means the whole text is narrower than the width, and 0 means it fits exactly.
                // Neither value is a character count.
                if (num < width)
                {
                    num2 = -1;
                }
                else if (num == width)
                {
                    num2 = 0;
                }
                else
                {
                    int num4 = text.Length;
                    float num3 = ((float) num) / ((float) num4);
                    // Above 1600 pixels, the average character width is replaced by the measured
                    // width of a fixed sample string.
                    if (num > 0x640)
                    {
                        num3 = this.MeasureTextWidth(dataCellStyle, FeatureFlags.atbh(606466));
                    }
                    // The first estimate is width divided by the average, capped at the text
                    // length. For example, 20 characters at 400 px average 20 px, so width 150
                    // gives 7.
                    num2 = (int) (width / num3);
                    if (num2 > num4)
                    {
                        num2 = num4;
                    }
                    int num6 = this.MeasureOverflow(dataCellStyle, text, width, num2);
                    // The estimate is kept if it is off by less than one average character.
                    // Otherwise it grows while room remains, then steps back one, or shrinks until
                    // the overflow is no longer negative.
                    if (Math.Abs(num6) > num3)
                    {
                        if (num6 > 0)
                        {
                            while (num6 > 0)
                            {
                                num2++;
                                num6 = this.MeasureOverflow(dataCellStyle, text, width, num2);
                            }
                            num2--;
                        }
                        else
                        {
                            while (num6 < 0)
                            {
                                num2--;
                                num6 = this.MeasureOverflow(dataCellStyle, text, width, num2);
                            }
                        }
                    }
                }
                // Every outcome, including -1 and 0, is cached under this key.
                this.fitCache[key] = num2;
                return num2;
            }
            return 0;
        }

        private Font CreateFont(CellFormat dataCellStyle)
        {
            // With no format the font is this fixed family at 10 pt, regular. Otherwise each true
            // style test adds one FontStyle bit.
            string fontFamily = FeatureFlags.atbh(606472);
            int emSize = 10;
            FontStyle regular = FontStyle.Regular;
            if (dataCellStyle != null)
            {
                fontFamily = dataCellStyle.GetFontName();
                emSize = dataCellStyle.GetFontSizeRounded();
                if (dataCellStyle.IsBold())
                {
                    regular |= FontStyle.Bold;
                }
                if (dataCellStyle.IsItalic())
                {
                    regular |= FontStyle.Italic;
                }
                if (dataCellStyle.IsDefaultWrap())
                {
                    regular |= FontStyle.Strikeout;
                }
                if (dataCellStyle.GetNumberFormat() != 0)
                {
                    regular |= FontStyle.Underline;
                }
            }
            return new Font(fontFamily, (float)emSize, regular, GraphicsUnit.Point);
        }

        internal int PointsToPixels(double dblWidthPt)
        {
            // Truncates toward zero: 10 pt at 96 dpi is 13.33 and becomes 13.
            double num = (dblWidthPt * this.dpi) / 72.0;
            return (int)num;
        }

        internal double PixelsToPoints(int nPixel)
        {
            // No rounding: 20 px at 96 dpi gives 15.0 points.
            return ((nPixel * 72.0) / ((double) this.dpi));
        }
    }
}
