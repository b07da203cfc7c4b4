/*
 * Builds a block arrow inside the Bounds passed to CreatePath: a centred rectangular shaft joined
 * to a triangular head, closed as a seven-point figure. Adjust value 0 sets the shaft width as a
 * fraction of Bounds.Width. Adjust value 1 sets the head length as a fraction of the shorter side.
 * Format.ZOrder chooses whether the tip points down (1 or 4) or up (2 or 3), and two degenerate
 * sizes return early with simpler figures.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.Callouts
{
  internal class CalloutShape : ShapeRendering5.ShapeRenderer
  {
    internal CalloutShape(Graphics2.RenderContext From, float CWidth, float CHeight, Diagramming.DiagramShape To)
      : base(From, CWidth, CHeight, To)
    {
      Runtime3.Bootstrap.EnsureInitialized();
    }

    internal override GraphicsPath CreatePath(RectangleF Bounds)
    {
      float x = 0.0f;
      float y = 0.0f;
      PointF[] pointFArray = null;
      GraphicsPath graphicsPath = null;
      int orientation = 0;
      if (!Config2.FeatureFlags.IsEnabled(12356))
      {
        x = 1f;
        y = 1f;
        pointFArray = new PointF[7];
        graphicsPath = new GraphicsPath();
        if (this.Format.extra != null)
        {
          // Adjust values are read only when at least two are present. With exactly one, that
          // value is ignored and both defaults apply: a shaft half the width and a head half the
          // shorter side.
          if (this.Format.extra.AdjustValues.Count > 1)
          {
            // x is the shaft width in 1/100000 of Bounds.Width; for example, 50000 on a box 100
            // wide gives 50.
            x = Bounds.Width * System.Convert.ToSingle(this.Format.extra.AdjustValues[0]) / 100000f;
            // num1 is the height-to-width ratio when the box is taller than wide, otherwise 1, so
            // the head length (Height − y) equals the shorter side times adjust value 1 / 100000.
            // Example: a 100 × 200 box with 50000 gives num1 2 and y = 200 × (1 − 50000/200000) =
            // 150, a 50-unit head. A 200 × 100 box gives num1 1 and y 50, again a 50-unit head.
            float num1 = Bounds.Height <= Bounds.Width ? 1f : Bounds.Height / Bounds.Width;
            y = Bounds.Height * (1f - (this.Format.extra.AdjustValues.Count > 1 ? System.Convert.ToSingle(this.Format.extra.AdjustValues[1]) : 50000f) / (100000f * num1));
          }
          else
          {
            x = Bounds.Width * 0.5f;
            float num2 = Bounds.Height <= Bounds.Width ? 1f : Bounds.Height / Bounds.Width;
            y = Bounds.Height * (1f - 50000f / (100000f * num2));
          }
        }
        else
        {
          x = Bounds.Width * 0.5f;
          float num3 = Bounds.Height <= Bounds.Width ? 1f : Bounds.Height / Bounds.Width;
          y = Bounds.Height * (1f - 50000f / (100000f * num3));
        }
        // A shaft width of zero or less with a zero head length (y equal to the full height)
        // leaves no arrow body. What is returned instead is open lines: a top edge and a vertical
        // line from its middle down to the bottom centre, with no CloseFigure.
        if (x <= 0f && y == Bounds.Height)
        {
          pointFArray[0] = new PointF(Bounds.X, Bounds.Y);
          pointFArray[1] = new PointF(Bounds.X + Bounds.Width / 2f, Bounds.Y);
          pointFArray[2] = new PointF(Bounds.Width + Bounds.X, Bounds.Y);
          pointFArray[3] = new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Height + Bounds.Y);
          graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
          graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
          graphicsPath.AddLine(pointFArray[1], pointFArray[3]);
          return graphicsPath;
        }
        // A shaft width of zero or less with a head filling the whole height reduces the shape to
        // a triangle, whatever ZOrder is. Its apex is at the top centre and its base runs along
        // the bottom edge.
        if (x <= 0f && y <= 0f)
        {
          pointFArray[0] = new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Y);
          pointFArray[1] = new PointF(Bounds.Width + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[2] = new PointF(Bounds.X, Bounds.Height + Bounds.Y);
          graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
          graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
          graphicsPath.AddLine(pointFArray[2], pointFArray[0]);
          return graphicsPath;
        }
        orientation = this.Format.ZOrder;
      }
      // Cases 1 and 4 build the same down-pointing arrow: a shaft of width x centred from the top
      // down to y, wings out to both edges at y, and the tip at the bottom centre. Cases 2 and 3
      // build the same arrow pointing up, with the head base at Height − y. For 100 × 200 with
      // defaults, case 1 runs the shaft from 25 to 75 down to 150 with the tip at (50, 200), and
      // case 2 puts the head base at 50.
      switch (orientation)
      {
        case 1:
          // Every point adds Bounds.X and Bounds.Y, so the outline is placed inside the caller's
          // rectangle rather than at the origin.
          pointFArray[0] = new PointF((Bounds.Width - x) / 2f + Bounds.X, Bounds.Y);
          pointFArray[1] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, Bounds.Y);
          pointFArray[2] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, y + Bounds.Y);
          pointFArray[3] = new PointF(Bounds.Width + Bounds.X, y + Bounds.Y);
          pointFArray[4] = new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[5] = new PointF(Bounds.X, y + Bounds.Y);
          pointFArray[6] = new PointF((Bounds.Width - x) / 2f + Bounds.X, y + Bounds.Y);
          break;
        case 2:
          pointFArray[0] = new PointF(Bounds.X, Bounds.Height - y + Bounds.Y);
          pointFArray[1] = new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Y);
          pointFArray[2] = new PointF(Bounds.Width + Bounds.X, Bounds.Height - y + Bounds.Y);
          pointFArray[3] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, Bounds.Height - y + Bounds.Y);
          pointFArray[4] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[5] = new PointF((Bounds.Width - x) / 2f + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[6] = new PointF((Bounds.Width - x) / 2f + Bounds.X, Bounds.Height - y + Bounds.Y);
          break;
        case 3:
          pointFArray[0] = new PointF(Bounds.X, Bounds.Height - y + Bounds.Y);
          pointFArray[1] = new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Y);
          pointFArray[2] = new PointF(Bounds.Width + Bounds.X, Bounds.Height - y + Bounds.Y);
          pointFArray[3] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, Bounds.Height - y + Bounds.Y);
          pointFArray[4] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[5] = new PointF((Bounds.Width - x) / 2f + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[6] = new PointF((Bounds.Width - x) / 2f + Bounds.X, Bounds.Height - y + Bounds.Y);
          break;
        case 4:
          pointFArray[0] = new PointF((Bounds.Width - x) / 2f + Bounds.X, Bounds.Y);
          pointFArray[1] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, Bounds.Y);
          pointFArray[2] = new PointF((Bounds.Width - x) / 2f + x + Bounds.X, y + Bounds.Y);
          pointFArray[3] = new PointF(Bounds.Width + Bounds.X, y + Bounds.Y);
          pointFArray[4] = new PointF(Bounds.Width / 2f + Bounds.X, Bounds.Height + Bounds.Y);
          pointFArray[5] = new PointF(Bounds.X, y + Bounds.Y);
          pointFArray[6] = new PointF((Bounds.Width - x) / 2f + Bounds.X, y + Bounds.Y);
          break;
      }
      // Seven lines join the points in order and lead back to the first, and CloseFigure then
      // marks the figure closed for filling and stroke joins.
      graphicsPath.AddLine(pointFArray[0], pointFArray[1]);
      graphicsPath.AddLine(pointFArray[1], pointFArray[2]);
      graphicsPath.AddLine(pointFArray[2], pointFArray[3]);
      graphicsPath.AddLine(pointFArray[3], pointFArray[4]);
      graphicsPath.AddLine(pointFArray[4], pointFArray[5]);
      graphicsPath.AddLine(pointFArray[5], pointFArray[6]);
      graphicsPath.AddLine(pointFArray[6], pointFArray[0]);
      graphicsPath.CloseFigure();
      return graphicsPath;
    }
  }
}
