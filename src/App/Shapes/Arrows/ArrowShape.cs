/*
 * Builds the outline of an arrow as one eleven-point polygon in a GraphicsPath: a full-width
 * rectangular box at one end and a centred shaft ending in a triangular head at the other.
 * CreatePath takes the size from Format.Bounds() and the offset from TextInsetTop and
 * TextInsetRight, not from its Bounds argument. It reads up to four adjust values, each scaled by
 * 1/100000, and Format.ZOrder chooses which way the arrow points.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Shapes.Arrows
{
  internal class ArrowShape : ShapeRendering5.ShapeRenderer
  {
    internal ArrowShape(Graphics2.RenderContext From, float CWidth, float CHeight, Diagramming.DiagramShape To)
      : base(From, CWidth, CHeight, To)
    {
      Runtime3.Bootstrap.EnsureInitialized();
    }

    internal override GraphicsPath CreatePath(RectangleF Bounds)
    {
      float x = 0.0f;
      float y = 0.0f;
      float width = 0.0f;
      float height = 0.0f;
      float num1 = 0.0f;
      float num2 = 0.0f;
      float num3 = 0.0f;
      float num6 = 0.0f;
      float num7 = 0.0f;
      // When feature flag 12352 is set, every size and offset stays zero, so every vertex lands on
      // (0, 0).
      if (!Config2.FeatureFlags.IsEnabled(12352))
      {
        x = this.TextInsetTop;
        y = this.TextInsetRight;
        RectangleF bounds1 = this.Format.Bounds();
        width = bounds1.Width;
        RectangleF bounds2 = this.Format.Bounds();
        height = bounds2.Height;
        float num4;
        // Shaft width, head width and head length all scale with the shorter side, so the arrow
        // keeps its proportions in a tall or a wide box. The box height (num4) scales with the
        // height alone.
        float num9 = System.Math.Min(width, height);
        if (this.Format.extra != null)
        {
          if (this.Format.extra.AdjustValues.Count > 0)
          {
            num1 = num9 * (System.Convert.ToSingle(this.Format.extra.AdjustValues[0]) / 100000f);
            // Entries past index 3 are ignored. A missing entry falls back to 25% of the shorter
            // side, or to 66.019% of the height for the box.
            num2 = this.Format.extra.AdjustValues.Count > 1 ? num9 * System.Convert.ToSingle(this.Format.extra.AdjustValues[1]) / 100000f : num9 * 0.25f;
            num3 = this.Format.extra.AdjustValues.Count > 2 ? num9 * System.Convert.ToSingle(this.Format.extra.AdjustValues[2]) / 100000f : num9 * 0.25f;
            num4 = this.Format.extra.AdjustValues.Count > 3 ? height * System.Convert.ToSingle(this.Format.extra.AdjustValues[3]) / 100000f : height * 0.66019f;
          }
          else
          {
            num1 = num9 * 0.25f;
            num2 = num9 * 0.25f;
            num3 = num9 * 0.25f;
            num4 = height * 0.66019f;
          }
        }
        else
        {
          num1 = num9 * 0.25f;
          num2 = num9 * 0.25f;
          num3 = num9 * 0.25f;
          num4 = height * 0.66019f;
        }
        num6 = num4;
        num7 = height - num3;
      }
      // num5 is how far each head wing sits in from the left or right edge, and num8 is the same
      // inset for the shaft, which keeps the shaft centred. Example: width 100 and height 200 with
      // defaults give num9 100, num1 = num2 = num3 = 25, num8 37.5, num5 25 and a box height of
      // 132.038.
      float num5 = width / 2f - num2;
      float num8 = width / 2f - num1 / 2f;
      PointF[] points = new PointF[11];
      GraphicsPath graphicsPath = new GraphicsPath();
      // ZOrder 2 or 3 puts the tip at the top and the box along the bottom. ZOrder 1 or 4 puts the
      // box at the top and the tip at the bottom; for the example, the head base is at y+175 and
      // the tip at (x+50, y+200). Any other value leaves all eleven points at (0, 0).
      switch (this.Format.ZOrder)
      {
        case 2:
        case 3:
          points[0] = new PointF(x, y + height - num6);
          points[1] = new PointF(x + num8, y + height - num6);
          points[2] = new PointF(x + num8, y + num3);
          points[3] = new PointF(x + num5, y + num3);
          points[4] = new PointF(x + width / 2f, y);
          points[5] = new PointF(x + width - num5, y + num3);
          points[6] = new PointF(x + width - num8, y + num3);
          points[7] = new PointF(x + width - num8, y + height - num6);
          points[8] = new PointF(x + width, y + height - num6);
          points[9] = new PointF(x + width, y + height);
          points[10] = new PointF(x, y + height);
          break;
        case 1:
        case 4:
          points[0] = new PointF(x, y);
          points[1] = new PointF(x, y + num6);
          points[2] = new PointF(x + num8, y + num6);
          points[3] = new PointF(x + num8, y + num7);
          points[4] = new PointF(x + num5, y + num7);
          points[5] = new PointF(x + width / 2f, y + height);
          points[6] = new PointF(x + width - num5, y + num7);
          points[7] = new PointF(x + width - num8, y + num7);
          points[8] = new PointF(x + width - num8, y + num6);
          points[9] = new PointF(x + width, y + num6);
          points[10] = new PointF(x + width, y);
          break;
      }
      graphicsPath.AddPolygon(points);
      return graphicsPath;
    }
  }
}
