/*
 * Draws a callout shape, handed to the renderer as BorderCallout2, from a fixed path in a
 * 21600-by-21600 coordinate space and six adjust values. Static tables hold the outline, segment
 * codes, connection sites, formulas and text area, and all instances share them. Each instance
 * owns its adjust array, which starts at defaults. Render truncates the shape's bounds and
 * replaces the adjust array with any values stored on the shape. It wraps everything in a
 * ShapeDefinition, draws it through a ShapeRenderer, then calls the base completion step.
 */
namespace SixAdjustShapes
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

    internal class SixAdjustShape : ShapeBase
    {
        internal SixAdjustShape(RenderContext context, float xPos, float yPos, Shape _guide) : base(context, xPos, yPos, _guide)
        {
            // These are the same defaults Render uses for missing ids, so a shape with no stored
            // values keeps rendering with them.
            adjXCor = new int[] { -10080, 24300, -3600, 4050, -1800, 4050 };
        }

        static SixAdjustShape()
        {
            // The first five points outline the full square and return to the origin.
            vertices = new System.Drawing.Point[] { new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 0), new System.Drawing.Point(-2147483648, -2147483647), new System.Drawing.Point(-2147483646, -2147483645), new System.Drawing.Point(-2147483644, -2147483643) };
            segmentInfo = new ushort[] { 4, 0x6000, 0x8000, 2, 0xaa00, 0x8000 };
            // The first four sites sit at the midpoints of the square's four edges.
            connectionSites = new System.Drawing.Point[] { new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(-2147483648, -2147483647) };
            formulas = new PathCommand[] { new PathCommand(0x2000, 0x147, 0, 0), new PathCommand(0x2000, 0x148, 0, 0), new PathCommand(0x2000, 0x149, 0, 0), new PathCommand(0x2000, 0x14a, 0, 0), new PathCommand(0x2000, 0x14b, 0, 0), new PathCommand(0x2000, 0x14c, 0, 0), new PathCommand(0x2000, 0x14d, 0, 0), new PathCommand(0x2000, 0x14e, 0, 0) };
            // The text area covers the whole 21600 square.
            textRectangles = new TextRectangle[] { new TextRectangle(0, 0, 21600, 21600) };
        }

        private static readonly System.Drawing.Point[] vertices;

        private static readonly ushort[] segmentInfo;

        private static readonly System.Drawing.Point[] connectionSites;

        private static readonly PathCommand[] formulas;

        /// <summary>
        /// Render overwrites this per instance, so it cannot be static like the geometry tables.
        /// </summary>
        private int[] adjXCor;

        private static readonly TextRectangle[] textRectangles;

        internal override void Render()
        {
            // Bounds are cast to int, so fractional parts are dropped; a top of 5.5 becomes 5.
            int num = (int)ShapeData.GetLeft();
            int num2 = (int)ShapeData.GetTop();
            int num3 = (int)ShapeData.GetWidth();
            int num4 = (int)ShapeData.GetHeight();
            var bounds = new System.Drawing.RectangleF(num, num2, num3, num4);
            GraphicsCanvas.SaveGraphics();
            GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            var avArList = ShapeData.selection.AdjustValues;
            int num5 = -10080;
            int num6 = 24300;
            int num7 = -3600;
            int num8 = 4050;
            int num9 = -1800;
            int num10 = 4050;
            // With an empty list, adjXCor keeps its previous array. Otherwise ids 327 through 332
            // fill the six slots in order, and any other id is ignored. When an id repeats, its
            // last value is used. An id that is absent leaves the slot at its default.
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
                }
                adjXCor = new int[] { num5, num6, num7, num8, num9, num10 };
            }
            // The two 21600 arguments state the size of the coordinate space the static tables
            // use.
            var pathForData = new ShapeDefinition(vertices, segmentInfo, formulas, adjXCor, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
            // This writes white into the shared line style's border color whenever it has an
            // effect, and the renderer reads that color next.
            if (ShapeData.GetLineStyle().HasEffect())
                ShapeData.GetLineStyle().BorderColor = System.Drawing.Color.White;
            var shapeRenderer = new ShapeRenderer(ShapeKind.BorderCallout2, num, num2, num3, num4, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().BorderColor, pathForData);
            shapeRenderer.SetOffsetValue(ShapeData.GetAngle());
            shapeRenderer.Draw(GraphicsCanvas, ShapeData, bounds);
            // The base completion step runs last, after Draw.
            base.CompleteRender();
        }
    }
}
