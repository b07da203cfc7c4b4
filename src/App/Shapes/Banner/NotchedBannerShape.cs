/*
 * Builds the outline of a six-sided banner whose left and right ends come to points at mid-height,
 * and lays out its label inside the straight middle section. CreatePath works out the point depth
 * from the first adjustment and stores it in notchSize. DrawText then reads that field to keep the
 * text clear of both pointed ends. DrawText therefore depends on CreatePath having run first for
 * the current size; before any call the field is 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using App.Diagrams.Rendering;
using Diagramming;
using Graphics2;
using ShapeRendering5;
using Shapes8;

namespace App.Shapes.Banner
{
    class NotchedBannerShape : ShapeRenderer
    {
        /// <summary>
        /// Depth of each pointed end in pixels, written only by CreatePath and read by DrawText.
        /// </summary>
        float notchSize;

        internal NotchedBannerShape(RenderContext context, float left, float top, DiagramShape shape) : base(context, left, top, shape)
        {
        }
        internal override GraphicsPath CreatePath(RectangleF rectangle_0)
        {
                GraphicsPath result = new GraphicsPath();
                if (Format.extra != null)
                {
                    if (Format.extra.Adjustments.Count > 0)
                    {
                        // Adjustments[0] is in hundred-thousandths of the shorter side: on a 200 x
                        // 100 box, 25000 gives 100 * 25000 / 100000 = 25.
                        notchSize = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * Convert.ToSingle(Format.extra.Adjustments[0]) / 100000f;
                    }
                    else
                    {
                        // The default depth is 24% of the shorter side, which is 24 for a 200 x
                        // 100 box.
                        notchSize = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * 0.24f;
                    }
                }
                else
                {
                    notchSize = (float)Math.Min(rectangle_0.Width, rectangle_0.Height) * 0.24f;
                }
                // A zero or negative depth gives a plain rectangle instead of the six-point
                // outline.
                if (notchSize <= 0f)
                {
                    result.AddRectangle(rectangle_0);
                    result.CloseFigure();
                    return result;
                }
                // Points run clockwise from the top-left corner of the flat section; TextInsetTop
                // shifts every x and TextInsetRight every y. With depth 24 on 200 x 100 and zero
                // offsets the points are (24,0), (176,0), (200,50), (176,100), (24,100), (0,50).
                PointF[] array = new PointF[6];
                array[0] = new PointF(notchSize + TextInsetTop, TextInsetRight);
                array[1] = new PointF(rectangle_0.Width - notchSize + TextInsetTop, TextInsetRight);
                array[2] = new PointF(rectangle_0.Width + TextInsetTop, rectangle_0.Height / 2f + TextInsetRight);
                array[3] = new PointF(rectangle_0.Width - notchSize + TextInsetTop, rectangle_0.Height + TextInsetRight);
                array[4] = new PointF(notchSize + TextInsetTop, rectangle_0.Height + TextInsetRight);
                array[5] = new PointF(TextInsetTop, rectangle_0.Height / 2f + TextInsetRight);
                result.AddLine(array[0], array[1]);
                result.AddLine(array[1], array[2]);
                result.AddLine(array[2], array[3]);
                result.AddLine(array[3], array[4]);
                result.AddLine(array[4], array[5]);
                result.AddLine(array[5], array[0]);
                result.CloseFigure();
                return result;
        }

        internal override void DrawText()
        {
                RectangleF rect = Format.Bounds();
                if (!Format.Stroke().IsEmpty())
                {
                    // Pulls every edge in by half the stroke width so the text stays inside the
                    // drawn line.
                    rect.Inflate(-(Format.Stroke().GetWidth() / 2f), -(Format.Stroke().GetWidth() / 2f));
                }
                float width = DiagramRenderer.GetFontSpacing(Format.Font());
                // For these two StartArrow values the font spacing is taken off the left side; for
                // the next two it comes off the right; any other value leaves the box alone.
                if (Format.StartArrow() == TextAlignment.Vertical || Format.StartArrow() == TextAlignment.VerticalStacked)
                {
                    rect.X += width;
                }
                else if (Format.StartArrow() == TextAlignment.Horizontal || Format.StartArrow() == TextAlignment.VerticalRotated)
                {
                    rect.Width -= width;
                }
                // Moves the box to the shape's position and trims notchSize from each side, so a
                // 200-wide box with depth 24 leaves 152 for text.
                rect.X += (float)Format.GetMatrix().GetLeft() + notchSize;
                rect.Y += (float)Format.GetMatrix().GetTop();
                rect.Width -= notchSize * 2f;
                // A box shorter than one line of the font is grown to the font height about its
                // centre: height 10 with a 16-pixel font moves Y up by 3 and sets the height to
                // 16.
                if (rect.Height < Format.Font().Height)
                {
                    float num = (Format.Font().Height - rect.Height) / 2f;
                    rect = new RectangleF(rect.X, rect.Y - num, rect.Width, (float)Format.Font().Height);
                }
                DiagramRenderer.DrawLabel(Graphics, Format, rect, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }
    }
}
