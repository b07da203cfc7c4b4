/*
 * Draws a ShapeKind.CurvedConnector5 outline from a fixed 13-point path that starts at (0, 0) and
 * ends at (21600, 21600), shaped by three adjust values. The static constructor builds the tables
 * once, and every instance shares them. On each call, BuildShape collects options 327, 328 and 329
 * into adjustValues and passes them with the tables to a ShapeDefinition. It then sets up a
 * ShapeRenderer from the shape's outline color and weight, dash style, angle, highlight and
 * visibility, and draws onto GraphicsCanvas within the truncated integer bounds.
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

namespace ExtendedPathShapes
{
    internal class ExtendedPathShape : ShapeBase
    {
        private static readonly Point[] vertices;
        private static readonly ushort[] segments;
        private static readonly PathCommand[] formulas;
        private static readonly Point[] handles;
        private int[] adjustValues;

        internal ExtendedPathShape(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // new int[3] starts all three adjust values at 0, the same per-id default that
            // BuildShape uses.
            adjustValues = new int[3];
        }

        internal override void BuildShape()
        {
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            RectangleF bounds = new RectangleF(left, top, width, height);

            ArrayList options = ShapeData.selection.Options;
            int adjust1 = 0;
            int adjust2 = 0;
            int adjust3 = 0;
            // An empty option list leaves the field's current array in place. Otherwise the array
            // is rebuilt with 0 for each missing id, so options {329=4000} give {0, 0, 4000}. A
            // repeated id keeps its last value, and Convert.ToInt32 throws on values it cannot
            // convert or that overflow Int32.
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

            // After the adjust values, the arguments match those of the other shapes here: no text
            // rectangles, a 21600 by 21600 extent, int.MinValue twice, and the empty handle array.
            ShapeDefinition definition = new ShapeDefinition(vertices, segments, formulas, adjustValues, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, handles);
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.CurvedConnector5, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetDashStyle(), definition);
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
            renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
        }

        static ExtendedPathShape()
        {
            vertices = new Point[] { new Point(0, 0), new Point(int.MinValue, 0), new Point(-2147483647, -2147483646), new Point(-2147483647, -2147483645), new Point(-2147483647, -2147483644), new Point(-2147483643, -2147483642), new Point(-2147483641, -2147483642), new Point(-2147483640, -2147483642), new Point(-2147483639, -2147483638), new Point(-2147483639, -2147483637), new Point(-2147483639, -2147483636), new Point(-2147483635, 21600), new Point(21600, 21600) };
            segments = new ushort[] { 8196, 32768 };
            // Of the 14 formula entries, most take 327, 328 or 329 as an argument, the three ids
            // BuildShape reads from the options.
            formulas = new PathCommand[] { new PathCommand(8193, 327, 1, 2), new PathCommand(8192, 327, 0, 0), new PathCommand(8193, 328, 1, 4), new PathCommand(8193, 328, 1, 2), new PathCommand(8193, 328, 3, 4), new PathCommand(24578, 1031, 327, 0), new PathCommand(8192, 328, 0, 0), new PathCommand(24578, 327, 329, 0), new PathCommand(24578, 1031, 329, 0), new PathCommand(8192, 329, 0, 0), new PathCommand(24578, 328, 1035, 0), new PathCommand(8194, 328, 21600, 0), new PathCommand(8194, 1035, 21600, 0), new PathCommand(8194, 329, 21600, 0) };
            handles = new Point[0];
        }
    }
}
