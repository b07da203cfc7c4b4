/*
 * Draws a callout shape, handed to the renderer as BorderCallout3, from a fixed path in a
 * 21600-by-21600 coordinate space and eight adjust values. The static constructor builds the
 * geometry tables once, and every instance shares them. The instance constructor seeds the adjust
 * array with defaults. Render reads the shape's bounds and any adjust values stored on the shape,
 * then builds a ShapeDefinition from the tables and the adjust array. It passes that definition to
 * a ShapeRenderer, which draws on the shared canvas.
 */
namespace EightAdjustShapes
{
    using ayg;
    using bjf;
    using bxq;
    using cpn;
    using Diagram;
    using Graphics2;
    using mi;
    using Presets;
    using Rendering2;

    internal class EightAdjustShape : ShapeBase
    {
        /// <summary>
        /// These defaults equal the locals in Render, so a fresh instance with no stored adjust
        /// values draws as if these were stored.
        /// </summary>
        internal EightAdjustShape(RenderContext context, float xPos, float yPos, Shape _guide) : base(context, xPos, yPos, _guide)
        {
            adjXCor = new int[] { 23400, 24400, 25200, 21600, 25200, 4050, 23400, 4050 };
        }

        static EightAdjustShape()
        {
            // The first five points trace the square's outline, closing back at the origin.
            vertices = new System.Drawing.Point[] { new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 0), new System.Drawing.Point(-2147483648, -2147483647), new System.Drawing.Point(-2147483646, -2147483645), new System.Drawing.Point(-2147483644, -2147483643), new System.Drawing.Point(-2147483642, -2147483641) };
            segmentInfo = new ushort[] { 4, 0x6000, 0x8000, 3, 0xaa00, 0x8000 };
            // The first four connection sites are the midpoints of the top, left, bottom and right
            // edges of the square.
            connectionSites = new System.Drawing.Point[] { new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(-2147483648, -2147483647) };
            formulas = new PathCommand[] { new PathCommand(0x2000, 0x147, 0, 0), new PathCommand(0x2000, 0x148, 0, 0), new PathCommand(0x2000, 0x149, 0, 0), new PathCommand(0x2000, 0x14a, 0, 0), new PathCommand(0x2000, 0x14b, 0, 0), new PathCommand(0x2000, 0x14c, 0, 0), new PathCommand(0x2000, 0x14d, 0, 0), new PathCommand(0x2000, 0x14e, 0, 0) };
            // One text rectangle covers the whole square, so text can use the full shape area.
            textRectangles = new TextRectangle[] { new TextRectangle(0, 0, 21600, 21600) };
        }

        private static readonly System.Drawing.Point[] vertices;

        private static readonly ushort[] segmentInfo;

        private static readonly System.Drawing.Point[] connectionSites;

        private static readonly PathCommand[] formulas;

        /// <summary>
        /// This is per instance, unlike the static tables, because Render replaces it with the
        /// shape's stored adjust values.
        /// </summary>
        private int[] adjXCor;

        private static readonly TextRectangle[] textRectangles;

        internal override void Render()
        {
            // The casts truncate the bounds, so a left of 10.9 becomes 10.
            int num = (int)ShapeData.GetLeft();
            int num2 = (int)ShapeData.GetTop();
            int num3 = (int)ShapeData.GetWidth();
            int num4 = (int)ShapeData.GetHeight();
            var bounds = new System.Drawing.RectangleF(num, num2, num3, num4);
            GraphicsCanvas.SaveGraphics();
            GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            var avArList = ShapeData.selection.AdjustValues;
            int num5 = 23400;
            int num6 = 24400;
            int num7 = 25200;
            int num8 = 21600;
            int num9 = 25200;
            int num10 = 4050;
            int num11 = 23400;
            int num12 = 4050;
            // With no stored values, adjXCor keeps what it already holds. Otherwise each option
            // with id 327 to 334 sets one slot in that order. Other ids are ignored, a later
            // duplicate id wins, and any id that is missing falls back to its default.
            // Convert.ToInt32 throws on a value it cannot convert.
            if (ShapeData.selection.AdjustValues.Count > 0)
            {
                foreach (ShapeOption arrayPara in avArList)
                {
                    if (arrayPara.GetId() == 327)
                        num5 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 328)
                        num6 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 329)
                        num7 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 330)
                        num8 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 331)
                        num9 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 332)
                        num10 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 333)
                        num11 = System.Convert.ToInt32(arrayPara.GetValue());
                    if (arrayPara.GetId() == 334)
                        num12 = System.Convert.ToInt32(arrayPara.GetValue());
                }
                adjXCor = new int[] { num5, num6, num7, num8, num9, num10, num11, num12 };
            }
            // The two 21600 arguments give the size of the coordinate space that the tables use.
            var pathForData = new ShapeDefinition(vertices, segmentInfo, formulas, adjXCor, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
            // This changes the shared line style. When it has an effect, its border color becomes
            // white before the renderer reads it, and it stays white after this call.
            if (ShapeData.GetLineStyle().HasEffect())
                ShapeData.GetLineStyle().BorderColor = System.Drawing.Color.White;
            var shapeRenderer = new ShapeRenderer(ShapeKind.BorderCallout3, num, num2, num3, num4, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().BorderColor, pathForData);
            shapeRenderer.SetOffsetValue(ShapeData.GetAngle());
            shapeRenderer.Draw(GraphicsCanvas, ShapeData, bounds);
            // CompleteRender runs only after Draw, so it sees the finished drawing for this pass.
            base.CompleteRender();
        }
    }
}
