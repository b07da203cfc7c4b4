/*
 * Builds open or closed figures from point arrays, starting at an anchor point and holding the
 * path pieces as children. FromPoints sets the anchor to the first point and adds the remaining
 * points as one polyline. BuildBezier does the same for cubic curves, wrapping each curve in its
 * own CurveGroup. The Append methods add more pieces to an existing figure and leave its anchor
 * alone.
 */
namespace Curves {
  using System.Drawing;

  internal class BezierFigure : kz.LayoutElement {
    private PointF anchor;
    private bool closed;

    //--- Constructors: -----------------------------------------------------------------------------

    public BezierFigure() {
    }

    public BezierFigure(PointF anchor) {
      this.anchor = anchor;
    }

    public PointF GetAnchor() {
      return this.anchor;
    }

    public void SetAnchor(PointF anchor) {
      this.anchor = anchor;
    }

    public bool IsClosed() {
      return this.closed;
    }

    public void SetClosed(bool closed) {
      this.closed = closed;
    }

    /// <summary>
    /// Wraps the base class's visit between the VisitTableStart and VisitTableEnd calls.
    /// </summary>
    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitTableStart(this);
      base.Accept(visitor);
      visitor.VisitTableEnd(this);
    }

    public static BezierFigure FromPoints(PointF[] points, bool closed) {
      BezierFigure figure = new BezierFigure();
      figure.SetClosed(closed);
      // Fewer than two points yields an empty figure with no anchor, though the closed flag is
      // still set.
      if (points.Length < 2) {
        return figure;
      }

      figure.SetAnchor(points[0]);
      AppendPolyline(ref figure, points);
      return figure;
    }

    public static BezierFigure BuildBezier(PointF[] points) {
      BezierFigure figure = new BezierFigure();
      figure.SetClosed(false);
      if (points.Length < 4) {
        return figure;
      }

      figure.SetAnchor(points[0]);
      int count = points.Length;
      // Each curve starts where the previous one ends, so the index steps by three. Seven points
      // give curves 0–3 and 3–6, and trailing points that can't complete a curve are skipped.
      for (int index = 0; index < count - 3; index += 3) {
        Geometry7.PathPoint curve = new Geometry7.PathPoint();
        curve.SetStartPoint(points[index]);
        curve.SetControl1(points[index + 1]);
        curve.SetControl2(points[index + 2]);
        curve.SetEndPoint(points[index + 3]);
        Paths.CurveGroup group = new Paths.CurveGroup();
        group.AddCurve(curve);
        figure.AddChild(group);
      }

      return figure;
    }

    /// <summary>
    /// Uses the same grouping as BuildBezier but leaves the anchor unchanged, and fewer than four
    /// points add nothing.
    /// </summary>
    public static void AppendBezier(ref BezierFigure figure, PointF[] points) {
      if (points.Length < 4) {
        return;
      }

      int count = points.Length;
      for (int index = 0; index < count - 3; index += 3) {
        Geometry7.PathPoint curve;
        curve = new Geometry7.PathPoint();
        curve.SetStartPoint(points[index]);
        curve.SetControl1(points[index + 1]);
        curve.SetControl2(points[index + 2]);
        curve.SetEndPoint(points[index + 3]);
        Paths.CurveGroup group = new Paths.CurveGroup();
        group.AddCurve(curve);
        figure.AddChild(group);
      }
    }

    public static void AppendPolyline(ref BezierFigure figure, PointF[] points) {
      if (points.Length < 2) {
        return;
      }

      // The first point is left out because it is the anchor. Three points give four coordinates:
      // the x and y of points one and two.
      float[] coordinates = new float[(points.Length - 1) * 2];
      int index;
      for (index = 0; index < points.Length - 1; index++) {
        coordinates[index * 2] = points[index + 1].X;
        coordinates[(index * 2) + 1] = points[index + 1].Y;
      }

      Polylines.PointList2 polyline = new Polylines.PointList2(coordinates);
      figure.AddChild(polyline);
    }
  }
}
