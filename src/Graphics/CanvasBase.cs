namespace Graphics
{
	using ady;
	using cej;
	/// <summary>
	/// Abstract drawing surface whose subclasses implement the drawing primitives. The drawing
	/// state, reader and current point live in the PlaybackHost passed to the constructor. They are
	/// reached through the Context, Settings and Origin properties and MoveCursor. Because these
	/// members forward each call to the host, canvases sharing one host see and change the same
	/// current point.
	/// </summary>
	internal abstract class CanvasBase
	{
		/// <summary>
		/// Subclasses set this field; this class only reads it in IsOpen.
		/// </summary>
		protected bool isOpen;

		private readonly PlaybackHost host;

		/// <summary>
		/// Every abstract primitive below carries the same Markup2.Flag(true) attribute as
		/// DrawShape.
		/// </summary>
		[Markup2.Flag(true)]
		internal abstract void WriteText(System.Drawing.PointF point, string text);

		[Markup2.Flag(true)]
		internal abstract void WriteLink(System.Drawing.PointF point, string link);

		[Markup2.Flag(true)]
		internal abstract void SetColorAt(System.Drawing.PointF point, System.Drawing.Color color);

		[Markup2.Flag(true)]
		internal abstract void MoveTo(System.Drawing.PointF point);

		[Markup2.Flag(true)]
		internal abstract void FillRectangle(System.Drawing.RectangleF rectangle);

		[Markup2.Flag(true)]
		internal abstract void StrokeRectangle(System.Drawing.RectangleF rectangle);

		[Markup2.Flag(true)]
		internal abstract void FillPolygon(System.Drawing.PointF[] points);

		[Markup2.Flag(true)]
		internal abstract void StrokePolyline(System.Drawing.PointF[] points);

		[Markup2.Flag(true)]
		internal abstract void FillPaths(System.Drawing.PointF[][] paths);

		[Markup2.Flag(true)]
		internal abstract void ClipPolygon(System.Drawing.PointF[] points);

		[Markup2.Flag(true)]
		internal abstract void ClipPaths(System.Drawing.PointF[][] paths);

		[Markup2.Flag(true)]
		internal abstract void DrawArc(System.Drawing.RectangleF bounds, System.Drawing.PointF start, System.Drawing.PointF end);

		[Markup2.Flag(true)]
		internal abstract void BeginRegion(System.Drawing.RectangleF bounds);

		[Markup2.Flag(true)]
		internal abstract void DrawCurve(System.Drawing.RectangleF bounds, System.Drawing.PointF start, System.Drawing.PointF end);

		[Markup2.Flag(true)]
		internal abstract void DrawBezier(System.Drawing.RectangleF bounds, System.Drawing.PointF start, System.Drawing.PointF end);

		[Markup2.Flag(true)]
		internal abstract void DrawImageBox(System.Drawing.RectangleF bounds, System.Drawing.SizeF size);

		/// <summary>
		/// Receives both the target and the source rectangle along with the raw image bytes.
		/// </summary>
		[Markup2.Flag(true)]
		internal abstract void DrawImage(System.Drawing.RectangleF destination, System.Drawing.RectangleF source, byte[] data);

		[Markup2.Flag(true)]
		internal abstract void EndRegion(System.Drawing.RectangleF bounds);

		internal CanvasBase(PlaybackHost host)
		{
			this.host = host;
		}

		/// <summary>
		/// The body is empty, so a subclass that does not override it ignores the call.
		/// </summary>
		[Markup2.Flag(true)]
		internal virtual void DrawShape(System.Drawing.PointF location, System.Drawing.SizeF size)
		{
		}

		internal Canvas.CanvasState Context
		{
			get { return this.host.GetState(); }
		}

		protected IconImageReader Settings
		{
			get { return this.host.GetReader(); }
		}

		protected System.Drawing.PointF Origin
		{
			get { return this.host.GetCurrentPoint(); }
		}

		/// <summary>
		/// Updates the host's current point, which later reads of Origin return.
		/// </summary>
		protected void MoveCursor(System.Drawing.PointF point)
		{
			this.host.SetCurrentPoint(point);
		}

		internal bool IsOpen()
		{
			return this.isOpen;
		}
	}
}
