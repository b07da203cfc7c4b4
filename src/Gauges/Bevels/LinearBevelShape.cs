/*
 * Draws a rectangular frame, a three-segment line through four points that may lie outside it, and
 * then the label. Draw and DrawText each compute the points from Format.juh.kcd, or from fixed
 * fractions of Format.Width() and Format.Height() when kcd is missing or empty. Each then finds
 * the points' bounding box and moves the frame and points right or down together by how far the
 * points fall below zero, so the lowest point lands on left or top. DrawText repeats this work
 * instead of taking it from Draw, and Draw calls DrawText last, so a change to the point rules
 * must be made in both methods.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Management;



namespace Gauges.Bevels
{
    class LinearBevelShape : ShapeRendering5.ShapeRenderer
    {
        internal LinearBevelShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        internal override void Draw()
        {
            // Returns before anything is drawn, label included, when
            // Config2.FeatureFlags.atbg(12540) is true.
            if (Config2.FeatureFlags.atbg(12540) == true)
            {
                return;
            }
            System.Drawing.Drawing2D.GraphicsPath fillPath = new System.Drawing.Drawing2D.GraphicsPath();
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
            float x4 = 0f;
            float y4 = 0f;
            // kcd is read as y,x pairs: even indexes give y, odd indexes give x, each divided by
            // 100000 and multiplied by the height or width. With width 120, kcd[1] = 50000 gives
            // x1 = 60. Indexes 0 to 7 are read, so a non-empty kcd must hold at least eight
            // entries.
            if (Format.juh != null)
            {
                if (Format.juh.kcd.Count > 0)
                {
                    x1 = System.Convert.ToSingle(Format.juh.kcd[1]) / 100000f * Format.Width();
                    y1 = System.Convert.ToSingle(Format.juh.kcd[0]) / 100000f * Format.Height();
                    x2 = System.Convert.ToSingle(Format.juh.kcd[3]) / 100000f * Format.Width();
                    y2 = System.Convert.ToSingle(Format.juh.kcd[2]) / 100000f * Format.Height();
                    x3 = System.Convert.ToSingle(Format.juh.kcd[5]) / 100000f * Format.Width();
                    y3 = System.Convert.ToSingle(Format.juh.kcd[4]) / 100000f * Format.Height();
                    x4 = System.Convert.ToSingle(Format.juh.kcd[7]) / 100000f * Format.Width();
                    y4 = System.Convert.ToSingle(Format.juh.kcd[6]) / 100000f * Format.Height();
                }
                else
                {
                    // The defaults put all four points left of the frame. With width 120 and
                    // height 80, x is about -10, -20, -20 and -10, and y is 15, 15, 80 and about
                    // 90.4.
                    x1 = -0.08333f * Format.Width();
                    y1 = 0.1875f * Format.Height();
                    x2 = -0.16667f * Format.Width();
                    y2 = 0.1875f * Format.Height();
                    x3 = -0.16667f * Format.Width();
                    y3 = 1f * Format.Height();
                    x4 = -0.08333f * Format.Width();
                    y4 = 1.12963f * Format.Height();
                }
            }
            else
            {
                // Same defaults as the empty-kcd branch, used when juh itself is null.
                x1 = -0.08333f * Format.Width();
                y1 = 0.1875f * Format.Height();
                x2 = -0.16667f * Format.Width();
                y2 = 0.1875f * Format.Height();
                x3 = -0.16667f * Format.Width();
                y3 = 1f * Format.Height();
                x4 = -0.08333f * Format.Width();
                y4 = 1.12963f * Format.Height();
            }
            // minX and maxX are the smallest and largest of x1 to x4, built from nested
            // comparisons, and minY and maxY do the same for y. With the defaults above, minX is
            // about -20, maxX about -10, minY 15 and maxY about 90.4.
            float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
            minX = ((x4 > minX) ? minX : x4);
            float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
            maxX = ((x4 < maxX) ? maxX : x4);
            float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
            minY = ((y4 > minY) ? minY : y4);
            float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
            maxY = ((y4 < maxY) ? maxY : y4);
            float offsetX = 0f;
            float overflowX = 0f;
            float offsetY = 0f;
            float overflowY = 0f;
            // offsetX and offsetY shift the frame so the lowest point sits on left or top.
            // overflowX and overflowY measure how far the points pass the right or bottom edge.
            // With the defaults, offsetX is about 20, offsetY is 0, overflowX is 0 and overflowY
            // is about 10.4.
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
            // When IsGrouped() is true, each x is mirrored as width - x and offsetX takes
            // overflowX in place of -minX. The next block does the same for y with height, also
            // under IsGrouped(). With the defaults, x1 of about -10 becomes about 130 and offsetX
            // becomes 0.
            if (Format.IsGrouped())
            {
                x1 = -x1 + width;
                x2 = -x2 + width;
                x3 = -x3 + width;
                x4 = -x4 + width;
                offsetX = overflowX;
            }
            if (Format.IsGrouped())
            {
                y1 = -y1 + height;
                y2 = -y2 + height;
                y3 = -y3 + height;
                y4 = -y4 + height;
                offsetY = overflowY;
            }
            // The frame keeps the full width and height and gets the same offsets as the points,
            // so the line and the frame move together.
            System.Drawing.RectangleF frame = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
            System.Drawing.Drawing2D.GraphicsPath framePath = new System.Drawing.Drawing2D.GraphicsPath();
            framePath.AddRectangle(frame);
            // The brush is built from framePath, which holds only the frame rectangle; fillPath
            // receives its own rectangle only when the fill is drawn.
            System.Drawing.Brush brush = App.Diagrams.Rendering.DiagramRenderer.CreatePathBrush(Format.Style(), framePath);
            System.Drawing.Pen pen = App.Diagrams.Rendering.DiagramRenderer.CreateLinePen(Format.Stroke());
            // When Format.Style().method_0() is true the fill is skipped, but the lines and the
            // label are still drawn.
            if (!Format.Style().GetIsNone())
            {
                fillPath.AddRectangle(frame);
                Graphics.FillPath(brush, fillPath);
            }
            // The segments join point 1 to 2, 2 to 3 and 3 to 4, each point placed at left and top
            // plus its offset. In this method the pen is used only for these three segments.
            Graphics.imethod_16(pen, left + x1 + offsetX, top + y1 + offsetY, left + x2 + offsetX, top + y2 + offsetY);
            Graphics.imethod_16(pen, left + x2 + offsetX, top + y2 + offsetY, left + x3 + offsetX, top + y3 + offsetY);
            Graphics.imethod_16(pen, left + x3 + offsetX, top + y3 + offsetY, left + x4 + offsetX, top + y4 + offsetY);
            // DrawText recomputes the geometry on its own, so its label box matches this frame
            // only while both methods use the same points and rules.
            DrawText();
        }

        internal override void DrawText()
        {
            // Skips only the label when atbg(12544) is true; when Draw calls this method, the fill
            // and lines are already drawn.
            if (Config2.FeatureFlags.atbg(12544) == true)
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
            float x4 = 0f;
            float y4 = 0f;
            // A single combined test picks the kcd values or the defaults, so a null juh and an
            // empty kcd give the same result, as in Draw.
            if (Format.juh != null && Format.juh.kcd.Count > 0)
            {
                x1 = System.Convert.ToSingle(Format.juh.kcd[1]) / 100000f * Format.Width();
                y1 = System.Convert.ToSingle(Format.juh.kcd[0]) / 100000f * Format.Height();
                x2 = System.Convert.ToSingle(Format.juh.kcd[3]) / 100000f * Format.Width();
                y2 = System.Convert.ToSingle(Format.juh.kcd[2]) / 100000f * Format.Height();
                x3 = System.Convert.ToSingle(Format.juh.kcd[5]) / 100000f * Format.Width();
                y3 = System.Convert.ToSingle(Format.juh.kcd[4]) / 100000f * Format.Height();
                x4 = System.Convert.ToSingle(Format.juh.kcd[7]) / 100000f * Format.Width();
                y4 = System.Convert.ToSingle(Format.juh.kcd[6]) / 100000f * Format.Height();
            }
            else
            {
                x1 = -0.08333f * Format.Width();
                y1 = 0.1875f * Format.Height();
                x2 = -0.16667f * Format.Width();
                y2 = 0.1875f * Format.Height();
                x3 = -0.16667f * Format.Width();
                y3 = 1f * Format.Height();
                x4 = -0.08333f * Format.Width();
                y4 = 1.12963f * Format.Height();
            }
            float minX = ((x3 > ((x1 > x2) ? x2 : x1)) ? ((x1 > x2) ? x2 : x1) : x3);
            minX = ((x4 > minX) ? minX : x4);
            float maxX = ((x3 < ((x1 < x2) ? x2 : x1)) ? ((x1 < x2) ? x2 : x1) : x3);
            maxX = ((x4 < maxX) ? maxX : x4);
            float minY = ((y3 > ((y1 > y2) ? y2 : y1)) ? ((y1 > y2) ? y2 : y1) : y3);
            minY = ((y4 > minY) ? minY : y4);
            float maxY = ((y3 < ((y1 < y2) ? y2 : y1)) ? ((y1 < y2) ? y2 : y1) : y3);
            maxY = ((y4 < maxY) ? maxY : y4);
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
            // As in Draw, mirroring replaces the offsets with overflowX and overflowY, and that
            // moves the label box along with the frame.
            if (Format.IsGrouped())
            {
                x1 = -x1 + width;
                x2 = -x2 + width;
                x3 = -x3 + width;
                x4 = -x4 + width;
                offsetX = overflowX;
            }
            if (Format.IsGrouped())
            {
                y1 = -y1 + height;
                y2 = -y2 + height;
                y3 = -y3 + height;
                y4 = -y4 + height;
                offsetY = overflowY;
            }
            // The label box starts as the shifted frame, the same rectangle that Draw fills.
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(left + offsetX, top + offsetY, width, height);
            // Shrinks each side by half of Format.Stroke().Width(). With 4, each side loses 2, so a
            // width of 120 becomes 116.
            if (!Format.Stroke().IsEmpty())
            {
                textBounds.Inflate((-Format.Stroke().Width()) / 2f, (-Format.Stroke().Width()) / 2f);
            }
            // For Left or TopLeft, X moves right by the font spacing while Width stays the same,
            // so the right edge moves too. For Right or TopRight only Width shrinks. With spacing
            // 5 and a box at X 20 with width 116, Left gives X 25 and a right edge of 141, and
            // Right gives a right edge of 131. Any other value leaves the box as it is.
            float spacing = App.Diagrams.Rendering.DiagramRenderer.GetFontSpacing(Format.Font());
            if (Format.StartArrow() == Shapes8.TextAlignment.Left || Format.StartArrow() == Shapes8.TextAlignment.TopLeft)
            {
                textBounds.X += spacing;
            }
            else if (Format.StartArrow() == Shapes8.TextAlignment.Right || Format.StartArrow() == Shapes8.TextAlignment.TopRight)
            {
                textBounds.Width -= spacing;
            }
            // StartArrow() and EndArrow() are passed on as the alignment arguments of DrawLabel,
            // after StartArrow() has already shifted the box above.
            App.Diagrams.Rendering.DiagramRenderer.DrawLabel(Graphics, Format, textBounds, Format.Text(), Format.Shadow(), Format.Font(), Format.Color(), Format.StartArrow(), Format.EndArrow());
        }
    }
}
