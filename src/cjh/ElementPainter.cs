using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using App.Pages.Rendering;
using Arcs;
using bls;
using Curves;
using Geometry7;
using Images;
using ll;
using Lines2;
using Paths;
using Polylines;
using xe;
using zw;

namespace cjh {
	using Graphics = System.Drawing.Graphics;
	/// <summary>
	/// Visitor that paints a drawing tree onto a GDI+ Graphics (bitmaps, metafiles, printed
	/// pages). Coordinates are taken as they are, so the caller sets PageUnit (points) and any
	/// scaling first.
	/// </summary>
	internal class ElementPainter : PageRenderer {
		/// <summary>
		/// Set for black-and-white output; the caller converts the finished bitmap.
		/// </summary>
		internal bool monochrome;

		private Graphics graphics;

		private readonly Stack states = new Stack();

		/// <summary>
		/// Paints item and everything under it onto g.
		/// </summary>
		internal void Paint(DrawItem item, Graphics g) {
			graphics = g;
			states.Clear();
			graphics.SmoothingMode = SmoothingMode.AntiAlias;
			graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			item.vmethod_0(this);
		}

		public override void VisitDocument(DrawItem item) {
			if (graphics != null)
				item.vmethod_0(this);
		}

		public override void VisitBlockStart(DrawingGroup group) {
			states.Push(graphics.Save());
			if (group.imethod_0() != null)
				graphics.MultiplyTransform(group.imethod_0());
			ApplyClip(group.imethod_1());
		}

		public override void VisitBlockEnd(DrawingGroup group) {
			if (states.Count > 0)
				graphics.Restore((GraphicsState)states.Pop());
		}

		public override void VisitImageStart(BoundedShape shape) {
			GraphicsState state = graphics.Save();
			try {
				if (shape.imethod_0() != null)
					graphics.MultiplyTransform(shape.imethod_0());
				ApplyClip(shape.imethod_1());
				using (GraphicsPath path = BuildPath(shape)) {
					if (path.PointCount == 0)
						return;
					if (shape.GetBrush() != null)
						graphics.FillPath(shape.GetBrush(), path);
					if (shape.outlinePen != null) {
						using (Pen pen = Pens.PenSettings.ToPen(shape.outlinePen))
							graphics.DrawPath(pen, path);
					}
				}
			}
			finally {
				graphics.Restore(state);
			}
		}

		public override void VisitText(TextBlock block) {
			if (block.Text == null || block.Text.Length == 0 || block.GetFontDescriptor() == null)
				return;
			Font font = block.GetFontDescriptor().GetSystemFont();
			if (font == null)
				return;
			GraphicsState state = graphics.Save();
			try {
				if (block.imethod_0() != null)
					graphics.MultiplyTransform(block.imethod_0());
				ApplyClip(block.imethod_1());
				PointF origin = block.GetOrigin();
				// The block holds the baseline start; GDI+ draws from the top of the line.
				origin.Y -= block.GetFontDescriptor().GetAscent();
				using (SolidBrush brush = new SolidBrush(block.GetForeColor()))
					graphics.DrawString(block.Text, font, brush, origin, StringFormat.GenericTypographic);
			}
			finally {
				graphics.Restore(state);
			}
		}

		public override void VisitLink(ImageElement image) {
			if (image == null || image.Data() == null)
				return;
			try {
				using (MemoryStream stream = new MemoryStream(image.Data()))
				using (Image picture = Image.FromStream(stream))
					graphics.DrawImage(picture, image.Bounds());
			}
			catch (ArgumentException) {
				// Data GDI+ cannot decode is left out of the page.
			}
			catch (System.Runtime.InteropServices.ExternalException) {
			}
		}

		public override void VisitMark(LineSegment segment) {
			if (segment == null || segment.Stroke == null)
				return;
			using (Pen pen = Pens.PenSettings.ToPen(segment.Stroke))
				graphics.DrawLine(pen, segment.Start, segment.End);
		}

		private void ApplyClip(BoundedShape clip) {
			if (clip == null)
				return;
			using (GraphicsPath path = BuildPath(clip)) {
				if (clip.imethod_0() != null)
					path.Transform(clip.imethod_0());
				graphics.SetClip(path, CombineMode.Intersect);
			}
		}

		/// <summary>
		/// The figures of a shape as one GDI+ path, in the shape's own coordinates.
		/// </summary>
		internal static GraphicsPath BuildPath(BoundedShape shape) {
			PathBuilder builder = new PathBuilder(shape.GetFillMode());
			foreach (DrawItem child in shape.GetChildren())
				child.Accept(builder);
			return builder.Path;
		}

		private sealed class PathBuilder : PageRenderer {
			internal readonly GraphicsPath Path;

			private PointF current;

			internal PathBuilder(FillMode fillMode) {
				Path = new GraphicsPath(fillMode);
			}

			public override void VisitTableStart(BezierFigure figure) {
				Path.StartFigure();
				current = figure.GetAnchor();
			}

			public override void VisitTableEnd(BezierFigure figure) {
				if (figure.IsClosed())
					Path.CloseFigure();
			}

			public override void VisitRow(PointList2 polyline) {
				foreach (object item in polyline.Points()) {
					PointF point = (PointF)item;
					if (point != current)
						Path.AddLine(current, point);
					current = point;
				}
			}

			public override void VisitCell(CurveGroup curves) {
				foreach (PathPoint segment in curves.Curves())
					AddBezier(segment);
			}

			public override void VisitNote(ArcShape arc) {
				foreach (PathPoint segment in arc.ToBeziers())
					AddBezier(segment);
			}

			private void AddBezier(PathPoint segment) {
				if (segment.GetStartPoint() != current)
					Path.AddLine(current, segment.GetStartPoint());
				Path.AddBezier(segment.GetStartPoint(), segment.GetControl1(), segment.GetControl2(), segment.GetEndPoint());
				current = segment.GetEndPoint();
			}
		}
	}
}
