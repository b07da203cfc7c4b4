using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using boh;
using Pens;
using vg;
using xe;
using zw;

namespace eg {
	/// <summary>
	/// A render context without a device: every drawing call becomes a node of a drawing tree
	/// (acny), under the transform in force, so that a subclass can paint the tree later to a
	/// bitmap or a metafile. Coordinates go through ToDeviceX on the way in.
	/// </summary>
	internal abstract class ImageRendererBase : Graphics2.RenderContext {
		/// <summary>
		/// The current transform, and the copies saved by SaveState.
		/// </summary>
		protected internal sealed class TransformState {
			private Matrix transform = new Matrix();

			/// <summary>
			/// The transform in force.
			/// </summary>
			internal Matrix Get() {
				return transform;
			}

			internal void Set(Matrix value) {
				transform = value;
			}
		}

		/// <summary>
		/// Factor applied to font sizes in points.
		/// </summary>
		protected internal float acnu = 1f;

		protected internal TransformState acnv = new TransformState();

		/// <summary>
		/// The root of the tree.
		/// </summary>
		protected internal DrawingGroup acny;

		/// <summary>
		/// The group new nodes go into; a clip opens a new one.
		/// </summary>
		protected internal DrawingGroup acnz;

		/// <summary>
		/// Width and height of the output in pixels.
		/// </summary>
		protected internal int acog;

		protected internal int acoh;

		protected internal ImageFormat acoi;

		protected internal Stream acok;

		/// <summary>
		/// The job that draws into this context.
		/// </summary>
		protected internal ChartRenderJobBase acol;

		/// <summary>
		/// Resolution of the output, in dots per inch.
		/// </summary>
		protected internal float acom = 96f;

		private readonly ExportOptions options;

		/// <summary>
		/// A Graphics of a 1x1 bitmap: its Save tokens stand for the states SaveState returns.
		/// </summary>
		private readonly System.Drawing.Graphics stateTokens;

		private readonly Hashtable savedTransforms = new Hashtable();

		protected ImageRendererBase(int width, int height, ImageFormat format, ExportOptions quality, Stream dataStream, ChartRenderJobBase job) {
			acog = width;
			acoh = height;
			acoi = format;
			acok = dataStream;
			acol = job;
			options = quality;
			if (quality != null && quality.GetHorizontalDpi() > 0f)
				acom = quality.GetHorizontalDpi();
			acny = new DrawingGroup();
			acnz = acny;
			stateTokens = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
			imethod_1(new TextMeasure.GraphicsMeasurer());
			if (job != null)
				job.imethod_1(this);
		}

		/// <summary>
		/// Builds the tree (running the job) and returns its root.
		/// </summary>
		public abstract DrawingGroup CreateResult();

		/// <summary>
		/// Paints the tree to the output stream in the output format.
		/// </summary>
		public abstract void WriteOutput();

		public abstract void DrawPicture(Image image, Rectangle dest, int srcX, int srcY, int srcWidth, int srcHeight, GraphicsUnit srcUnit);

		protected abstract void ClipRegion(Region region, CombineMode mode);

		protected abstract void DrawTextLine(string s, Font f, Brush b, float x, float y, float layoutWidth, float layoutHeight, StringFormat fmt);

		protected abstract void DrawScaledImage(float x, float y, float width, float height, Image image);

		/// <summary>
		/// Converts a length in pixels at the given resolution to points.
		/// </summary>
		internal virtual float AdjustX(float a, float b) {
			return a * 72f / b;
		}

		internal virtual float ToDeviceX(float a) {
			return AdjustX(a, imethod_51());
		}

		public override float GetDpiX() {
			return acom;
		}

		public override float GetDpiY() {
			return acom;
		}

		/// <summary>
		/// Runs the job into the tree and paints the tree to the output.
		/// </summary>
		public override void Render() {
			CreateResult();
			WriteOutput();
		}

		public override void Dispose() {
			stateTokens.Dispose();
			if (imethod_0() != null)
				imethod_0().Dispose();
		}

		// ---- transforms ----

		public override GraphicsState SaveState() {
			GraphicsState token = stateTokens.Save();
			savedTransforms[token] = acnv.Get().Clone();
			return token;
		}

		public override void RestoreState(GraphicsState state) {
			Matrix saved = (Matrix)savedTransforms[state];
			if (saved != null) {
				acnv.Set(saved);
				savedTransforms.Remove(state);
			}
			stateTokens.Restore(state);
		}

		public override void SetTransform(Matrix matrix) {
			acnv.Set(matrix.Clone());
		}

		public override void MultiplyTransform(Matrix matrix) {
			acnv.Get().Multiply(matrix);
		}

		public override void ResetTransform() {
			acnv.Set(new Matrix());
		}

		public override void RotateTransform(float angle) {
			acnv.Get().Rotate(angle);
		}

		public override void ScaleTransform(float sx, float sy) {
			acnv.Get().Scale(sx, sy);
		}

		public override void TranslateTransform(float dx, float dy) {
			acnv.Get().Translate(dx, dy);
		}

		// ---- clipping ----

		public override void SetClip(RectangleF rect) {
			ClipRegion(new Region(rect), CombineMode.Replace);
		}

		public override void ResetClip() {
			Region region = new Region();
			region.MakeInfinite();
			ClipRegion(region, CombineMode.Replace);
		}

		// ---- shapes: every outline and fill becomes a path node ----

		public override void DrawPath(Pen pen, GraphicsPath path) {
			BoundedShape shape = ToShape(path);
			shape.outlinePen = PenSettings.FromPen(pen);
			acnz.AddChild(shape);
		}

		public override void FillPath(Brush brush, GraphicsPath path) {
			BoundedShape shape = ToShape(path);
			shape.SetBrush(brush);
			shape.SetFillMode(path.FillMode);
			acnz.AddChild(shape);
		}

		private BoundedShape ToShape(GraphicsPath path) {
			using (GraphicsPath transformed = (GraphicsPath)path.Clone()) {
				transformed.Transform(acnv.Get());
				return PathConversion.PathConverter.ConvertPath(transformed, this);
			}
		}

		public override void DrawLine(Pen pen, float x1, float y1, float x2, float y2) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddLine(x1, y1, x2, y2);
				DrawPath(pen, path);
			}
		}

		public override void DrawLines(Pen pen, PointF[] points) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddLines(points);
				DrawPath(pen, path);
			}
		}

		public override void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddArc(x, y, width, height, startAngle, sweepAngle);
				DrawPath(pen, path);
			}
		}

		public override void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddCurve(points, offset, numberOfSegments, tension);
				DrawPath(pen, path);
			}
		}

		public override void DrawCurve(Pen pen, PointF[] points, float tension) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddCurve(points, tension);
				DrawPath(pen, path);
			}
		}

		public override void DrawEllipse(Pen pen, float x, float y, float width, float height) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddEllipse(x, y, width, height);
				DrawPath(pen, path);
			}
		}

		public override void FillEllipse(Brush brush, float x, float y, float width, float height) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddEllipse(x, y, width, height);
				FillPath(brush, path);
			}
		}

		public override void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddPie(x, y, width, height, startAngle, sweepAngle);
				DrawPath(pen, path);
			}
		}

		public override void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddPie(x, y, width, height, startAngle, sweepAngle);
				FillPath(brush, path);
			}
		}

		public override void DrawPolygon(Pen pen, PointF[] points) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddPolygon(points);
				DrawPath(pen, path);
			}
		}

		public override void FillPolygon(Brush brush, PointF[] points) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddPolygon(points);
				FillPath(brush, path);
			}
		}

		public override void DrawRectangle(Pen pen, float x, float y, float width, float height) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddRectangle(new RectangleF(x, y, width, height));
				DrawPath(pen, path);
			}
		}

		public override void FillRectangle(Brush brush, float x, float y, float width, float height) {
			using (GraphicsPath path = new GraphicsPath()) {
				path.AddRectangle(new RectangleF(x, y, width, height));
				FillPath(brush, path);
			}
		}

		// ---- text and images ----

		public override void DrawString(string text, Font font, Brush brush, RectangleF layout, StringFormat format) {
			DrawTextLine(text, font, brush, layout.X, layout.Y, layout.Width, layout.Height, format);
		}

		public override void DrawString(string text, Font font, Brush brush, PointF point, StringFormat format) {
			DrawTextLine(text, font, brush, point.X, point.Y, float.PositiveInfinity, float.PositiveInfinity, format);
		}

		public override void DrawImage(Image image, float x, float y, float width, float height) {
			DrawScaledImage(x, y, width, height, image);
		}

		public override void DrawImage(Image image, Rectangle dest, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit) {
			DrawPicture(image, dest, (int)srcX, (int)srcY, (int)srcWidth, (int)srcHeight, srcUnit);
		}

		public override void DrawImage(Image image, RectangleF dest, RectangleF source, GraphicsUnit srcUnit) {
			DrawPicture(image, Rectangle.Round(dest), (int)source.X, (int)source.Y, (int)source.Width, (int)source.Height, srcUnit);
		}
	}
}
