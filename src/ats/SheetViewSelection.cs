namespace ats
{
	/// <summary>
	/// A selection of a sheet view: its pane (arpu), active cell (arpv), active cell index
	/// (arpw) and selected ranges (arpx).
	/// </summary>
	internal class SheetViewSelection
	{
		internal string arpu;
		internal string arpv;
		internal int arpw;
		internal string arpx;
	}
}
