using System.Drawing;
using Diagram;
using Graphics2;
using Presets;
using Rendering2;
using bjf;
using bxq;
using cpn;
using mi;

namespace StepShapes
{
    /// <summary>
    /// Draws a ShapeKind.CurvedConnector2 outline from a fixed four-point path in a 21600 by 21600
    /// space, with no formulas or adjust values. The static constructor builds the shared tables
    /// once. BuildShape puts them in a ShapeDefinition and draws it through a ShapeRenderer onto
    /// GraphicsCanvas, using the shape's outline, dash, angle, highlight and visibility settings.
    /// </summary>
    internal class StepShape : ShapeBase
    {
        private static readonly Point[] vertices;
        private static readonly ushort[] segments;
        private static readonly Point[] handles;

        internal StepShape(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
        }

        internal override void BuildShape()
        {
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            RectangleF bounds = new RectangleF(left, top, width, height);

            // Formulas and adjust values are passed as null, so the path depends on the vertices
            // alone and the options are never read.
            ShapeDefinition definition = new ShapeDefinition(vertices, segments, (PathCommand[])null, (int[])null, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, handles);
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.CurvedConnector2, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetDashStyle(), definition);
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
            renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
        }

        static StepShape()
        {
            // The path runs from the top-left corner (0, 0) through (10800, 0) and (21600, 10800)
            // to the bottom-right corner (21600, 21600).
            vertices = new Point[] { new Point(0, 0), new Point(10800, 0), new Point(21600, 10800), new Point(21600, 21600) };
            segments = new ushort[] { 8193, 32768 };
            handles = new Point[0];
        }
    }
}
