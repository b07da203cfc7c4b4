using System.Drawing;

namespace sw
{
	/// <summary>
	/// A drawing group that the SVG writer gives one extra attribute, built from five values, and a
	/// path child covering the rectangle xus. Nothing in this code base builds one; the writer only
	/// recognises it.
	/// </summary>
	internal class eal : zw.DrawingGroup
	{
		internal object xun;

		internal object xuo;

		internal object xup;

		internal object xuq;

		internal object xur;

		internal RectangleF xus;
	}
}
