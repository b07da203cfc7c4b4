/*
 * Rectangle carrying a text label, with a flag that records whether the label was given as a
 * file-scheme value.
 */
namespace Labels2 {
  using System.Drawing;

  using ll;

  using UriPaths;

  internal class LabeledRect : DrawItem {
    private readonly RectangleF bounds;
    private readonly bool hasPrefix;
    private string label;

    public LabeledRect(RectangleF bounds, string label) {
      this.bounds = bounds;
      // For a file-scheme label, the first character is dropped and the flag is set. SetLabel
      // later stores text exactly as given and leaves the flag unchanged.
      if (UriEscaper.IsFileScheme(label)) {
        this.hasPrefix = true;
        this.label = label.Substring(1);
      }
      else {
        this.hasPrefix = false;
        this.label = label;
      }
    }

    public RectangleF Bounds() {
      return this.bounds;
    }

    public bool HasPrefix() {
      return this.hasPrefix;
    }

    public string Label() {
      return this.label;
    }

    public void SetLabel(string label) {
      this.label = label;
    }

    public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
      visitor.VisitField(this);
    }
  }
}
