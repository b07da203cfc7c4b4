namespace kb
{
	/// <summary>
	/// Draws lines, polylines, rectangles and paths with a pen and its start and end caps into a
	/// render context.
	/// </summary>
	internal interface IPenCapRenderer
	{
		void DrawLine(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, float x1, float y1, float x2, float y2, float x3, float y3);

		void DrawPolyline(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, System.Drawing.PointF[] points, int offset, int count, float tension);

		void DrawRectangle(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, float x, float y, float width, float height);

		void DrawPath(Graphics2.RenderContext context, System.Drawing.Pen pen, System.Drawing.Drawing2D.CustomLineCap startCap, System.Drawing.Drawing2D.CustomLineCap endCap, System.Drawing.Drawing2D.GraphicsPath path);
	}
}
