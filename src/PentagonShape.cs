/*
 * Builds a pentagon with one side pulled to a point at mid-height, like a box with a chevron end.
 * The point's depth is kcd[0] / 100000 of the shorter side, or half of that side when there are no
 * values, and Format.ZOrder puts the point on the right or the left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

internal class PentagonShape : ShapeRenderer
{
    internal PentagonShape(RenderContext ctx, float x, float y, DiagramShape shape)
        : base(ctx, x, y, shape)
    {
    }

    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        float x = bounds.X;
        float y = bounds.Y;
        float width = bounds.Width;
        float height = bounds.Height;
        float pointDepth = 0f;
        float minSide = Math.Min(width, height);
        if (Format.extra != null && Format.extra.kcd.Count > 0)
            pointDepth = minSide * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
        else
            pointDepth = minSide * 0.5f;
        GraphicsPath graphicsPath = new GraphicsPath();
        PointF[] points = new PointF[5];
        switch (Format.ZOrder)
        {
            case 1:
            case 2:
                points[0] = new PointF(x, y);
                points[1] = new PointF(x + width - pointDepth, y);
                // The tip sits at mid-height on the right edge; with width 200, height 100 and
                // depth 50 the shoulders are at x + 150.
                points[2] = new PointF(x + width, y + height / 2f);
                points[3] = new PointF(x + width - pointDepth, y + height);
                points[4] = new PointF(x, y + height);
                graphicsPath.AddPolygon(points);
                break;
            case 3:
            case 4:
                points[0] = new PointF(x + width, y);
                points[1] = new PointF(x + pointDepth, y);
                points[2] = new PointF(x, y + height / 2f);
                points[3] = new PointF(x + pointDepth, y + height);
                points[4] = new PointF(x + width, y + height);
                // This direction adds five joined lines instead of a polygon, so the figure ends
                // back at points[0] without an explicit close; any ZOrder outside 1 to 4 returns
                // an empty path.
                graphicsPath.AddLine(points[0], points[1]);
                graphicsPath.AddLine(points[1], points[2]);
                graphicsPath.AddLine(points[2], points[3]);
                graphicsPath.AddLine(points[3], points[4]);
                graphicsPath.AddLine(points[4], points[0]);
                break;
        }
        return graphicsPath;
    }
}
