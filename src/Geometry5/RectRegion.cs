/*
 * Axis-aligned rectangle item with tests for containment, overlap and tiled coverage against
 * another rectangle. An overlap counts only when the shared area is more than one unit in both
 * width and height, so edges that merely touch or thin slivers are ignored. Its Accept override
 * does nothing, so visitors skip this item.
 */
namespace Geometry5 {
  using System.Drawing;

  internal class RectRegion : ll.DrawItem {
    internal RectangleF bounds;
    internal int tag;
    internal int state = -1;

    internal RectRegion(float x, float y, float width, float height) {
      this.bounds.X = x;
      this.bounds.Y = y;
      this.bounds.Width = width;
      this.bounds.Height = height;
    }

    internal RectRegion(RectangleF bounds) {
      this.bounds = bounds;
    }

    /// <summary>
    /// Liefert wahr, wenn das Rechteck ganz in <paramref name="other"/> enthalten ist.
    /// </summary>
    public bool Contains(RectRegion other) {
      RectangleF outer = other.bounds;
      // Edges are inclusive, so two identical rectangles contain each other.
      if (this.bounds.X >= outer.X && this.bounds.Y >= outer.Y && this.bounds.Right <= outer.Right && this.bounds.Bottom <= outer.Bottom) {
        return true;
      }

      return false;
    }

    /// <summary>
    /// Lays a grid of tiles the size of other, starting at other's corner, and counts the tiles
    /// that overlap this rectangle. With bounds (0,0,100,50) and tile (0,0,40,40), columns 0–2 and
    /// rows 0–1 overlap, giving 6.
    /// </summary>
    public int CountOverlaps(RectRegion other) {
      RectangleF tile = other.bounds;
      RectangleF cell = default;
      int count = 0;
      for (int column = 0; column < this.bounds.Width / tile.Width + 2; column++) {
        for (int row = 0; row < this.bounds.Height / tile.Height + 2; row++) {
          cell.X = tile.X + (tile.Width * column);
          cell.Y = tile.Y + (tile.Height * row);
          cell.Width = tile.Width;
          cell.Height = tile.Height;
          if (OverlapsArea(cell, this.bounds)) {
            count++;
          }

          // Stops once a tile lies both right of and below the bounds; in the example above this
          // happens at column 3, row 2.
          if (cell.Left > this.bounds.Right && !(cell.Top <= this.bounds.Bottom)) {
            return count;
          }
        }
      }

      return count;
    }

    private static bool OverlapsArea(RectangleF first, RectangleF second) {
      RectangleF overlap = new RectangleF(first.Location, first.Size);
      // Intersect leaves an empty rectangle when there is no overlap, and that fails the size
      // test.
      overlap.Intersect(second);
      if (overlap.Size.Height > 1 && overlap.Size.Width > 1) {
        return true;
      }

      return false;
    }

    public bool Intersects(RectRegion other) {
      RectangleF overlap = new RectangleF(other.bounds.Location, other.bounds.Size);
      overlap.Intersect(this.bounds);
      if (overlap.Size.Height > 1 && overlap.Size.Width > 1) {
        return true;
      }

      return false;
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
    }
  }
}
