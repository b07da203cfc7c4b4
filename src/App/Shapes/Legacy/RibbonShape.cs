/*
 * Draws a single preset shape from fixed geometry tables plus three adjustable integers. The
 * constructor seeds the integers with defaults. Each RenderShape call maps the shape's selected
 * options onto the integers and keeps the result on the instance. It then packs the tables and
 * integers into a ShapeDefinition and hands that to a ShapeRenderer of kind CurvedUpArrow. The
 * renderer draws inside the shape's truncated bounds, and the shape's text is painted afterwards.
 * An empty line color is replaced with white first, which changes the shape's stored line style.
 */
namespace App.Shapes.Legacy
{
    internal class RibbonShape : bjf.ShapeBase
    {
        /// <summary>
        /// Passed unchanged as the first ShapeDefinition argument. Like every static table here,
        /// one array object is shared by all instances, so writing into it would change every shape
        /// of this type drawn afterwards.
        /// </summary>
        private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[22]
            {
                new System.Drawing.Point(0, -21600),
                new System.Drawing.Point(-2147483643, 21600),
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(-2147483639, 21600),
                new System.Drawing.Point(-2147483640, 21600),
                new System.Drawing.Point(-2147483642, -21600),
                new System.Drawing.Point(-2147483634, 21600),
                new System.Drawing.Point(-2147483640, 21600),
                new System.Drawing.Point(-2147483642, 0),
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(0, -21600),
                new System.Drawing.Point(-2147483643, 21600),
                new System.Drawing.Point(-2147483633, -2147483636),
                new System.Drawing.Point(-2147483637, -2147483646),
                new System.Drawing.Point(-2147483631, -2147483646),
                new System.Drawing.Point(-2147483629, 0),
                new System.Drawing.Point(-2147483630, -2147483646),
                new System.Drawing.Point(-2147483632, -2147483646),
                new System.Drawing.Point(-2147483642, -21600),
                new System.Drawing.Point(-2147483634, 21600),
                new System.Drawing.Point(-2147483632, -2147483646),
                new System.Drawing.Point(-2147483633, -2147483636)
            };
        /// <summary>
        /// Eleven ushort codes, passed second to ShapeDefinition and never rebuilt per draw.
        /// </summary>
        private static readonly ushort[] Segments = new ushort[11]
            {
                41732,
                1,
                42244,
                1,
                24576,
                32770,
                41732,
                4,
                42244,
                24576,
                32768
            };
        private static readonly System.Drawing.Point[] Handles = new System.Drawing.Point[5]
            {
                new System.Drawing.Point(-2147483629, 0),
                new System.Drawing.Point(-2147483631, -2147483646),
                new System.Drawing.Point(-2147483626, 0),
                new System.Drawing.Point(-2147483633, 21600),
                new System.Drawing.Point(-2147483630, -2147483646)
            };
        /// <summary>
        /// Twenty-three entries, passed third to ShapeDefinition; built once for the type rather
        /// than per draw.
        /// </summary>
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
        private static readonly cpn.TextRectangle[] TextRects = new cpn.TextRectangle[1]
            {
                new cpn.TextRectangle(-2147483628, 2900, -2147483627, 18700)
            };
        /// <summary>
        /// Starts at {13000, 19400, 7200} and is replaced only when the option list is non-empty. A
        /// later draw with no options therefore keeps whatever the previous draw stored rather than
        /// returning to these defaults.
        /// </summary>
        private int[] adjustValues;
        internal RibbonShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape)
            : base(context, offsetX, offsetY, shape)
        {
            // These defaults match the fallback values in RenderShape. A shape drawn with no
            // options therefore looks the same as one whose options all fall through to the
            // default branch.
            this.adjustValues = new int[3]
                {
                    13000,
                    19400,
                    7200
                };
        }
        internal override void RenderShape()
        {
            // The int casts truncate toward zero: a left of 10.7 becomes 10 and a width of 99.9
            // becomes 99. Both the bounds and the renderer use these truncated values.
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.imethod_54();
            // Anti-aliasing is set on the canvas before the renderer and text drawing run.
            this.GraphicsCanvas.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            // These zeros never survive, because every branch of the switch below assigns all
            // three values.
            int adjust1 = 0;
            int adjust2 = 0;
            int adjust3 = 0;
            if (this.ShapeData.selection.iil.Count > 0)
            {
                switch (this.ShapeData.selection.iil.Count)
                {
                    // A lone option is sorted by id. 327 goes to the first value, 328 to the
                    // second, and 329 to the third. The rest use their defaults.
                    case 1:
                        // Example: one option with id 328 and value 20000 gives {13000, 20000,
                        // 7200}. One option with id 500 gives {13000, 19400, 7200}.
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327)
                        {
                            // The cast throws if the list holds something other than
                            // ayg.ShapeOption. Convert.ToInt32 throws if the value cannot become
                            // an int. Either way the method ends before the renderer is created.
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
                    // Two options are matched only as the ordered pairs (327, 328), (327, 329) or
                    // (328, 329). A reversed pair such as 329 then 327 matches none of them, so
                    // both values are dropped and all three defaults apply.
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
                    // Three options are taken by position and their ids are not checked. Ids 329,
                    // 327, 328 in that order would put the 329 value into adjust1.
                    case 3:
                        adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                        adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                        adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[2]).GetValue());
                        break;
                    // Four or more options discard every value.
                    default:
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = 7200;
                        break;
                }
                // A new array replaces the old one, and it stays on the instance for later draws.
                this.adjustValues = new int[3]
                    {
                        adjust1,
                        adjust2,
                        adjust3
                    };
            }
            Presets.ShapeDefinition definition = new Presets.ShapeDefinition(RibbonShape.Vertices, RibbonShape.Segments, RibbonShape.Formulas, this.adjustValues, RibbonShape.TextRects, 21600, 21600, int.MinValue, int.MinValue, RibbonShape.Handles);
            // The white fill is written into the shape's own line style, so it persists beyond
            // this draw. It is also what the renderer below reads as the line color.
            if (this.ShapeData.GetLineStyle().IsColorEmpty())
                this.ShapeData.GetLineStyle().SetColor(System.Drawing.Color.White);
            // The renderer receives the truncated bounds, the outline color and width, and the
            // line color settled just above.
            global::Rendering2.ShapeRenderer renderer = new global::Rendering2.ShapeRenderer(bxq.ShapeKind.CurvedUpArrow, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
            // The shape's angle is handed to the renderer before Draw is called.
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            // Text is painted last, on the same canvas, after the shape body has been drawn.
            base.PaintText();
        }
    }
}
