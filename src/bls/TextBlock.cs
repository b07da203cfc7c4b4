using System.Drawing;
using System.Drawing.Drawing2D;
using col;
using Labels2;
using wc;
using xe;

namespace bls {
	/// <summary>
	/// One run of text of a drawing tree: the text, its font and colours, the baseline origin, and
	/// optional transform, clip and link.
	/// </summary>
	internal class TextBlock : ll.DrawItem, ITransformClipNode {
		private FontDescriptor font;

		private Color foreColor;

		private Color outlineColor = Color.Empty;

		private PointF origin;

		private string text;

		private readonly bool superscript;

		private readonly bool subscript;

		/// <summary>
		/// Extra space after every character, in points.
		/// </summary>
		private float characterSpacing;

		private Matrix transform;

		private BoundedShape clip;

		private LabeledRect link;

		/// <summary>
		/// The underline of the run.
		/// </summary>
		internal k.UnderlineStyle Underline;

		public TextBlock() {
		}

		public TextBlock(FontDescriptor font, Color color, PointF origin, string text) {
			this.font = font;
			foreColor = color;
			this.origin = origin;
			this.text = text;
		}

		public TextBlock(FontDescriptor font, Color color, PointF origin, string text, bool superscript, bool subscript)
			: this(font, color, origin, text) {
			this.superscript = superscript;
			this.subscript = subscript;
		}

		public TextBlock(FontDescriptor font, Color color, PointF origin, float characterSpacing, string text)
			: this(font, color, origin, text) {
			this.characterSpacing = characterSpacing;
		}

		public string Text {
			get { return text; }
			set { text = value; }
		}

		public bool IsSuperscript {
			get { return superscript; }
		}

		public bool IsSubscript {
			get { return subscript; }
		}

		/// <summary>
		/// Width and line height of the text in points, character spacing included.
		/// </summary>
		public SizeF Size {
			get {
				SizeF size = FontDescriptor.MeasureText(text, font);
				if (text != null)
					size.Width += characterSpacing * text.Length;
				return size;
			}
		}

		public FontDescriptor GetFontDescriptor() {
			return font;
		}

		public void SetFontDescriptor(FontDescriptor value) {
			font = value;
		}

		public Color GetForeColor() {
			return foreColor;
		}

		public void SetForeColor(Color value) {
			foreColor = value;
		}

		/// <summary>
		/// The colour the outline of the glyphs is drawn in; empty when they are only filled.
		/// </summary>
		public Color GetOutlineColor() {
			return outlineColor;
		}

		/// <summary>
		/// The start of the baseline.
		/// </summary>
		public PointF GetOrigin() {
			return origin;
		}

		public float GetX() {
			return origin.X;
		}

		public float GetY() {
			return origin.Y;
		}

		public void SetOrigin(PointF value) {
			origin = value;
		}

		public void SetCharacterSpacing(float value) {
			characterSpacing = value;
		}

		/// <summary>
		/// Horizontal scaling of the glyphs in percent; text runs are drawn unscaled.
		/// </summary>
		public float GetHorizontalScale() {
			return 100f;
		}

		public LabeledRect GetLink() {
			return link;
		}

		public Matrix imethod_0() {
			return transform;
		}

		public virtual void SetTransform(Matrix value) {
			transform = value;
		}

		public BoundedShape imethod_1() {
			return clip;
		}

		public bool imethod_2() {
			return false;
		}

		public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
			visitor.VisitText(this);
		}
	}
}
