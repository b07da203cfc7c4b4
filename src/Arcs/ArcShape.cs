/*
 * Models an elliptical arc by the corner and size of its bounding box, a start angle and a sweep
 * in degrees, and turns it into cubic Bézier segments. ToBeziers splits the sweep into pieces of
 * at most 45 degrees and hands each one to BuildSegment. BuildSegment places the end points with
 * PointAt and derives control points from the tangent at each end. All geometry is measured from
 * OffsetCenter, with HalfRadii as the semi-axes.
 */
namespace Arcs {
  using System;
  using System.Drawing;

  using bjs;

  using Geometry7;

  using ll;

  internal class ArcShape : DrawItem {
    private PointF center;
    private SizeF radii;
    private float startAngle;
    private float sweepAngle;

    public PointF StartPoint() {
      return this.PointAt((float)MathUtil.DegreesToRadians(this.StartAngle()));
    }

    public PointF EndPoint() {
      return this.PointAt((float)MathUtil.DegreesToRadians(this.StartAngle() + this.SweepAngle()));
    }

    public PathPoint[] ToBeziers() {
      float step = 45f;
      if (this.SweepAngle() < 0) {
        step = -step;
      }

      // There is one piece per full 45 degrees plus one, so a 100 degree sweep gives 3 pieces of
      // 45, 45 and 10. The cap of eight limits the result to at most 360 degrees.
      int count = (int)(this.SweepAngle() / step) + 1;
      count = Math.Min(count, 8);

      PathPoint[] segments = new PathPoint[count];

      float angle = this.StartAngle();

      for (int index = 0; index < count; index++) {
        // Takes a full step or whatever remains up to the end angle, keeping the sign of the
        // sweep.
        float sweep = Math.Sign(step) * Math.Min(Math.Abs(step), Math.Abs(this.StartAngle() + this.SweepAngle() - angle));
        ref PathPoint segment = ref segments[index];
        segment = this.BuildSegment(angle, sweep);

        angle += sweep;
      }

      return segments;
    }

    private PathPoint BuildSegment(float start, float sweep) {
      start = (float)MathUtil.DegreesToRadians(start);
      sweep = (float)MathUtil.DegreesToRadians(sweep);
      float startEta = this.EllipseAngle(start);
      float endEta = this.EllipseAngle(start + sweep);
      // Atan2 returns angles in (-π, π], so the end angle is shifted by a full turn to run in the
      // same direction as the sweep.
      if (sweep > 0 && endEta < startEta) {
        endEta += (float)(2 * Math.PI);
      } else if (sweep < 0 && endEta > startEta) {
        endEta -= (float)(2 * Math.PI);
      }
      float delta = endEta - startEta;
      float half = delta / 2;
      // This is the usual length factor for approximating an elliptical arc with one cubic curve,
      // and it grows with the arc's parametric extent.
      float factor = (float)((Math.Sin(delta) * (Math.Sqrt(4 + (3 * Math.Pow(Math.Tan(half), 2))) - 1)) / 3);

      PathPoint segment;
      segment = new PathPoint();
      segment.SetStartPoint(this.PointAt(start));
      segment.SetEndPoint(this.PointAt(start + sweep));
      // The derivative of (a·cos η, −b·sin η) gives the tangent. Both control points lie along it,
      // scaled by the factor: forward from the start point and backward from the end point.
      segment.SetControl1(new PointF(segment.GetStartPoint().X - (factor * this.HalfRadii().Width * (float)Math.Sin(startEta)), segment.GetStartPoint().Y - (factor * this.HalfRadii().Height * (float)Math.Cos(startEta))));
      segment.SetControl2(new PointF(segment.GetEndPoint().X + (factor * this.HalfRadii().Width * (float)Math.Sin(endEta)), segment.GetEndPoint().Y + (factor * this.HalfRadii().Height * (float)Math.Cos(endEta))));

      return segment;
    }

    private PointF PointAt(float angle) {
      float eta = this.EllipseAngle(angle);
      // Y is subtracted, so positive angles run upward on a surface whose y axis points down.
      return new PointF(this.OffsetCenter().X + (this.HalfRadii().Width * (float)Math.Cos(eta)), this.OffsetCenter().Y - (this.HalfRadii().Height * (float)Math.Sin(eta)));
    }

    private float EllipseAngle(float angle) {
      // Scales the sine and cosine by the inverse semi-axes, so the returned parametric angle
      // lands on the ray at the given polar angle.
      return (float)Math.Atan2(1 / this.HalfRadii().Height * Math.Sin(angle), 1 / this.HalfRadii().Width * Math.Cos(angle));
    }

    public PointF Center() {
      return this.center;
    }

    public void SetCenter(PointF center) {
      this.center = center;
    }

    public SizeF Radii() {
      return this.radii;
    }

    public void SetRadii(SizeF radii) {
      this.radii = radii;
    }

    public float StartAngle() {
      return this.startAngle;
    }

    public void SetStartAngle(float angle) {
      this.startAngle = angle;
    }

    public float SweepAngle() {
      return this.sweepAngle;
    }

    public void SetSweepAngle(float angle) {
      this.sweepAngle = angle;
    }

    public SizeF HalfRadii() {
      return new SizeF(this.Radii().Width / 2, this.Radii().Height / 2);
    }

    public PointF OffsetCenter() {
      // Center() acts as the corner of the bounding box, and the real center lies half the size
      // further on.
      return new PointF(this.Center().X + this.HalfRadii().Width, this.Center().Y + this.HalfRadii().Height);
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitNote(this);
    }
  }
}
