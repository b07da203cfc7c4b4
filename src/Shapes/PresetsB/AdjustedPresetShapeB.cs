/*
 * Draws a preset shape from fixed outline data plus six adjustment values, rendered through a
 * ShapeRenderer of kind Callout2. The static geometry arrays sit in a 21600 by 21600 unit frame
 * and are shared across instances, while adjustValues is per instance. The constructor sets six
 * defaults, and each DrawShape call may rebuild them from option ids 327 to 332. DrawShape then
 * wraps everything in a ShapeDefinition, resets the canvas, draws within the shape's bounds and
 * calls CompleteDraw.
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

namespace Shapes.PresetsB
{
    internal class AdjustedPresetShapeB : ShapeBase
    {
        /// <summary>
        /// The first points form a closed square through the four frame corners. Three points
        /// follow whose coordinates count up by one from int.MinValue; these are not plain
        /// positions.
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
            new Point(-2147483644, -2147483643)
        };

        private static readonly ushort[] segmentInfo = new ushort[]
        {
            4,
            24576,
            32784,
            2,
            43520,
            32768
        };

        private static readonly Point[] connectionSites = new Point[]
        {
            new Point(10800, 0),
            new Point(0, 10800),
            new Point(10800, 21600),
            new Point(21600, 10800),
            new Point(-2147483648, -2147483647)
        };

        /// <summary>
        /// Ids 327 to 334 are listed, but DrawShape only overrides 327 to 332, and adjustValues
        /// holds six entries.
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

        internal AdjustedPresetShapeB(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // These are the same six values as the fallback locals in DrawShape, so a missing
            // option always yields one of these defaults.
            this.adjustValues = new int[]
            {
                -10080,
                24300,
                -3600,
                4050,
                -1800,
                4050
            };
        }

        internal override void DrawShape()
        {
            // The casts drop any fraction, so a width of 99.8 becomes 99. The bounds rectangle is
            // built from the same truncated values the renderer gets.
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.Reset();
            this.GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            ArrayList options = this.ShapeData.selection.Options;
            int adjust1 = -10080;
            int adjust2 = 24300;
            int adjust3 = -3600;
            int adjust4 = 4050;
            int adjust5 = -1800;
            int adjust6 = 4050;
            // An empty option list keeps the previous adjustValues, whether those are the
            // constructor defaults or the result of the last draw that had options.
            if (this.ShapeData.selection.Options.Count > 0)
            {
                foreach (ShapeOption option in options)
                {
                    if (option.GetId() == 327)
                    {
                        // Convert.ToInt32 returns 0 for null and rounds a fractional number to the
                        // nearest integer, with ties going to even. It throws if the value cannot
                        // be converted or exceeds int range.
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
                }
                // Example: options with only id 331 = -2000 give {-10080, 24300, -3600, 4050,
                // -2000, 4050}. A repeated id keeps its last value.
                this.adjustValues = new int[]
                {
                    adjust1,
                    adjust2,
                    adjust3,
                    adjust4,
                    adjust5,
                    adjust6
                };
            }
            ShapeDefinition definition = new ShapeDefinition(AdjustedPresetShapeB.vertices, AdjustedPresetShapeB.segmentInfo, AdjustedPresetShapeB.formulas, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, AdjustedPresetShapeB.connectionSites);
            // This changes the shape's own line style. It must run before the renderer is built,
            // because the renderer reads the line color when constructed.
            if (this.ShapeData.GetLineStyle().IsAutomatic())
            {
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.Callout2, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWeight(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            this.CompleteDraw();
        }
    }
}
