using System.Collections;
using System.Runtime.CompilerServices;

namespace aog
{
	/// <summary>
	/// The view of a sheet as read from a package: its pane (Pane, null for none) and its
	/// selections (Selections, ats.SheetViewSelection items). A view read for a sheet is kept with that sheet (KeepFor)
	/// so that a save of the sheet writes it back (GetKept).
	/// </summary>
	internal class SheetViewState
	{
		private static readonly ConditionalWeakTable<Spreadsheet3.Sheet, SheetViewState> Views = new ConditionalWeakTable<Spreadsheet3.Sheet, SheetViewState>();

		internal m.SheetViewPane Pane;
		internal ArrayList Selections = new ArrayList();

		/// <summary>
		/// Keeps this view as the view of sheet, replacing one kept before.
		/// </summary>
		internal void KeepFor(Spreadsheet3.Sheet sheet)
		{
			lock (Views)
			{
				Views.Remove(sheet);
				Views.Add(sheet, this);
			}
		}

		/// <summary>
		/// The view kept for sheet, or an empty view (no pane, no selection).
		/// </summary>
		internal static SheetViewState GetKept(Spreadsheet3.Sheet sheet)
		{
			SheetViewState view;
			lock (Views)
			{
				if (Views.TryGetValue(sheet, out view))
				{
					return view;
				}
			}
			return new SheetViewState();
		}
	}
}
