/*
 * Ordered list of points, either empty or built from a flat array of x, y coordinates, and visited
 * through VisitRow.
 */
namespace Polylines {
  using System.Collections;
  using System.Drawing;

  using ll;

  internal class PointList2 : DrawItem {
    private readonly ArrayList points;

    public PointList2() {
      this.points = new ArrayList();
    }

    public PointList2(float[] coordinates) {
      this.points = new ArrayList();
      // Values are read in pairs, so five values give a count of two and the last value is
      // ignored.
      int count = coordinates.Length / 2;
      for (int index = 0; index < count; index++) {
        this.points.Add(new PointF(coordinates[index * 2], coordinates[(index * 2) + 1]));
      }
    }

    public ArrayList Points() {
      return this.points;
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitRow(this);
    }
  }
}
