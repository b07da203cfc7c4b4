/*
 * Tiling pattern that paints a texture brush's bitmap or a hatch brush's generated image. The
 * header writes the base entries, a bounding box and steps equal to the image size, the pattern's
 * own resource dictionary and the matrix from BrushPainter. The body draws the image through the
 * inherited pen renderer, which writes into this pattern and registers the image in the pattern's
 * private resource cache. Those resource objects are written after the pattern.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using App.Pdf.PixelImages;
using agk;
using Imaging2;
using aqw;
using BrushRendering;
using Config2;

namespace TexturedBrushes
{
    /// <summary>
    /// Writes a tiling pattern that paints the image of a texture or hatch brush.
    /// </summary>
    internal class TextureBrushPainter : BrushPainter
    {
        private readonly ImageBase imageSource;
        private readonly Matrix transform;

        // Constructs a painter for a texture brush
        internal TextureBrushPainter(adq.IDocumentContext writerMediator, TextureBrush brush) : base(writerMediator)
        {
            imageSource = new PixelImage((Bitmap)brush.Image);
            transform = brush.Transform;
        }
        // Constructs a painter for a hatch brush
        internal TextureBrushPainter(adq.IDocumentContext writerMediator, HatchBrush brush) : base(writerMediator)
        {
            // No transform is kept for hatch brushes, so WriteTransform falls back to the
            // pixel-size scale.
            imageSource = new HatchBrushImage(brush);
        }

        // Writes the pattern entries, the resources and the transformation
        internal override void WriteHeaderExtras(ContentWriter serializer)
        {
            if (FeatureFlags.IsEnabled(22892)) return;
            base.WriteHeaderExtras(serializer);
            serializer.WriteNameInteger(FeatureFlags.GetString(572042), 1);
            serializer.WriteNameInteger(FeatureFlags.GetString(572066), 2);
            // The bounding box and steps match the image size; for example, an 8x8 image gives the
            // box (0,0,8,8) and steps of 8.
            serializer.WriteNameRectangle(FeatureFlags.GetString(572092), new RectangleF(0, 0, imageSource.Width, imageSource.Height));
            serializer.WriteNameInteger(FeatureFlags.GetString(572106), imageSource.Width);
            serializer.WriteNameInteger(FeatureFlags.GetString(572122), imageSource.Height);
            serializer.WriteRaw(FeatureFlags.GetString(572138));
            serializer.BeginDictionary();
            brushResolver.WriteResourceDictionaries(serializer);
            serializer.EndDictionary();
            WriteTransform(serializer);
        }

        // Paints the brush image into the pattern content
        public override void WriteObject(ContentWriter serializer)
        {
            // The document-wide connection level is changed to None while the image is drawn, and
            // the earlier value is put back at the end.
            fa.ConnectionLevel oldLevel = Context.GetSettings().GetConnectionLevel();
            Context.GetSettings().SetConnectionLevel(fa.ConnectionLevel.None);
            penRenderer.WriteImageSource(
                imageSource,
                PointF.Empty,
                new SizeF(imageSource.Width, imageSource.Height));
            base.WriteObject(serializer);
            brushResolver.WriteResourceObjects(serializer);
            Context.GetSettings().SetConnectionLevel(oldLevel);
        }

        protected override int GetBrushKind() => 1;

        protected override Matrix GetTransform() => transform;
    }
}
