/*
 * Builds a path of a rectangular frame plus three line segments through four points, each segment
 * its own open figure, and lays out a label box placed the same way. CreatePath and DrawText both
 * take the points from Format.juh.kcd, or from defaults scaled by Format.Width() and
 * Format.Height(), and find the bounding box of the points. They then shift the frame right or
 * down so that no point sits left of or above its origin. CreatePath sizes the frame from its
 * bounds argument, while DrawText uses the shape's own position and size, so the two line up only
 * when these agree.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Management;



namespace Gauges.Ribbons
{
    class MultiZigzagShape : ShapeRendering5.ShapeRenderer
    {
        internal MultiZigzagShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
        {
            // Returns null in place of a path when atbg(12576) is true.
            if (Config2.FeatureFlags.atbg(12576) == true)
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
            float x4 = 0f;
            float y4 = 0f;
            // kcd holds y,x pairs: even indexes are y and odd indexes are x, each divided by
            // 100000 and multiplied by the height or width. For example, kcd[0] = 25000 with
            // height 80 gives y1 = 20. A non-empty kcd must hold at least eight entries.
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
                    // With width 120 and height 80, the default x values are about -10, -20, -20
                    // and -10, and the y values are 15, 15, 80 and about 90.4.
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
                x1 = -0.08333f * Format.Width();
                y1 = 0.1875f * Format.Height();
                x2 = -0.16667f * Format.Width();
                y2 = 0.1875f * Format.Height();
                x3 = -0.16667f * Format.Width();
                y3 = 1f * Format.Height();
                x4 = -0.08333f * Format.Width();
                y4 = 1.12963f * Format.Height();
            }
            // Nested comparisons give the smallest and largest x and y over the four points; for
            // the defaults these are about -20 and -10 for x, and 15 and 90.4 for y.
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
            float overflowY = 0f;
            float offsetY = 0f;
            // offsetX = -minX puts the leftmost point on the frame's left edge; for the defaults
            // that is about 20. overflowY is about 10.4 when bounds height is 80.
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
            // IsGrouped() controls both mirrors here: x becomes width - x and y becomes height -
            // y, and each offset is replaced by the matching overflow.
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
            // With the unmirrored defaults, originX is left plus about 20 and originY is top.
            float originX = left + offsetX;
            float originY = top + offsetY;
            // The points scale by Format.Width() and Format.Height(), while the frame takes its size
            // from bounds.
            System.Drawing.RectangleF frame = new System.Drawing.RectangleF(originX, originY, width, height);
            // The frame goes in first as a closed figure; the segments below come after it in the
            // same path.
            path.AddRectangle(frame);
            float firstStartX = originX + x1;
            float firstStartY = originY + y1;
            float firstEndX = originX + x2;
            float firstEndY = originY + y2;
            // The first segment runs from point 1 to point 2, both measured from the shifted
            // origin.
            path.AddLine(firstStartX, firstStartY, firstEndX, firstEndY);
            // StartFigure keeps the next segment out of the current figure, so the three segments
            // stay separate open figures instead of one joined polyline. They still touch, because
            // each one starts where the previous one ended.
            path.StartFigure();
            float secondStartX = originX + x2;
            float secondStartY = originY + y2;
            float secondEndX = originX + x3;
            float secondEndY = originY + y3;
            path.AddLine(secondStartX, secondStartY, secondEndX, secondEndY);
            path.StartFigure();
            float thirdStartX = originX + x3;
            float thirdStartY = originY + y3;
            float thirdEndX = originX + x4;
            float thirdEndY = originY + y4;
            // The last segment runs from point 3 to point 4. The returned path holds the rectangle
            // and three line figures.
            path.AddLine(thirdStartX, thirdStartY, thirdEndX, thirdEndY);
            return path;
        }

        internal override void DrawText()
        {
            // Returns without drawing the label when atbg(12580) is false.
            if (Config2.FeatureFlags.atbg(12580) == false)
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
            // One combined test picks kcd or the defaults, so a null juh and an empty kcd behave
            // the same way.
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
            // As in CreatePath, IsGrouped() mirrors both axes and swaps the offsets for the
            // overflow values, which moves the label box with the frame.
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
            float originX = left + offsetX;
            float originY = top + offsetY;
            // The label box is the shifted frame at Format's own position and size.
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(originX, originY, width, height);
            // Insets each side by half of Format.Stroke().Width().
            if (!Format.Stroke().IsEmpty())
            {
                textBounds.Inflate((-Format.Stroke().Width()) / 2f, (-Format.Stroke().Width()) / 2f);
            }
            // Left or TopLeft moves the box right by the font spacing without narrowing it, Right
            // or TopRight narrows it from the right, and other values leave it alone.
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
