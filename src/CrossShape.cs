/*
 * Builds the outline of a four-way arrow and returns it as one closed 32-point polygon. The
 * outline has a centre rectangle, and an arrow runs from each side of it to the middle of the
 * matching edge of the bounds. CreatePath sizes the shaft, the arrowheads and the rectangle from
 * the kcd list on Format.extra when that list has entries, and from fixed fractions otherwise.
 * Each point is measured from the bounds, so the outline is mirror-symmetric about both centre
 * lines.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using Diagramming;
using Graphics2;
using ShapeRendering5;

internal class CrossShape : ShapeRenderer
{
    internal CrossShape(RenderContext ctx, float x, float y, DiagramShape shape)
        : base(ctx, x, y, shape)
    {
    }

    /// <summary>
    /// Returns a new GraphicsPath on each call, so the caller owns it. The points run from the left
    /// tip through the top, right and bottom tips in turn.
    /// </summary>
    internal override GraphicsPath CreatePath(RectangleF bounds)
    {
        GraphicsPath graphicsPath = new GraphicsPath();
        float shaftWidth = 0f;
        float headWidth = 0f;
        float headLength = 0f;
        float innerHeight = 0f;
        float innerWidth = 0f;
        // All 32 slots, 0 to 31, are filled below, so no point stays at its default of (0,0).
        PointF[] points = new PointF[32];
        float minSide = Math.Min(bounds.Width, bounds.Height);
        // This reads kcd[0..3]; entries a shorter list lacks take the defaults below. Shaft width,
        // head half-width and head length scale by the shorter side. kcd[3] sizes the centre box
        // against each axis separately, so the box follows the aspect of the bounds.
        if (Format.extra != null && Format.extra.kcd.Count > 0)
        {
            // kcd values are in hundred-thousandths, so a value of 18515 gives 0.18515 of the
            // shorter side. kcd[0] needs no count check because the guard above already requires
            // at least one entry.
            shaftWidth = minSide * (Convert.ToSingle(Format.extra.kcd[0]) / 100000f);
            headWidth = minSide * (Format.extra.kcd.Count > 1 ? Convert.ToSingle(Format.extra.kcd[1]) : 18515f) / 100000f;
            headLength = minSide * (Format.extra.kcd.Count > 2 ? Convert.ToSingle(Format.extra.kcd[2]) : 18515f) / 100000f;
            innerHeight = bounds.Height * (Format.extra.kcd.Count > 3 ? Convert.ToSingle(Format.extra.kcd[3]) : 48123f) / 100000f;
            innerWidth = bounds.Width * (Format.extra.kcd.Count > 3 ? Convert.ToSingle(Format.extra.kcd[3]) : 48123f) / 100000f;
        }
        else
        {
            // These defaults match the kcd fallbacks, since 0.18515 equals 18515/100000. Example:
            // bounds of 200 by 100 give minSide 100. That makes the shaft 18.515, the head
            // half-width 18.515 and the head length 18.515, and the centre rectangle 96.246 wide
            // and 48.123 high.
            shaftWidth = minSide * 0.18515f;
            headWidth = minSide * 18515f / 100000f;
            headLength = minSide * 18515f / 100000f;
            innerHeight = bounds.Height * 48123f / 100000f;
            innerWidth = bounds.Width * 48123f / 100000f;
        }
        // Left arrow: the tip is at the middle of the left edge, and the head corners sit
        // headWidth above and below it at x = headLength. The shaft lies shaftWidth/2 either side
        // of the centre line. In the example above, point 1 sits at (X+18.515, Y+31.485).
        points[0] = new PointF(bounds.X, bounds.Y + bounds.Height / 2f);
        points[1] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - headWidth);
        points[2] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        // Points 3 and 4 step from the shaft to the top-left corner of the centre rectangle. That
        // corner is inset (Width - innerWidth)/2 from the left edge and (Height - innerHeight)/2
        // from the top edge.
        points[3] = new PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        points[4] = new PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f);
        points[5] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f);
        points[6] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + headLength);
        // The top arrowhead's corners lie headWidth either side of the vertical centre line,
        // because (Width - 2*headWidth)/2 equals Width/2 - headWidth.
        points[7] = new PointF(bounds.X + (bounds.Width - 2f * headWidth) / 2f, bounds.Y + headLength);
        points[8] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y);
        points[9] = new PointF(bounds.X + bounds.Width / 2f + headWidth, bounds.Y + headLength);
        points[10] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + headLength);
        points[11] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f);
        // Width - (Width - innerWidth)/2 is the right side of the centre rectangle, so points 12
        // and 13 mirror points 4 and 3.
        points[12] = new PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + (bounds.Height - innerHeight) / 2f);
        points[13] = new PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        points[14] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - shaftWidth / 2f);
        points[15] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f - headWidth);
        points[16] = new PointF(bounds.X + bounds.Width, bounds.Y + bounds.Height / 2f);
        // Points 17 to 31 mirror points 15 to 1 about the horizontal centre line. They use
        // +headWidth and +shaftWidth/2 below the centre where the top half uses minus.
        points[17] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + headWidth);
        points[18] = new PointF(bounds.X + bounds.Width - headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[19] = new PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[20] = new PointF(bounds.X + (bounds.Width - (bounds.Width - innerWidth) / 2f), bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
        points[21] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
        points[22] = new PointF(bounds.X + bounds.Width / 2f + shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
        points[23] = new PointF(bounds.X + bounds.Width / 2f + headWidth, bounds.Y + bounds.Height - headLength);
        points[24] = new PointF(bounds.X + bounds.Width / 2f, bounds.Y + bounds.Height);
        points[25] = new PointF(bounds.X + (bounds.Width - 2f * headWidth) / 2f, bounds.Y + bounds.Height - headLength);
        points[26] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + bounds.Height - headLength);
        points[27] = new PointF(bounds.X + bounds.Width / 2f - shaftWidth / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
        points[28] = new PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + (bounds.Height - innerHeight) / 2f + innerHeight);
        points[29] = new PointF(bounds.X + (bounds.Width - innerWidth) / 2f, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[30] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + shaftWidth / 2f);
        points[31] = new PointF(bounds.X + headLength, bounds.Y + bounds.Height / 2f + headWidth);
        // AddPolygon closes the figure from point 31 back to the left tip at point 0.
        graphicsPath.AddPolygon(points);
        return graphicsPath;
    }
}
