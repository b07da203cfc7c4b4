/*
 * Draws a preset arrow shape by combining fixed static path tables with two adjust values taken
 * from the shape's selected options, then hands everything to a renderer. Draw reads and truncates
 * the shape's bounds, prepares the canvas, and resolves the adjust values. It then builds a
 * Presets.ShapeDefinition from the static tables plus adjustValues, sets the line style to white
 * when it is empty, renders, and finally places the label through the base class. The adjust
 * values live in an instance field, so values resolved on one Draw call stay in place for later
 * calls that have no options.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using ayg;
using bjf;
using bqi;
using bxq;
using cpn;
using mi;

namespace App.Shapes.Arrow
{
    internal class ArrowShape : ShapeBase
    {
        /// <summary>
        /// Static path tables shared by every instance and passed as they are into the
        /// ShapeDefinition on each Draw; among the definition's table arguments only adjustValues
        /// differs between instances.
        /// </summary>
        private static readonly System.Drawing.Point[] vertices = new System.Drawing.Point[] { new System.Drawing.Point(0, 21600), new System.Drawing.Point(0, 12160), new System.Drawing.Point(12427, -2147483647), new System.Drawing.Point(int.MinValue, -2147483647), new System.Drawing.Point(int.MinValue, 0), new System.Drawing.Point(21600, 6079), new System.Drawing.Point(int.MinValue, 12158), new System.Drawing.Point(int.MinValue, -2147483646), new System.Drawing.Point(12427, -2147483646), new System.Drawing.Point(-2147483644, 12160), new System.Drawing.Point(-2147483644, 21600) };
        private static readonly ushort[] segments = new ushort[] { 1, 0xa801, 6, 0xa701, 1, 0x6000, 0x8000 };
        private static readonly System.Drawing.Point[] connectionPoints = new System.Drawing.Point[] { new System.Drawing.Point(int.MinValue, 0), new System.Drawing.Point(int.MinValue, 12158), new System.Drawing.Point(-2147483645, 21600), new System.Drawing.Point(21600, 6079) };
        private static readonly PathCommand[] formulas = new PathCommand[] { new PathCommand(8192, 327, 0, 0), new PathCommand(8192, 328, 0, 0), new PathCommand(32768, 12158, 0, 328), new PathCommand(32768, 6079, 0, 328), new PathCommand(8193, 1027, 2, 1), new PathCommand(32768, 21600, 0, 1030), new PathCommand(24576, 1032, 1031, 6079), new PathCommand(32768, 6079, 0, 328), new PathCommand(32768, 21600, 0, 327) };
        /// <summary>
        /// Preset adjust values used while the shape has no selected options; Draw replaces the
        /// whole array whenever at least one option is present.
        /// </summary>
        private int[] adjustValues = new int[] { 15100, 2900 };
        private static readonly TextRectangle[] textRectangles = new TextRectangle[] { new TextRectangle(12427, -2147483647, -2147483643, -2147483646) };
        /// <summary>
        /// Holds four entries, the same count as connectionPoints.
        /// </summary>
        private static readonly AdjustHandle[] connectionDirections = new AdjustHandle[] { AdjustHandle.Top, AdjustHandle.Bottom, AdjustHandle.Bottom, AdjustHandle.Right };

        internal ArrowShape(Graphics2.RenderContext context, float x, float y, Diagram.Shape shape) :
            base(context, x, y, shape) { }


        /// <summary>
        /// Resolves the adjust values, builds the shape definition and renders it; label placement
        /// comes last, after the renderer has drawn.
        /// </summary>
        internal override void Draw()
        {
            // Вычисляем границы объекта
            int left   = (int)ShapeData.GetLeft(),
                top    = (int)ShapeData.GetTop(),
                width  = (int)ShapeData.GetWidth(),
                height = (int)ShapeData.GetHeight();

            // The rectangle is built from the truncated integers, so it matches the coordinates
            // the renderer receives; a left of 10.7 becomes 10 in both.
            System.Drawing.RectangleF bounds = new System.Drawing.RectangleF
                                               (left,
                                                top,
                                                width,
                                                height);
            GraphicsCanvas.Prepare();
            // Устанавливаем режим сглаживания
            GraphicsCanvas.SetSmoothingMode(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            // Both values start at zero, and they are written into adjustValues even when no id
            // pattern below matches.
            int firstAdjust = 0;
            int secondAdjust = 0;

            // With no options this block is skipped and adjustValues keeps what it held: the field
            // preset or values from an earlier call.
            if (ShapeData.selection.Options.Count > 0)
            {
                switch (ShapeData.selection.Options.Count)
                {
                    // Three or more options ignore their ids and values and fall back to 15100 and
                    // 2100.
                    default:
                        firstAdjust = (int)15100;
                        secondAdjust = (int) 2100;
                        break;
                    // One option fills only the slot its id selects and the other takes its
                    // preset; for example, id 328 with value 5000 gives {15100, 5000}.
                    case 1:
                        if (Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetId()) == 327)
                        {
                            firstAdjust = Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetValue());
                            secondAdjust = 2100;
                        }

                        if (Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetId()) == 328)
                        {
                            firstAdjust = 15100;
                            secondAdjust = Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetValue());
                        }
                        break;
                    // Two options are matched by id at indexes 0 and 1. The 327/329 pair keeps
                    // option 0 as the first value with 2100 as the second, while the 328/329 pair
                    // takes option 0 as the second value with 15100 as the first.
                    case 2:
                        if (Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetId()) == 327 
                            && Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[1]).GetId()) == 328)
                        {
                            firstAdjust = Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetValue());
                            secondAdjust = Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[1]).GetValue());
                        }

                        if (Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetId()) == 327
                            && Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[1]).GetId()) == 329)
                        {
                            firstAdjust = Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetValue());
                            secondAdjust = (int)2100;
                        }

                        if (Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetId()) == 328
                            && Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[1]).GetId()) == 329)
                        {
                            firstAdjust = 15100;
                            secondAdjust = Convert.ToInt32(((ShapeOption)ShapeData.selection.Options[0]).GetValue());
                        }

                        break;
                }
                // A fresh array replaces the field, so the ShapeDefinition below sees the resolved
                // pair.
                this.adjustValues = new int[]{firstAdjust, secondAdjust};
            }

            // Built anew on every Draw from the static tables and the current adjustValues; this
            // overload also receives connectionDirections.
            Presets.ShapeDefinition definition = new Presets.ShapeDefinition
                                                 (vertices, segments, 
                                                formulas, 
                                                this.adjustValues, 
                                                textRectangles, 21600, 21600, 
                                                int.MinValue, int.MinValue, 
                                                connectionPoints, connectionDirections);

            // Устанавливаем цвет фона объекта
            if (ShapeData.GetLineStyle().IsEmpty())
                ShapeData.GetLineStyle().SetColor(Color.White);
            // Colors come from the outline style (color and width) and from the line style, which
            // by now holds white if it was empty.
            global::Rendering2.ShapeRenderer renderer = new global::Rendering2.ShapeRenderer(ShapeKind.BentArrow, 
                                            left, 
                                            top, 
                                            width, 
                                            height, 
                                            ShapeData.GetOutlineStyle().GetColor(), 
                                            ShapeData.GetOutlineStyle().GetWidth(), 
                                            ShapeData.GetLineStyle().GetColor(), 
                                            definition);
            // The shape's angle is handed to the renderer before its Draw call, so it applies to
            // this rendering.
            renderer.SetOffsetValue(ShapeData.GetAngle());
            renderer.Draw(GraphicsCanvas, ShapeData, bounds);
            // Base label placement runs after the shape has been rendered on the same canvas.
            base.ArrangeLabel();
        }
    }
}
