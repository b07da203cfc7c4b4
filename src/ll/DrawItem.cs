namespace ll {
	/// <summary>
	/// A node of a page's drawing tree. Each kind of node calls its own hook on the page renderer
	/// that visits it.
	/// </summary>
	internal abstract class DrawItem {
		/// <summary>
		/// The element this node was placed in, if any.
		/// </summary>
		private kz.LayoutElement owner;

		public abstract void Accept(App.Pages.Rendering.PageRenderer visitor);

		public void vmethod_0(App.Pages.Rendering.PageRenderer visitor) {
			Accept(visitor);
		}

		/// <summary>
		/// Sets the element this node belongs to; null detaches it.
		/// </summary>
		public void SetOwner(kz.LayoutElement value) {
			owner = value;
		}
	}
}
