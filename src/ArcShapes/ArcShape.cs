/*
 * Draws an outline from a fixed vertex path in a 21600 by 21600 coordinate space, shaped by two
 * adjust values taken from the shape's options. The static constructor builds the vertex, segment,
 * handle and formula tables once, before the first instance is used, and every instance shares
 * them. BuildShape combines those tables with this instance's adjust values in a ShapeDefinition,
 * sets up a ShapeRenderer of kind BentConnector4 from the shape's outline, dash, angle, highlight
 * and visibility data, and draws onto GraphicsCanvas.
 */
using System;
using System.Collections;
using System.Drawing;
using Diagram;
using Graphics2;
using Presets;
using Rendering2;
using ayg;
using bjf;
using bxq;
using cpn;
using mi;

namespace ArcShapes
{
    internal class ArcShape : ShapeBase
    {
        private static readonly Point[] vertices;
        private static readonly ushort[] segments;
        private static readonly Point[] handles;
        private static readonly PathCommand[] formulas;
        private int[] adjustValues;

        internal ArcShape(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // Both defaults are 10800, half of the 21600 extent later passed to ShapeDefinition,
            // and they stay in use while the shape has no options.
            adjustValues = new int[] { 10800, 10800 };
        }

        internal override void BuildShape()
        {
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            RectangleF bounds = new RectangleF(left, top, width, height);

            ArrayList options = ShapeData.selection.Options;
            int adjust1 = 10800;
            int adjust2 = 10800;
            // With no options the field keeps its current array. With any options, the array is
            // rebuilt and each missing id falls back to 10800, so options holding only 328=3000
            // give {10800, 3000}. If an id repeats, its last value wins, and Convert.ToInt32
            // throws for values it cannot convert or that overflow Int32.
            if (options.Count > 0)
            {
                foreach (ShapeOption option in options)
                {
                    if (option.GetId() == 327) adjust1 = Convert.ToInt32(option.GetValue());
                    if (option.GetId() == 328) adjust2 = Convert.ToInt32(option.GetValue());
                }
                adjustValues = new int[] { adjust1, adjust2 };
            }

            ShapeDefinition definition = new ShapeDefinition(vertices, segments, formulas, adjustValues, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, handles);
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.BentConnector4, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetDashStyle(), definition);
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
            renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
        }

        static ArcShape()
        {
            vertices = new Point[] { new Point(0, 0), new Point(int.MinValue, 0), new Point(int.MinValue, -2147483647), new Point(21600, -2147483647), new Point(21600, 21600) };
            segments = new ushort[] { 4, 32768 };
            handles = new Point[0];
            // Both formula entries take 327 or 328 as an argument, the same ids BuildShape reads
            // from the options.
            formulas = new PathCommand[] { new PathCommand(8192, 327, 0, 0), new PathCommand(8192, 328, 0, 0) };
        }
    }
}
