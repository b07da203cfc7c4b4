/*
 * Base for renderers that walk a drawing: every Visit method is an empty virtual hook for one kind
 * of element, so a subclass overrides only the ones it draws. Objects, Records and Commands start
 * as empty lists, Format starts as EMF, and output holds the target region. LineLayout tests a
 * renderer's concrete type to choose character spacing for text.
 */
using System.Collections;
using System.Drawing.Imaging;

namespace App.Pages.Rendering
{
	internal class PageRenderer
	{
		/// <summary>
		/// Changed only through SetDirty.
		/// </summary>
		private bool dirty;

		public ArrayList Objects;

		public Geometry5.RectRegion output;

		public ArrayList Records;

		public ArrayList Commands;

		internal ImageFormat Format;

		public virtual void VisitDocument(ll.DrawItem item)
		{
		}

		public PageRenderer()
		{
			Objects = new ArrayList();
			Records = new ArrayList();
			Commands = new ArrayList();
			Format = ImageFormat.Emf;
		}

		public virtual void VisitLineStart(global::Shapes3.SizeElement element)
		{
		}

		public virtual void VisitLineEnd(global::Shapes3.SizeElement element)
		{
		}

		public virtual void VisitBlockStart(zw.DrawingGroup group)
		{
		}

		public virtual void VisitBlockEnd(zw.DrawingGroup group)
		{
		}

		public virtual void VisitText(bls.TextBlock block)
		{
		}

		public virtual void VisitImageStart(xe.BoundedShape shape)
		{
		}

		public virtual void VisitImageEnd(xe.BoundedShape shape)
		{
		}

		public virtual void VisitTableStart(Curves.BezierFigure figure)
		{
		}

		public virtual void VisitTableEnd(Curves.BezierFigure figure)
		{
		}

		public virtual void VisitRow(Polylines.PointList2 points)
		{
		}

		public virtual void VisitCell(Paths.CurveGroup curves)
		{
		}

		public virtual void VisitNote(Arcs.ArcShape arc)
		{
		}

		public virtual void VisitLink(global::Images.ImageElement image)
		{
		}

		public virtual void VisitField(Labels2.LabeledRect rect)
		{
		}

		public virtual void VisitMark(Lines2.LineSegment segment)
		{
		}

		public virtual void VisitEnd()
		{
		}

		public void SetDirty(bool value)
		{
			dirty = value;
		}

		/// <summary>
		/// Empties Objects only; Records and Commands are kept.
		/// </summary>
		public void ClearObjects()
		{
			Objects.Clear();
		}
	}
}
