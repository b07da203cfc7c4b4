/*
 * Groups Bezier segments in an untyped list kept in insertion order, and hands itself to
 * VisitCell.
 */
namespace Paths {
  using System.Collections;

  using Geometry7;

  using ll;

  internal class CurveGroup : DrawItem {
    private ArrayList curves;

    public CurveGroup() {
      this.curves = new ArrayList();
    }

    public void AddCurve(PathPoint curve) {
      this.curves.Add(curve);
    }

    /// <summary>
    /// Returns the live list, so changes made by callers affect the group.
    /// </summary>
    public ArrayList Curves() {
      return this.curves;
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitCell(this);
    }
  }
}
