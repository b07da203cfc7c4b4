/*
 * Renders one preset shape by combining static geometry tables with three per-instance adjust
 * integers. The constructor fills the integers with defaults. RenderShape overwrites them from the
 * shape's selected options whenever that list has entries, and the instance keeps the result. The
 * tables and integers go into a ShapeDefinition, which a ShapeRenderer of kind CurvedLeftArrow
 * draws within the shape's integer bounds. Text is painted after the shape. An empty line color is
 * set to white on the shape data before the renderer is built.
 */
namespace App.Shapes.Variants
{
    internal class CalloutShape : bjf.ShapeBase
    {
        /// <summary>
        /// Five points, passed as the final ShapeDefinition argument. Like the other static tables,
        /// this array is shared by every instance of the class.
        /// </summary>
        private static readonly System.Drawing.Point[] Handles = new System.Drawing.Point[5]
            {
                new System.Drawing.Point(0, -2147483626),
                new System.Drawing.Point(-2147483646, -2147483631),
                new System.Drawing.Point(0, -2147483629),
                new System.Drawing.Point(-2147483646, -2147483630),
                new System.Drawing.Point(21600, -2147483633)
            };
        /// <summary>
        /// A single text rectangle, passed to ShapeDefinition right after the adjust values.
        /// </summary>
        private static readonly cpn.TextRectangle[] TextRects = new cpn.TextRectangle[1]
            {
                new cpn.TextRectangle(2900, -2147483628, 18700, -2147483627)
            };
        /// <summary>
        /// Holds {13000, 19400, 7200} until a draw with at least one option replaces it. A later
        /// draw with an empty option list reuses the last stored values, not the defaults.
        /// </summary>
        private int[] adjustValues;
        private static readonly mi.PathCommand[] Formulas = new mi.PathCommand[23]
            {
                new mi.PathCommand(8192, 327, 0, 0),
                new mi.PathCommand(8192, 328, 0, 0),
                new mi.PathCommand(8192, 329, 0, 0),
                new mi.PathCommand(32768, 21600, 0, 328),
                new mi.PathCommand(8192, 329, 0, 0),
                new mi.PathCommand(24576, 327, 1027, 0),
                new mi.PathCommand(57344, 328, 328, 1031),
                new mi.PathCommand(8192, 327, 21600, 0),
                new mi.PathCommand(24576, 1033, 1030, 0),
                new mi.PathCommand(8193, 1029, 1, 2),
                new mi.PathCommand(40975, 1028, 21600, 1033),
                new mi.PathCommand(24576, 1034, 1033, 0),
                new mi.PathCommand(24591, 1030, 1029, 21600),
                new mi.PathCommand(32768, 21600, 0, 1036),
                new mi.PathCommand(24576, 1029, 1030, 0),
                new mi.PathCommand(8193, 1038, 1, 2),
                new mi.PathCommand(24576, 1035, 1030, 0),
                new mi.PathCommand(40960, 1035, 0, 1027),
                new mi.PathCommand(24576, 1040, 1027, 0),
                new mi.PathCommand(24576, 1039, 1033, 0),
                new mi.PathCommand(8193, 327, 2, 7),
                new mi.PathCommand(40960, 328, 0, 1044),
                new mi.PathCommand(8193, 1030, 1, 2)
            };
        /// <summary>
        /// Eleven ushort codes, passed second to ShapeDefinition; one shared array for the type.
        /// </summary>
        private static readonly ushort[] Segments = new ushort[11]
            {
                42244,
                1,
                41732,
                1,
                24576,
                32770,
                42244,
                4,
                41732,
                24576,
                32768
            };
        /// <summary>
        /// Twenty-two points, passed first to ShapeDefinition and kept exactly as written.
        /// </summary>
        private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[22]
            {
                new System.Drawing.Point(-21600, 0),
                new System.Drawing.Point(21600, -2147483643),
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(21600, -2147483639),
                new System.Drawing.Point(21600, -2147483640),
                new System.Drawing.Point(-21600, -2147483642),
                new System.Drawing.Point(21600, -2147483634),
                new System.Drawing.Point(21600, -2147483640),
                new System.Drawing.Point(0, -2147483642),
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(-21600, 0),
                new System.Drawing.Point(21600, -2147483643),
                new System.Drawing.Point(-2147483636, -2147483633),
                new System.Drawing.Point(-2147483646, -2147483637),
                new System.Drawing.Point(-2147483646, -2147483631),
                new System.Drawing.Point(0, -2147483629),
                new System.Drawing.Point(-2147483646, -2147483630),
                new System.Drawing.Point(-2147483646, -2147483632),
                new System.Drawing.Point(-21600, -2147483642),
                new System.Drawing.Point(21600, -2147483634),
                new System.Drawing.Point(-2147483646, -2147483632),
                new System.Drawing.Point(-2147483636, -2147483633)
            };
        internal CalloutShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape)
            : base(context, offsetX, offsetY, shape)
        {
            // These match the defaults RenderShape falls back to, so no-option and all-default
            // draws look the same.
            this.adjustValues = new int[3]
                {
                    13000,
                    19400,
                    7200
                };
        }
        /// <summary>
        /// The steps run in a fixed order: bounds, canvas setup, adjust values, definition, line
        /// color, draw, text. A failing cast or conversion stops the method after the canvas setup
        /// but before anything is drawn.
        /// </summary>
        internal override void RenderShape()
        {
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            // The rectangle is built from the truncated integers: a shape at 4.9, 3.2 measuring
            // 50.5 by 20.8 yields (4, 3, 50, 20).
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.imethod_54();
            // Smoothing is switched to anti-aliasing before any drawing on this canvas.
            this.GraphicsCanvas.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            int adjust1 = 0;
            int adjust2 = 0;
            int adjust3 = 0;
            // With no options this block is skipped entirely, and adjustValues keeps its current
            // contents.
            if (this.ShapeData.selection.iil.Count > 0)
            {
                switch (this.ShapeData.selection.iil.Count)
                {
                    // One option is routed by id. 327 sets the first value, 328 the second, and
                    // 329 the third. The others take their defaults.
                    case 1:
                        // Example: one option with id 327 and value 15000 produces {15000, 19400,
                        // 7200}. An unknown id such as 400 produces the three defaults.
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327)
                        {
                            // Convert.ToInt32 throws on a value it cannot convert, and the
                            // ayg.ShapeOption cast throws on any other element type.
                            adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust2 = 19400;
                            adjust3 = 7200;
                            break;
                        }
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 328)
                        {
                            adjust1 = 13000;
                            adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust3 = 7200;
                            break;
                        }
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = ((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 329 ? System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue()) : 7200;
                        break;
                    // Only the ordered id pairs (327, 328), (327, 329) and (328, 329) are
                    // recognised. Any other pair, including 328 followed by 327, ignores both
                    // values.
                    case 2:
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 328)
                        {
                            adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                            adjust3 = 7200;
                            break;
                        }
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 329)
                        {
                            adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust2 = 19400;
                            adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                            break;
                        }
                        // Ids 328 then 329 fill adjust2 and adjust3 from the first and second
                        // option, while adjust1 keeps 13000.
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 328 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 329)
                        {
                            adjust1 = 13000;
                            adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                            break;
                        }
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = 7200;
                        break;
                    // With three options each value goes by list position regardless of id, so
                    // their order in the list decides which integer each one sets.
                    case 3:
                        adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                        adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                        adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[2]).GetValue());
                        break;
                    // A list of four or more options is treated as if no option applied.
                    default:
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = 7200;
                        break;
                }
                // A fresh array is stored, and it persists on the instance for later calls.
                this.adjustValues = new int[3]
                    {
                        adjust1,
                        adjust2,
                        adjust3
                    };
            }
            // The definition joins the shared tables with this instance's adjust values, plus the
            // fixed arguments 21600, 21600 and two int.MinValue.
            Presets.ShapeDefinition definition = new Presets.ShapeDefinition(CalloutShape.Vertices, CalloutShape.Segments, CalloutShape.Formulas, this.adjustValues, CalloutShape.TextRects, 21600, 21600, int.MinValue, int.MinValue, CalloutShape.Handles);
            // The white color is written into the shape's line style, so the shape data keeps it
            // after this draw.
            if (this.ShapeData.GetLineStyle().IsColorEmpty())
                this.ShapeData.GetLineStyle().SetColor(System.Drawing.Color.White);
            // The renderer is built with ShapeKind.CurvedLeftArrow, the integer bounds, the
            // outline style's color and width, and the line color as resolved above.
            global::Rendering2.ShapeRenderer renderer = new global::Rendering2.ShapeRenderer(bxq.ShapeKind.CurvedLeftArrow, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
            // The shape's angle reaches the renderer through SetOffsetValue before drawing starts.
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            // Text drawing comes after the shape body, on the same canvas.
            base.PaintText();
        }
    }
}
