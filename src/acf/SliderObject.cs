namespace acf
{
	/// <summary>
	/// A scroll bar control on a sheet: its value and range, the steps of a click on an arrow
	/// and on the bar, whether it lies horizontally and whether it is locked.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class SliderObject : bwf.DrawingObject
	{
		private int value;
		private int minimum;
		private int maximum = 100;
		private int increment = 1;
		private int pageIncrement = 10;
		private bool locked = true;
		private bool horizontal;

		internal SliderObject(gl.ItemList drawingDoc)
			: base(drawingDoc, bwq.ItemKind.ScrollBar, drawingDoc)
		{
		}

		internal void SetValue(int value)
		{
			this.value = value;
		}

		internal void SetMinimum(int value)
		{
			this.minimum = value;
		}

		internal void SetMaximum(int value)
		{
			this.maximum = value;
		}

		internal void SetIncrement(int value)
		{
			this.increment = value;
		}

		internal void SetPageIncrement(int value)
		{
			this.pageIncrement = value;
		}

		internal void SetControlLocked(bool value)
		{
			this.locked = value;
		}

		internal void SetHorizontal(bool value)
		{
			this.horizontal = value;
		}
	}
}
