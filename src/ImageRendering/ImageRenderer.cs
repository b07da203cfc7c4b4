/*
 * Collects chart drawing calls as an element tree instead of pixels, and each text line becomes a
 * TextBlock added to acnz at a position set by its StringFormat alignment. CreateResult scales
 * acny by 0.75 and returns it to callers that want the tree itself. WriteOutput instead wraps acny
 * in a SizeElement of the output size in points and paints it with ElementPainter into the stream
 * acok, either as a metafile when acoi is EMF or as a bitmap in format acoi. Several FeatureFlags
 * checks make text drawing or EMF output return early with nothing done.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;

using Measurement2;
using bls;
using boh;
using cjh;
using eg;
using Imaging6;
using Shapes3;
using vg;
using wc;
using zw;

namespace ImageRendering
{
    using Metafile = System.Drawing.Imaging.Metafile;
    using Graphics = System.Drawing.Graphics;
    internal class ImageRenderer
        : ImageRendererBase
    {
        public ImageRenderer(
            int             width,
            int             height, 
            ImageFormat     format, 
            ExportOptions   quality, 
            System.IO.Stream dataStream, 
            ChartRenderJobBase gfxFact
            )
            : base(width, height, format, quality, dataStream, gfxFact)
        {
        }

        [Markup2.FlagAttribute(true)]
        public override Bitmap      GetBitmap()
        {
            return null;
        }

        public override void DrawPicture(Image image, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit)
        {
        }

        protected override void ClipRegion(Region region, CombineMode mode)
        {
        }

        protected override void DrawTextLine(string s, Font f, Brush b, float x, float y, float layoutWidth, float layoutHeight, StringFormat fmt)
        {
            // When this flag is set, no text is drawn and the arguments are not even checked.
            if (Config2.FeatureFlags.atbg(11380))
                return;
            if (b == null)
                throw new ArgumentNullException("b");
            if (f == null)
                throw new ArgumentNullException("f");

            // Offsets are applied only when the vertical alignment is not Near; with Near, a
            // Center or Far horizontal alignment is ignored as well.
            if (fmt != null &&
                fmt.LineAlignment != StringAlignment.Near)
            {
                SizeF layoutSize = MeasureString(s, f, new SizeF(layoutWidth, layoutHeight));
                float layoutW = layoutWidth;
                float layoutH = layoutHeight;
                // With an unbounded width, both layout extents drop to 0, so every delta below is
                // zero or negative and the text stays at x, y.
                if (float.IsPositiveInfinity(layoutWidth))
                    layoutW = layoutH = 0f;
                bool isVertical = ((fmt.FormatFlags & StringFormatFlags.DirectionVertical) != 0);

                if (isVertical)
                    throw new ArgumentNullException("R-L Text has been encountered. This case should have been weeded out earlier");

                float deltaX = 0f;
                float deltaY = 0f;
                // Example: a 100 by 40 layout with measured text of 60 by 10, centred both ways,
                // gives deltaY = (40 - 10) / 2 = 15 and deltaX = (100 - 60) / 2 = 20, so the text
                // moves to x + 20, y + 15.
                if (fmt.LineAlignment == StringAlignment.Center)
                {
                    deltaY = (layoutH - layoutSize.Height) / 2f;
                }
                else if (fmt.LineAlignment == StringAlignment.Far)
                {
                    deltaY = layoutH - layoutSize.Height;
                }
                if (fmt.Alignment == StringAlignment.Center)
                {
                    deltaX = (layoutW - layoutSize.Width) / 2f;
                }
                else if (fmt.Alignment == StringAlignment.Far)
                {
                    deltaX = layoutW - layoutSize.Width;
                }
                // Only positive shifts are applied, so text larger than its box stays at its
                // origin rather than moving up or left.
                x = (deltaX > 0f) ? (x + deltaX) : x;
                y = (deltaY > 0f) ? (y + deltaY) : y;
            }
            // Both branches call innerTextDraw with the same arguments, so neither an infinite
            // height nor the NoClip flag changes the result.
            if (!float.IsPositiveInfinity(layoutHeight) && 
                (fmt == null || (fmt.FormatFlags & StringFormatFlags.NoClip) == 0))
            {
                innerTextDraw(s, f, b, x, y);
            }
            else
            {
                innerTextDraw(s, f, b, x, y);
            }
        }
	
        /// <summary>
        /// Point sizes are used as given, while Pixel and Display sizes are converted at the
        /// imethod_51 resolution, which WriteOutput also uses for the width. Any other unit throws,
        /// and the result is multiplied by acnu.
        /// </summary>
        private float getPtSize(Font f)
	    {		
		    float size = 10f;
		    switch(f.Unit)
		    {
		        case GraphicsUnit.Point: size = f.Size; break;
		        case GraphicsUnit.Pixel:
		        case GraphicsUnit.Display: size = (float)UnitConverter.ToPointsAtResolution(f.Size, imethod_51()); break;
		        default: throw new NotSupportedException();		
		    }
	        return size * acnu; 
	    }
	
        protected override void DrawScaledImage(float x, float y, float width, float height, Image image)
        {
        }

        private
        void innerTextDraw(string str, Font fn, Brush brsh, float x, float y)
        {
            if(Config2.FeatureFlags.atbg(11384))return;
            var text = new TextBlock();
            
            text.SetTransform(acnv.Get().Clone());
            text.Text = str;
            text.SetFontDescriptor(new FontDescriptor(fn.Name, getPtSize(fn), fn.Style));
            // Only a SolidBrush passes its colour on, and every other brush type draws black.
            if (brsh is SolidBrush)
                text.SetForeColor(Color.FromArgb(((SolidBrush)brsh).Color.ToArgb()));
            else
                text.SetForeColor(Color.Black);
            // The origin sits one font ascent below the given y, and both coordinates go through
            // ToDeviceX, which returns its argument unchanged.
            text.SetOrigin(new PointF(ToDeviceX(x), ToDeviceX(y+text.GetFontDescriptor().GetAscent())));
            acnz.AddChild(text);
        }
	
	    internal override float AdjustX(float a, float b)		
	    {
		    return a;
	    }
	
	    internal override float ToDeviceX(float a)		
	    {
		    return AdjustX(a, imethod_51());
	    }

        public override DrawingGroup CreateResult()
        {
            if (acol!=null)
                acol.imethod_2();
            // Calling CreateResult twice scales twice, giving 0.75 × 0.75 = 0.5625.
            if (acny.imethod_0() == null)
                acny.SetTransform(new Matrix(0.75f, 0, 0, 0.75f, 0, 0));
            else
                acny.imethod_0().Scale(0.75f, 0.75f);
            return acny;
        }

        public override void WriteOutput()
        {
            // acog and acoh are the pixel size that innerSave gives the bitmap, and they are
            // turned into points at the resolutions from imethod_51 and imethod_52.
            float width = (float)UnitConverter.ToPointsAtResolution(acog, imethod_51());
            float height = (float)UnitConverter.ToPointsAtResolution(acoh, imethod_52());
            var root = new SizeElement(new SizeF(width, height));
            root.AddChild(acny);
         
            GraphicsUnit srcUnit = GraphicsUnit.Pixel;
            // Only EMF takes the metafile path, and every other format, including Bmp, is saved as
            // a raster image through innerSave.
            if (acoi.Equals(ImageFormat.Emf))
            {
                innerEMF(root, srcUnit);
            }
            else
            {
                innerSave(root, srcUnit);
            }
        }

        private void innerSave(SizeElement elem, GraphicsUnit generateUnit)
        {
            Bitmap imgSreen = null;
            Graphics graph = null;

            try
            {

                imgSreen = new Bitmap(acog, acoh);
                graph = Graphics.FromImage(imgSreen);
                graph.PageUnit = generateUnit;
            
                ElementPainter dc = new ElementPainter();
                dc.Paint(elem, graph);

                imgSreen.Save(acok, acoi);
            }
            finally
            {

                // Both objects are freed even when Paint or Save throws, and the Graphics is
                // disposed before the bitmap it draws on.
                if (graph != null)
                    graph.Dispose();
                if (imgSreen != null)
                    imgSreen.Dispose();

            }
        }

        private void innerEMF(SizeElement elem, GraphicsUnit generateUnit)
        {
            if(Config2.FeatureFlags.atbg(11388))return;

            Bitmap imgSreen = null;
            Graphics graph = null;
            IntPtr ptr = IntPtr.Zero;
            Metafile meta = null;
            Graphics metagraph = null;
            
            try
            {
                // The 1 by 1 bitmap only supplies a device context at resolution acom as the
                // metafile's reference, and the acog by acoh pixel frame sets the recorded size.
                imgSreen = new Bitmap(1, 1);
                imgSreen.SetResolution(acom, acom);
                graph = Graphics.FromImage(imgSreen);
                ptr = graph.GetHdc();
                meta = new Metafile(
                    acok,
                    ptr,
                    new RectangleF(0, 0, acog, acoh),
                    MetafileFrameUnit.Pixel
                    , MetafileRenderer.MetafileType);

                metagraph = Graphics.FromImage(meta);
                metagraph.PageUnit = generateUnit;
                ElementPainter dc = new ElementPainter();
                dc.Paint(elem, metagraph);

            }
            finally
            {
                // The order matters: the metafile Graphics is disposed first so the recording ends
                // before the Metafile is closed, and the HDC is released before the Graphics that
                // lent it is disposed.
                if (metagraph != null)
                    metagraph.Dispose();

                if (meta != null)
                    meta.Dispose();

                if (ptr != IntPtr.Zero)
                    graph.ReleaseHdc(ptr);

                if (graph != null)
                    graph.Dispose();

                if (imgSreen != null)
                    imgSreen.Dispose();

            }

 
        }

    }
}
