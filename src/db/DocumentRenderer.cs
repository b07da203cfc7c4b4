using App.Pages.Rendering;
using Arcs;
using bls;
using Client.Settings2;
using Curves;
using Images;
using Labels2;
using ll;
using Lines2;
using Paths;
using Polylines;
using Shapes3;
using xe;
using zw;

namespace db {
	/// <summary>
	/// Visitor that writes the pages it is shown into one PDF document: each SizeElement opens
	/// and closes a page, and everything between goes to that page's content.
	/// </summary>
	internal class DocumentRenderer : PageRenderer {
		private readonly PdfDocumentWriter document;

		internal DocumentRenderer(System.IO.Stream output, ConnectionSettings settings) {
			document = new PdfDocumentWriter(output, settings);
		}

		internal PdfDocumentWriter GetDocument() {
			return document;
		}

		public override void VisitDocument(DrawItem item) {
			item.vmethod_0(this);
		}

		public override void VisitLineStart(SizeElement element) {
			document.BeginPage(element.Width(), element.Height());
		}

		public override void VisitLineEnd(SizeElement element) {
			document.EndPage();
		}

		public override void VisitBlockStart(DrawingGroup group) {
			document.CurrentPage().BeginGroup(group);
		}

		public override void VisitBlockEnd(DrawingGroup group) {
			document.CurrentPage().EndGroup(group);
		}

		public override void VisitText(TextBlock block) {
			document.CurrentPage().WriteText(block);
		}

		public override void VisitImageStart(BoundedShape shape) {
			document.CurrentPage().BeginShape(shape);
		}

		public override void VisitImageEnd(BoundedShape shape) {
			document.CurrentPage().EndShape(shape);
		}

		public override void VisitTableStart(BezierFigure figure) {
			document.CurrentPage().BeginFigure(figure);
		}

		public override void VisitTableEnd(BezierFigure figure) {
			document.CurrentPage().EndFigure(figure);
		}

		public override void VisitRow(PointList2 points) {
			document.CurrentPage().WritePoints(points);
		}

		public override void VisitCell(CurveGroup curves) {
			document.CurrentPage().WriteGlyphs(curves);
		}

		public override void VisitNote(ArcShape arc) {
			document.CurrentPage().WriteArc(arc);
		}

		public override void VisitLink(ImageElement image) {
			if (image != null)
				document.CurrentPage().WriteImage(image);
		}

		public override void VisitField(LabeledRect rect) {
			document.CurrentPage().AddLink(rect);
		}

		public override void VisitMark(LineSegment segment) {
			document.CurrentPage().WriteLink(segment);
		}

		/// <summary>
		/// Writes everything that follows the pages: fonts, catalog, outline, cross-references and
		/// trailer.
		/// </summary>
		public override void VisitEnd() {
			document.WriteDocument();
		}
	}
}
