using System.Drawing.Drawing2D;

namespace col {
	/// <summary>
	/// A drawing-tree node that can carry its own transform and clip path. Writers save the
	/// graphics state around such a node when it has either.
	/// </summary>
	internal interface ITransformClipNode {
		/// <summary>
		/// The transform, or null for none.
		/// </summary>
		Matrix imethod_0();

		/// <summary>
		/// The clip path, or null for none.
		/// </summary>
		xe.BoundedShape imethod_1();

		/// <summary>
		/// True when the node needs a state of its own even without transform or clip.
		/// </summary>
		bool imethod_2();
	}
}
