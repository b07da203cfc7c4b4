/*
 * Draws a preset shape of kind AccentCallout2 using static outline data and six adjustment values.
 * The geometry arrays are shared and measured in a 21600 by 21600 unit frame, and adjustValues
 * alone is per instance. The constructor seeds six defaults, and DrawShape may rebuild them from
 * option ids 327 to 332. DrawShape then builds a ShapeDefinition and passes it, with the outline
 * and line styles, to a ShapeRenderer that draws inside the shape's bounds before CompleteDraw
 * runs.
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

namespace Shapes.PresetsF
{
    internal class AdjustedPresetShapeF : ShapeBase
    {
        /// <summary>
        /// The list starts with a closed square on the frame corners, followed by three points
        /// counting up from int.MinValue. The final two points reuse the third one's x with y
        /// values of 0 and 21600, spanning the full frame height.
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
            new Point(-2147483644, 0),
            new Point(-2147483644, 21600)
        };

        /// <summary>
        /// The fourth entry here is 2, and the list ends with 1, 43520, 32803. ShapeDefinition
        /// reads these entries together with vertices.
        /// </summary>
        private static readonly ushort[] segmentInfo = new ushort[]
        {
            4,
            24576,
            32784,
            2,
            43520,
            32768,
            1,
            43520,
            32803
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
        /// Ids 327 to 334 are listed, of which DrawShape overrides 327 to 332 for its six values.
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

        internal AdjustedPresetShapeF(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // These equal the DrawShape fallbacks, so an omitted id gives the same value whether
            // or not the array is rebuilt.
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
            // The casts truncate fractions, so 40.6 becomes 40. The bounds rectangle reuses these
            // whole numbers.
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
            // An empty list skips the rebuild, leaving either the constructor defaults or the last
            // non-empty draw's values in place.
            if (this.ShapeData.selection.Options.Count > 0)
            {
                foreach (ShapeOption option in options)
                {
                    if (option.GetId() == 327)
                    {
                        // Convert.ToInt32 maps null to 0 and rounds fractions to the nearest
                        // integer, with ties going to even. It throws on values it cannot convert
                        // or that overflow int.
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
                // Example: options with only id 329 = -4000 give {-10080, 24300, -4000, 4050,
                // -1800, 4050}. With a repeated id, the later option counts.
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
            ShapeDefinition definition = new ShapeDefinition(AdjustedPresetShapeF.vertices, AdjustedPresetShapeF.segmentInfo, AdjustedPresetShapeF.formulas, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, AdjustedPresetShapeF.connectionSites);
            // The white setting is saved on the shape's line style. It comes first because the
            // renderer receives the line color when it is built.
            if (this.ShapeData.GetLineStyle().IsAutomatic())
            {
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.AccentCallout2, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWeight(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            this.CompleteDraw();
        }
    }
}
