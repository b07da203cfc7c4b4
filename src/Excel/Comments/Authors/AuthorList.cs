/*
 * Keeps a list of bbx.GroupInfo entries keyed by pane kind, where the kind in use is the sheet's
 * selection edge mode, or 3 with no selection. GetTitle turns the matching entry's active cell
 * into an address, and SetTitle parses an address into a fresh entry, adding it only to an empty
 * list and otherwise replacing the first match, so SetTitle never adds a second entry.
 */
namespace Excel.Comments.Authors
{
	internal class AuthorList : System.Collections.ArrayList
	{
		public AuthorList(Spreadsheet3.Sheet sheet)
		{
			this.sheet = sheet;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal byte GetCharSize()
		{
			// Falls back to 3 when the sheet has no selection; otherwise takes the edge mode from
			// EnsureSelection, cut to a byte.
			int size = 3;
			if (this.sheet.Selection() != null)
			{
				size = this.sheet.EnsureSelection().EdgeMode;
			}
			return (byte)size;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal string GetTitle()
		{
			int size = (int)this.GetCharSize();
			int count = this.Count;
			// An empty list and a list with no matching entry return different atbh strings.
			if (count == 0)
			{
				return Config2.FeatureFlags.atbh(219702);
			}
			for (int i = 0; i < this.Count; i++)
			{
				bbx.GroupInfo info = (bbx.GroupInfo)base[i];
				if (info.PaneKind() == size)
				{
					return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(info.ActiveRow(), info.ActiveColumn());
				}
			}
			return Config2.FeatureFlags.atbh(219710);
		}

		/// <summary>
		/// The active cell of the selection, by address (SetTitle).
		/// </summary>
		internal void SetAddress(string cellReference)
		{
			this.SetTitle(cellReference);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetTitle(string cellReference)
		{
			// Acts only when atbg(6948) is true; a matching entry is replaced by a new GroupInfo
			// rather than edited in place.
			if (Config2.FeatureFlags.atbg(6948))
			{
				int row;
				int column;
				App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(cellReference, out row, out column);
				int count = this.Count;
				int size = (int)this.GetCharSize();
				if (count == 0)
				{
					bbx.GroupInfo info = new bbx.GroupInfo(size);
					info.SelectCell(row, column);
					this.Add(info);
				}
				else
				{
					// With entries present but none matching the current pane kind, the list is
					// left unchanged.
					for (int i = 0; i < this.Count; i++)
					{
						bbx.GroupInfo existing = (bbx.GroupInfo)base[i];
						if (existing.PaneKind() == size)
						{
							bbx.GroupInfo replacement = new bbx.GroupInfo(size);
							replacement.SelectCell(row, column);
							this[i] = replacement;
							return;
						}
					}
				}
			}
		}

		private Spreadsheet3.Sheet sheet;
	}
}
