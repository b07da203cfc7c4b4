using System.Drawing;
using System.Drawing.Drawing2D;
using col;
using Curves;
using kz;

namespace xe {
	/// <summary>
	/// A path node of a page's drawing tree: its figures (Curves.BezierFigure children) drawn with
	/// an optional pen and brush under its own transform, fill rule and clip path.
	/// </summary>
	internal class BoundedShape : LayoutElement, ITransformClipNode {
		/// <summary>
		/// The pen the outline is stroked with, or null for no outline.
		/// </summary>
		public Pens.PenSettings outlinePen;

		private Brush brush;

		private FillMode fillMode = FillMode.Alternate;

		private Matrix transform;

		private BoundedShape clip;

		public BoundedShape() {
		}

		/// <summary>
		/// A shape of one closed figure around rect.
		/// </summary>
		public BoundedShape(RectangleF rect) {
			AddChild(Figure(new PointF[] {
				new PointF(rect.Left, rect.Top),
				new PointF(rect.Right, rect.Top),
				new PointF(rect.Right, rect.Bottom),
				new PointF(rect.Left, rect.Bottom)
			}, true));
		}

		private static BezierFigure Figure(PointF[] points, bool closed) {
			BezierFigure figure = new BezierFigure(points[0]);
			BezierFigure.AppendPolyline(ref figure, points);
			figure.SetClosed(closed);
			return figure;
		}

		/// <summary>
		/// A rectangle.
		/// </summary>
		public static BoundedShape CreateRectangle(RectangleF rect) {
			return new BoundedShape(rect);
		}

		/// <summary>
		/// An open line from start to end.
		/// </summary>
		public static BoundedShape CreateLine(PointF start, PointF end) {
			BoundedShape shape = new BoundedShape();
			shape.AddChild(Figure(new PointF[] { start, end }, false));
			return shape;
		}

		/// <summary>
		/// A closed triangle.
		/// </summary>
		public static BoundedShape CreateTriangle(PointF first, PointF second, PointF third) {
			BoundedShape shape = new BoundedShape();
			shape.AddChild(Figure(new PointF[] { first, second, third }, true));
			return shape;
		}

		/// <summary>
		/// The brush the figures are filled with, or null for no fill.
		/// </summary>
		public Brush GetBrush() {
			return brush;
		}

		public void SetBrush(Brush value) {
			brush = value;
		}

		/// <summary>
		/// The fill rule (Alternate is 0).
		/// </summary>
		public FillMode GetFillMode() {
			return fillMode;
		}

		public void SetFillMode(FillMode value) {
			fillMode = value;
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

		public virtual void SetClip(BoundedShape value) {
			clip = value;
		}

		/// <summary>
		/// A shape needs no state of its own beyond its transform and clip.
		/// </summary>
		public bool imethod_2() {
			return false;
		}

		public override void Accept(App.Pages.Rendering.PageRenderer visitor) {
			visitor.VisitImageStart(this);
			base.Accept(visitor);
			visitor.VisitImageEnd(this);
		}
	}
}
