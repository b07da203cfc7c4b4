using System.Collections;
using System.Runtime.CompilerServices;

namespace Layout7
{
	/// <summary>
	/// Holds an item's placement, caption and drawing style. Callers read these through getters
	/// that return the stored fields unchanged.
	/// </summary>
	internal class ItemLayout
	{
		[SpecialName]
		public int GetLeft()
		{
			return this.left;
		}

		[SpecialName]
		public int GetTop()
		{
			return this.top;
		}

		[SpecialName]
		public string GetCaption()
		{
			return this.caption;
		}

		[SpecialName]
		internal bwf.DrawingObject GetStyle()
		{
			return this.style;
		}

		private int left;

		private int top;

		private double extentX;

		private double extentY;

		private double offsetX;

		private double offsetY;

		private int spanX;

		private int spanY;

		private bwf.DrawingObject style;

		private int flags;

		internal ArrayList Segments;

		private string caption;
	}
}
