/*
 * Draws a preset shape of kind AccentCallout1 from static outline data and four adjustment values.
 * The shared geometry arrays live in a 21600 by 21600 unit frame, and adjustValues is per
 * instance. The constructor sets adjustValues, and DrawShape rebuilds them from ids 327 to 330
 * whenever the option list is non-empty. DrawShape then wraps the data in a ShapeDefinition, draws
 * it through a ShapeRenderer within the shape's bounds and calls CompleteDraw.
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

namespace Shapes.PresetsE
{
    internal class AdjustedPresetShapeE : ShapeBase
    {
        /// <summary>
        /// The list opens with the closed corner square. Two points follow with coordinates
        /// counting up from int.MinValue. The last two reuse the previous point's x with y values
        /// of 0 and 21600, so they span the frame's full height.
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
            new Point(-2147483646, 0),
            new Point(-2147483646, 21600)
        };

        /// <summary>
        /// There are nine entries. The last three repeat the 1, 43520 pattern and end with a
        /// different final value. The class passes them to ShapeDefinition without reading them.
        /// </summary>
        private static readonly ushort[] segmentInfo = new ushort[]
        {
            4,
            24576,
            32784,
            1,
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

        internal AdjustedPresetShapeE(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // These match the DrawShape fallback locals, so any omitted id resolves to these
            // values.
            this.adjustValues = new int[]
            {
                -8280,
                24300,
                -1800,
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
            // The locals reset to their defaults on each call, so an override no longer present in
            // the options is not kept from an earlier draw.
            int adjust1 = -8280;
            int adjust2 = 24300;
            int adjust3 = -1800;
            int adjust4 = 4050;
            if (this.ShapeData.selection.Options.Count > 0)
            {
                foreach (ShapeOption option in options)
                {
                    // Unrecognized ids are skipped, and a duplicated id ends up with its last
                    // value. Convert.ToInt32 returns 0 for null, rounds fractions to the nearest
                    // integer with ties going to even, and throws on bad or out-of-range values.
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
                // Example: options with only id 330 = 6000 give {-8280, 24300, -1800, 6000}.
                this.adjustValues = new int[]
                {
                    adjust1,
                    adjust2,
                    adjust3,
                    adjust4
                };
            }
            ShapeDefinition definition = new ShapeDefinition(AdjustedPresetShapeE.vertices, AdjustedPresetShapeE.segmentInfo, AdjustedPresetShapeE.formulas, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, AdjustedPresetShapeE.connectionSites);
            // This writes white into the shape's own line style, where it persists. The renderer
            // must be built afterwards because it takes the line color.
            if (this.ShapeData.GetLineStyle().IsAutomatic())
            {
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.AccentCallout1, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWeight(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            this.CompleteDraw();
        }
    }
}
