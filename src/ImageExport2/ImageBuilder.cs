/*
 * Turns one DrawingObject into a DrawingGroup: it builds a render job for the object, passes it to
 * a renderer from EncoderFactory and returns that renderer's CreateResult, so WriteOutput is never
 * called and nothing is written to a stream.
 */
using System.Drawing.Imaging;
using App.Rendering;
using bow;
using bwf;
using Diagram;
using Diagramming;
using Export7;
using ImageRendering;
using vg;
using zw;

namespace ImageExport2
{
    internal class ImageBuilder
    {
        internal static DrawingGroup RenderBitmap(ChartRenderJobBase dest)
        {
            int dpu = EncoderFactory.ywd;
            // The cast throws InvalidCastException if the factory returns anything other than an
            // ImageRenderer.
            var metGraph = (ImageRenderer)EncoderFactory.Create(
                dpu, 1, 1, ImageFormat.Bmp, null, null, dest);
            return metGraph.CreateResult();
        }

        internal static DrawingGroup BuildImage(DrawingObject ex)
        {
            var dest = CreateRenderJob(ex);
            return RenderBitmap(dest);
        }

        private static ChartRenderJobBase CreateRenderJob(DrawingObject ex)
        {
            // Workbooks with the modern layout get a DiagramShape filled in by ImageExporter, and
            // all others get a Shape filled in by ElementRenderer.
            if (ex.GetWorkbook().GetWorkbook().IsModernLayout())
            {
                var graphics = new DiagramShape(ImageExporter.ConvertElementType(ex.GetKind()));
                ImageExporter.CopyProperties(ex, graphics);
                return graphics;
            }
            var shape = new Shape(ElementRenderer.MapElementType(ex.GetKind()));
            ElementRenderer.FillLayoutInfo(ex, shape);
            return shape;
        }
    }
}
