/*
 * Draws a ShapeKind.BentConnector5 outline from a fixed six-point path in a 21600 by 21600 space,
 * shaped by three adjust values. The static constructor builds the shared vertex, segment, formula
 * and handle tables once. BuildShape reads ids 327, 328 and 329 from the options into
 * adjustValues, combines them with the tables in a ShapeDefinition, and has a ShapeRenderer
 * configured from the shape's outline, dash, angle, highlight and visibility data draw it onto
 * GraphicsCanvas.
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

namespace MultiAdjustShapes
{
    internal class TripleAdjustShape : ShapeBase
    {
        private static readonly Point[] vertices;
        private static readonly ushort[] segments;
        private static readonly PathCommand[] formulas;
        private int[] adjustValues;
        private static readonly Point[] handles;

        internal TripleAdjustShape(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // All three defaults are 10800, half of the 21600 extent, and they apply until a call
            // to BuildShape finds options.
            adjustValues = new int[] { 10800, 10800, 10800 };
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
            int adjust3 = 10800;
            // With options present, the array is rebuilt and each missing id falls back to 10800,
            // so {328=2000} gives {10800, 2000, 10800}. With no options, the earlier array is
            // kept. A repeated id keeps its last value, and Convert.ToInt32 throws on values it
            // cannot convert.
            if (options.Count > 0)
            {
                foreach (ShapeOption option in options)
                {
                    if (option.GetId() == 327) adjust1 = Convert.ToInt32(option.GetValue());
                    if (option.GetId() == 328) adjust2 = Convert.ToInt32(option.GetValue());
                    if (option.GetId() == 329) adjust3 = Convert.ToInt32(option.GetValue());
                }
                adjustValues = new int[] { adjust1, adjust2, adjust3 };
            }

            ShapeDefinition definition = new ShapeDefinition(vertices, segments, formulas, adjustValues, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, handles);
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.BentConnector5, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetDashStyle(), definition);
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
            renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
        }

        static TripleAdjustShape()
        {
            // The path runs from (0, 0) to (21600, 21600), the corners of the coordinate space
            // passed to ShapeDefinition.
            vertices = new Point[] { new Point(0, 0), new Point(int.MinValue, 0), new Point(int.MinValue, -2147483647), new Point(-2147483646, -2147483647), new Point(-2147483646, 21600), new Point(21600, 21600) };
            segments = new ushort[] { 5, 32768 };
            // The three formula entries take 327, 328 and 329 in turn as their argument, one for
            // each adjust value.
            formulas = new PathCommand[] { new PathCommand(8192, 327, 0, 0), new PathCommand(8192, 328, 0, 0), new PathCommand(8192, 329, 0, 0) };
            handles = new Point[0];
        }
    }
}
