/*
 * Draws a preset shape from static path tables and three adjust values, then places the label.
 * Draw resolves the adjust values from the shape's selected options by count and id, stores them
 * in adjustValues, and builds a Presets.ShapeDefinition from them and the static tables. It then
 * sets the line style to white when empty and hands the definition to a renderer together with the
 * outline settings and the shape's angle. Because adjustValues is an instance field, values
 * resolved on one call persist into later calls that have no options.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using ayg;
using bjf;
using bxq;
using cpn;
using mi;

namespace App.Shapes.Star
{
    internal class StarShape : ShapeBase
    {
        /// <summary>
        /// Static tables shared by every instance and passed as they are into each ShapeDefinition;
        /// among the definition's table arguments only adjustValues changes between Draw calls.
        /// </summary>
        private static readonly Point[] vertices = new Point[]
		{
			new Point(0, 0),
			new Point(43200, -2147483643),
			new Point(21600, 0),
			new Point(-2147483635, -2147483633),
			new Point(0, -2147483642),
			new Point(43200, -2147483634),
			new Point(-2147483635, -2147483633),
			new Point(21600, -2147483642),
			new Point(21600, 0),
			new Point(0, 0),

			new Point(43200, -2147483643),
			new Point(0, -2147483639),
			new Point(-2147483646, -2147483637),
			new Point(-2147483646, -2147483631),
			new Point(21600, -2147483629),
			new Point(-2147483646, -2147483630),
			new Point(-2147483646, -2147483632),
			new Point(0, -2147483642),
			new Point(43200, -2147483634),
			new Point(-2147483646, -2147483632),
			new Point(0, -2147483640),
			new Point(0, -2147483639)
		};
        private static readonly ushort[] segments = new ushort[]
		{
			41732, 42244, 1, 24576, 32770, 
			41732, 4, 42244, 1, 24576, 32768
		};
        private static readonly PathCommand[] formulas = new PathCommand[]
		{
			new PathCommand(8192, 327, 0, 0), new PathCommand(8192, 328, 0, 0), new PathCommand(8192, 329, 0, 0), new PathCommand(32768, 21600, 0, 328),
			new PathCommand(32768, 21600, 0, 329), new PathCommand(24576, 327, 1027, 0), new PathCommand(57344, 328, 328, 1031), new PathCommand(8192, 327, 21600, 0), new PathCommand(24576, 1033, 1030, 0), new PathCommand(8193, 1029, 1, 2), new PathCommand(40975, 1028, 21600, 1033),
			new PathCommand(24576, 1034, 1033, 0), new PathCommand(24591, 1030, 1029, 21600), new PathCommand(32768, 21600, 0, 1036), new PathCommand(24576, 1029, 1030, 0), new PathCommand(8193, 1038, 1, 2), new PathCommand(24576, 1035, 1030, 0), new PathCommand(40960, 1035, 0, 1027),
			new PathCommand(24576, 1040, 1027, 0), new PathCommand(24576, 1039, 1033, 0), new PathCommand(8193, 327, 2, 7), new PathCommand(40960, 328, 0, 1044), new PathCommand(8193, 1030, 1, 2)
		};
        /// <summary>
        /// Presets used while no options exist; Draw replaces the whole array when any option is
        /// present, and the same three numbers serve as the per-slot fallbacks below.
        /// </summary>
        private int[] adjustValues = new int[] { 13000, 19400, 14400 };
        private static readonly TextRectangle[] textRectangles = new TextRectangle[]
		{
			new TextRectangle(2900, -2147483628, 18700, -2147483627)
		};
        /// <summary>
        /// Five connection points; this ShapeDefinition overload is given no direction table.
        /// </summary>
        private static readonly Point[] connectionPoints = new Point[]
		{
			new Point(0, -2147483633), 
            new Point(-2147483646, -2147483630), 
            new Point(21600, -2147483629), 
            new Point(-2147483646, -2147483631), 
            new Point(21600, -2147483626)
		};

        internal StarShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape)
            : base(context, x, y, shape) { }
        /// <summary>
        /// Bounds are truncated to integers, and both the renderer and the bounds rectangle use the
        /// truncated values, so a width of 99.6 becomes 99; label placement runs last.
        /// </summary>
        internal override void Draw()
        {
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.Prepare();
            this.GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            // All three values start at zero. A two-option pair that matches none of the patterns
            // below takes the presets, as four or more options do.
            int firstAdjust = 0;
            // The second slot falls back to 19400 whenever its option is missing.
            int secondAdjust = 0;
            // The third slot falls back to 14400 whenever its option is missing.
            int thirdAdjust = 0;
            if (this.ShapeData.selection.Options.Count > 0)
            {
                switch (this.ShapeData.selection.Options.Count)
                {
                    // Four or more options ignore their contents and use the presets.
                    default:
                        firstAdjust = 13000;
                        secondAdjust = 19400;
                        thirdAdjust = 14400;
                        break;
                    // One option fills one slot by id: 327 the first, 328 the second, and any
                    // other id the third. For example, id 329 with value 16000 gives {13000,
                    // 19400, 16000}.
                    case 1:
                        if (Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetId()) == 327)
                        {
                            firstAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                            secondAdjust = 19400;
                            thirdAdjust = 14400;
                        }
                        else if (Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetId()) == 328)
                        {
                            firstAdjust = 13000;
                            secondAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                            thirdAdjust = 14400;
                        }
                        else
                        {
                            firstAdjust = 13000;
                            secondAdjust = 19400;
                            thirdAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                        }
                        break;
                    // Pairs are matched by position, so the ids must appear in ascending order at
                    // indexes 0 and 1; a 328/327 pair reaches the last branch.
                    case 2:
                        if (Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetId()) == 327 && Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetId()) == 328)
                        {
                            firstAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                            secondAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetValue());
                            thirdAdjust = 14400;
                        }
                        else if (Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetId()) == 327 && Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetId()) == 329)
                        {
                            firstAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                            secondAdjust = 19400;
                            thirdAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetValue());
                        }
                        else if (Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetId()) == 328 && Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetId()) == 329)
                        {
                            firstAdjust = 13000;
                            secondAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                            thirdAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetValue());
                        }
                        else
                        {
                            firstAdjust = 13000;
                            secondAdjust = 19400;
                            thirdAdjust = 14400;
                        }
                        break;
                    // Three options are read by position without checking ids, so their order
                    // decides which slot each value fills.
                    case 3:
                        firstAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[0]).GetValue());
                        secondAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[1]).GetValue());
                        thirdAdjust = Convert.ToInt32(((ShapeOption)this.ShapeData.selection.Options[2]).GetValue());
                        break;
                }
                // Assigned only inside this block, so a later call without options reuses this
                // array.
                this.adjustValues = new int[]
			    {
				    firstAdjust, 
                    secondAdjust, 
                    thirdAdjust
			    };
            }
            // Built anew on every Draw from the static tables and the current adjustValues.
            Presets.ShapeDefinition definition = new Presets.ShapeDefinition(
                vertices, segments, 
                formulas, 
                this.adjustValues, 
                textRectangles, 
                21600, 21600, 
                int.MinValue, int.MinValue, 
                connectionPoints);

            // цвет фона объекта
            if (this.ShapeData.GetLineStyle().IsEmpty())
            {
                // Runs before the renderer is built, so the renderer receives white instead of an
                // empty line style.
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            // создание обекта
            global::Rendering2.ShapeRenderer renderer = new global::Rendering2.ShapeRenderer(
                ShapeKind.CurvedLeftArrow, 
                left,
                top, 
                width, 
                height, 
                this.ShapeData.GetOutlineStyle().GetColor(), 
                this.ShapeData.GetOutlineStyle().GetWidth(), 
                this.ShapeData.GetLineStyle().GetColor(), 
                definition);
            // The angle is set before Draw so this rendering uses it.
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            // Base label placement runs after the shape has been rendered on the same canvas.
            base.ArrangeLabel();
        }
    }
}
