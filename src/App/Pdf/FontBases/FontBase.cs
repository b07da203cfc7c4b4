/*
 * Abstract base for fonts written into the document. The constructor looks up metric data through
 * FontManager.GetFont, optionally sets its style and caption, and then has the subclass build
 * fullName. The getters turn font metrics into values per 1000 units of the font's pixel size
 * through ScaleToEm, and compare the requested style with the loaded font's style to tell when
 * bold or italic must be simulated. CreateFont picks the concrete subclass from a flag.
 */
using System;
using System.Drawing;
using System.IO;
using App.Pdf.TrueTypeFonts;
using FontMetrics;
using Fonts2;
using Fonts4;

namespace App.Pdf.FontBases
{
    abstract class FontBase : awn.NodeBase
    {
        protected string fontName;
        protected FontStyle fontStyle;
        internal TextMetrics2 fontData;
        protected string fullName;
        protected FontBase(adq.IDocumentContext source, string fontname, FontStyle fs, bool noLoadFont)
            : base(source)
        {
            this.fontName = fontname;
            this.fontStyle = fs;
            this.fontData = FontManager.GetFont(fontname, fs, false);
            // Style and caption are applied only when noLoadFont is false; TrueTypeFont passes
            // true, so its data stays as GetFont returned it.
            if (!noLoadFont)
            {
                this.fontData.Style(fs);
                this.fontData.Caption(fontname);
            }

            if (this.fontData == null) throw new Exception(fontname + Convert.ToString(fs));

            // BuildFontName is an override called from this constructor, so it runs before the
            // subclass constructor body and may rely only on fields already set above.
            BuildFontName();
        }
        abstract internal string GetWidthArray();

        abstract protected void BuildFontName();

        abstract internal bool ShouldEmbed();
        virtual public void WriteSubset(Stream stream) { }
        /// <summary>
        /// The name the font is written under; an embedded subset adds its own tag to it.
        /// </summary>
        internal virtual string GetSubsetName()
        {
            return fullName;
        }
        public static FontBase CreateFont(adq.IDocumentContext source, string fontname, FontStyle fs, bool loadAsAOTFont)
        {
            if (loadAsAOTFont)
                return new TrueTypeFont(source, fontname, fs);
            else
                return new FontSubset(source, fontname, fs);
        }
        /// <summary>
        /// Integer arithmetic truncates: width 1536 at pixel size 2048 gives 1536000 / 2048 = 750;
        /// a pixel size of 0 throws DivideByZeroException.
        /// </summary>
        protected int ScaleToEm(int width)
        {
            return width * 1000 / this.fontData.PixelSize();
        }
        /// <summary>
        /// Indicates that the font needs to be artificially italicized
        /// </summary>
        public bool NeedsItalic()
        {
            // True only when italic was requested and the loaded face lacks it: a requested Italic
            // on a regular face gives true, and on an italic face gives false.
            if ((fontStyle & FontStyle.Italic) != 0)
                return (this.fontData.Style() & FontStyle.Italic) == 0;

            return false;
        }
        /// <summary>
        /// Indicates that the font needs to be artificially emboldened
        /// </summary>
        public bool NeedsBold()
        {
            if ((fontStyle & FontStyle.Bold) != 0)
                return (this.fontData.Style() & FontStyle.Bold) == 0;

            return false;
        }
        public string GetFullName()
        {
            return fullName;
        }
        public int GetDescent()
        {
            return -this.ScaleToEm(this.fontData.RightInset());
        }
        public int GetAscent()
        {
            return this.ScaleToEm(this.fontData.LeftInset());
        }
        public int GetCapHeight()
        {
            return this.ScaleToEm(this.fontData.Margin());
        }
        public int GetFlags()
        {
            // Bit 32 is always set, 64 is added for an italic face and 0x40000 for a bold one, so
            // a bold italic face gives 0x40060.
            int mask = 0;

            mask |= 32;
            mask |= ((this.fontData.Style() & FontStyle.Italic) != 0) ? 64 : 0;

            mask |= ((this.fontData.Style() & FontStyle.Bold) != 0) ? 0x40000 : 0;

            return mask;
        }
        /// <summary>
        /// Returns the bounding box of the font
        /// </summary>
        public RectangleF GetBoundingBox()
        {
            // Converts edges into origin plus size: x comes from Kerning, y from Column, width
            // from Row minus Kerning and height from Indent minus Column, each scaled.
            return new RectangleF(this.ScaleToEm(this.fontData.Kerning()), this.ScaleToEm(this.fontData.Column()), this.ScaleToEm(this.fontData.Row() - this.fontData.Kerning()), this.ScaleToEm(this.fontData.Indent() - this.fontData.Column()));
        }
        public float GetItalicAngle()
        {
            return this.fontData.Scale();
        }
        internal override bxa.RecordKind GetEncoding()
        {
            return bxa.RecordKind.Font;
        }


    }
}
