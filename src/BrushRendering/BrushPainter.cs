/*
 * Base for the pattern objects that paint texture and hatch brushes. Create picks the subclass.
 * The constructor gives each pattern its own resource cache, creates a pen renderer that writes
 * into the pattern itself, and takes a snapshot of the current transform. WriteHeaderExtras writes
 * the shared header entries with the subclass's kind value, and subclasses call WriteTransform to
 * write the pattern matrix.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using Config2;
using Frames;
using GraphicsExport;
using Pdf.Resources;
using Pdf.Writers;
using TexturedBrushes;

namespace BrushRendering
{
    // Writes the pattern object for texture and hatch brushes
    internal abstract class BrushPainter : StreamObject
    {
        protected ResourceCache brushResolver;
        protected PenRenderer penRenderer;
        private Matrix brushTransform;

        internal BrushPainter(adq.IDocumentContext context)
            : base(context, false)
        {
            brushResolver = new ResourceCache(context);
            penRenderer = new PenRenderer(Context, brushResolver, this);
            // Cloned at construction, so later changes to the graphics state do not move a pattern
            // that already exists.
            brushTransform = Context.GetStateWriter().GetCurrentState().GetTransform().Clone();
        }

        internal override void WriteHeaderExtras(aqw.ContentWriter serializer)
        {
            serializer.WriteNameValue(FeatureFlags.GetString(571072), FeatureFlags.GetString(571086));
            serializer.WriteNameInteger(FeatureFlags.GetString(571106), GetBrushKind());
        }

        // Creates a new painter for the brush
        internal static BrushPainter Create(Brush brush, adq.IDocumentContext context)
        {
            TextureBrush textureBrush = brush as TextureBrush;
            if (textureBrush != null)
                return new TextureBrushPainter(context, textureBrush);
            HatchBrush hatchBrush = brush as HatchBrush;
            if (hatchBrush != null)
                return new TextureBrushPainter(context, hatchBrush);
            // Solid, gradient and any other brushes get no painter, and callers receive null.
            return null;
        }

        protected void WriteTransform(aqw.ContentWriter serializer)
        {
            float inv;
            Matrix matrix;
            // Without a brush transform, as with hatch brushes, the pattern is only scaled by the
            // size of one pixel in output units. Otherwise the brush transform is applied first
            // and the state snapshot after it, which is the order Append gives.
            if (GetTransform() == null)
            {
                inv = (float)bke.UnitConverter.FromPixels(1d);
                matrix = new Matrix(inv, 0, 0, inv, 0, 0);
            }
            else
            {
                matrix = GetTransform().Clone();
                matrix.Multiply(brushTransform, MatrixOrder.Append);
            }
            serializer.WriteFormat(FeatureFlags.GetString(571134), PdfWriter.FormatNumbers(matrix.Elements));
        }

        internal override bxa.RecordKind GetRecordKind() => bxa.RecordKind.ONLY_BRUSH;

        // Returns the value that identifies the kind of pattern
        protected abstract int GetBrushKind();
        // Returns the transformation to be applied to the brush
        protected abstract Matrix GetTransform();
    }
}
