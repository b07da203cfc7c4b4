/*
 * Builds a single 17-point polygon for a three-headed arrow: one head at the horizontal centre of
 * the top or bottom edge, a vertical shaft from it to a horizontal crossbar, and heads on the left
 * and right ends of that crossbar. kcd[0], kcd[1] and kcd[2] give shaft width, head half-width and
 * head length as fractions of the shorter side over 100000, each defaulting to a quarter.
 * Format.ZOrder 1 or 4 puts the lone head at the top with the crossbar along the bottom; 2 or 3
 * mirrors that vertically.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

internal class RoundedTabRectangleShape : ShapeRenderer
{
    internal RoundedTabRectangleShape(RenderContext ctx, float x, float y, DiagramShape shape)
        : base(ctx, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftWidth = 0f;
        float headWidth = 0f;
        float headLength = 0f;
        float minSide = Math.Min(width, height);
        if (Format.extra != null && Format.extra.kcd.Count > 0)
        {
            shaftWidth = minSide * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
            headWidth = minSide * (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 25000f) / 100000f;
            headLength = minSide * (Format.extra.kcd.Count > 2 ? Convert.ToSingle(Format.extra.kcd[2]) : 25000f) / 100000f;
            // A head half-width of exactly 50000 flattens the heads to zero length, and a
            // half-width of 0 collapses the shaft to zero width; these checks run after the values
            // above are set, so they override them.
            if (Format.extra.kcd.Count > 1 && Convert.ToSingle(Format.extra.kcd[1]) == 50000f)
                headLength = 0f;
            if (Format.extra.kcd.Count > 1 && Convert.ToSingle(Format.extra.kcd[1]) == 0f)
                shaftWidth = 0f;
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
        }
        // headInset centres the top head's 2 * headWidth span, shaftInset centres the vertical
        // shaft, and shaftOffset centres the crossbar inside each side head's span.
        float headInset = width / 2f - headWidth;
        float headDepth = headLength;
        float halfShaft = shaftWidth / 2f;
        float shaftOffset = headWidth - shaftWidth / 2f;
        float shaftInset = width / 2f - halfShaft;
        PointF[] points = new PointF[17];
        switch (Format.ZOrder)
        {
            case 1:
            case 4:
                // Worked case, width = height = 100 with defaults of 25 each: the top head runs
                // (25,25)-(50,0)-(75,25), the vertical shaft spans x 37.5 to 62.5, the side heads
                // span y 50 to 100 with tips at (0,75) and (100,75), and the crossbar spans y 62.5
                // to 87.5.
                points[0] = new PointF(x + headInset, y + headDepth);
                points[1] = new PointF(x + width / 2f, y + 0f);
                points[2] = new PointF(x + width - headInset, y + headDepth);
                points[3] = new PointF(x + width - shaftInset, y + headDepth);
                points[4] = new PointF(x + width - shaftInset, y + height - shaftOffset - 2f * halfShaft);
                points[5] = new PointF(x + width - headDepth, y + height - shaftOffset - 2f * halfShaft);
                points[6] = new PointF(x + width - headDepth, y + height - 2f * shaftOffset - 2f * halfShaft);
                points[7] = new PointF(x + width, y + height - shaftOffset - halfShaft);
                points[8] = new PointF(x + width - headDepth, y + height);
                points[9] = new PointF(x + width - headDepth, y + height - shaftOffset);
                points[10] = new PointF(x + headDepth, y + height - shaftOffset);
                points[11] = new PointF(x + headDepth, y + height);
                points[12] = new PointF(x + 0f, y + height - shaftOffset - halfShaft);
                points[13] = new PointF(x + headDepth, y + height - 2f * shaftOffset - 2f * halfShaft);
                points[14] = new PointF(x + headDepth, y + height - shaftOffset - 2f * halfShaft);
                points[15] = new PointF(x + shaftInset, y + height - shaftOffset - 2f * halfShaft);
                points[16] = new PointF(x + shaftInset, y + headDepth);
                break;
            case 2:
            case 3:
                // Mirror of the case above: the lone head tips at the bottom edge, and the side
                // heads span y to y + 2 * headWidth at the top.
                points[0] = new PointF(x + headInset, y + height - headDepth);
                points[1] = new PointF(x + width / 2f, y + height);
                points[2] = new PointF(x + width - headInset, y + height - headDepth);
                points[3] = new PointF(x + width - shaftInset, y + height - headDepth);
                points[4] = new PointF(x + width - shaftInset, y + shaftOffset + shaftWidth);
                points[5] = new PointF(x + width - headDepth, y + shaftOffset + shaftWidth);
                points[6] = new PointF(x + width - headDepth, y + 2f * headWidth);
                points[7] = new PointF(x + width, y + headWidth);
                points[8] = new PointF(x + width - headDepth, y + 0f);
                points[9] = new PointF(x + width - headDepth, y + shaftOffset);
                points[10] = new PointF(x + headDepth, y + shaftOffset);
                points[11] = new PointF(x + headDepth, y + 0f);
                points[12] = new PointF(x + 0f, y + headWidth);
                points[13] = new PointF(x + headDepth, y + 2f * headWidth);
                points[14] = new PointF(x + headDepth, y + 2f * headWidth - shaftOffset);
                points[15] = new PointF(x + shaftInset, y + 2f * headWidth - shaftOffset);
                points[16] = new PointF(x + shaftInset, y + height - headDepth);
                break;
        }
        // Any ZOrder outside 1 to 4 leaves all 17 points at (0,0).
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
