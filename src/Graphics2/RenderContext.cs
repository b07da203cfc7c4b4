using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

namespace Graphics2 {
	/// <summary>
	/// The drawing context that shapes, charts and exporters draw through. It wraps a
	/// System.Drawing.Graphics (afsu) and a measurer for text; output back ends derive from it and
	/// override Render, GetBitmap and the drawing calls they handle themselves.
	/// </summary>
	internal class RenderContext : IDisposable {
		/// <summary>
		/// The Graphics every call draws on. Back ends set it when they create their surface.
		/// </summary>
		protected internal System.Drawing.Graphics afsu;

		private ek.GraphicsMeasureBase measurer;

		private Bitmap bitmap;

		internal RenderContext() {
		}

		internal RenderContext(System.Drawing.Graphics graphics) {
			afsu = graphics;
		}

		/// <summary>
		/// Draws into the given bitmap, which GetBitmap then returns.
		/// </summary>
		internal RenderContext(Bitmap target) {
			bitmap = target;
			afsu = System.Drawing.Graphics.FromImage(target);
		}

		// ---- measurer ----

		/// <summary>
		/// The measurer set by imethod_1, or one over the current Graphics when none was set.
		/// </summary>
		public virtual ek.GraphicsMeasureBase imethod_0() {
			if (measurer == null && afsu != null)
				measurer = new TextMeasure.GraphicsMeasurer(afsu);
			return measurer;
		}

		public virtual void imethod_1(ek.GraphicsMeasureBase value) {
			measurer = value;
		}

		public ek.GraphicsMeasureBase GetDevice() => imethod_0();

		public ek.GraphicsMeasureBase GetGraphics() => imethod_0();

		public ek.GraphicsMeasureBase getCanvas() => imethod_0();

		public ek.GraphicsMeasureBase GetTextMetrics() => imethod_0();

		// ---- output ----

		/// <summary>
		/// Finishes the output. Back ends that write a file or a stream override this; a plain
		/// context only flushes its Graphics.
		/// </summary>
		public virtual void Render() {
			if (afsu != null)
				afsu.Flush();
		}

		public void imethod_2() => Render();

		public void Close() => Render();

		public void Save() => Render();

		/// <summary>
		/// The bitmap this context draws into, or null when it draws on a Graphics it was given.
		/// </summary>
		public virtual Bitmap GetBitmap() {
			if (afsu != null)
				afsu.Flush();
			return bitmap;
		}

		public virtual Bitmap ToBitmap() {
			return GetBitmap();
		}

		public virtual void DisposeGraphics() {
			if (afsu != null) {
				afsu.Dispose();
				afsu = null;
			}
		}

		public virtual void Dispose() {
			DisposeGraphics();
			if (bitmap != null) {
				bitmap.Dispose();
				bitmap = null;
			}
		}

		// ---- state ----

		public virtual RectangleF GetClipBounds() => afsu.ClipBounds;

		public RectangleF imethod_50() => GetClipBounds();

		public virtual float GetDpiX() => afsu.DpiX;

		public float imethod_51() => GetDpiX();

		public virtual float GetDpiY() => afsu.DpiY;

		public float imethod_52() => GetDpiY();

		public virtual GraphicsUnit GetPageUnit() => afsu.PageUnit;

		public GraphicsUnit imethod_53() => GetPageUnit();

		public virtual SmoothingMode GetSmoothingMode() => afsu.SmoothingMode;

		public SmoothingMode imethod_54() => GetSmoothingMode();

		public SmoothingMode Prepare() => GetSmoothingMode();

		public SmoothingMode SaveGraphics() => GetSmoothingMode();

		public virtual void SetSmoothingMode(SmoothingMode mode) {
			afsu.SmoothingMode = mode;
		}

		public void imethod_55(SmoothingMode mode) => SetSmoothingMode(mode);

		public virtual TextRenderingHint GetTextRenderingHint() => afsu.TextRenderingHint;

		public TextRenderingHint imethod_56() => GetTextRenderingHint();

		public virtual void SetTextRenderingHint(TextRenderingHint hint) {
			afsu.TextRenderingHint = hint;
		}

		public void imethod_57(TextRenderingHint hint) => SetTextRenderingHint(hint);

		public virtual GraphicsState SaveState() => afsu.Save();

		public virtual void RestoreState(GraphicsState state) {
			afsu.Restore(state);
		}

		// ---- transform and clip ----

		public virtual void SetTransform(Matrix matrix) {
			afsu.Transform = matrix;
		}

		public void imethod_58(Matrix matrix) => SetTransform(matrix);

		public virtual void MultiplyTransform(Matrix matrix) {
			afsu.MultiplyTransform(matrix);
		}

		public virtual void ResetTransform() {
			afsu.ResetTransform();
		}

		public void Reset() => ResetTransform();

		public void ResetState() => ResetTransform();

		public void RestoreTransform() => ResetTransform();

		public virtual void RotateTransform(float angle) {
			afsu.RotateTransform(angle);
		}

		public virtual void ScaleTransform(float sx, float sy) {
			afsu.ScaleTransform(sx, sy);
		}

		public virtual void TranslateTransform(float dx, float dy) {
			afsu.TranslateTransform(dx, dy);
		}

		public virtual void SetClip(RectangleF rect) {
			afsu.SetClip(rect);
		}

		public void SetClip(Rectangle rect) => SetClip((RectangleF)rect);

		public void ibn(Rectangle rect) => SetClip((RectangleF)rect);

		public virtual void ResetClip() {
			afsu.ResetClip();
		}

		// ---- lines and outlines ----

		public virtual void DrawArc(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			afsu.DrawArc(pen, x, y, width, height, startAngle, sweepAngle);
		}

		public void DrawArc(Pen pen, RectangleF rect, float startAngle, float sweepAngle) =>
			DrawArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);

		public void imethod_4(Pen pen, RectangleF rect, float startAngle, float sweepAngle) =>
			DrawArc(pen, rect.X, rect.Y, rect.Width, rect.Height, startAngle, sweepAngle);

		public void imethod_5(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) =>
			DrawArc(pen, x, y, width, height, startAngle, sweepAngle);

		public virtual void DrawCurve(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) {
			afsu.DrawCurve(pen, points, offset, numberOfSegments, tension);
		}

		public virtual void DrawCurve(Pen pen, PointF[] points, float tension) {
			afsu.DrawCurve(pen, points, tension);
		}

		public void DrawCurve(Pen pen, PointF[] points) => DrawCurve(pen, points, 0.5f);

		public void imethod_7(Pen pen, PointF[] points, float tension) => DrawCurve(pen, points, tension);

		public void imethod_8(Pen pen, PointF[] points, int offset, int numberOfSegments, float tension) =>
			DrawCurve(pen, points, offset, numberOfSegments, tension);

		public virtual void DrawEllipse(Pen pen, float x, float y, float width, float height) {
			afsu.DrawEllipse(pen, x, y, width, height);
		}

		public void DrawEllipse(Pen pen, RectangleF rect) => DrawEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);

		public void imethod_9(Pen pen, RectangleF rect) => DrawEllipse(pen, rect.X, rect.Y, rect.Width, rect.Height);

		public void imethod_10(Pen pen, float x, float y, float width, float height) => DrawEllipse(pen, x, y, width, height);

		public virtual void DrawLine(Pen pen, float x1, float y1, float x2, float y2) {
			afsu.DrawLine(pen, x1, y1, x2, y2);
		}

		public void DrawLine(Pen pen, PointF start, PointF end) => DrawLine(pen, start.X, start.Y, end.X, end.Y);

		public void imethod_15(Pen pen, PointF start, PointF end) => DrawLine(pen, start.X, start.Y, end.X, end.Y);

		public void imethod_16(Pen pen, float x1, float y1, float x2, float y2) => DrawLine(pen, x1, y1, x2, y2);

		public virtual void DrawLines(Pen pen, PointF[] points) {
			afsu.DrawLines(pen, points);
		}

		public virtual void DrawPath(Pen pen, GraphicsPath path) {
			afsu.DrawPath(pen, path);
		}

		public void imethod_18(Pen pen, GraphicsPath path) => DrawPath(pen, path);

		public virtual void DrawPie(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			afsu.DrawPie(pen, x, y, width, height, startAngle, sweepAngle);
		}

		public void imethod_19(Pen pen, float x, float y, float width, float height, float startAngle, float sweepAngle) =>
			DrawPie(pen, x, y, width, height, startAngle, sweepAngle);

		public virtual void DrawPolygon(Pen pen, PointF[] points) {
			afsu.DrawPolygon(pen, points);
		}

		public void imethod_20(Pen pen, PointF[] points) => DrawPolygon(pen, points);

		public virtual void DrawRectangle(Pen pen, float x, float y, float width, float height) {
			afsu.DrawRectangle(pen, x, y, width, height);
		}

		public void DrawRectangle(Pen pen, int x, int y, int width, int height) => DrawRectangle(pen, (float)x, (float)y, (float)width, (float)height);

		public void imethod_21(Pen pen, Rectangle rect) => DrawRectangle(pen, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);

		public void ial(Pen pen, int x, int y, int width, int height) => DrawRectangle(pen, (float)x, (float)y, (float)width, (float)height);

		// ---- images ----

		public virtual void DrawImage(Image image, float x, float y, float width, float height) {
			afsu.DrawImage(image, x, y, width, height);
		}

		public void imethod_12(Image image, float x, float y, float width, float height) => DrawImage(image, x, y, width, height);

		public virtual void DrawImage(Image image, Rectangle dest, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit) {
			afsu.DrawImage(image, dest, srcX, srcY, srcWidth, srcHeight, srcUnit);
		}

		public void imethod_13(Image image, Rectangle dest, float srcX, float srcY, float srcWidth, float srcHeight, GraphicsUnit srcUnit) =>
			DrawImage(image, dest, srcX, srcY, srcWidth, srcHeight, srcUnit);

		public virtual void DrawImage(Image image, RectangleF dest, RectangleF source, GraphicsUnit srcUnit) {
			afsu.DrawImage(image, dest, source, srcUnit);
		}

		public void imethod_14(Image image, RectangleF dest, RectangleF source, GraphicsUnit srcUnit) => DrawImage(image, dest, source, srcUnit);

		// ---- text ----

		public virtual void DrawString(string text, Font font, Brush brush, RectangleF layout, StringFormat format) {
			afsu.DrawString(text, font, brush, layout, format);
		}

		public virtual void DrawString(string text, Font font, Brush brush, PointF point, StringFormat format) {
			afsu.DrawString(text, font, brush, point, format);
		}

		public void DrawString(string text, Font font, Brush brush, Rectangle layout, StringFormat format) =>
			DrawString(text, font, brush, (RectangleF)layout, format);

		public void DrawStringF(string text, Font font, Brush brush, RectangleF layout, StringFormat format) =>
			DrawString(text, font, brush, layout, format);

		public void DrawText(string text, Font font, Brush brush, PointF point) => DrawString(text, font, brush, point, null);

		public void DrawString(string text, Font font, Brush brush, RectangleF layout) => DrawString(text, font, brush, layout, null);

		public void iar(string text, Font font, Brush brush, Rectangle layout, StringFormat format) =>
			DrawString(text, font, brush, (RectangleF)layout, format);

		public void DrawString(string text, Font font, Brush brush, float x, float y) => DrawString(text, font, brush, new PointF(x, y), null);

		public void DrawString(string text, Font font, Brush brush, float x, float y, StringFormat format) =>
			DrawString(text, font, brush, new PointF(x, y), format);

		/// <summary>
		/// Measures through the measurer when one is set (it may measure for another device than
		/// the one drawn on), else on the Graphics.
		/// </summary>
		public virtual SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat format) {
			ek.GraphicsMeasureBase m = imethod_0();
			if (m != null)
				return m.MeasureString(text, font, layoutArea, format);
			return afsu.MeasureString(text, font, layoutArea, format);
		}

		public virtual SizeF MeasureString(string text, Font font, PointF origin, StringFormat format) {
			ek.GraphicsMeasureBase m = imethod_0();
			if (m != null)
				return m.MeasureString(text, font, origin, format);
			return afsu.MeasureString(text, font, origin, format);
		}

		public virtual SizeF MeasureString(string text, Font font, int width, StringFormat format) {
			ek.GraphicsMeasureBase m = imethod_0();
			if (m != null)
				return m.MeasureString(text, font, width, format);
			return afsu.MeasureString(text, font, width, format);
		}

		public virtual SizeF MeasureString(string text, Font font, SizeF layoutArea) {
			ek.GraphicsMeasureBase m = imethod_0();
			if (m != null)
				return m.MeasureString(text, font, layoutArea);
			return afsu.MeasureString(text, font, layoutArea);
		}

		public virtual SizeF MeasureString(string text, Font font) {
			ek.GraphicsMeasureBase m = imethod_0();
			if (m != null)
				return m.MeasureString(text, font);
			return afsu.MeasureString(text, font);
		}

		public SizeF GetTextExtentPointW_Ex(string text, Font font, PointF origin, StringFormat format) => MeasureString(text, font, origin, format);

		// ---- fills ----

		public virtual void FillEllipse(Brush brush, float x, float y, float width, float height) {
			afsu.FillEllipse(brush, x, y, width, height);
		}

		public void FillEllipse(Brush brush, RectangleF rect) => FillEllipse(brush, rect.X, rect.Y, rect.Width, rect.Height);

		public void iau(Brush brush, RectangleF rect) => FillEllipse(brush, rect.X, rect.Y, rect.Width, rect.Height);

		public virtual void FillPath(Brush brush, GraphicsPath path) {
			afsu.FillPath(brush, path);
		}

		public virtual void FillPie(Brush brush, float x, float y, float width, float height, float startAngle, float sweepAngle) {
			afsu.FillPie(brush, x, y, width, height, startAngle, sweepAngle);
		}

		public virtual void FillPolygon(Brush brush, PointF[] points) {
			afsu.FillPolygon(brush, points);
		}

		public virtual void FillRectangle(Brush brush, float x, float y, float width, float height) {
			afsu.FillRectangle(brush, x, y, width, height);
		}

		public void FillRectangle(Brush brush, RectangleF rect) => FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);

		public void FillRectangle(Brush brush, Rectangle rect) => FillRectangle(brush, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);

		public void iaz(Brush brush, Rectangle rect) => FillRectangle(brush, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);

		public void iba(Brush brush, RectangleF rect) => FillRectangle(brush, rect.X, rect.Y, rect.Width, rect.Height);
	}
}
