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

		internal void aomf(int value)
		{
			this.value = value;
		}

		internal void aomi(int value)
		{
			this.minimum = value;
		}

		internal void aomk(int value)
		{
			this.maximum = value;
		}

		internal void aomm(int value)
		{
			this.increment = value;
		}

		internal void aomo(int value)
		{
			this.pageIncrement = value;
		}

		internal void aomr(bool value)
		{
			this.locked = value;
		}

		internal void aomt(bool value)
		{
			this.horizontal = value;
		}
	}
}
