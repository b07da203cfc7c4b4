/*
 * Straight line between two public endpoints, with an optional pen in Stroke that the constructor
 * leaves unset; visitors receive it through VisitMark.
 */
namespace Lines2 {
  using System.Drawing;

  using ll;

  using Pens;

  internal class LineSegment : DrawItem {

    public PointF Start;
    public PointF End;
    public PenSettings Stroke;

    public LineSegment(PointF start, PointF end) {
      this.Start = start;
      this.End = end;
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitMark(this);
    }
  }
}
