/*
 * Draws a callout shape, handed to the renderer as BorderCallout1, from a fixed path in a
 * 21600-by-21600 coordinate space and four adjust values. The static constructor fills the shared
 * geometry tables once. Each instance starts with its own default adjust array. Render takes the
 * shape's bounds, overrides the adjust array from values stored on the shape, builds a
 * ShapeDefinition, and has a ShapeRenderer draw it on the shared canvas before the base class
 * completes the render.
 */
namespace ShapeRendering2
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

    internal class FourAdjustShape : ShapeBase
    {
        internal FourAdjustShape(RenderContext context, float xPos, float yPos, Shape _guide) : base(context, xPos, yPos, _guide)
        {
            // These defaults equal the locals in Render, so a shape with no stored adjust values
            // draws the same as one that stores exactly these.
            adjXCor = new int[] { -8280, 24300, -1800, 4050 };
        }

        static FourAdjustShape()
        {
            // The first five points trace the outline of the square, ending back at the origin.
            vertices = new System.Drawing.Point[] { new System.Drawing.Point(0, 0), new System.Drawing.Point(21600, 0), new System.Drawing.Point(21600, 21600), new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 0), new System.Drawing.Point(-2147483648, -2147483647), new System.Drawing.Point(-2147483646, -2147483645) };
            segmentInfo = new ushort[] { 4, 0x6000, 0x8000, 1, 0xaa00, 0x8000 };
            // The first four connection sites are the midpoints of the square's top, left, bottom
            // and right edges.
            connectionSites = new System.Drawing.Point[] { new System.Drawing.Point(10800, 0), new System.Drawing.Point(0, 10800), new System.Drawing.Point(10800, 21600), new System.Drawing.Point(21600, 10800), new System.Drawing.Point(-2147483648, -2147483647) };
            formulas = new PathCommand[] { new PathCommand(0x2000, 0x147, 0, 0), new PathCommand(0x2000, 0x148, 0, 0), new PathCommand(0x2000, 0x149, 0, 0), new PathCommand(0x2000, 0x14a, 0, 0), new PathCommand(0x2000, 0x14b, 0, 0), new PathCommand(0x2000, 0x14c, 0, 0), new PathCommand(0x2000, 0x14d, 0, 0), new PathCommand(0x2000, 0x14e, 0, 0) };
            // A single text rectangle spans the whole coordinate square.
            textRectangles = new TextRectangle[] { new TextRectangle(0, 0, 21600, 21600) };
        }

        private static readonly System.Drawing.Point[] vertices;

        private static readonly ushort[] segmentInfo;

        private static readonly System.Drawing.Point[] connectionSites;

        private static readonly PathCommand[] formulas;

        /// <summary>
        /// Kept per instance because Render replaces it with the shape's own adjust values.
        /// </summary>
        private int[] adjXCor;

        private static readonly TextRectangle[] textRectangles;

        internal override void Render()
        {
            // The casts truncate toward zero, so a width of 99.6 becomes 99.
            int num = (int)ShapeData.GetLeft();
            int num2 = (int)ShapeData.GetTop();
            int num3 = (int)ShapeData.GetWidth();
            int num4 = (int)ShapeData.GetHeight();
            var bounds = new System.Drawing.RectangleF(num, num2, num3, num4);
            GraphicsCanvas.SaveGraphics();
            GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            var avArList = ShapeData.selection.AdjustValues;
            int num5 = -8280;
            int num6 = 24300;
            int num7 = -1800;
            int num8 = 4050;
            // If the shape stores no adjust values, adjXCor keeps its current contents. Otherwise
            // only ids 327 to 330 are read, in that slot order, and all other ids are ignored. A
            // repeated id takes its last value, and an absent id keeps its default.
            // Convert.ToInt32 throws if a value cannot be converted.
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
                }
                adjXCor = new int[] { num5, num6, num7, num8 };
            }
            // The 21600 width and height tell the definition the size of the space its tables are
            // written in.
            var pathForData = new ShapeDefinition(vertices, segmentInfo, formulas, adjXCor, textRectangles, 21600, 21600, int.MinValue, int.MinValue, connectionSites);
            // When the line style has an effect, this sets its border color to white on the shared
            // shape data, so the change persists after rendering.
            if (ShapeData.GetLineStyle().HasEffect())
                ShapeData.GetLineStyle().BorderColor = System.Drawing.Color.White;
            var shapeRenderer = new ShapeRenderer(ShapeKind.BorderCallout1, num, num2, num3, num4, ShapeData.GetOutlineStyle().GetColor(), ShapeData.GetOutlineStyle().GetWeight(), ShapeData.GetLineStyle().BorderColor, pathForData);
            shapeRenderer.SetOffsetValue(ShapeData.GetAngle());
            shapeRenderer.Draw(GraphicsCanvas, ShapeData, bounds);
            // CompleteRender runs only after Draw has finished drawing this shape.
            base.CompleteRender();
        }
    }
}
