/*
 * Walks a drawing model as a PageRenderer visitor and writes it into a ZipDocument through a
 * ReportBuilder. Start and end visits bracket pages, shape groups and clipping regions on the
 * builder's page exporter. VisitEnd saves the builder and then finishes the document.
 */
using App.Pages.Rendering;
using bls;
using Documents4;
using Images;
using ll;
using Lines2;
using Reporting4;
using Shapes3;
using ShapeRendering4;
using System.IO;
using xa;
using xe;
using zw;

namespace Writing
{
	internal class DocumentWriter : PageRenderer
	{
		private readonly ZipDocument document;

		private readonly ReportBuilder builder;

		public DocumentWriter(Stream output)
		{
			this.document = new ZipDocument(output);
			this.builder = new ReportBuilder(this.document);
		}

		public override void VisitDocument(DrawItem item)
		{
			item.vmethod_0(this);
		}

		public override void VisitEnd()
		{
			this.builder.Save();
			this.document.Finish();
		}

		public override void VisitLineStart(SizeElement element)
		{
			// A page is begun with the element's width and height and added with its size;
			// VisitLineEnd closes it.
			this.builder.BeginPage(element.Width(), element.Height());
			this.builder.AddPage(element.Size());
		}

		public override void VisitLineEnd(SizeElement element)
		{
			this.builder.EndPage();
		}

		public override void VisitBlockStart(DrawingGroup group)
		{
			this.builder.PageExporter().WriteShapeGroup(group);
		}

		public override void VisitBlockEnd(DrawingGroup group)
		{
			this.builder.PageExporter().EndGroup();
		}

		public override void VisitText(TextBlock text)
		{
			this.builder.PageExporter().WriteTextRun(text);
		}

		public override void VisitImageStart(BoundedShape shape)
		{
			this.builder.PageExporter().BeginClipping(shape);
		}

		public override void VisitImageEnd(BoundedShape shape)
		{
			this.builder.PageExporter().EndClipping();
		}

		public override void VisitMark(LineSegment segment)
		{
			// The segment becomes a line shape that uses the segment's stroke as its outline, and
			// the shape is passed back through this visitor.
			BoundedShape shape = BoundedShape.CreateLine(segment.Start, segment.End);
			shape.outlinePen = segment.Stroke;
			shape.vmethod_0(this);
		}

		public override void VisitLink(ImageElement image)
		{
			if (image == null)
			{
				return;
			}
			// Images of kind 1 or 2 are rendered into a drawing group that carries the image's
			// mapping as its link and is visited as a group; other kinds go to WriteImage
			// directly.
			if (image.GetDecoded() == (ImageKind)1 || image.GetDecoded() == (ImageKind)2)
			{
				DrawingGroup group = ShapeRenderer.RenderImage(image);
				group.SetLink(image.Mapping());
				group.vmethod_0(this);
				return;
			}
			this.builder.PageExporter().WriteImage(image);
		}
	}
}
