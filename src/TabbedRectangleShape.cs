/*
 * Builds one 12-point polygon for a bent arrow with a head at each end. An L-shaped shaft turns a
 * corner; one arm ends in a head that points up or down, and the other ends in a head that points
 * left or right. Sizes come from kcd as fractions of the shorter side over 100000, each defaulting
 * to a quarter, with no special cases for extreme values. Format.ZOrder picks which corner the L
 * bends around, and so where both heads sit.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

internal class TabbedRectangleShape : ShapeRenderer
{
    internal TabbedRectangleShape(RenderContext ctx, float x, float y, DiagramShape shape)
        : base(ctx, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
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
        }
        else
        {
            shaftWidth = minSide * 0.25f;
            headWidth = minSide * 0.25f;
            headLength = minSide * 0.25f;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        // shaftOffset is the gap between a head's outer edge and the shaft edge, which centres the
        // shaft of width shaftWidth inside each head of width 2 * headWidth.
        float shaftOffset = headWidth - shaftWidth / 2f;
        PointF[] points = new PointF[12];
        switch (Format.ZOrder)
        {
            // Head pointing up at the top-right and head pointing left at the bottom-left, bending
            // at the bottom-right. With width = height = 100 and defaults, the heads tip at (75,0)
            // and (0,75), the outer corner is (87.5,87.5) and the inner corner is (62.5,62.5), so
            // both arms are 25 wide.
            case 1:
                points[0] = new PointF(x + (width - 2f * headWidth), y + headLength);
                points[1] = new PointF(x + (width - headWidth), y);
                points[2] = new PointF(x + width, y + headLength);
                points[3] = new PointF(x + (width - shaftOffset), y + headLength);
                points[4] = new PointF(x + (width - shaftOffset), y + (height - shaftOffset));
                points[5] = new PointF(x + headLength, y + (height - shaftOffset));
                points[6] = new PointF(x + headLength, y + height);
                points[7] = new PointF(x, y + (height - headWidth));
                points[8] = new PointF(x + headLength, y + (height - 2f * headWidth));
                points[9] = new PointF(x + headLength, y + (height - 2f * headWidth + shaftOffset));
                points[10] = new PointF(x + (width - 2f * headWidth + shaftOffset), y + (height - 2f * headWidth + shaftOffset));
                points[11] = new PointF(x + (width - 2f * headWidth + shaftOffset), y + headLength);
                break;
            // Vertical mirror of case 1: the head points down at the bottom-right and the side
            // head points left near the top, bending at the top-right.
            case 2:
                points[0] = new PointF(x + (width - 2f * headWidth), y + height - headLength);
                points[1] = new PointF(x + (width - headWidth), y + height);
                points[2] = new PointF(x + width, y + height - headLength);
                points[3] = new PointF(x + (width - shaftOffset), y + height - headLength);
                points[4] = new PointF(x + (width - shaftOffset), y + shaftOffset);
                points[5] = new PointF(x + headLength, y + shaftOffset);
                points[6] = new PointF(x + headLength, y);
                points[7] = new PointF(x, y + headWidth);
                points[8] = new PointF(x + headLength, y + 2f * headWidth);
                points[9] = new PointF(x + headLength, y + 2f * headWidth - shaftOffset);
                points[10] = new PointF(x + (width - 2f * headWidth + shaftOffset), y + 2f * headWidth - shaftOffset);
                points[11] = new PointF(x + (width - 2f * headWidth + shaftOffset), y + height - headLength);
                break;
            // Horizontal mirror of case 2: the head points down at the bottom-left and the side
            // head points right near the top, bending at the top-left.
            case 3:
                points[0] = new PointF(x + 2f * headWidth, y + height - headLength);
                points[1] = new PointF(x + headWidth, y + height);
                points[2] = new PointF(x, y + height - headLength);
                points[3] = new PointF(x + shaftOffset, y + height - headLength);
                points[4] = new PointF(x + shaftOffset, y + shaftOffset);
                points[5] = new PointF(x + width - headLength, y + shaftOffset);
                points[6] = new PointF(x + width - headLength, y + 0);
                points[7] = new PointF(x + width, y + headWidth);
                points[8] = new PointF(x + width - headLength, y + 2f * headWidth);
                points[9] = new PointF(x + width - headLength, y + 2f * headWidth - shaftOffset);
                points[10] = new PointF(x + 2f * headWidth - shaftOffset, y + 2f * headWidth - shaftOffset);
                points[11] = new PointF(x + 2f * headWidth - shaftOffset, y + height - headLength);
                break;
            // Horizontal mirror of case 1: the head points up at the top-left and the side head
            // points right near the bottom, bending at the bottom-left.
            case 4:
                points[0] = new PointF(x + 2f * headWidth, y + headLength);
                points[1] = new PointF(x + headWidth, y + 0);
                points[2] = new PointF(x, y + headLength);
                points[3] = new PointF(x + shaftOffset, y + headLength);
                points[4] = new PointF(x + shaftOffset, y + height - shaftOffset);
                points[5] = new PointF(x + width - headLength, y + height - shaftOffset);
                points[6] = new PointF(x + width - headLength, y + height);
                points[7] = new PointF(x + width, y + height - headWidth);
                points[8] = new PointF(x + width - headLength, y + height - 2f * headWidth);
                points[9] = new PointF(x + width - headLength, y + height - 2f * headWidth + shaftOffset);
                points[10] = new PointF(x + 2f * headWidth - shaftOffset, y + height - 2f * headWidth + shaftOffset);
                points[11] = new PointF(x + 2f * headWidth - shaftOffset, y + headLength);
                break;
        }
        // Any ZOrder outside 1 to 4 leaves all 12 points at (0,0).
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
