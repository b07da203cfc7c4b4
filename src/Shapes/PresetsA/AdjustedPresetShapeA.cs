/*
 * Draws a preset shape by combining fixed outline data with four adjustment values and passing
 * both to a ShapeRenderer of kind Callout1. The static arrays are shared by all instances and use
 * a 21600 by 21600 unit frame, and only adjustValues belongs to the instance. The constructor
 * seeds adjustValues, and DrawShape may replace them from option ids 327 to 330. DrawShape then
 * builds a ShapeDefinition, draws it and calls CompleteDraw.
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

namespace Shapes.PresetsA
{
    internal class AdjustedPresetShapeA : ShapeBase
    {
        /// <summary>
        /// The first five points trace the frame's corners back to (0,0), which closes a square.
        /// The last two hold values that count up by one from int.MinValue, so they are not plain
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

        /// <summary>
        /// The first four sites are edge midpoints; for example, (10800, 0) lies halfway along the
        /// top edge.
        /// </summary>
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

        internal AdjustedPresetShapeA(RenderContext context, float x, float y, Shape shape) : base(context, x, y, shape)
        {
            // These match the fallback locals in DrawShape. A draw with no options and a draw
            // whose options carry none of ids 327 to 330 therefore use the same values.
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
            // The locals restart from their defaults on every call, so an override that has left
            // the options does not carry into the next draw.
            int adjust1 = -8280;
            int adjust2 = 24300;
            int adjust3 = -1800;
            int adjust4 = 4050;
            // An empty option list leaves adjustValues as it was: either the constructor defaults
            // or the values stored by the last draw that had options.
            if (this.ShapeData.selection.Options.Count > 0)
            {
                // Options with other ids are ignored. If an id appears twice, its last occurrence
                // wins, because the loop keeps overwriting the local.
                foreach (ShapeOption option in options)
                {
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
                // Example: options holding only id 328 = 20000 give {-8280, 20000, -1800, 4050}.
                this.adjustValues = new int[]
                {
                    adjust1,
                    adjust2,
                    adjust3,
                    adjust4
                };
            }
            ShapeDefinition definition = new ShapeDefinition(AdjustedPresetShapeA.vertices, AdjustedPresetShapeA.segmentInfo, AdjustedPresetShapeA.formulas, this.adjustValues, textRectangles, 21600, 21600, -2147483648, -2147483648, AdjustedPresetShapeA.connectionSites);
            // This changes the shape's own line style, so the white stays set after the draw. It
            // comes before the renderer because the renderer takes the line color when it is
            // built.
            if (this.ShapeData.GetLineStyle().IsAutomatic())
            {
                this.ShapeData.GetLineStyle().SetColor(Color.White);
            }
            ShapeRenderer renderer = new ShapeRenderer(ShapeKind.Callout1, left, top, width, height, this.ShapeData.GetOutlineStyle().GetColor(), this.ShapeData.GetOutlineStyle().GetWeight(), this.ShapeData.GetLineStyle().GetColor(), definition);
            renderer.SetOffsetValue(this.ShapeData.GetAngle());
            renderer.Draw(this.GraphicsCanvas, this.ShapeData, bounds);
            this.CompleteDraw();
        }
    }
}
