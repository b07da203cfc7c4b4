/*
 * Draws a ShapeKind.CurvedConnector3 outline from a fixed seven-point path in a 21600 by 21600
 * space, shaped by one adjust value. The static constructor builds the vertex, segment, formula
 * and handle tables once, and every instance shares them. On each call, BuildShape reads the
 * adjust value, wraps it and the tables in a ShapeDefinition, and draws through a ShapeRenderer
 * onto GraphicsCanvas.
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

namespace ComplexShapes
{
    internal class ComplexShape : ShapeBase
    {
        private static readonly Point[] vertices;
        private static readonly ushort[] segments;
        private static readonly PathCommand[] formulas;
        private static readonly Point[] handles;
        private int[] adjustValues;

        internal ComplexShape(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            adjustValues = new int[1];
        }

        internal override void BuildShape()
        {
            // Position and size are cast to int, which drops any fraction; a width of 99.9 becomes
            // 99.
            int left = (int)ShapeData.GetLeft();
            int top = (int)ShapeData.GetTop();
            int width = (int)ShapeData.GetWidth();
            int height = (int)ShapeData.GetHeight();
            RectangleF bounds = new RectangleF(left, top, width, height);

            // Only the first option is checked, and its value is used only when its id is 327, so
            // a 327 option at any later index is not seen. The field is replaced on every call, so
            // a shape with no options is drawn with {0} and no earlier value carries over.
            int adjust = 0;
            ArrayList options = ShapeData.selection.Options;
            if (options.Count > 0 && ((ShapeOption)options[0]).GetId() == 327)
                adjust = Convert.ToInt32(((ShapeOption)options[0]).GetValue());
            adjustValues = new int[] { adjust };

            ShapeDefinition definition = new ShapeDefinition(vertices, segments, formulas, adjustValues, (TextRectangle[])null, 21600, 21600, int.MinValue, int.MinValue, handles);
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.CurvedConnector3, left, top, width, height, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().GetDashStyle(), definition);
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.SetFillEnabled(ShapeData.GetIsHighlighted());
            renderer.SetStrokeEnabled(ShapeData.GetIsVisible());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
        }

        static ComplexShape()
        {
            vertices = new Point[] { new Point(0, 0), new Point(int.MinValue, 0), new Point(-2147483647, 5400), new Point(-2147483647, 10800), new Point(-2147483647, 16200), new Point(-2147483646, 21600), new Point(21600, 21600) };
            segments = new ushort[] { 8194, 32768 };
            // The first, second and fourth formulas take id 327 as an argument, which ties the
            // curve to the value read in BuildShape.
            formulas = new PathCommand[] { new PathCommand(8193, 327, 1, 2), new PathCommand(8192, 327, 0, 0), new PathCommand(8193, 1027, 1, 2), new PathCommand(8192, 327, 21600, 0) };
            handles = new Point[0];
        }
    }
}
