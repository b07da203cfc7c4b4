/*
 * Draws a callout, which is a rectangular body with a pointed tail. The tail's tip comes from the
 * first two values of Format.adj.directionHint, each divided by 100000 and taken as a fraction of
 * the body size, measured from the body's centre. CreatePath and DrawText each compute the same
 * tip angle independently, the first from the rectangle passed in and the second from Format's
 * draw size, so their branch tests and shifts must be changed together. CreatePath outlines the
 * body and tail as one seven-point polygon. DrawText places the label over the body part only,
 * insetting it for the border and the alignment.
 */
using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using App.Diagrams.Rendering;

namespace App.Shapes
{
    /// <summary>
    /// Adds only the outline and label placement to the base renderer; the constructor passes its
    /// arguments straight through.
    /// </summary>
    internal class CalloutShape : ShapeRendering5.ShapeRenderer
    {
        internal CalloutShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        /// <summary>
        /// Returns either a plain rectangle, when the tip lies inside the body, or a closed
        /// seven-point polygon. Point 0 is the tip, points 1 and 6 are where the tail meets a body
        /// edge, and points 2 to 5 are the body corners, listed in order around the shape.
        /// </summary>
        internal override GraphicsPath CreatePath(RectangleF rect)
        {
            GraphicsPath gpath = new GraphicsPath();
            // ww and wh are the tip's distances from rect.X and rect.Y. Each is half the side plus
            // the absolute offset, so both are always positive. The signs survive only in xx and
            // yy, which are used just to pick the quadrant.
            float ww = 0, wh = 0, xx = 0, yy = 0;
            PointF[] pth = new PointF[7];

            // Needs at least two hint values; with fewer, or no adj at all, the default tip below
            // is used.
            if (Format.adj != null && Format.adj.directionHint.Count > 1)
            {
                // yy holds hint 0 and xx holds hint 1 here, the reverse of DrawText, but the
                // quadrant tests below are written to match.
                yy = System.Convert.ToSingle(Format.adj.directionHint[0]);
                xx = System.Convert.ToSingle(Format.adj.directionHint[1]);
                //以图片中心为圆心，求X坐标
                ww = rect.Width / 2f + rect.Width * Math.Abs(System.Convert.ToSingle(Format.adj.directionHint[0]) / 100000f);
                //以图片中心为圆心，求Y坐标
                wh = rect.Height / 2f + rect.Height * Math.Abs(System.Convert.ToSingle(Format.adj.directionHint[1]) / 100000f);
                // Both tests pass only when each hint's absolute value is at most 50000. For
                // example, hints 30000 and 40000 give ww = 0.8W and wh = 0.9H, so the tip is
                // inside and no tail is drawn.
                if (ww <= rect.Width && wh <= rect.Height)
                {
                    gpath.AddRectangle(rect);
                    return gpath;
                }
            }
            else
            {
                // Default hints. The ww and wh lines below use the same numbers divided by 100000,
                // so they must be edited together. The default branch never falls back to a plain
                // rectangle.
                yy = -20473f;
                xx = 61957f;
                ww = rect.Width / 2f + rect.Width * Math.Abs(-0.20473f);
                wh = rect.Height / 2f + rect.Height * Math.Abs(0.61957f);
            }

            // Angle between the vertical and the rectangle's diagonal, so 90 - xwLen is the
            // diagonal's angle from the horizontal. For a square, both are 45.
            float xwLen = (float)(Math.Atan(rect.Width / rect.Height) * 180 / Math.PI);
            float bh = 0f;
            // bh is the tip's direction in degrees, from 0 to 360 with Y pointing down. Each
            // quadrant adds its offset to atan(wh/ww), which lies in (0, 90). A zero hint falls
            // into the last case.
            if (yy > 0 && xx > 0)
                bh = (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            else if (yy < 0 && xx > 0)
                bh = 180f - (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            else if (yy < 0 && xx < 0)
                bh = 180f + (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            else
                bh = 360 - (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            // Each branch compares bh with the diagonal angles to choose the body edge the tail
            // leaves from. Tips flatter than the diagonal use a side edge and steeper ones use the
            // top or bottom. With the defaults and W = H = 100, bh is about 180 - 57.8 = 122.2,
            // which falls in the (90, 135) branch.
            if (bh > 0 && bh < 90 - xwLen)
            {
                // Down-right and flatter than the diagonal, so the tail base sits on the right
                // edge between 0.58H and 0.83H.
                pth[0] = new PointF(rect.X + ww, rect.Y + wh);
                pth[1] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.83f);
                pth[2] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
                pth[3] = new PointF(rect.X, rect.Y + rect.Height);
                pth[4] = new PointF(rect.X, rect.Y);
                pth[5] = new PointF(rect.X + rect.Width, rect.Y);
                pth[6] = new PointF(rect.X + rect.Width, rect.Y + rect.Height * 0.58f);
            }
            else if (bh >= 90 - xwLen && bh < 90)
            {
                // Down-right and steeper than the diagonal, so the tail base sits on the bottom
                // edge between 0.58W and 0.83W.
                pth[0] = new PointF(rect.X + ww, rect.Y + wh);
                pth[1] = new PointF(rect.X + rect.Width * 0.58f, rect.Y + rect.Height);
                pth[2] = new PointF(rect.X, rect.Y + rect.Height);
                pth[3] = new PointF(rect.X, rect.Y);
                pth[4] = new PointF(rect.X + rect.Width, rect.Y);
                pth[5] = new PointF(rect.X + rect.Width, rect.Y + rect.Height);
                pth[6] = new PointF(rect.X + rect.Width * 0.83f, rect.Y + rect.Height);
            }
            else if (bh > 90 && bh < 90 + xwLen)
            {
                // Down-left and steep. When ww > W the tip is left of the body, so the body is
                // moved right by delt, keeping the tip on rect.X.
                if (ww > rect.Width)
                {
                    float delt = ww - rect.Width;
                    pth[0] = new PointF(rect.X, wh + rect.Y);
                    pth[1] = new PointF(delt + 0.17f * rect.Width + rect.X, rect.Height + rect.Y);
                    pth[2] = new PointF(delt + rect.X, rect.Height + rect.Y);
                    pth[3] = new PointF(delt + rect.X, rect.Y);
                    pth[4] = new PointF(ww + rect.X, rect.Y);
                    pth[5] = new PointF(ww + rect.X, rect.Height + rect.Y);
                    pth[6] = new PointF(delt + 0.42f * rect.Width + rect.X, rect.Height + rect.Y);
                }
                else
                {
                    // Tip mirrored about the centre. With the defaults and W = H = 100, the tip is
                    // at (X + 29.527, Y + 111.957) and the tail base spans 17 to 42 along the
                    // bottom edge.
                    pth[0] = new PointF(rect.X + rect.Width - ww, wh + rect.Y);
                    pth[1] = new PointF(0.17f * rect.Width + rect.X, rect.Height + rect.Y);
                    pth[2] = new PointF(rect.X, rect.Height + rect.Y);
                    pth[3] = new PointF(rect.X, rect.Y);
                    pth[4] = new PointF(rect.Width + rect.X, rect.Y);
                    pth[5] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
                    pth[6] = new PointF(0.42f * rect.Width + rect.X, rect.Height + rect.Y);
                }
            }
            else if (bh >= 90 + xwLen && bh < 180)
            {
                // Down-left and flat, so the tail leaves the body's left edge between 0.58H and
                // 0.83H, with the body moved right by delt.
                float delt = ww - rect.Width;
                pth[0] = new PointF(rect.X, wh + rect.Y);
                pth[1] = new PointF(delt + rect.X, rect.Height * 0.58f + rect.Y);
                pth[2] = new PointF(delt + rect.X, rect.Y);
                pth[3] = new PointF(ww + rect.X, rect.Y);
                pth[4] = new PointF(ww + rect.X, rect.Y + rect.Height);
                pth[5] = new PointF(delt + rect.X, rect.Height + rect.Y);
                pth[6] = new PointF(delt + rect.X, rect.Height * 0.83f + rect.Y);
            }
            else if (bh > 180 && bh < 180 + (90 - xwLen))
            {
                // Up-left and flat. When wh > H the tip sits at rect's top-left corner and the
                // body is moved by delt and delt2 on both axes.
                if (wh > rect.Height)
                {
                    float delt = ww - rect.Width;
                    float delt2 = wh - rect.Height;

                    pth[0] = new PointF(rect.X, rect.Y);
                    pth[1] = new PointF(delt + rect.X, rect.Height * 0.17f + delt2 + rect.Y);
                    pth[2] = new PointF(delt + rect.X, delt2 + rect.Y);
                    pth[3] = new PointF(ww + rect.X, delt2 + rect.Y);
                    pth[4] = new PointF(ww + rect.X, rect.Y + wh);
                    pth[5] = new PointF(delt + rect.X, wh + rect.Y);
                    pth[6] = new PointF(delt + rect.X, rect.Height * 0.42f + delt2 + rect.Y);
                }
                else
                {
                    float delt = ww - rect.Width;
                    // The tip is mirrored vertically to Y + H - wh and the tail base is on the
                    // left edge between 0.17H and 0.42H.
                    pth[0] = new PointF(rect.X, rect.Height - wh + rect.Y);
                    pth[1] = new PointF(delt + rect.X, rect.Height * 0.17f + rect.Y);
                    pth[2] = new PointF(delt + rect.X, rect.Y);
                    pth[3] = new PointF(ww + rect.X, rect.Y);
                    pth[4] = new PointF(ww + rect.X, rect.Y + rect.Height);
                    pth[5] = new PointF(delt + rect.X, rect.Height + rect.Y);
                    pth[6] = new PointF(delt + rect.X, rect.Height * 0.42f + rect.Y);
                }
            }
            else if (bh >= 180 + (90 - xwLen) && bh < 270)
            {
                // Up-left and steep, so the tail base is on the top edge between 0.17W and 0.42W,
                // in whichever frame the body is moved into.
                if (ww > rect.Width)
                {
                    float delt = ww - rect.Width, delt2 = wh - rect.Height;

                    pth[0] = new PointF(rect.X, rect.Y);
                    pth[1] = new PointF(delt + 0.42f * rect.Width + rect.X, delt2 + rect.Y);
                    pth[2] = new PointF(ww + rect.X, delt2 + rect.Y);
                    pth[3] = new PointF(ww + rect.X, wh + rect.Y);
                    pth[4] = new PointF(delt + rect.X, rect.Y + wh);
                    pth[5] = new PointF(delt + rect.X, delt2 + rect.Y);
                    pth[6] = new PointF(delt + 0.17f * rect.Width + rect.X, delt2 + rect.Y);
                }
                else
                {
                    float delt2 = wh - rect.Height;
                    pth[0] = new PointF(rect.X + rect.Width - ww, rect.Y);
                    pth[1] = new PointF(0.42f * rect.Width + rect.X, delt2 + rect.Y);
                    pth[2] = new PointF(rect.Width + rect.X, delt2 + rect.Y);
                    pth[3] = new PointF(rect.Width + rect.X, wh + rect.Y);
                    pth[4] = new PointF(rect.X, rect.Y + wh);
                    pth[5] = new PointF(rect.X, delt2 + rect.Y);
                    pth[6] = new PointF(rect.Width * 0.17f + rect.X, delt2 + rect.Y);
                }
            }
            else if (bh > 270 && bh < 270 + xwLen)
            {
                // Up-right and steep. The body is moved down by delt2 so the tip sits on rect.Y,
                // and the tail base is on the top edge between 0.58W and 0.83W.
                float delt2 = wh - rect.Height;
                pth[0] = new PointF(rect.X + ww, rect.Y);
                pth[1] = new PointF(0.83f * rect.Width + rect.X, delt2 + rect.Y);
                pth[2] = new PointF(rect.Width + rect.X, delt2 + rect.Y);
                pth[3] = new PointF(rect.Width + rect.X, wh + rect.Y);
                pth[4] = new PointF(rect.X, rect.Y + wh);
                pth[5] = new PointF(rect.X, delt2 + rect.Y);
                pth[6] = new PointF(0.58f * rect.Width + rect.X, delt2 + rect.Y);
            }
            else if (bh >= 270 + xwLen && bh < 360)
            {
                // Up-right and flat, so the tail base is on the right edge between 0.17H and
                // 0.42H. The body is moved down only when wh exceeds H.
                if (wh > rect.Height)
                {
                    float delt2 = wh - rect.Height;
                    pth[0] = new PointF(rect.X + ww, rect.Y);
                    pth[1] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + delt2 + rect.Y);
                    pth[2] = new PointF(rect.Width + rect.X, wh + rect.Y);
                    pth[3] = new PointF(rect.X, wh + rect.Y);
                    pth[4] = new PointF(rect.X, rect.Y + delt2);
                    pth[5] = new PointF(rect.Width + rect.X, delt2 + rect.Y);
                    pth[6] = new PointF(rect.Width + rect.X, delt2 + rect.Height * 0.17f + rect.Y);
                }
                else
                {
                    pth[0] = new PointF(rect.X + ww, rect.Y + rect.Height - wh);
                    pth[1] = new PointF(rect.Width + rect.X, 0.42f * rect.Height + rect.Y);
                    pth[2] = new PointF(rect.Width + rect.X, rect.Height + rect.Y);
                    pth[3] = new PointF(rect.X, rect.Height + rect.Y);
                    pth[4] = new PointF(rect.X, rect.Y);
                    pth[5] = new PointF(rect.Width + rect.X, rect.Y);
                    pth[6] = new PointF(rect.Width + rect.X, rect.Height * 0.17f + rect.Y);
                }
            }
            // Adds the seven points as one figure. CloseFigure joins the last base point back to
            // the tip.
            gpath.AddPolygon(pth);
            gpath.CloseFigure();


            return gpath;
        }
        /// <summary>
        /// Recomputes the tip angle from Format's draw size and places the text rectangle where
        /// CreatePath drew the body, so the label does not spread into the tail.
        /// </summary>
        internal override void DrawText()
        {
            float ww = 0, wh = 0, xx = 0, yy = 0;
            RectangleF rect;

            if (Format.adj != null && Format.adj.directionHint.Count > 1)
            {
                // Here xx is hint 0 and yy is hint 1. The sign tests below give the same quadrant
                // as CreatePath.
                xx = System.Convert.ToSingle(Format.adj.directionHint[0]);
                yy = System.Convert.ToSingle(Format.adj.directionHint[1]);
                //以图片中心为圆心，求X坐标
                ww = Format.getDrawWidth() / 2f + Format.getDrawWidth() * Math.Abs(System.Convert.ToSingle(Format.adj.directionHint[0]) / 100000f);
                //以图片中心为圆心，求Y坐标
                wh = Format.getDrawHeight() / 2f + Format.getDrawHeight() * Math.Abs(System.Convert.ToSingle(Format.adj.directionHint[1]) / 100000f);
            }
            else
            {
                xx = -20473f;
                yy = 61957f;
                ww = Format.getDrawWidth() / 2f + Format.getDrawWidth() * Math.Abs(-0.20473f);
                wh = Format.getDrawHeight() / 2f + Format.getDrawHeight() * Math.Abs(0.61957f);
            }
            // Same diagonal angle as CreatePath, but taken from the draw width and height rather
            // than from a passed rectangle.
            float xwLen = (float)(Math.Atan(Format.getDrawWidth() / Format.getDrawHeight()) * 180 / Math.PI);
            float bh = 0;
            if (xx > 0 && yy > 0)
                bh = (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            else if (xx < 0 && yy > 0)
                bh = 180f - (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            else if (xx < 0 && yy < 0)
                bh = 180f + (float)(Math.Atan(wh / ww) * 180 / Math.PI);
            else
                bh = 360 - (float)(Math.Atan(wh / ww) * 180 / Math.PI);

            // The tail is down-right in both of the first two branches, so the body is not moved
            // and the draw rectangle is used as is.
            if (bh > 0 && bh < 90 - xwLen)
            {
                rect = Format.getDrawRectangle();
            }
            else if (bh >= 90 - xwLen && bh < 90)
            {
                rect = Format.getDrawRectangle();
            }
            else if (bh > 90 && bh < 90 + xwLen)
            {
                if (ww > Format.getDrawWidth())
                {
                    float delt = ww - Format.getDrawWidth();
                    // Matches the rightward body shift that CreatePath applies in the same branch.
                    rect = new RectangleF(Format.getDrawX() + delt, Format.getDrawY(), Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
                }
                else
                {
                    rect = Format.getDrawRectangle();
                }
            }
            else if (bh >= 90 + xwLen && bh < 180)
            {
                // The shift is clamped at zero, so a tip within the width leaves the text unmoved.
                float delt = Math.Max(0f, ww - Format.getDrawWidth());
                rect = new RectangleF(Format.getDrawX() + delt, Format.getDrawY(), Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
            }
            else if (bh > 180 && bh < 180 + (90 - xwLen))
            {
                if (wh > Format.getDrawHeight())
                {
                    float delt = ww - Format.getDrawWidth();
                    float delt2 = wh - Format.getDrawHeight();
                    // Matches the body being moved on both axes when the tip is above and left of
                    // it.
                    rect = new RectangleF(Format.getDrawX() + delt, Format.getDrawY() + delt2, Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
                }
                else
                {
                    float delt = Math.Max(0f, ww - Format.getDrawWidth());
                    rect = new RectangleF(Format.getDrawX() + delt, Format.getDrawY(), Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
                }
            }
            else if (bh >= 180 + (90 - xwLen) && bh < 270)
            {
                if (ww > Format.getDrawWidth())
                {
                    float delt = ww - Format.getDrawWidth(), delt2 = wh - Format.getDrawHeight();
                    rect = new RectangleF(Format.getDrawX() + delt, Format.getDrawY() + delt2, Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
                }
                else
                {
                    // The vertical shift is clamped at zero, matching a body that is moved down
                    // only when the tip is above it.
                    float delt2 = Math.Max(0f, wh - Format.getDrawHeight());
                    rect = new RectangleF(Format.getDrawX(), Format.getDrawY() + delt2, Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
                }
            }
            else if (bh > 270 && bh < 270 + xwLen)
            {
                float delt2 = Math.Max(0f, wh - Format.getDrawHeight());
                // Matches the downward body shift used for steep up-right tips.
                rect = new RectangleF(Format.getDrawX(), Format.getDrawY() + delt2, Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
            }
            else if (bh >= 270 + xwLen && bh < 360)
            {
                if (wh > Format.getDrawHeight())
                {
                    float delt2 = wh - Format.getDrawHeight();
                    rect = new RectangleF(Format.getDrawX(), Format.getDrawY() + delt2, Format.getDrawRectangle().Width, Format.getDrawRectangle().Height);
                }
                else
                {
                    rect = Format.getDrawRectangle();
                }
            }
            else
            {
                // Reached when bh lands exactly on 90, 180 or 270, or outside 0 to 360; the label
                // then gets an empty rectangle.
                rect = RectangleF.Empty;
            }

            RectangleF fillRect = rect;
            // When the line is not automatic, the area shrinks by half the stroke width on each
            // side. A width of 2 trims 1 from each edge, so the text stays clear of the border.
            if (!Format.getLine().isAuto())
                fillRect.Inflate(-Format.getLine().getWidth() / 2f, -Format.getLine().getWidth() / 2f);
            float interval = DiagramRenderer.GetFontSpacing(Format.getFont());
            // Left alignment moves the start right by the font spacing, and right alignment
            // shortens the width by the same amount. Centred text is left as is.
            if (Format.getHorizontalAlignment() == Shapes8.TextAlignment.Left || Format.getHorizontalAlignment() == Shapes8.TextAlignment.LeftOutside)
                fillRect.X += interval;
            else if (Format.getHorizontalAlignment() == Shapes8.TextAlignment.Right || Format.getHorizontalAlignment() == Shapes8.TextAlignment.RightOutside)
                fillRect.Width -= interval;
            // All text settings come from Format; only the rectangle is computed here.
            DiagramRenderer.DrawLabel(Graphics, Format, fillRect, Format.getText(), Format.getTextStyle(), Format.getFont(), Format.getTextColor(), Format.getHorizontalAlignment(), Format.getVerticalAlignment());
        }
    }
}
