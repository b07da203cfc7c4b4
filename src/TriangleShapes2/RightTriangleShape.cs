using System.Drawing;
using Diagram;
using Graphics2;
using Presets;
using Rendering2;
using bjf;
using bxq;
using cpn;
using mi;

namespace TriangleShapes2
{
    /// <summary>
    /// Draws a ShapeKind.BentConnector2 outline from a fixed three-point path in a 21600 by 21600
    /// space, with no formulas or adjust values. The static constructor builds the shared vertex,
    /// segment and handle tables once. BuildShape puts them in a ShapeDefinition and draws it
    /// through a ShapeRenderer onto GraphicsCanvas within the shape's truncated integer bounds.
    /// </summary>
    internal class RightTriangleShape : ShapeBase
    {
        private static readonly Point[] vertices;
        private static readonly ushort[] segments;
        private static readonly Point[] handles;

        internal RightTriangleShape(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
        }

        internal override void BuildShape()
        {
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            RectangleF bounds = new RectangleF(left, top, width, height);

            // Null formulas and adjust values mean the options are never consulted, so the outline
            // is the same for every shape of this class.
            ShapeDefinition definition = new ShapeDefinition(vertices, segments, (PathCommand[])null, (int[])null, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, handles);
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.BentConnector2, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetDashStyle(), definition);
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
            renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
        }

        static RightTriangleShape()
        {
            // The three points trace the top edge from (0, 0) to (21600, 0) and then the right
            // edge down to (21600, 21600).
            vertices = new Point[] { new Point(0, 0), new Point(21600, 0), new Point(21600, 21600) };
            segments = new ushort[] { 2, 32768 };
            handles = new Point[0];
        }
    }
}
