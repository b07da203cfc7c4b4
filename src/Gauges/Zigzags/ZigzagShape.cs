/*
 * Builds a path of a rectangular frame and a line with one bend through three points, and places a
 * label box with the same shift. Points come from Format.juh.kcd, or from defaults scaled by
 * Format.Width() and Format.Height(). The frame and line move right or down by how far the points
 * fall below zero, so the lowest point meets the frame origin. IsFlipped() mirrors across the
 * width and IsGrouped() mirrors across the height. CreatePath and DrawText repeat the same
 * computation, so the two must change together.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Management;



namespace Gauges.Zigzags
{
    class ZigzagShape : ShapeRendering5.ShapeRenderer
    {
        internal ZigzagShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
        {
            // Returns null in place of a path when atbg(12564) is true.
            if (Config2.FeatureFlags.atbg(12564) == true)
            {
                return null;
            }
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            float left = bounds.X;
            float top = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;
            float x1 = 0f;
            float y1 = 0f;
            float x2 = 0f;
            float y2 = 0f;
            float x3 = 0f;
            float y3 = 0f;
            // Point 1 is read from the third pair (kcd[4], kcd[5]), point 2 from the first pair
            // and point 3 from the second. Each pair is y then x, divided by 100000 and multiplied
            // by the height or width. A non-empty kcd needs at least six entries.
            if (Format.juh != null)
            {
                if (Format.juh.kcd.Count > 0)
                {
                    x1 = System.Convert.ToSingle(Format.juh.kcd[5]) / 100000f * Format.Width();
                    y1 = System.Convert.ToSingle(Format.juh.kcd[4]) / 100000f * Format.Height();
                    x2 = System.Convert.ToSingle(Format.juh.kcd[1]) / 100000f * Format.Width();
                    y2 = System.Convert.ToSingle(Format.juh.kcd[0]) / 100000f * Format.Height();
                    x3 = System.Convert.ToSingle(Format.juh.kcd[3]) / 100000f * Format.Width();
                    y3 = System.Convert.ToSingle(Format.juh.kcd[2]) / 100000f * Format.Height();
                }
                else
                {
                    // With width 120 and height 80, the default points are about (-56, 90), (-10,
                    // 15) and (-20, 15).
                    x1 = -0.46667f * Format.Width();
                    y1 = 1.125f * Format.Height();
                    x2 = -0.08333f * Format.Width();
                    y2 = 0.1875f * Format.Height();
                    x3 = -0.16667f * Format.Width();
                    y3 = 0.1875f * Format.Height();
                }
            }
            else
            {
                x1 = -0.46667f * Format.Width();
                y1 = 1.125f * Format.Height();
                x2 = -0.08333f * Format.Width();
                y2 = 0.1875f * Format.Height();
                x3 = -0.16667f * Format.Width();
                y3 = 0.1875f * Format.Height();
            }
            // Each min and max is taken over the three points. For the defaults, with bounds also
            // 120 by 80, minX is about -56 and maxY is 90, which gives offsetX about 56 and
            // overflowY 10.
            float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
            float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
            float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
            float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
            float offsetX = 0f;
            float overflowX = 0f;
            float offsetY = 0f;
            float overflowY = 0f;
            if (minX < 0f)
            {
                offsetX = -minX;
            }
            if (maxX > width)
            {
                overflowX = maxX - width;
            }
            if (maxY > height)
            {
                overflowY = maxY - height;
            }
            if (minY < 0f)
            {
                offsetY = -minY;
            }
            // IsFlipped() mirrors x as width - x and uses overflowX as the offset; IsGrouped()
            // does the same for y with overflowY.
            if (Format.IsFlipped())
            {
                x1 = -x1 + width;
                x2 = -x2 + width;
                x3 = -x3 + width;
                offsetX = overflowX;
            }
            if (Format.IsGrouped())
            {
                y1 = -y1 + height;
                y2 = -y2 + height;
                y3 = -y3 + height;
                offsetY = overflowY;
            }
            float originX = left + offsetX;
            float originY = top + offsetY;
            // The points scale by Format.Width() and Format.Height(), while the frame takes its size
            // from bounds.
            System.Drawing.RectangleF frame = new System.Drawing.RectangleF(originX, originY, width, height);
            // The frame is added first as a closed figure, ahead of the two segments.
            path.AddRectangle(frame);
            float firstStartX = originX + x1;
            float firstStartY = originY + y1;
            float firstEndX = originX + x3;
            float firstEndY = originY + y3;
            // The line runs from point 1 to point 3 to point 2, so point 3 is the bend. In the
            // defaults it climbs from y 90 up to y 15, then runs right along y 15 to point 2.
            path.AddLine(firstStartX, firstStartY, firstEndX, firstEndY);
            // StartFigure puts the second segment in its own open figure instead of joining it to
            // the first; the two still meet at point 3.
            path.StartFigure();
            float secondStartX = originX + x3;
            float secondStartY = originY + y3;
            float secondEndX = originX + x2;
            float secondEndY = originY + y2;
            path.AddLine(secondStartX, secondStartY, secondEndX, secondEndY);
            return path;
        }

        internal override void DrawText()
        {
            // Returns without drawing the label when atbg(12568) is true.
            if (Config2.FeatureFlags.atbg(12568) == true)
            {
                return;
            }
            float left = Format.Left();
            float top = Format.Top();
            float width = Format.Width();
            float height = Format.Height();
            float x1 = 0f;
            float y1 = 0f;
            float x2 = 0f;
            float y2 = 0f;
            float x3 = 0f;
            float y3 = 0f;
            // Uses the same kcd-to-point mapping as CreatePath: the third pair gives point 1, the
            // first pair point 2 and the second pair point 3.
            if (Format.juh != null && Format.juh.kcd.Count > 0)
            {
                x1 = System.Convert.ToSingle(Format.juh.kcd[5]) / 100000f * Format.Width();
                y1 = System.Convert.ToSingle(Format.juh.kcd[4]) / 100000f * Format.Height();
                x2 = System.Convert.ToSingle(Format.juh.kcd[1]) / 100000f * Format.Width();
                y2 = System.Convert.ToSingle(Format.juh.kcd[0]) / 100000f * Format.Height();
                x3 = System.Convert.ToSingle(Format.juh.kcd[3]) / 100000f * Format.Width();
                y3 = System.Convert.ToSingle(Format.juh.kcd[2]) / 100000f * Format.Height();
            }
            else
            {
                x1 = -0.46667f * Format.Width();
                y1 = 1.125f * Format.Height();
                x2 = -0.08333f * Format.Width();
                y2 = 0.1875f * Format.Height();
                x3 = -0.16667f * Format.Width();
                y3 = 0.1875f * Format.Height();
            }
            float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
            float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
            float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
            float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
            float offsetX = 0f;
            float overflowX = 0f;
            float overflowY = 0f;
            float offsetY = 0f;
            if (minX < 0f)
            {
                offsetX = -minX;
            }
            if (maxX > width)
            {
                overflowX = maxX - width;
            }
            if (maxY > height)
            {
                overflowY = maxY - height;
            }
            if (minY < 0f)
            {
                offsetY = -minY;
            }
            if (Format.IsFlipped())
            {
                x1 = -x1 + width;
                x2 = -x2 + width;
                x3 = -x3 + width;
                offsetX = overflowX;
            }
            if (Format.IsGrouped())
            {
                y1 = -y1 + height;
                y2 = -y2 + height;
                y3 = -y3 + height;
                offsetY = overflowY;
            }
            // The label box is the frame shifted by the same offsets, using Format's position and
            // size rather than a bounds argument.
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
            // Insets each side by half of Format.Stroke().Width(). With 4, a width of 120 becomes 116.
            if (!Format.Stroke().IsEmpty())
            {
                textBounds.Inflate((-Format.Stroke().Width()) / 2f, (-Format.Stroke().Width()) / 2f);
            }
            // Left or TopLeft moves the box right by the font spacing without narrowing it, Right
            // or TopRight narrows it from the right, and other values leave it unchanged.
            float spacing = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(Format.Font());
            if (Format.StartArrow() == Shapes8.TextAlignment.Left || Format.StartArrow() == Shapes8.TextAlignment.TopLeft)
            {
                textBounds.X += spacing;
            }
            else if (Format.StartArrow() == Shapes8.TextAlignment.Right || Format.StartArrow() == Shapes8.TextAlignment.TopRight)
            {
                textBounds.Width -= spacing;
            }
            // StartArrow() and EndArrow() are passed on as DrawLabel's alignment arguments.
            App.Diagrams.Rendering.DiagramRenderer.DrawLabel(Graphics, Format, textBounds, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }
    }
}
