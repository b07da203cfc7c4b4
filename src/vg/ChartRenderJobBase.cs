namespace vg {
	/// <summary>
	/// Something that draws itself into a render context: a shape, a diagram shape or a cell's
	/// sparkline job. The exporters hand it their context with imethod_1 and then call imethod_2.
	/// </summary>
	internal abstract class ChartRenderJobBase {
		/// <summary>
		/// Sets the context the next imethod_2 draws into.
		/// </summary>
		public abstract void imethod_1(Graphics2.RenderContext context);

		/// <summary>
		/// Draws the job into the context set last.
		/// </summary>
		public abstract void imethod_2();
	}
}
