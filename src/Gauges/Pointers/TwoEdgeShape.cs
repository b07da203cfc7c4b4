/*
 * Builds a path made of a rectangular frame and one straight line between two points, and draws a
 * label in a box placed the same way. CreatePath takes the two points from Format.juh.kcd, or from
 * default fractions of Format.Width() and Format.Height(). It shifts the frame and the line by how
 * far the points fall below zero and adds both to one GraphicsPath. DrawText repeats that
 * computation with the shape's own position and size to place the label. IsFlipped() controls
 * horizontal mirroring and IsGrouped() controls vertical mirroring.
 */
using System;
using System.Windows.Forms;
using System.Web;
using System.Management;



namespace Gauges.Pointers
{
    class TwoEdgeShape : ShapeRendering5.ShapeRenderer
    {
        internal TwoEdgeShape(Graphics2.RenderContext context, float x, float y, Diagramming.DiagramShape shape) : base(context, x, y, shape)
        {
        }

        internal override System.Drawing.Drawing2D.GraphicsPath CreatePath(System.Drawing.RectangleF bounds)
        {
            // Returns null in place of a path when atbg(12552) is true.
            if (Config2.FeatureFlags.atbg(12552) == true)
            {
                return null;
            }
            System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath();
            float left = bounds.X;
            float top = bounds.Y;
            float width = bounds.Width;
            float height = bounds.Height;
            float y1 = 0f;
            float x1 = 0f;
            float y2 = 0f;
            float x2 = 0f;
            // kcd is read as y,x pairs: indexes 0 and 2 are y, and 1 and 3 are x, each divided by
            // 100000 and multiplied by the height or width. A non-empty kcd needs at least four
            // entries.
            if (Format.juh != null)
            {
                if (Format.juh.kcd.Count > 0)
                {
                    y1 = System.Convert.ToSingle(Format.juh.kcd[0]) / 100000f * Format.Height();
                    x1 = System.Convert.ToSingle(Format.juh.kcd[1]) / 100000f * Format.Width();
                    y2 = System.Convert.ToSingle(Format.juh.kcd[2]) / 100000f * Format.Height();
                    x2 = System.Convert.ToSingle(Format.juh.kcd[3]) / 100000f * Format.Width();
                }
                else
                {
                    // With width 120 and height 80, the default points are about (-10, 15) and
                    // (-46, 90).
                    y1 = 0.1875f * Format.Height();
                    x1 = -0.08333f * Format.Width();
                    y2 = 1.125f * Format.Height();
                    x2 = -0.38333f * Format.Width();
                }
            }
            else
            {
                y1 = 0.1875f * Format.Height();
                x1 = -0.08333f * Format.Width();
                y2 = 1.125f * Format.Height();
                x2 = -0.38333f * Format.Width();
            }
            // Point positions scale by Format.Width() and Format.Height(), while the frame takes its
            // size from bounds.
            float startX = x1;
            float endX = x2;
            float startY = y1;
            float endY = y2;
            // With two points, each min and max is a single comparison. For the defaults, when
            // bounds is also 120 by 80, minX is about -46 and maxY is 90. That gives offsetX about
            // 46, offsetY 0, overflowX 0 and overflowY 10.
            float minX = ((startX > endX) ? endX : startX);
            float maxX = ((startX < endX) ? endX : startX);
            float minY = ((startY > endY) ? endY : startY);
            float maxY = ((startY < endY) ? endY : startY);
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
            // IsFlipped() mirrors x as width - x and sets offsetX to overflowX; IsGrouped() does
            // the same for y. Flipping the defaults gives x1 about 130 and x2 about 166 with
            // offsetX 0, because neither default x passes the right edge.
            if (Format.IsFlipped())
            {
                x1 = -x1 + width;
                x2 = -x2 + width;
                offsetX = overflowX;
            }
            if (Format.IsGrouped())
            {
                y1 = -y1 + height;
                y2 = -y2 + height;
                offsetY = overflowY;
            }
            float originX = left + offsetX;
            float originY = top + offsetY;
            System.Drawing.RectangleF frame = new System.Drawing.RectangleF(originX, originY, width, height);
            // AddRectangle adds the frame as a closed figure, then the line is added after it. The
            // line is measured from the shifted origin, so it moves with the frame.
            path.AddRectangle(frame);
            float lineStartX = originX + x1;
            float lineStartY = originY + y1;
            float lineEndX = originX + x2;
            float lineEndY = originY + y2;
            path.AddLine(lineStartX, lineStartY, lineEndX, lineEndY);
            return path;
        }

        internal override void DrawText()
        {
            // Returns without drawing the label when atbg(12556) is false.
            if (Config2.FeatureFlags.atbg(12556) == false)
            {
                return;
            }
            float left = Format.Left();
            float top = Format.Top();
            float width = Format.Width();
            float height = Format.Height();
            float y1 = 0f;
            float x1 = 0f;
            float y2 = 0f;
            float x2 = 0f;
            // Uses the same point rules as CreatePath, but width and height come from Format
            // rather than from a bounds argument.
            if (Format.juh != null && Format.juh.kcd.Count > 0)
            {
                y1 = System.Convert.ToSingle(Format.juh.kcd[0]) / 100000f * Format.Height();
                x1 = System.Convert.ToSingle(Format.juh.kcd[1]) / 100000f * Format.Width();
                y2 = System.Convert.ToSingle(Format.juh.kcd[2]) / 100000f * Format.Height();
                x2 = System.Convert.ToSingle(Format.juh.kcd[3]) / 100000f * Format.Width();
            }
            else
            {
                y1 = 0.1875f * Format.Height();
                x1 = -0.08333f * Format.Width();
                y2 = 1.125f * Format.Height();
                x2 = -0.38333f * Format.Width();
            }
            float startX = x1;
            float endX = x2;
            float startY = y1;
            float endY = y2;
            float minX = ((startX > endX) ? endX : startX);
            float maxX = ((startX < endX) ? endX : startX);
            float minY = ((startY > endY) ? endY : startY);
            float maxY = ((startY < endY) ? endY : startY);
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
            if (Format.IsFlipped())
            {
                x1 = -x1 + width;
                x2 = -x2 + width;
                offsetX = overflowX;
            }
            if (Format.IsGrouped())
            {
                y1 = -y1 + height;
                y2 = -y2 + height;
                offsetY = overflowY;
            }
            float originX = left + offsetX;
            float originY = top + offsetY;
            // The label box is the shifted frame at the shape's own position. It matches the frame
            // from CreatePath only when bounds equals Format's position and size.
            System.Drawing.RectangleF textBounds = new System.Drawing.RectangleF(originX, originY, width, height);
            // Insets each side by half of Format.Stroke().Width().
            if (!Format.Stroke().IsEmpty())
            {
                textBounds.Inflate((-Format.Stroke().Width()) / 2f, (-Format.Stroke().Width()) / 2f);
            }
            // Left or TopLeft moves the whole box right by the font spacing, Right or TopRight
            // narrows it by that spacing from the right, and any other value leaves it unchanged.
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
