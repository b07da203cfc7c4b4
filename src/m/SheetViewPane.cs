namespace m
{
	/// <summary>
	/// The pane of a sheet view: its horizontal and vertical split (arpq, arpr), the top-left
	/// cell of the bottom-right pane (arps), the active pane (arpt) and the pane state (arpp).
	/// </summary>
	internal class SheetViewPane
	{
		internal double arpq;
		internal double arpr;
		internal string arps;
		internal string arpt;
		internal string arpp;
	}
}
