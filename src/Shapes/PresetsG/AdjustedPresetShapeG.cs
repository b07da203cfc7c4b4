/*
 * Draws a preset shape of kind AccentCallout3 from static outline data and eight adjustment
 * values. The shared geometry arrays use a 21600 by 21600 unit frame, and adjustValues is the only
 * instance state. The constructor supplies eight defaults, and DrawShape rebuilds them from option
 * ids 327 to 334 whenever the option list is non-empty. DrawShape then creates a ShapeDefinition,
 * resets the canvas, draws through a ShapeRenderer within the shape's bounds and calls
 * CompleteDraw.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagram;
using Graphics2;
using Presets;
using Rendering2;
using ayg;
using bjf;
using bxq;
using cpn;
using mi;

namespace Shapes.PresetsG
{
    internal class AdjustedPresetShapeG : ShapeBase
    {
        /// <summary>
        /// The frame corners close a square. Four points with coordinates counting up from
        /// int.MinValue follow. The final two reuse the fourth one's x with y values of 0 and
        /// 21600, crossing the full frame height.
        /// </summary>
        private static readonly Point[] vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483645),
            new Point(-2147483644, -2147483643),
            new Point(-2147483642, -2147483641),
            new Point(-2147483642, 0),
            new Point(-2147483642, 21600)
        };

        /// <summary>
        /// There are nine entries, and the fourth is 3 here. The tail 1, 43520, 32803 follows the
        /// 32768 entry. This class only forwards the entries to ShapeDefinition.
        /// </summary>
        private static readonly ushort[] segmentInfo = new ushort[]
        {
            4,
            24576,
            32784,
            3,
            43520,
            32768,
            1,
            43520,
            32803
        };

        /// <summary>
        /// These are the midpoints of the top, left, bottom and right edges; for example, (21600,
        /// 10800) sits on the right edge. One entry built from int.MinValue values follows.
        /// </summary>
        private static readonly Point[] connectionSites = new Point[]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(-2147483648, -2147483647)
        };

        /// <summary>
        /// Every id from 327 to 334 listed here is also read from the options in DrawShape.
        /// </summary>
        private static readonly PathCommand[] formulas = new PathCommand[]
        {
            new PathCommand(8192, 327, 0, 0),
            new PathCommand(8192, 328, 0, 0),
            new PathCommand(8192, 329, 0, 0),
            new PathCommand(8192, 330, 0, 0),
            new PathCommand(8192, 331, 0, 0),
            new PathCommand(8192, 332, 0, 0),
            new PathCommand(8192, 333, 0, 0),
            new PathCommand(8192, 334, 0, 0)
        };

        private int[] adjustValues;

        private static readonly TextRectangle[] textRectangles = new TextRectangle[]
        {
            new TextRectangle(0, 0, 21600, 21600)
        };

        internal AdjustedPresetShapeG(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // These are the same values as the DrawShape fallbacks. Several exceed 21600, the
            // frame's width and height.
            this.adjustValues = new int[]
            {
                23400,
                24400,
                25200,
                21600,
                25200,
                4050,
                23400,
                4050
            };
        }

        internal override void DrawShape()
        {
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.Reset();
            this.GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            ArrayList options = this.ShapeData.selection.Options;
            // The locals reset on each call, so earlier overrides that have since left the options
            // are not reused.
            int adjust1 = 23400;
            int adjust2 = 24400;
            int adjust3 = 25200;
            int adjust4 = 21600;
            int adjust5 = 25200;
            int adjust6 = 4050;
            int adjust7 = 23400;
            int adjust8 = 4050;
            if (this.ShapeData.selection.Options.Count > 0)
            {
                // Options with ids outside 327 to 334 are ignored. For a duplicated id, the last
                // one wins.
                foreach (ShapeOption option in options)
                {
                    if (option.GetId() == 327)
                    {
                        // Convert.ToInt32 turns null into 0 and rounds fractional values to the
                        // nearest integer, with ties going to even. It throws for unconvertible or
                        // out-of-range values, so one bad option stops the draw.
                        adjust1 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 328)
                    {
                        adjust2 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 329)
                    {
                        adjust3 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 330)
                    {
                        adjust4 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 331)
                    {
                        adjust5 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 332)
                    {
                        adjust6 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 333)
                    {
                        adjust7 = Convert.ToInt32(option.GetValue());
                    }
                    if (option.GetId() == 334)
                    {
                        adjust8 = Convert.ToInt32(option.GetValue());
                    }
                }
                // Example: options with only id 331 = 22000 give {23400, 24400, 25200, 21600,
                // 22000, 4050, 23400, 4050}.
                this.adjustValues = new int[]
                {
                    adjust1,
                    adjust2,
                    adjust3,
                    adjust4,
                    adjust5,
                    adjust6,
                    adjust7,
                    adjust8
                };
            }
            ShapeDefinition definition = new ShapeDefinition(AdjustedPresetShapeG.vertices, AdjustedPresetShapeG.segmentInfo, AdjustedPresetShapeG.formulas, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, AdjustedPresetShapeG.connectionSites);
            // The white is stored on the shape's own line style and persists after the draw. It
            // must come before the renderer, which takes the line color at construction.
            if (this.ShapeData.GetLineStyle().IsAutomatic())
            {
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.AccentCallout3, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWeight(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            this.CompleteDraw();
        }
    }
}
