/*
 * Draws a preset shape of kind AccentCallout90 from static outline data and four adjustment
 * values. The geometry arrays use a 21600 by 21600 unit frame and are shared, while adjustValues
 * is per instance. The constructor seeds adjustValues, and DrawShape may rebuild them from option
 * ids 327 to 330. DrawShape then builds a ShapeDefinition, hands it to a ShapeRenderer along with
 * the shape's colors and weight, draws and calls CompleteDraw.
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

namespace Shapes.PresetsD
{
    internal class AdjustedPresetShapeD : ShapeBase
    {
        /// <summary>
        /// The first five points close a square on the frame corners. The two after them hold
        /// values rising by one from int.MinValue and are not plain positions.
        /// </summary>
        private static readonly Point[] vertices = new Point[]
        {
            new Point(0, 0),
            new Point(21600, 0),
            new Point(21600, 21600),
            new Point(0, 21600),
            new Point(0, 0),
            new Point(-2147483648, -2147483647),
            new Point(-2147483646, -2147483645)
        };

        private static readonly ushort[] segmentInfo = new ushort[]
        {
            4,
            24576,
            32784,
            1,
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
        /// Ids 327 to 334 are listed, though only 327 to 330 are overridden here and adjustValues
        /// has four entries.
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

        internal AdjustedPresetShapeD(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // These are the same as the DrawShape fallbacks, so a shape whose options omit ids 327
            // to 330 draws with these four values.
            this.adjustValues = new int[]
            {
                -1800,
                24300,
                -1800,
                4050
            };
        }

        internal override void DrawShape()
        {
            // The casts drop fractions, so 12.9 becomes 12. The bounds rectangle reuses these
            // whole-number values.
            int left = (int)this.ShapeData.GetLeft();
            int top = (int)this.ShapeData.GetTop();
            int width = (int)this.ShapeData.GetWidth();
            int height = (int)this.ShapeData.GetHeight();
            RectangleF bounds = new RectangleF((float)left, (float)top, (float)width, (float)height);
            this.GraphicsCanvas.Reset();
            this.GraphicsCanvas.SetSmoothingMode(SmoothingMode.AntiAlias);
            ArrayList options = this.ShapeData.selection.Options;
            int adjust1 = -1800;
            int adjust2 = 24300;
            int adjust3 = -1800;
            int adjust4 = 4050;
            // With no options the field is not rebuilt. It still holds either the constructor
            // values or those stored by the last draw that had options.
            if (this.ShapeData.selection.Options.Count > 0)
            {
                foreach (ShapeOption option in options)
                {
                    // Each option is compared against every id. Unknown ids are ignored, and a
                    // later duplicate overrides an earlier one.
                    if (option.GetId() == 327)
                    {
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
                }
                // Example: options with only id 327 = -5000 give {-5000, 24300, -1800, 4050}.
                this.adjustValues = new int[]
                {
                    adjust1,
                    adjust2,
                    adjust3,
                    adjust4
                };
            }
            ShapeDefinition definition = new ShapeDefinition(AdjustedPresetShapeD.vertices, AdjustedPresetShapeD.segmentInfo, AdjustedPresetShapeD.formulas, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, AdjustedPresetShapeD.connectionSites);
            // The white color is stored in the shape's line style and stays after drawing. It
            // comes before the renderer, which takes the line color as an argument.
            if (this.ShapeData.GetLineStyle().IsAutomatic())
            {
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.AccentCallout90, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWeight(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            this.CompleteDraw();
        }
    }
}
