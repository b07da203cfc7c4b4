namespace aur {
	/// <summary>
	/// A render context that draws with GDI+ onto a Graphics of its own: the bitmap exporter gets it
	/// at construction, the metafile renderer opens it when it renders.
	/// </summary>
	internal abstract class RenderBase : Graphics2.RenderContext {
		protected RenderBase() {
		}

		protected RenderBase(System.Drawing.Graphics graphics)
			: base(graphics) {
		}
	}
}
