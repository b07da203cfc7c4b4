namespace Diagramming
{
	using System.Collections;
	using System.Drawing;

	internal partial class DiagramShape
	{
		/// <summary>
		/// A new shape of the given kind on the given page, with an empty fill and outline and no
		/// labels, handles or members.
		/// </summary>
		public DiagramShape(bv.Page2 page, caw.ShapeType shapeKind) {
			this.page = page;
			this.kind = shapeKind;
			this.style = new Fill.FillStyle(this);
			this.stroke = new ape.ConnectorStyle();
			this.layout = new axe.Geometry6();
			this.labels = new ArrayList();
			this.handles = new ArrayList();
			this.Children = new ArrayList();
		}

		/// <summary>
		/// Keeps the context the exporter draws this shape into.
		/// </summary>
		public override void imethod_1(Graphics2.RenderContext context) {
			this.SetContext(context);
		}

		/// <summary>
		/// Draws the shape into the context set last.
		/// </summary>
		public override void imethod_2() {
			this.Paint();
		}

		// The renderers written against other copies of this class call its members by these
		// names; each returns the same value as the member it stands for.

		public Collections8.ArgumentList juh {
			get { return this.extra; }
		}
		public Collections8.ArgumentList adj {
			get { return this.extra; }
		}
		public Collections8.ArgumentList Adjustments {
			get { return this.extra; }
		}
		public float GetWidth() {
			return this.Width();
		}
		public float getDrawWidth() {
			return this.Width();
		}
		public float GetHeight() {
			return this.Height();
		}
		public float getDrawHeight() {
			return this.Height();
		}
		public float GetLeft() {
			return this.Left();
		}
		public float getDrawX() {
			return this.Left();
		}
		public float GetTop() {
			return this.Top();
		}
		public float getDrawY() {
			return this.Top();
		}
		public RectangleF GetBounds() {
			return this.Bounds();
		}
		public RectangleF getDrawRectangle() {
			return this.Bounds();
		}
		public Shapes8.TextAlignment GetHorizontalAlignment() {
			return this.StartArrow();
		}
		public Shapes8.TextAlignment getHorizontalAlignment() {
			return this.StartArrow();
		}
		public Shapes8.TextAlignment GetVerticalAlignment() {
			return this.EndArrow();
		}
		public Shapes8.TextAlignment getVerticalAlignment() {
			return this.EndArrow();
		}
		public ape.ConnectorStyle GetLine() {
			return this.Stroke();
		}
		public ape.ConnectorStyle getLine() {
			return this.Stroke();
		}
		public Fill.FillStyle GetFill() {
			return this.Style();
		}
		public System.Drawing.Font GetFont() {
			return this.Font();
		}
		public System.Drawing.Font getFont() {
			return this.Font();
		}
		public string GetText() {
			return this.Text();
		}
		public string getText() {
			return this.Text();
		}
		public Fills4.BorderStyle2 GetTextFormat() {
			return this.Shadow();
		}
		public Fills4.BorderStyle2 getTextStyle() {
			return this.Shadow();
		}
		public System.Drawing.Color GetFontColor() {
			return this.Color();
		}
		public System.Drawing.Color getTextColor() {
			return this.Color();
		}
		internal Layout4.Margins2 GetTextOffset() {
			return this.GetMatrix();
		}
	}
}
