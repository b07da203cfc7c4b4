namespace bsd
{
	/// <summary>
	/// A spinner control on a sheet: its value and range, the step of a click, its width and
	/// whether it is locked.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class ArmorStats : bwf.DrawingObject
	{
		private int value;
		private int minimum;
		private int maximum = 100;
		private int increment = 1;
		private int width;
		private bool locked = true;

		internal ArmorStats(gl.ItemList drawingDoc)
			: base(drawingDoc, bwq.ItemKind.Spinner, drawingDoc)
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

		internal void SetSpinnerWidth(int value)
		{
			this.width = value;
		}

		internal void SetControlLocked(bool value)
		{
			this.locked = value;
		}
	}
}
