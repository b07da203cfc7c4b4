using System.Drawing;

namespace a {
	/// <summary>
	/// The window a metafile's drawing state starts with, before any record sets origin or extent:
	/// origin 0,0 and extent 1 by 1, as in GDI.
	/// </summary>
	internal static class DefaultPage {
		internal static RectangleF GetWindow() {
			return new RectangleF(0f, 0f, 1f, 1f);
		}

		internal static SizeF GetExtent() {
			return new SizeF(1f, 1f);
		}
	}
}
