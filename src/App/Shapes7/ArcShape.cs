/*
 * Draws a preset shape by feeding fixed static tables and three adjustable integers into a
 * ShapeDefinition rendered by a ShapeRenderer of kind CurvedDownArrow. The integers default to
 * {13000, 19400, 14400} in the constructor. Each RenderShape call with a non-empty option list
 * rebuilds them from the options and stores them on the instance. The shape body is drawn within
 * the shape's truncated bounds and the text follows it. An empty line color is set to white on the
 * shape data beforehand.
 */
namespace App.Shapes7
{
    internal class ArcShape : bjf.ShapeBase
    {
        /// <summary>
        /// Twenty-two points, the first ShapeDefinition argument, shared by every instance of the
        /// class.
        /// </summary>
        private static readonly System.Drawing.Point[] Vertices = new System.Drawing.Point[22]
            {
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(-2147483643, 43200),
                new System.Drawing.Point(0, 21600),
                new System.Drawing.Point(-2147483633, -2147483635),
                new System.Drawing.Point(-2147483642, 0),
                new System.Drawing.Point(-2147483634, 43200),
                new System.Drawing.Point(-2147483633, -2147483635),
                new System.Drawing.Point(-2147483642, 21600),
                new System.Drawing.Point(0, 21600),
                new System.Drawing.Point(0, 0),
                new System.Drawing.Point(-2147483643, 43200),
                new System.Drawing.Point(-2147483639, 0),
                new System.Drawing.Point(-2147483637, -2147483646),
                new System.Drawing.Point(-2147483631, -2147483646),
                new System.Drawing.Point(-2147483629, 21600),
                new System.Drawing.Point(-2147483630, -2147483646),
                new System.Drawing.Point(-2147483632, -2147483646),
                new System.Drawing.Point(-2147483642, 0),
                new System.Drawing.Point(-2147483634, 43200),
                new System.Drawing.Point(-2147483632, -2147483646),
                new System.Drawing.Point(-2147483640, 0),
                new System.Drawing.Point(-2147483639, 0)
            };
        /// <summary>
        /// Eleven ushort codes, passed as the second ShapeDefinition argument.
        /// </summary>
        private static readonly ushort[] Segments = new ushort[11]
            {
                42244,
                41732,
                1,
                24576,
                32770,
                42244,
                4,
                41732,
                1,
                24576,
                32768
            };
        /// <summary>
        /// Five points, passed last to ShapeDefinition.
        /// </summary>
        private static readonly System.Drawing.Point[] Handles = new System.Drawing.Point[5]
            {
                new System.Drawing.Point(-2147483633, 0),
                new System.Drawing.Point(-2147483626, 21600),
                new System.Drawing.Point(-2147483631, -2147483646),
                new System.Drawing.Point(-2147483629, 21600),
                new System.Drawing.Point(-2147483630, -2147483646)
            };
        /// <summary>
        /// Twenty-three entries, passed third to ShapeDefinition; built once for the type.
        /// </summary>
        private static readonly mi.PathCommand[] Formulas = new mi.PathCommand[23]
            {
                new mi.PathCommand(8192, 327, 0, 0),
                new mi.PathCommand(8192, 328, 0, 0),
                new mi.PathCommand(8192, 329, 0, 0),
                new mi.PathCommand(32768, 21600, 0, 328),
                new mi.PathCommand(32768, 21600, 0, 329),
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
        /// One text rectangle, given to ShapeDefinition after the adjust values.
        /// </summary>
        private static readonly cpn.TextRectangle[] TextRects = new cpn.TextRectangle[1]
            {
                new cpn.TextRectangle(-2147483628, 2900, -2147483627, 18700)
            };
        /// <summary>
        /// Starts at {13000, 19400, 14400}. It is overwritten only by a draw that has at least one
        /// option, so the last stored values carry over to later draws that have none.
        /// </summary>
        private int[] adjustValues;
        internal ArcShape(Graphics2.RenderContext context, float offsetX, float offsetY, Diagram.Shape shape)
            : base(context, offsetX, offsetY, shape)
        {
            // The third default here is 14400, and RenderShape uses the same figure whenever the
            // third value is not supplied.
            this.adjustValues = new int[3]
                {
                    13000,
                    19400,
                    14400
                };
        }
        /// <summary>
        /// The order is fixed: bounds, canvas setup, adjust values, definition, line color, draw,
        /// text. A bad option element or value throws before the renderer exists.
        /// </summary>
        internal override void RenderShape()
        {
            // Casting to int drops the fraction, so a top of 7.99 becomes 7. The bounds and the
            // renderer share these truncated numbers.
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.imethod_54();
            // Anti-aliasing is applied to the canvas ahead of the renderer and text drawing.
            this.GraphicsCanvas.imethod_55(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            // Placeholders only; each switch branch assigns all three values.
            int adjust1 = 0;
            int adjust2 = 0;
            int adjust3 = 0;
            // An empty option list skips this block and leaves adjustValues as it was.
            if (this.ShapeData.selection.iil.Count > 0)
            {
                switch (this.ShapeData.selection.iil.Count)
                {
                    // A single option is routed by its id. 327 sets the first value, 328 the
                    // second, and 329 the third. The unset values take their defaults.
                    case 1:
                        // Example: a single option with id 329 and value 9000 gives {13000, 19400,
                        // 9000}. Any id outside 327 to 329 gives {13000, 19400, 14400}.
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327)
                        {
                            // A non-ShapeOption element fails the cast, and an unconvertible value
                            // makes Convert.ToInt32 throw.
                            adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust2 = 19400;
                            adjust3 = 14400;
                            break;
                        }
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 328)
                        {
                            adjust1 = 13000;
                            adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust3 = 14400;
                            break;
                        }
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = ((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 329 ? System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue()) : 14400;
                        break;
                    // Only the ordered id pairs (327, 328), (327, 329) and (328, 329) are used. A
                    // pair in any other order or with other ids keeps all three defaults.
                    case 2:
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 328)
                        {
                            adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                            adjust3 = 14400;
                            break;
                        }
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 327 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 329)
                        {
                            adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust2 = 19400;
                            adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                            break;
                        }
                        // The first option (id 328) feeds adjust2 and the second (id 329) feeds
                        // adjust3, while adjust1 stays 13000.
                        if (((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetId() == 328 && ((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetId() == 329)
                        {
                            adjust1 = 13000;
                            adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                            adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                            break;
                        }
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = 14400;
                        break;
                    // Three options are assigned strictly by position with no id check. Options
                    // ordered 328, 329, 327 would put the 328 value into adjust1.
                    case 3:
                        adjust1 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[0]).GetValue());
                        adjust2 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[1]).GetValue());
                        adjust3 = System.Convert.ToInt32(((ayg.ShapeOption)this.ShapeData.selection.iil[2]).GetValue());
                        break;
                    // Four or more options drop every supplied value.
                    default:
                        adjust1 = 13000;
                        adjust2 = 19400;
                        adjust3 = 14400;
                        break;
                }
                // The new array replaces the old one and is kept on the instance for later draws.
                this.adjustValues = new int[3]
                    {
                        adjust1,
                        adjust2,
                        adjust3
                    };
            }
            // Combines the shared tables with this instance's adjust values and the fixed
            // arguments 21600, 21600 and two int.MinValue.
            Presets.ShapeDefinition definition = new Presets.ShapeDefinition(ArcShape.Vertices, ArcShape.Segments, ArcShape.Formulas, this.adjustValues, ArcShape.TextRects, 21600, 21600, int.MinValue, int.MinValue, ArcShape.Handles);
            // The white color is written into the shape's own line style and remains there after
            // this draw.
            if (this.ShapeData.GetLineStyle().IsColorEmpty())
                this.ShapeData.GetLineStyle().SetColor(System.Drawing.Color.White);
            // The renderer is built with ShapeKind.CurvedDownArrow, the truncated bounds, the
            // outline color and width, and the line color resolved above.
            global::Rendering2.ShapeRenderer renderer = new global::Rendering2.ShapeRenderer(bxq.ShapeKind.CurvedDownArrow, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWidth(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            // SetOffsetValue has already received the angle when Draw runs.
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            // The text is painted after the shape body, on the same canvas.
            base.PaintText();
        }
    }
}
