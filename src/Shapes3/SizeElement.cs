/*
 * Layout element carrying a width and a height, whose visit wraps the base class's visit between
 * VisitLineStart and VisitLineEnd.
 */
namespace Shapes3 {
  using System.Drawing;

  internal class SizeElement : kz.LayoutElement {
    private SizeF size;

    //--- Constructors: -----------------------------------------------------------------------------

    public SizeElement(SizeF size) {
      this.size = size;
    }

    public SizeElement(float width, float height)
      : this(new SizeF(width, height)) {
    }

    /// <summary>
    /// Leaves the size at its default of zero width and zero height.
    /// </summary>
    public SizeElement() {
    }

    // Properties: //////////////

    public SizeF Size() {
      return this.size;
    }

    public float Width() {
      return this.size.Width;
    }

    public float Height() {
      return this.size.Height;
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitLineStart(this);
      base.Accept(visitor);
      visitor.VisitLineEnd(this);
    }
  }
}
