/*
 * Builds the outline of a horizontal block arrow with a notched tail as one eight-point polygon: a
 * shaft band centred vertically, a triangular head at one end and a V notch cut into the tail.
 * Proportions come from Format.extra.kcd values scaled so 100000 stands for the full side, with
 * fallbacks when there are no values. Format.ZOrder picks the pointing direction.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

internal class ArrowShape : ShapeRenderer
{
    internal ArrowShape(RenderContext ctx, float x, float y, DiagramShape shape)
        : base(ctx, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float shaftHeight = 0f;
        float headLength = 0f;
        float minSide = Math.Min(width, height);
        // Both branches reduce to shaftHeight = height * kcd[0] / 100000, because minSide is width
        // exactly when height > width; e.g. width 100, height 200 and kcd[0] 50000 give 100 *
        // 50000 / 50000 = 100, half the height.
        if (Format.extra != null && Format.extra.kcd.Count > 0)
        {
            if (height > width)
                shaftHeight = minSide * (Convert.ToSingle(Format.extra.kcd[0]) / (100000f * width / height));
            else
                shaftHeight = minSide * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
            headLength = Format.extra.kcd.Count > 1 ? minSide * Convert.ToSingle(Format.extra.kcd[1]) / 100000f : minSide * 0.5f;
        }
        else
        {
            if (height > width)
                shaftHeight = minSide * (50000f / (100000f * width / height));
            else
                shaftHeight = minSide * 0.5f;
            headLength = minSide * 0.5f;
        }
        GraphicsPath graphicsPath = new GraphicsPath();
        float shaftTop = (height - shaftHeight) / 2f;
        // shaftTop + shaftHeight / 2 equals height / 2, so the notch depth is headLength scaled by
        // shaftHeight / height; with height 100, shaft 50 and head 50 it is 25.
        float notchDepth = shaftHeight / 2f / (shaftTop + shaftHeight / 2f) * headLength;
        PointF[] points = new PointF[8];
        // Values 1 and 2 point the head right, 3 and 4 point it left; any other value leaves every
        // point at its default (0,0).
        switch (Format.ZOrder)
        {
            case 1:
            case 2:
                points[0] = new PointF(x, y + shaftTop);
                points[1] = new PointF(x + width - headLength, y + shaftTop);
                points[2] = new PointF(x + width - headLength, y);
                points[3] = new PointF(x + width, y + height / 2f);
                points[4] = new PointF(x + width - headLength, y + height);
                points[5] = new PointF(x + width - headLength, y + height - shaftTop);
                points[6] = new PointF(x, y + height - shaftTop);
                points[7] = new PointF(x + notchDepth, y + shaftTop + shaftHeight / 2f);
                break;
            case 3:
            case 4:
                points[0] = new PointF(x + width, y + shaftTop);
                points[1] = new PointF(x + headLength, y + shaftTop);
                points[2] = new PointF(x + headLength, y);
                points[3] = new PointF(x, y + height / 2f);
                points[4] = new PointF(x + headLength, y + height);
                points[5] = new PointF(x + headLength, y + height - shaftTop);
                points[6] = new PointF(x + width, y + height - shaftTop);
                points[7] = new PointF(x + width - notchDepth, y + shaftTop + shaftHeight / 2f);
                break;
        }
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
