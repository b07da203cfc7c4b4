/*
 * Holds the state of one worksheet or chart sheet in a workbook and keeps it consistent with the
 * rest of the book. Most collections are created on first use by EnsureX methods, several of them
 * through the link list from EnsureLinks, while XOrNull accessors read the field without creating
 * anything. A 16-bit flags word and a short options word carry state bits. Visibility, per-mode
 * zoom, the split selection with its offsets, and password protection have their own setters, and
 * these update the book's active and first visible sheet where needed. CopyFrom and
 * CopyFromWithOptions rebuild this sheet from another one, remapping external-sheet and
 * defined-name references through hashtables kept on the DisplayState, and NormalizeCells clamps
 * content to a 65536-row, 256-column grid.
 */
using FeatureFlags = Config2.FeatureFlags;
using ErrorCode = Codes3.ErrorCode;
using FormulaException = Errors2.FormulaException;

namespace Spreadsheet3
{
    /// <summary>
    ///  <para> Represents a single spreadsheet worksheet in a Workbook.</para>
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
	public class Sheet
	{
		agc.ChunkKind kind;
		string sheetName;
		Spreadsheet5.Worksheet2 sheetData;
		App.Grid.RangeSelection selection;
		qd.ClassSettings protection;
		Runtime2.Workbook2 book;
		Excel.Comments.Collections.NoteCollection drawings;
		internal cll.ComponentList hyperlinks;
		internal agg.ChangeList validation;
		internal int scrollPosition;
		/// <summary>
		/// Bit word read and written through the BitNSet/SetBitN pairs. The constructor starts it
		/// at 0xb6, which sets bits 1, 2, 4, 5 and 7 and leaves bits 0, 3, 6, 8, 9 and 10 clear.
		/// SetSelectionRange sets bit 3, and TryGetSelectionRange, NormalizeCells and the split
		/// removal methods test it.
		/// </summary>
		ushort flags;
		Drawing.Pictures.PictureCollection printSettings;
		cdj.ConditionList outline;
		aof.ConditionalFormatCollection conditionalFormats;
		cew.SparklineCollection sparklines;
		Collections4.ItemList pivots;
		/// <summary>
		/// Zero-based index of the sheet in its book. SheetIndex returns it, and MoveTo rewrites it
		/// on every sheet after a move.
		/// </summary>
		int position;
		App.Windows.WindowCollection windows;
		System.Collections.ArrayList bindings;
		Spreadsheet2.Range2 grouping;
		/// <summary>
		/// Second bit word. Only bits 13 (0x2000) and 14 (0x4000) are read or written here;
		/// CopyViewSettingsFrom copies the whole word.
		/// </summary>
		internal short options;
		/// <summary>
		/// 0 is visible, 1 hidden and 2 very hidden. VisibilityState reports any other value as
		/// Visible, while IsVisible treats only 0 as visible.
		/// </summary>
		byte visibility;
		System.Collections.ArrayList merges;
		axh.ColumnTable columnTable;
		internal Client.Session.ClientSession tables;

		/// <summary>
		/// The session tables of the sheet (names of the objects read with it ...), created on
		/// first use.
		/// </summary>
		internal Client.Session.ClientSession hfj
		{
			get
			{
				// Created on the first read and kept afterwards. CopyFromWithOptions replaces it
				// with a new session when copying within one book.
				if (tables == null)
				{
					tables = new Client.Session.ClientSession(this);
				}
				return tables;
			}
		}
		Excel.Comments.Authors.AuthorList scenarios;
		gl.ItemList links;
		Ranges3.RangeGroupList pageBreaks;
		bgh.ColumnBreakList columnBreaks;
		internal App.Formulas2.FormulaListCollection filters;
		rl.ScrollState scrollingState;
		/// <summary>
		/// TryGetSelectionRange adds these to the selection's width and height. NormalizeCells
		/// resets offsetX above 65535 and offsetY above 255 to 0.
		/// </summary>
		int offsetX;
		int offsetY;
		/// <summary>
		/// Current view mode. It chooses which slot of dimensions ReferenceSize and
		/// SetReferenceSize use.
		/// </summary>
		awu.CalcMode orientation;
		/// <summary>
		/// Zoom percentages per view mode: index 0 is normal, 1 is page break preview and 2 is page
		/// layout.
		/// </summary>
		int[] dimensions;
		bool showGridlines;
		internal Fills.ColorChoice styles;
		/// <summary>
		/// Palette index of the tab colour. A value of 64 or more means no colour, and
		/// TabColorFromIndex returns Color.Empty for it.
		/// </summary>
		int tabColorIndex;
		/// <summary>
		/// Code name. CodeName falls back to sheetName when this is null or empty.
		/// </summary>
		string alias;
		/// <summary>
		/// Background image held as a list of byte records, the first of which carries the width
		/// and height. ExportBitmapBytes reassembles them, but only when imageData is null.
		/// </summary>
		System.Collections.ArrayList pictures;
		/// <summary>
		/// Background image bytes returned unchanged by ExportBitmapBytes. Setting them through
		/// SetImageBytes or SetImageData drops the record list.
		/// </summary>
		byte[] imageData;
        internal App.Grid2.RowCollection charts;
		System.Collections.ArrayList chartObjects;
		bsj.NoteSettings notes;
		Workbooks.WorksheetCollection dataConnections;
		Layouts.ColumnSetCollection shapes;

		/// <summary>
		/// A new, empty sheet of the book: normal view at 100% zoom (60% in page break preview),
		/// gridlines shown and no tab colour.
		/// </summary>
		internal Sheet (Runtime2.Workbook2 book, string name, agc.ChunkKind kind)
		{
			this.book = book;
			this.sheetName = name;
			this.kind = kind;
			// The position is book.Count, the index just past the current last sheet; in a book of
			// three sheets, for example, it is 3.
			this.position = book.Count;
			this.flags = 0xb6;
			// The slots follow the order ReferenceSize uses: normal, page break preview, page
			// layout.
			this.dimensions = new int[] { 100, 60, 100 };
			this.showGridlines = true;
			// 64 is the index TabColorFromIndex treats as no colour.
			this.tabColorIndex = 64;
			this.orientation = awu.CalcMode.Normal;
			this.windows = new App.Windows.WindowCollection(this);
			// The cell store, both break lists and the scroll state are created again in
			// CopyFromWithOptions before a source's content is cloned into them.
			this.sheetData = new Spreadsheet5.Worksheet2(book.Defaults, this);
			this.pageBreaks = new Ranges3.RangeGroupList(this);
			this.columnBreaks = new bgh.ColumnBreakList(this);
			this.scrollingState = new rl.ScrollState();
		}

        ///<summary>Used internally.</summary>
		public qd.ClassSettings EnsureProtection ()
		{
			// Creates the settings on the first call. ClearProtectionFlags and ProtectWithPassword
			// go through here, so they create protection when none exists; ProtectionOrNull and
			// IsProtected read the field without creating it.
			if (protection == null)
				protection = new qd.ClassSettings();

			return protection;
		}

		internal qd.ClassSettings ProtectionOrNull ()
		{
			return protection;
		}

		internal App.Grid.RangeSelection EnsureSelection ()
		{
			// Creates the selection when absent, unlike Selection(), which returns the field and
			// may return null.
			if (selection == null)
				selection = new App.Grid.RangeSelection (this);

			return selection;
		}

		public App.Grid.RangeSelection Selection ()
		{
			return selection; 
		}

		internal Runtime2.Workbook2 Book ()
		{
			// Book, GetOwner, GetWorkbook and GetStyleOwner all return the same owning book.
			return book;
		}

		internal Runtime2.Workbook2 GetOwner ()
		{
			return book;
		}

		internal Runtime2.Workbook2 GetWorkbook ()
		{
			return book;
		}

		internal Runtime2.Workbook2 GetStyleOwner ()
		{
			return book;
		}

		internal Spreadsheet5.Worksheet2 GetActiveSheet ()
		{
			// GetActiveSheet, GetSession, SheetData and GetCells all return the same cell store.
			return sheetData;
		}

		internal Spreadsheet5.Worksheet2 GetSession ()
		{
			return sheetData;
		}

        /// <summary>
        /// <para>Represents a reference to workbook.</para>
        /// </summary>
		public Metadata7.Workbook2 BookName ()
        {
			// Returns the owning book's GetWorkbook result. Tab colour lookup, layout and formula
			// evaluation in this class take the same object.
			return book.GetWorkbook();
		}

		public Excel.Comments.Collections.NoteCollection Drawings ()
		{
			return drawings;
		}

		public Spreadsheet5.Worksheet2 SheetData ()
		{
			return sheetData;
		}

		public cll.ComponentList EnsureHyperlinks ()
		{
			if (hyperlinks == null)
				hyperlinks = new cll.ComponentList();
			return hyperlinks;
		}

		public agg.ChangeList EnsureValidation ()
		{
			if (validation == null)
				validation = new agg.ChangeList(this);
			return validation;
		}

		internal agg.ChangeList Settings
		{
			// Settings and Documents both go through EnsureValidation, so reading either one
			// creates the list.
			get { return EnsureValidation(); }
		}

		internal agg.ChangeList Documents ()
		{
			return EnsureValidation();
		}

		internal int ScrollPosition ()
		{
			return scrollPosition;
		}

		internal void SetScrollPosition (int value)
		{
			scrollPosition = value;
		}

		internal void NormalizeCells()
		{
            // The cell store trims its own contents first. The rest of the method applies the same
            // row 0..65535 and column 0..255 limits to the sheet-level lists.
            sheetData.TrimToLimits();

			// Notes are visited from last to first. Any note past row 65535 or column 255 has its
			// shape removed through EnsureLinks, which creates the link list if it was absent.
			if(drawings != null && drawings.Count > 0)
			{
				Excel.Comments.Model.Note note = null;
 
				for(int i = drawings.Count - 1; i >= 0; i--)
				{
					note = drawings.GetAt(i);
					if(note.Row() > 65535 || note.Column() > 255)
						EnsureLinks().RemoveShape(note.Shape());
				}
			}

			// This check compares ColumnStart against 65535 and RowStart against 255. When it
			// fires, a sheet with bit 3 set drops its selection through RemoveSelectionIfActive;
			// otherwise ToggleSelectionState runs.
			if(selection != null)
				if (selection.ColumnStart > 65535 || selection.RowStart > 255)
					if (Bit3Set())
						RemoveSelectionIfActive();
					else
						ToggleSelectionState();

			// Each scenario entry holds a list of areas. An area that starts inside the grid is
			// clamped at the edge (rows 65000..70000 become 65000..65535), and an area that starts
			// outside the grid is removed.
			if(scenarios != null && scenarios.Count > 0)
			{
				Geometry3.Extent point;
				bbx.GroupInfo di;
				for(int i = 0; i < scenarios.Count; i++)
				{
					di = (bbx.GroupInfo)scenarios[i];
					// Areas are walked from the end, so RemoveAt(n) leaves the lower indexes that
					// are still to be visited in place.
					for(int n = di.Areas().Count - 1; n >= 0; n--)
					{
						point = (Geometry3.Extent)di.Areas()[n];
						if (point.RowStart <= 65535 && point.ColumnStart <= 255)
						{
							if (point.RowEnd > 65535)
								point.RowEnd = 65535;
							if (point.ColumnEnd > 255)
								point.ColumnEnd = 255;
							di.Areas()[n] = point;
						}
						else
						{
							
							// When the removed area is the active one, the active cell is reset
							// according to PaneKind. Case 0 passes both selection start values,
							// case 1 passes 0 as the first argument, case 2 passes 0 as the
							// second, and case 3 uses (0,0). Without a selection it becomes (0,0).
							if( di.ActiveAreaIndex() == n )
							{
								if (selection != null)
									switch(di.PaneKind())
									{
										case 0:
											di.SetActiveCell(selection.ColumnStart, selection.RowStart);
											break;
										case 1:
											di.SetActiveCell(0, selection.RowStart);
											break;
										case 2:
											di.SetActiveCell(selection.ColumnStart, 0);
											break;
										case 3:
											di.SetActiveCell(0, 0);
											break;
									}
								else
									di.SetActiveCell(0,0);
							}
							
							// Removing an area below the active index shifts that index down by
							// one so it still names the same area; for example, active index 3
							// with area 1 removed becomes 2.
							if(di.ActiveAreaIndex() > n)
								di.SetActiveAreaIndex(di.ActiveAreaIndex() - 1);
							
							di.Areas().RemoveAt(n);
						}
					}

					// After the areas are fixed, the active cell itself is clamped to row 65535
					// and column 255.
					if (di.ActiveRow() > 65535)
						di.SetActiveRow(65535);
					if (di.ActiveColumn() > 255)
						di.SetActiveColumn(255);
				}
			}

			// Offsets beyond the grid are reset to 0 rather than clamped.
			if(offsetX > 65535)
				offsetX = 0;
			if(offsetY > 255)
				offsetY = 0;

			// Page break groups follow the same clamp-or-drop rule per area. The ColumnEnd clamp
			// appears in both branches, so an area that crosses both edges gets both clamps. A
			// group left with no areas is removed, which is why the outer loop also runs
			// backwards.
			if(pageBreaks != null && pageBreaks.Count > 0)
			{
				System.Collections.ArrayList collection;
				Geometry3.Extent point;
				for(int i = pageBreaks.Count - 1; i >= 0; i--)
				{
					collection = pageBreaks.GetAt(i).Areas();
					for(int n = collection.Count - 1; n >= 0; n--)
					{
						point = (Geometry3.Extent)collection[n];
						if (point.RowStart <= 65535 && point.ColumnStart <= 255)
						{
							if (point.RowEnd > 65535)
							{
								point.RowEnd = 65535;
								if (point.ColumnEnd > 255)
									point.ColumnEnd = 255;
								collection[n] = point;
							}
							else if (point.ColumnEnd > 255)
							{
								point.ColumnEnd = 255;
								collection[n] = point;
							}
						}
						else
							collection.RemoveAt(n);
					}

					if (collection.Count == 0)
						pageBreaks.RemoveAt(i);
				}
			}

			// Chart clip regions use the same rules as the page break groups, and a region whose
			// Rects list becomes empty is removed from charts.
			if(charts != null && charts.Count > 0)
			{
				Geometry3.Extent point;
				System.Collections.ArrayList collection;
				Clipping.ClipRegion bt;

				for (int i = charts.Count - 1; i >= 0; i--)
				{
					bt = charts.GetEntry(i);
					collection = bt.Rects;
					for (int n = collection.Count - 1; n >= 0; n--)
					{
						point = (Geometry3.Extent)collection[n];
						if (point.RowStart <= 65535 && point.ColumnStart <= 255)
						{
							if (point.RowEnd > 65535)
							{
								point.RowEnd = 65535;
								if (point.ColumnEnd > 255)
									point.ColumnEnd = 255;
								collection[n] = point;
							}
							else if (point.ColumnEnd > 255)
							{
								point.ColumnEnd = 255;
								collection[n] = point;
							}
						}
						else
							collection.RemoveAt(n);
					}

					if (collection.Count == 0)
						charts.RemoveAt(i);
				}
			}
		}

		public agc.ChunkKind Kind ()
		{
			return kind;
		}

		public void SetKind (agc.ChunkKind value)
		{
			kind = value;
		}

        /// <summary>
        /// <para>Contains the worksheet name.</para>
        /// </summary>
		public string Name ()
		{
			return sheetName;
		}

		internal string GetText ()
		{
			return sheetName;
		}

        /// <summary>
        /// <para>Contains the worksheet name.</para>
        /// </summary>
		public void Rename (string newName)
		{
            // A null or empty name is ignored without error. Any other name must pass
            // ValidateName, which throws before anything has changed.
            if (newName == null || newName == "")
				return;

			string name = ValidateName(newName);
			// The windows of every sheet in the book are scanned as charts so that source formulas
			// naming this sheet follow the rename. The enumerator is disposed in finally when it
			// implements IDisposable, as foreach would do.
			System.Collections.IEnumerator workbook_ie = book.GetEnumerator();
			try
			{
			while (workbook_ie.MoveNext()) { 
				Sheet sheet = (Sheet)workbook_ie.Current;
				foreach(bpr.ChartModel2 chart in sheet.windows)
				{
					string old_formula_str = chart.GetSourceFormula();
					if(old_formula_str == null)
						continue;
					
					int index = -1;
					// The text before the first occurrence of the separator returned by
					// FeatureFlags.GetText(6146) is treated as the sheet part of the formula.
					// Formulas without that separator are left alone.
					index = old_formula_str.IndexOf(FeatureFlags.GetText(6146));
						
					if(index != -1)
					{
						string old_sheet_name = old_formula_str.Substring(0, index);

                        // The match ignores case and is made against sheetName before it changes,
                        // which is why the name is assigned only after the loop. For a sheet
                        // "Data", a prefix "DATA" is replaced by the new name and the rest of the
                        // formula is kept.
                        if (old_sheet_name.ToUpper().Equals(sheetName.ToUpper()))
						{
							string other_str = old_formula_str.Substring(index);
							chart.SetSourceFormula(name + other_str);
						}
					}
				}
			}
			}finally{System.IDisposable disposable = workbook_ie as System.IDisposable; if(disposable != null) disposable.Dispose(); }
						
			sheetName = name;
			// Once the name has changed, the book refreshes its names and is marked as modified.
			book.RefreshNames();
			book.MarkModified();
            return;
		}

		internal string ValidateName (string name)
		{
			// Checks a candidate without assigning it: at most 31 characters, none of * / \ ? [ ]
			// :, and no case-insensitive match with another sheet's name. The duplicate scan is
			// skipped when the candidate equals the current name ignoring case, so "Data" can
			// become "DATA".
			if(name.Length >= 32)
				throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.GetText(6152));
			for(int i = 0; i < name.Length; i++)
				if(name[i] == '*'  || name[i] == '/' || name[i] == '\\' || name[i] == '?'
					|| name[i] == '['  || name[i] == ']' || name[i] == ':')
					throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.GetText(6312));
			if(name.ToUpper() != sheetName.ToUpper())
			{
				for(int j = 0; j < book.Count; j++)
				{
					string existing = book.GetSheet(j).Name();
					if(existing.ToUpper() == name.ToUpper())
						throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.GetText(6232));
				}
			}
			return name;
		}

		internal void SetNameRaw (string name)
		{
			sheetName = name;
		}

		internal void MakeUniqueName (ref int number)
		{
			// Builds a name from looked-up texts: -1 gives one fixed text, and any other number
			// gives prefix + number + suffix. On a clash the number is incremented and the method
			// recurses, so -1 moves on to 0. The caller's variable ends at the number that
			// succeeded, and it stays unchanged when the text already equals this sheet's name.
			int r = number;
			string str;
			
			if(r == -1)
				str = FeatureFlags.GetText(6472);
			else
				str = FeatureFlags.GetText(6512) + number.ToString() + FeatureFlags.GetText(6556);
			if(str != sheetName)
			{
				bool used = false;
				for(int i = 0; i < book.Count; i++)
					if(book.GetSheet(i).Name() == str)
					{
						used = true;
						break;
					}
				if(!used)
				{
					sheetName = str;
					return;
				}
				number++;
                MakeUniqueName(ref number);
				return;
			}
		}

		internal ushort Flags ()
		{
			return flags;
		}

		internal void SetFlags (ushort value)
		{
			flags = value;
		}

		internal bool Bit0Set ()
		{
			// Each BitNSet/SetBitN pair tests or changes one bit of flags. The clear masks are the
			// 16-bit complement of the bit, for example 0xfffe for bit 0 and 0xfff7 for bit 3.
			if((flags & 0x1) != 0x0)
				return true;
			return false;
		}

		internal void SetBit0 (bool value)
		{
			if(value)
				flags |= 0x1;
			else
				flags &= 0xfffe;
		}

        /// <summary>
        /// <para>Indicates whether the <see cref="Sheet"/> is selected.</para>
        /// </summary>
		public bool Bit1Set ()
		{
			if((flags & 0x2) != 0x0)
				return true;
			return false;
		}

        /// <summary>
        /// <para>Indicates whether the <see cref="Sheet"/> is selected.</para>
        /// </summary>
		public void SetBit1 (bool value)
		{
			if(value)
				flags |= 0x2;
			else
				flags &= 0xfffd;
		}

        /// <summary>
        /// <para>Indicates whether the <see cref="Sheet"/> is active.</para>
        /// </summary>
		public bool Bit2Set ()
		{
			if((flags & 0x4) != 0x0)
				return true;
			return false;
		}

        /// <summary>
        /// <para>Indicates whether the <see cref="Sheet"/> is active.</para>
        /// </summary>
		public void SetBit2 (bool value)
		{
			if(value)
				flags |= 0x4;
			else
				flags &= 0xfffb;
		}

		internal bool Bit3Set ()
		{
			if((flags & 0x8) != 0x0)
				return true;
			return false;
		}

		internal void SetBit3 (bool value)
		{
			if(value)
				flags |= 0x8;
			else
				flags &= 0xfff7;
		}

		internal void SetBit8Inverse (bool value)
		{
			// Inverted setter: true clears bit 8 (0x100) and false sets it.
			if(value)
				flags &= 0xfeff;
			else
				flags |= 0x100;
		}

        /// <summary>
        /// <para> Indicates whether the <see cref="Sheet"/>
        /// is displayed.</para>
        /// </summary>
		public bool Bit4Set ()
		{
			if((flags & 0x10) != 0x0)
				return true;
			return false;
		}

        /// <summary>
        /// <para> Indicates whether the <see cref="Sheet"/>
        /// is displayed.</para>
        /// </summary>
		public void SetBit4 (bool value)
		{
			if(value)
				flags |= (ushort)0x10;
			else
				flags &= 0xffef;
		}

		public bool Bit6Set ()
		{
			if((flags & 0x40) != 0x0)
				return true;
			return false;
		}

		public void SetBit6 (bool value)
		{
			if(value)
				flags |= (ushort)0x40;
			else
				flags &= 0xffbf;
		}

		public bool Bit7Set ()
		{
			if((flags & 0x80) != 0x0)
				return true;
			return false;
		}

		public void SetBit7 (bool value)
		{
			if(value)
				flags |= (ushort)0x80;
			else
				flags &= 0xff7f;
		}

		public bool Bit9Set ()
		{
			if((flags & 0x200) != 0x0)
				return true;
			return false;
		}

		public void SetBits9And10 (bool value)
		{
			// Sets or clears bits 9 and 10 (0x600) together, while Bit9Set reads only bit 9.
			// CopyFrom and the hiding paths call this.
			if(value)
				flags |= (0x200 | 0x400);
			else
				flags &= 0xf9ff;
		}

        /// <summary>
        /// <para>Set split pane to existing worksheet.</para>
        /// </summary>
        /// <param name="x">A 32-bit signed integer stores the
        /// horizontal split position.</param>
        /// <param name="y">A 32-bit signed integer stores the vertical
        /// split position.</param>
        /// <param name="pane_position">A 32-bit signed integer stores
        /// the split window's visible area's left column index.</param>
        /// <param name="active_position">Indicates the pane in which
        /// the cell pointer should appear.</param>
        /// <exception cref="System.ArgumentException">Parameters out
        /// of range.</exception>
        public void SetSelectionRange (int x, int y, int pane_position, int active_position)
		{
            // Checks run in this order: cell index, negative pane or active position, both split
            // positions zero, then both pane and active positions zero. Any failure throws before
            // state changes.
            App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(x, y);

			if (pane_position < 0 || active_position < 0)
				throw new System.ArgumentException(FeatureFlags.GetText(6806));

			if (y == 0 && x == 0)
				throw new System.ArgumentException(FeatureFlags.GetText(6562));

			if(pane_position == 0 && active_position == 0)
				throw new System.ArgumentException(FeatureFlags.GetText(6658));
				
			// A newly created selection sets bit 8 through the inverted setter. An existing
			// selection without bit 3 clears bit 8, and one with bit 3 leaves it alone. The values
			// are then stored trimmed and bit 3 is set.
			if(selection == null)
			{
				selection = new App.Grid.RangeSelection(this);
				SetBit8Inverse(false);
			}
			else
				if(!Bit3Set())
					SetBit8Inverse(true);

			selection.SetRangeTrimmed(x, y, pane_position, active_position);
			SetBit3(true);
		}

        /// <summary>
        /// <para>Gets split pane from existing worksheet. 
        /// If the horizontal,
        /// vertical, pane_position and active_postion is 0,
        /// there are not any panes.</para>
        /// </summary>
        /// <param name="x">A 32-bit signed integer stores the horizontal
        /// split position.</param>
        /// <param name="y">A 32-bit signed integer stores the vertical
        /// split position.</param>
        /// <param name="pane_position">A 32-bit signed integer stores the
        /// visible area's left column index.</param>
        /// <param name="active_postion">A 32-bit signed integer stores the
        /// visible area's top row index.</param>
		public bool TryGetSelectionRange (out int x, out int y, out int pane_position, out int active_postion)
		{
			// All outputs start at 0, so a false return leaves (0,0,0,0).
			active_postion = 0;
			pane_position = 0;
			y = 0;
			x = 0;
			if (Bit3Set() && selection != null)
			
			{
				// For example, offsetX 2 and width 3 give x 5 and pane_position 3.
				x = offsetX + selection.WidthValue;
				y = offsetY + selection.HeightValue;
				pane_position = selection.WidthValue;
				active_postion = selection.HeightValue;
				return true;
			}
			else
				return false;
		}

        /// <summary>
        /// <para>Removes any window split pane of the specified sheet.</para>
        /// </summary>
		public void ClearSelectionToDefault ()
		{
			// The scenario title is read before the selection is replaced. The new selection
			// receives that title, or the default text when there is no scenario list, and bit 3
			// is cleared.
			string str = ScenarioNameOrDefault();
			selection = new App.Grid.RangeSelection(this);
			SetBit3(false);

			selection.SetRange(str);
		}

        /// <summary>
        /// <para>Sets split pane to existing worksheet.</para>
        /// </summary>
        /// <param name="position">A cell reference that stores the position of the cell which top left corner of the non-split pane
        /// should start at.</param>
        /// <param name="pane_position">A 32-bit signed integer stores the visible area's left column index.</param>
        /// <param name="active_position">A 32-bit signed integer stores the visible area's top row index.</param>
        /// <exception cref="Errors2.FormulaException">Cell reference is out of range.</exception>
		public void SelectRangeByName (string position, int pane_position, int active_position)
		{			
			int row;
			int col;
		
			// The parsed row goes to x and the column to y, and SetSelectionRange applies all of
			// its checks to them.
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(position, out row, out col);

			SetSelectionRange(row, col, pane_position, active_position);
		}

        /// <summary>
        /// <para>Turns off the window split pane of a worksheet.</para>
        /// </summary>
		public void RemoveSelectionIfActive()
		{
			// Does nothing unless bit 3 is set. Otherwise it drops the selection, clears bits 3
			// and 8, and removes every scenario entry whose PaneKind is not 3, working from the
			// last entry.
			if (Bit3Set())
			{
				selection = null;
				SetBit3(false);
				SetBit8Inverse(true);

				if (scenarios != null)
				{
					bbx.GroupInfo di;
					for (int i = scenarios.Count - 1; i >= 0;i-- )
					{
						di = (bbx.GroupInfo)scenarios[i];
						if (di.PaneKind() != 3)
							scenarios.RemoveAt(i);
					}
				}
			}
		}

        /// <summary>
        /// <para>Turns on the window split pane of a worksheet.</para>
        /// </summary>
		public void ToggleSelectionState()
		{
			// With bit 3 clear, this drops the selection and the non-3 scenario entries and clears
			// bit 8, leaving bit 3 untouched. With bit 3 set, it only sets bit 8.
			if(!Bit3Set())
			{
				selection = null;
				if (scenarios != null)
				{
					bbx.GroupInfo di;
					for (int i = scenarios.Count - 1; i >= 0;i-- )
					{
						di = (bbx.GroupInfo)scenarios[i];
						if (di.PaneKind() != 3)
							scenarios.RemoveAt(i);
					}
				}
				SetBit8Inverse(true);
				return;
			}
			SetBit8Inverse(false);
		}

		public Drawing.Pictures.PictureCollection EnsurePrintSettings ()
		{
            // EnsurePrintSettings, EnsureConditionalFormats, EnsureSparklines and EnsurePivots all
            // build on EnsureLinks, so the first call to any of them also creates the link list.
            if(printSettings == null)
                printSettings = new Drawing.Pictures.PictureCollection(EnsureLinks());
            return printSettings;
		}

		internal Drawing.Pictures.PictureCollection PrintSettingsOrNull ()
		{
			return printSettings;
		}

		public cdj.ConditionList EnsureOutline ()
		{
			if(outline == null)
				outline = new cdj.ConditionList(this);
			return outline;
		}

		internal cdj.ConditionList OutlineOrNull ()
		{
			return outline;
		}

		public aof.ConditionalFormatCollection EnsureConditionalFormats ()
		{
			if(conditionalFormats == null)
				conditionalFormats = new aof.ConditionalFormatCollection(EnsureLinks());
			return conditionalFormats;
		}

		public cew.SparklineCollection EnsureSparklines ()
		{
			if(sparklines == null)
				sparklines = new cew.SparklineCollection(EnsureLinks());
			return sparklines;
		}

		public Collections4.ItemList EnsurePivots ()
		{
			if(pivots == null)
				pivots = new Collections4.ItemList(EnsureLinks());
			return pivots;
		}

		internal Collections4.ItemList PivotsOrNull ()
		{
            return pivots;
		}

		internal int Position ()
		{
			return position;
		}

		internal void SetPosition (int value)
		{
			// Changes only this field. MoveTo is the method that moves the sheet within the book.
			position = value;
		}

		public App.Windows.WindowCollection Windows ()
		{
			return windows;
		}

        /// <summary>
        /// <para>Represents a collection of horizontal page breaks.</para>
        /// </summary>
        [System.Obsolete("Use Worksheet.HorizontalPageBreaks property instead.")]
		public App.ColumnSpans.ColumnSpanCollection ObsoleteHorizontalPageBreaks
		{
			get
			{ 
				return sheetData.ColumnInfos();
			}
		}

        /// <summary>
        /// <para>Represents a collection of horizontal page breaks.</para>
        /// </summary>
		public App.ColumnSpans.ColumnSpanCollection HorizontalPageBreaks ()
		{
			// The horizontal break collection is the cell store's ColumnInfos and the vertical one
			// is its RowInfos. The obsolete properties return the same objects.
			return sheetData.ColumnInfos();
		}
        
        /// <summary>
        /// <para>Represents a collection of vertical page breaks.</para>
        /// </summary>
        [System.Obsolete("Use Worksheet.VerticalPageBreaks property instead.")]
		public bei.RowSpanCollection ObsoleteVerticalPageBreaks
		{
			get
			{
				return sheetData.RowInfos();
			}
		}

        /// <summary>
        /// <para>Represents a collection of vertical page breaks.</para>
        /// </summary>
		public bei.RowSpanCollection VerticalPageBreaks ()
		{
			return sheetData.RowInfos();
		}

        /// <summary>
        /// <para>Sets a page break in the specified cell.</para>
        /// </summary>
        /// <param name="position">A cell reference indicating a position of the cell in which to place the page break.</param>
        /// <exception cref="Errors2.FormulaException">Parameter is out of range.</exception>
        public void MoveToCell(string position)
        {
            int row;
            int col;
            App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(position, out row, out col);

            // The parsed cell is added to both the horizontal and the vertical break collections,
            // so one call places both breaks.
            HorizontalPageBreaks().Add(row, col);
            VerticalPageBreaks().Add(row, col);
        }

        public Spreadsheet9.RangeCollection PageBreakSource()
		{
			return sheetData.HyperlinkAreas();
		}

		void CopyDrawingsFrom(Sheet source, Display2.DisplayState state)
		{
			// ResetAllCaches first empties this sheet's drawing-related collections, windows
			// included, so the copied items replace the old ones instead of adding to them.
			ResetAllCaches();
			// For a chart sheet source, only the model of its first window is copied into a new
			// chart, and the method stops there.
			if (source.kind == agc.ChunkKind.Chart)
			{
				bpr.ChartModel2 chart = new bpr.ChartModel2(this);
				bpr.ChartModel2 sourceChart = source.windows.GetWindowAt(0);
				chart.Model().CopyFrom(sourceChart.Model(), state);
				windows.AppendWindow(chart);
				return;
			}
			// Links and data connections are copied only when the source's lists exist and are not
			// empty, so the source's Ensure calls here never create anything.
			if (source.links != null && source.links.Count != 0)
				EnsureLinks().CopyItemsFrom(source.EnsureLinks(), state);
			if (source.dataConnections != null && source.dataConnections.Count != 0)
				EnsureDataConnections().CopyFromSheets(source.EnsureDataConnections(), state);
		}

		internal System.Collections.ArrayList EnsureBindings ()
		{
			if (bindings == null)
				bindings = new System.Collections.ArrayList();
			return bindings;
		}

		internal System.Collections.ArrayList BindingsOrNull ()
		{
			return bindings;
		}

		public void CopyFrom (Sheet source)
		{
			// Enabling the state is one of the two conditions CopyFromWithOptions checks before
			// copying sheet-scoped defined names.
			Display2.DisplayState state = new Display2.DisplayState(false);
			state.SetEnabled(true);
			CopyFromWithOptions(source, state);
			// After the copy, bits 9 and 10 are set only when this sheet is the book's active
			// sheet.
			SetBits9And10(book.ActiveIndex() == SheetIndex());
		}

		public void CopyFromWithOptions (Sheet source, Display2.DisplayState state)
		{
			// A null source or copying onto itself does nothing, and a null state is replaced by a
			// default one.
			if (source == null)
				return;
			if (this == source)
				return;
			if (state == null)
				state = new Display2.DisplayState(false);

			if (state.IsVisible())
			{
				// Names collects every external sheet entry index (key and value both i) that does
				// not refer to exactly the source sheet in its own book. Tags records, for each
				// defined name with raw data, whether ReadHashtable returned true for it.
				state.Names = new System.Collections.Hashtable();
				for (int i = 0; i < source.book.ExternalSheets().Count; i++)
				{
					px.SheetRange range = source.book.ExternalSheets().GetAt(i);
					if (range.BookIndex != source.book.InternalBookIndex() || range.FirstSheet != range.LastSheet || range.FirstSheet != source.SheetIndex())
						state.Names.Add(i, i);
				}

				state.Tags = new System.Collections.Hashtable();
				for (int i = 0; i < source.book.DefinedNames().Count; i++)
				{
					App.Records2.PokemonRecord record = source.book.DefinedNames().GetAt(i);
					if (record.GetRawData() != null)
					{
						if (Serialization2.PayloadCodec.ReadHashtable(record.GetRawData(), -1, -1, source.book, state.Names, state.Tags))
							state.Tags[i] = true;
						else
							state.Tags[i] = false;
					}
				}
			}

			// Session tables are carried over only within the same book and only when the source
			// has a Tag. The target gets a new session whose lists are filled with the source's
			// entries.
			if (book == source.book && source.tables != null && source.tables.Tag != null)
			{
				tables = new Client.Session.ClientSession(this);
				tables.Tag = source.tables.Tag;
				tables.Constants.AddRange(source.tables.Constants);
				tables.Calls.AddRange(source.tables.Calls);
				tables.Exports.AddRange(source.tables.Exports);
			}

			// Fresh cell store, break lists and scroll state, so the later clone and copy calls
			// fill empty objects.
			sheetData = new Spreadsheet5.Worksheet2(book.Defaults, this);
			pageBreaks = new Ranges3.RangeGroupList(this);
			columnBreaks = new bgh.ColumnBreakList(this);
			scrollingState = new rl.ScrollState();

			if (state.Lookup == null)
			{
				// Unless a lookup was supplied, one is built from source to target external-sheet
				// indexes. Entries naming the source sheet map to this sheet's entry, and entries
				// for sheet values 65535 and 65534 map to the target's entries for the same
				// values, which GetOrAddIndex or AddRange may create. For example, source indexes
				// 2 and 5 with target entry 7 give 2→7 and 5→7.
				int[] sourceIndices = source.Book().ExternalSheets().FindIndices(source.Book().InternalBookIndex(), source.SheetIndex());
				int targetIndex = Book().ExternalSheets().GetOrAddIndex(Book().InternalBookIndex(), SheetIndex());
				System.Collections.Hashtable lookup = new System.Collections.Hashtable();
				for (int i = 0; i < sourceIndices.Length; i++)
					lookup.Add(sourceIndices[i], targetIndex);

				sourceIndices = source.Book().ExternalSheets().FindIndices(source.Book().InternalBookIndex(), 65535);
				targetIndex = Book().ExternalSheets().GetOrAddIndex(Book().InternalBookIndex(), 65535);
				for (int i = 0; i < sourceIndices.Length; i++)
					lookup.Add(sourceIndices[i], targetIndex);

				sourceIndices = source.Book().ExternalSheets().FindIndices(source.Book().InternalBookIndex(), 65534);
				// Of these lookups, only the 65534 one is checked for null before use.
				if (sourceIndices != null)
				{
					targetIndex = Book().ExternalSheets().AddRange(Book().InternalBookIndex(), 65534, 65534, true);
					for (int i = 0; i < sourceIndices.Length; i++)
						lookup.Add(sourceIndices[i], targetIndex);
				}

				System.Collections.Hashtable values = new System.Collections.Hashtable();
				state.Lookup = lookup;
				state.Values = values;

				// Across books, when the state is ready, references to other source sheets are
				// redirected to the sheet with the same name in this book. The indexer assignment
				// overwrites existing keys.
				if (book != source.book && state.IsReady())
				{
					for (int i = 0; i < source.book.Count; i++)
					{
						Sheet other = source.book.GetSheet(i);
						if (other != source)
						{
							Sheet target = book.FindSheet(other.Name());
							if (target != null)
							{
								sourceIndices = source.Book().ExternalSheets().FindIndices(source.Book().InternalBookIndex(), other.SheetIndex());
								targetIndex = Book().ExternalSheets().GetOrAddIndex(Book().InternalBookIndex(), target.SheetIndex());
								for (int j = 0; j < sourceIndices.Length; j++)
									lookup[sourceIndices[j]] = targetIndex;
							}
						}
					}
				}
			}

			// A chart sheet target skips this whole block and receives only view settings and
			// drawings.
			if (kind != agc.ChunkKind.Chart)
			{
				// Defined names are copied only when the state is enabled and not shared.
				if (!state.shared && state.IsEnabled())
				{
					System.Collections.Hashtable nameMap = new System.Collections.Hashtable();
					int count = source.book.DefinedNames().Count;
					System.Collections.ArrayList added = new System.Collections.ArrayList();

					for (int i = 0; i < count; i++)
					{
						App.Records2.PokemonRecord record = source.book.DefinedNames().GetAt(i);
						string recordName = record.GetSpeciesName();
						// GetPosition() - 1 is the scope compared with the source sheet index.
						// When it is -1, ResolveIndex supplies the index to compare instead.
						int scope = record.GetPosition() - 1;
						int targetScope = 0;
						bool copy = false;

						// With scope -1, a name resolving to the source sheet is copied to this
						// sheet. In another book it becomes book-level (-1) when the target has no
						// book-level name of that name, and it is skipped when such a name exists
						// below index count and the source also holds a sheet-scoped one. Other
						// names with null decoded text are copied book-level.
						if (scope == -1)
						{
							scope = record.ResolveIndex();
							if (scope == source.SheetIndex())
							{
								copy = true;
								targetScope = SheetIndex();
								if (book != source.book)
								{
									int existing = book.DefinedNames().IndexOf(record.GetSpeciesName(), -1, false);
									if (existing == -1)
										targetScope = -1;
									else if (existing < count && source.book.DefinedNames().IndexOf(record.GetSpeciesName(), scope, false) != -1)
										copy = false;
								}
							}
							else if (record.GetDecodedText() == null)
							{
								copy = true;
								targetScope = -1;
							}
						}
						else if (scope == source.SheetIndex())
						{
							copy = true;
							targetScope = SheetIndex();
						}

						if (copy)
						{
							// Add returns the index of the target entry. The added list keeps one
							// target record from being filled twice, and nameMap records source
							// index → target index for rewriting references.
							int index = book.DefinedNames().Add(targetScope, recordName);
							App.Records2.PokemonRecord target = Book().DefinedNames().GetAt(index);
							if (!added.Contains(target))
							{
								target.CopyStateFrom(record);
								nameMap.Add(i, index);
								added.Add(target);
							}
						}
					}

					state.cache = nameMap;
					source.Book().ExternalSheets().FindIndices(source.Book().InternalBookIndex(), source.SheetIndex());
					Book().ExternalSheets().GetOrAddIndex(Book().InternalBookIndex(), SheetIndex());
					System.Collections.Hashtable lookup = state.Lookup;
					// The target's external entry for 65535..65535 is found or inserted, and its
					// index is handed to ResolveReferences.
					int externalIndex = Book().ExternalSheets().FindIndex(Book().InternalBookIndex(), 65535, 65535);
					if (externalIndex == -1)
						externalIndex = Book().ExternalSheets().Insert((ushort)Book().InternalBookIndex(), 65535, 65535);
					System.Collections.Hashtable values = state.Values;

					// The raw data of each copied name is rewritten through the lookup and name
					// map. When ResolveReferences returns false, the name's decoded text is set to
					// null.
					for (int i = 0; i < added.Count; i++)
					{
						App.Records2.PokemonRecord target = (App.Records2.PokemonRecord)added[i];
						byte[] data = target.GetRawData();
						if (data != null && !Serialization2.PayloadCodec.ResolveReferences(lookup, nameMap, source, this, values, externalIndex, -1, -1, data))
							target.SetDecodedText(null);
					}
				}

				if (source.outline != null)
				{
					outline = new cdj.ConditionList(this);
					outline.CopyFrom(source.outline);
				}

				if (source.shapes != null)
				{
					shapes = new Layouts.ColumnSetCollection(this);
					shapes.CopyFrom(source.shapes);
				}

				// Split offsets, gridlines and kind are copied as plain values.
				offsetY = source.offsetY;
				offsetX = source.offsetX;
				showGridlines = source.showGridlines;
				kind = source.kind;

				// Grouping, charts, selection and protection are rebuilt from the source when it
				// has them and set to null otherwise, so none of this sheet's previous values
				// survive.
				if (source.grouping != null)
					EnsureGrouping().CopyFrom(source.grouping);
				else
					grouping = null;

				alias = source.alias;

				if (source.charts != null)
				{
					charts = new App.Grid2.RowCollection(this);
					charts.CopyFromWithTransform(source.charts, state);
				}
				else
					charts = null;

				// Page and column breaks are copied only when the source has any; otherwise the
				// fresh empty lists stay.
				if (source.pageBreaks.Count > 0)
				{
					pageBreaks.Clear();
					pageBreaks.CopyGroupsFrom(source.pageBreaks, state);
				}

				if (source.columnBreaks.Count > 0)
				{
					columnBreaks.Clear();
					columnBreaks.CopyFrom(source.columnBreaks);
				}

				if (source.selection != null)
				{
					selection = new App.Grid.RangeSelection(this);
					selection.CopyFrom(source.selection);
				}
				else
					selection = null;

				CopyScenariosFrom(source);
				flags = source.flags;

				// Within one book, when the source is the active sheet, this sheet becomes
				// selected instead, unless the state is shared.
				if (!state.shared && book == source.book && book.ActiveIndex() == source.SheetIndex())
					book.SelectSheet(SheetIndex());

				if (source.protection != null)
				{
					protection = new qd.ClassSettings();
					protection.CopyFrom(source.protection);
				}
				else
					protection = null;

				// Cells are cloned into the fresh store, and the state carries the reference maps
				// built above.
				sheetData.CloneFrom(source.sheetData, state);

				// Validation is copied only when the source's list is not empty; otherwise it is
				// set to null.
				if (source.validation != null && source.validation.Count != 0)
				{
					validation = new agg.ChangeList(this);
					EnsureValidation().CopyFrom(source.validation);
				}
				else
					validation = null;

				scrollingState = source.scrollingState;
			}

			// View settings and drawings are copied for every target kind. CopyDrawingsFrom runs
			// last and clears this sheet's drawing collections before filling them.
			CopyViewSettingsFrom(source);
			CopyDrawingsFrom(source, state);
		}

		void CopyScenariosFrom (Sheet source)
		{
			// The list is rebuilt from per-entry copies made with each item's PaneKind. A null or
			// empty source leaves null.
			scenarios = null;
			if (source.scenarios != null && source.scenarios.Count > 0)
			{
				scenarios = new Excel.Comments.Authors.AuthorList(this);
				for (int i = 0; i < source.scenarios.Count; i++)
				{
					bbx.GroupInfo item = (bbx.GroupInfo)source.scenarios[i];
					bbx.GroupInfo copy = new bbx.GroupInfo(item.PaneKind());
					copy.CopyFrom(item);
					scenarios.Add(copy);
				}
			}
		}

		void CopyViewSettingsFrom (Sheet source)
		{
			// Array.Copy takes as many zoom entries as this sheet's own array holds, three from
			// the constructor.
			visibility = source.visibility;
			orientation = source.orientation;
			System.Array.Copy(source.dimensions, 0, dimensions, 0, dimensions.Length);
			styles.CopyFrom(source.styles);
			flags = source.flags;
			options = source.options;
		}

		public void ApplyRowRange (int column, int firstRow, int lastRow)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
			App.Spreadsheet.WorkbookUtilities.ValidateRowRange(firstRow, lastRow);
			// RenderCells takes the row range, then the column range. The whole-sheet calls below
			// pass rows 0..1048575 and columns 0..16383.
			GridRendering.GridRenderer.RenderCells(sheetData, firstRow, lastRow, column, column, null);
		}

		public void ApplyWholeSheet ()
		{
			GridRendering.GridRenderer.RenderCells(sheetData, 0, 1048575, 0, 16383, null);
		}

		public void ApplyWholeSheetWithStyle (RenderOptions.RenderFlags style)
		{
			GridRendering.GridRenderer.RenderCells(sheetData, 0, 1048575, 0, 16383, style);
		}

		public void ApplyColumnStyle (int column)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
			GridRendering.GridRenderer.RenderCells(sheetData, 0, 1048575, column, column, null);
		}

		public void ApplyColumnRange (int firstColumn, int lastColumn)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(firstColumn);
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(lastColumn);
			GridRendering.GridRenderer.RenderCells(sheetData, 0, 1048575, firstColumn, lastColumn, null);
		}

		public void ApplyColumnRangeWithStyle (int firstColumn, int lastColumn, RenderOptions.RenderFlags style)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(firstColumn);
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(lastColumn);
			GridRendering.GridRenderer.RenderCells(sheetData, 0, 1048575, firstColumn, lastColumn, style);
		}

		public void ApplyRectangle (int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(firstColumn);
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(lastColumn);
			GridRendering.GridRenderer.RenderCells(sheetData, firstRow, lastRow, firstColumn, lastColumn, null);
		}

		public void ApplyRowStyle (int row, int firstColumn, int lastColumn)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(row);
			App.Spreadsheet.WorkbookUtilities.ValidateColumnRange(firstColumn, lastColumn);
			// Delegates with the same row twice, and ApplyRectangleStyle validates the range
			// again.
			ApplyRectangleStyle(row, row, firstColumn, lastColumn);
		}

		public void ApplyRowStyleWithStyle (int row, int firstColumn, int lastColumn, RenderOptions.RenderFlags style)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(row);
			App.Spreadsheet.WorkbookUtilities.ValidateColumnRange(firstColumn, lastColumn);
			Measurement.TextLayoutHelper.DrawLayout(sheetData, row, row, firstColumn, lastColumn, style);
		}

		public void ApplyLastRow ()
		{
			if (sheetData.CellStore().Count == 0)
				return;
			// The last run in the cell store supplies the last row through its trackIndex. Layout
			// covers rows 0 to that row and columns 0 to GetLastColumnIndexOrDefault(0), and an
			// empty store returns before any layout.
			App.Sequencing.EventList lastRow = sheetData.CellStore().RunAt(sheetData.CellStore().Count - 1);
			RenderOptions.RenderFlags renderFlags = new RenderOptions.RenderFlags();
			Measurement.TextLayoutHelper.DrawLayout(sheetData, 0, lastRow.trackIndex, 0, sheetData.GetLastColumnIndexOrDefault(0), renderFlags);
		}

		public void ApplyLastRowFlag (bool showHeaders)
		{
			if (sheetData.CellStore().Count == 0)
				return;
			App.Sequencing.EventList lastRow = sheetData.CellStore().RunAt(sheetData.CellStore().Count - 1);
			RenderOptions.RenderFlags renderFlags = new RenderOptions.RenderFlags();
			renderFlags.ShowHeaders = showHeaders;
			Measurement.TextLayoutHelper.DrawLayout(sheetData, 0, lastRow.trackIndex, 0, sheetData.GetLastColumnIndexOrDefault(0), renderFlags);
		}

		public void ApplyLastRowStyle (RenderOptions.RenderFlags style)
		{
			if (sheetData.CellStore().Count == 0)
				return;
			App.Sequencing.EventList lastRow = sheetData.CellStore().RunAt(sheetData.CellStore().Count - 1);
			Measurement.TextLayoutHelper.DrawLayout(sheetData, 0, lastRow.trackIndex, 0, sheetData.GetLastColumnIndexOrDefault(0), style);
		}

		public void ApplyRowsFlagged (int firstRow, int lastRow)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(firstRow);
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(lastRow);
			RenderOptions.RenderFlags renderFlags = new RenderOptions.RenderFlags();
			// printing is set here because the call spans every column 0..16383, the same
			// condition ApplyRectangleStyle tests.
			renderFlags.printing = true;
			Measurement.TextLayoutHelper.DrawLayout(sheetData, firstRow, lastRow, 0, 16383, renderFlags);
		}

		public void ApplyRectangleStyle (int firstRow, int lastRow, int firstColumn, int lastColumn)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, lastRow, lastColumn);
			RenderOptions.RenderFlags renderFlags = new RenderOptions.RenderFlags();
			// Columns 0..16383 set printing to true, while a narrower span such as 0..10 leaves it
			// false.
			renderFlags.printing = firstColumn == 0 && lastColumn == 16383;
			Measurement.TextLayoutHelper.DrawLayout(sheetData, firstRow, lastRow, firstColumn, lastColumn, renderFlags);
		}

		public void ApplySingleRow (int row)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(row);
			RenderOptions.RenderFlags renderFlags = new RenderOptions.RenderFlags();
			renderFlags.printing = true;
			Measurement.TextLayoutHelper.DrawLayout(sheetData, row, row, 0, 16383, renderFlags);
		}

		public App.Printing.PageSetup ActiveRows ()
		{
			// A chart sheet with at least one window takes its page setup from the first chart.
			// Any other sheet returns the cell store's SheetObjects.
			if (kind == agc.ChunkKind.Chart && windows.Count > 0)
				return windows.GetWindowAt(0).PageSetup();
			return sheetData.SheetObjects();
		}

		public Spreadsheet2.Range2 EnsureGrouping ()
		{
			if (grouping == null)
				grouping = new Spreadsheet2.Range2(this, this);
			return grouping;
		}

		internal int GroupingCount ()
		{
			// With no grouping the count is 0 and HasGrouping is false, and no grouping is
			// created.
			if (grouping == null)
				return 0;
			return grouping.CountSelectedCells();
		}

		public void ClearGrouping ()
		{
			grouping = null;
		}

		public bool HasGrouping ()
		{
			return GroupingCount() != 0;
		}

		internal bool Bit14Set ()
		{
			return (options & 0x4000) != 0;
		}

		public bool IsBit14Set ()
		{
			return (options & 0x4000) != 0;
		}

		public void SetBit14 (bool value)
		{
			// The compound assignments on options narrow the int result back to short, touching
			// only bit 14 here and bit 13 below.
			if (value)
				options |= 0x4000;
			else
				options &= ~0x4000;
		}

		public bool Bit13Set ()
		{
			return (options & 0x2000) != 0;
		}

		public void SetBit13 (bool value)
		{
			if (value)
				options |= 0x2000;
			else
				options &= ~0x2000;
		}

		internal byte Visibility ()
		{
			return visibility;
		}

		internal void SetVisibility (byte value)
		{
			visibility = value;
		}

		public cfq.SheetVisibility VisibilityState ()
		{
			// Values other than 1 and 2 report Visible.
			switch (visibility)
			{
				case 1:
					return cfq.SheetVisibility.Hidden;
				case 2:
					return cfq.SheetVisibility.VeryHidden;
				default:
					return cfq.SheetVisibility.Visible;
			}
		}

		public void SetVisibilityState (cfq.SheetVisibility value)
		{
			// Making the sheet visible stores 0 and asks the book to select this sheet.
			if (value == cfq.SheetVisibility.Visible)
			{
				visibility = 0;
				book.SelectSheet(SheetIndex());
				return;
			}

			// Hiding a visible sheet needs another visible sheet. The search runs forward first,
			// then backward, and throws when none is found, so the last visible sheet cannot be
			// hidden. For example, with sheets 0..3, this sheet at 2 and sheet 3 hidden, the
			// backward search finds 1.
			if (visibility == 0)
			{
				int next = -1;
				for (int i = SheetIndex() + 1; i < book.Count; i++)
					if (book.GetSheet(i).IsVisible())
					{
						next = i;
						break;
					}

				if (next == -1)
				{
					for (int i = SheetIndex() - 1; i >= 0; i--)
						if (book.GetSheet(i).IsVisible())
						{
							next = i;
							break;
						}
				}

				if (next == -1)
					throw new FormulaException(ErrorCode.InvalidOperation, FeatureFlags.GetText(6902));

				// The enum's numeric value is stored as the byte. The active index moves to the
				// sheet found, and the first visible index moves only if it pointed at this sheet.
				visibility = (byte)value;
				SetBits9And10(false);
				book.SetActiveIndex(next);
				if (book.FirstVisibleIndex() != SheetIndex())
					return;
				book.SetFirstVisibleIndex(next);
				return;
			}

			// An already hidden sheet only changes its stored value, for example from Hidden to
			// VeryHidden, without any search.
			visibility = (byte)value;
		}

		public void SetVisibilityFlags (bool visible, bool direct)
		{
			// direct skips the neighbour search and the book updates. Hiding this way only stores
			// 1 and clears bits 9 and 10.
			if (direct)
			{
				if (visible)
				{
					visibility = 0;
					return;
				}
				visibility = 1;
				SetBits9And10(false);
				return;
			}
			SetVisible(visible);
		}

		public bool IsVisible ()
		{
			if (visibility == 0)
				return true;
			return false;
		}

		public void SetVisible (bool visible)
		{
			// Does nothing when the sheet is already in the requested state.
			if (IsVisible() == visible)
				return;

			if (visible)
			{
				visibility = 0;
				book.SelectSheet(SheetIndex());
				return;
			}

			// Uses the same forward-then-backward search as SetVisibilityState, but here the
			// active index moves only when this sheet was active.
			int next = -1;
			for (int i = SheetIndex() + 1; i < book.Count; i++)
				if (book.GetSheet(i).IsVisible())
				{
					next = i;
					break;
				}

			if (next == -1)
			{
				for (int i = SheetIndex() - 1; i >= 0; i--)
					if (book.GetSheet(i).IsVisible())
					{
						next = i;
						break;
					}
			}

			if (next == -1)
				throw new FormulaException(ErrorCode.InvalidOperation, FeatureFlags.GetText(7010));

			visibility = 1;
			SetBits9And10(false);
			if (book.ActiveIndex() == SheetIndex())
				book.SetActiveIndex(next);
			if (book.FirstVisibleIndex() == SheetIndex())
				book.SetFirstVisibleIndex(next);
		}

		internal void SetVisibilityMode (bool visible, bool veryHidden)
		{
			// Stores the byte directly, and visible takes priority over veryHidden.
			if (visible)
			{
				visibility = 0;
				return;
			}
			if (veryHidden)
			{
				visibility = 2;
				return;
			}
			visibility = 1;
		}

		internal bool IsHiddenState ()
		{
			return visibility == 2;
		}

		internal System.Collections.ArrayList MergesOrNull ()
		{
			return merges;
		}

		internal void SetMerges (System.Collections.ArrayList value)
		{
			merges = value;
		}

		internal axh.ColumnTable ColumnTableOrNull ()
		{
			return columnTable;
		}

		internal void SetColumnTable (axh.ColumnTable value)
		{
			columnTable = value;
		}

		internal Excel.Comments.Authors.AuthorList ScenariosOrNull ()
		{
			return scenarios;
		}

		internal void SetScenarios (Excel.Comments.Authors.AuthorList value)
		{
			scenarios = value;
		}

		public gl.ItemList EnsureLinks ()
		{
			// Created on the first call with the book's drawing group and -1 as the last argument.
			// Several lazy collections above receive it as their owner.
			if (links == null)
				links = new gl.ItemList(book, this, book.DrawingGroup(), this, -1);
			return links;
		}

		internal gl.ItemList LinksOrNull ()
		{
			return links;
		}

		internal void SetLinks (gl.ItemList value)
		{
			links = value;
		}

		void ClearProtectionFlags (cdx.ProtectionType type)
		{
			// Creates protection if needed and clears the allowed flags for the given type. All
			// clears contents, objects and scenarios; a type outside the four cases changes
			// nothing.
			qd.ClassSettings settings = EnsureProtection();
			switch (type)
			{
				case cdx.ProtectionType.All:
					settings.SetContentsAllowed(false);
					settings.SetObjectsAllowed(false);
					settings.SetScenariosAllowed(false);
					return;
				case cdx.ProtectionType.Contents:
					settings.SetContentsAllowed(false);
					return;
				case cdx.ProtectionType.Objects:
					settings.SetObjectsAllowed(false);
					return;
				case cdx.ProtectionType.Scenarios:
					settings.SetScenariosAllowed(false);
					return;
			}
		}

		public void ApplyProtectionOption (cdx.ProtectionType type)
		{
			// Applies only when no protection exists or its stored hash is 0; otherwise the call
			// is ignored.
			if (protection == null || protection.PasswordHash() == 0)
				ClearProtectionFlags(type);
		}

		public void ProtectWithPassword (cdx.ProtectionType type, string password, string oldPassword)
		{
			// With existing protection, a wrong oldPassword returns silently; with none, no old
			// password is checked. The new hash is cast to ushort before it is stored.
			if (protection != null && !protection.CheckPassword(oldPassword))
				return;
			ClearProtectionFlags(type);
			EnsureProtection().SetPasswordHash((ushort)ax.PasswordHasher.Hash(password));
		}

		public void Unprotect ()
		{
			UnprotectWithPassword(null);
		}

		public void UnprotectWithPassword (string password)
		{
			// Nothing happens without protection. A wrong password throws, and a correct one drops
			// the settings object, so IsProtected turns false.
			if (protection == null)
				return;
			if (!protection.CheckPassword(password))
				throw new FormulaException(ErrorCode.InvalidPassword, FeatureFlags.GetText(7118));
			protection = null;
		}

		public void ApplyChartRange (int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(firstRow, firstColumn);
			App.Spreadsheet.WorkbookUtilities.ValidateCellIndex(lastRow, lastColumn);
			// Both corners are validated even when no chart collection exists, and MergeCell is
			// skipped in that case.
			if (charts != null)
				charts.MergeCell(firstRow, firstColumn, lastRow, lastColumn);
		}

		#region order

        /// <summary>
        /// Gets the index value of this worksheet object.
        /// </summary>
		public int SheetIndex()
		{
			return position;
		}

        /// <summary>
        /// Moves the worksheet to a new position.
        /// </summary>
        [System.ComponentModel.Browsable(false)]
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        [System.Obsolete("Use Worsheet.MoveTo(int) method instead.")]
        public void SetIndexObsolete(int position)
        {
            MoveTo(position);
        }

        /// <summary>
        /// Move worksheet new position
        /// </summary>
        /// <param name="position"></param>
        public void MoveTo(int position)
        {
            // The book moves the sheet only when the index differs, but every sheet's position is
            // then rewritten to its current index. Moving sheet 0 to 2 in a book of three leaves
            // positions 0, 1 and 2 on the reordered sheets.
            if (position != this.position)
                book.MoveSheet(this.position, position);

            for (int i = 0; i < book.Count; i++)
            {
                Sheet sheet = book.GetSheet(i);
                sheet.position = i;
            }
        }

		#endregion

		public bool IsProtected ()
		{
			// A sheet counts as protected when settings exist and do not allow everything.
			if(protection != null)
				return !protection.AllowsAll();
			return false;
		}

		public Ranges3.RangeGroupList PageBreaksList ()
		{
			return pageBreaks;
		}

		public bgh.ColumnBreakList ColumnBreaksList ()
		{
			return columnBreaks;
		}

		public App.Formulas2.FormulaListCollection EnsureFilters ()
		{
			if(filters == null)
				filters = new App.Formulas2.FormulaListCollection(this);
            return filters;
		}

		public rl.ScrollState ScrollingState ()
		{
            return scrollingState;
		}

		#region order

        /// <summary>
        /// Gets the horizontal offset between the left of non-split pane
        /// and the set of split panes.
        /// </summary>
		public int OffsetXValue()
		{
			return offsetX;
		}

        /// <summary>
        /// Sets the horizontal offset between the left of non-split pane
        /// and the set of split panes.
        /// </summary>
        /// <param name="x">A 32-bit signed integer.</param>
        public void SetOffsetX(int x)
        {
            offsetX = x;
        }

        /// <summary>
        /// Gets the vertical offset between the above of non-split pane and the set of
        /// split panes.
        /// </summary>
		public int OffsetYValue()
		{
			return offsetY;
		}

        /// <summary>
        /// Sets the vertical offset between the above of non-split pane and the set of
        /// split panes.
        /// </summary>
        /// <param name="y">The vertical offset value.</param>
		public void SetOffsetY(int y)
		{
            // The vertical offset is checked with the column index validator, while SetOffsetX
            // stores any value.
            App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(y);

			offsetY = y;
		}

		#endregion

		#region order

		/// <summary>
		/// Replaces a particular string in the text of the cells of the worksheet.
		/// </summary>
		public int ReplaceInCells(string oldStr, string newStr)
		{
			int count = 0; // 記錄取代後的次數

			// Only text cells containing oldStr are changed, and the count rises once per cell
			// rather than once per occurrence; "a-a" with oldStr "a" counts 1.
			for(int i = 0; i < sheetData.CellStore().Count; i++)
			{
				App.Sequencing.EventList row_tmp = sheetData.CellStore().RunAt(i);
				
				for(int j = 0; j < row_tmp.EventCount(); j++)
				{
					Evaluation2.Cell cell = row_tmp.GetEventAt(j);
					if(cell.GetKind() != atb.CellType.Text)
						continue;
					
					if(cell.GetFormattedText().IndexOf(oldStr) == -1)
						continue;
				
					cell.SetText(cell.GetFormattedText().Replace(oldStr, newStr));
					count++;
				}
			}

			return count;
		}

		#endregion

		/// <summary>
		/// Represents the index array about page zooming.
		/// </summary>
		internal int[] DimensionsArray ()
		{
			return dimensions;
		}

		#region order

		/// <summary>
		/// Represents the scaling factor to use when printing the page.
		/// This value is expressed as a percentage.
		/// </summary>
		public int ReferenceSize()
		{
			// Returns the zoom for the current view mode, and 100 for any other mode.
			switch(orientation)
			{
				case awu.CalcMode.Normal:
					return dimensions[0];
				case awu.CalcMode.PageBreakPreview:
					return dimensions[1];
				case awu.CalcMode.PageLayout:
					return dimensions[2];
			}
			return 100;
		}

		/// <summary>
		/// Represents the scaling factor to use when printing the page.
		/// </summary>
		public void SetReferenceSize (int value)
		{
			// Values outside 10..400 are ignored without error. An accepted value changes only the
			// slot of the current mode.
			if(value>=10 && value<=400)
			{
				switch(orientation)
				{
					case awu.CalcMode.Normal:
						dimensions[0] = value;
						break;
					case awu.CalcMode.PageBreakPreview:
						dimensions[1] = value;
						break;
					case awu.CalcMode.PageLayout:
						dimensions[2] = value;
						break;
				}
			}
		}

		/// <summary>
		/// Represents worksheet page zooming.
		/// </summary>
		public awu.CalcMode OrientationValue ()
		{
			return orientation;
		}

		/// <summary>
		/// Represents worksheet page zooming.
		/// </summary>
		public void SetOrientation(awu.CalcMode value)
		{
			orientation = value;
		}

		#endregion

		/// <summary>
		/// Indicates whether the worksheet is in page break preview mode.
		/// </summary>
		public bool IsLandscape()
		{
			// True only in page break preview, so page layout reads as false.
			if(orientation == awu.CalcMode.PageBreakPreview)
				return true;
			return false;
		}

		/// <summary>
		/// Indicates whether the worksheet is in page break preview mode.
		/// </summary>
		public void SetLandscape(bool value)
		{
			// false always sets Normal, so a page layout mode is replaced.
			if(value)
				orientation = awu.CalcMode.PageBreakPreview;
			else
				orientation = awu.CalcMode.Normal;
		}

		#region order

		public bool ShowGridlinesValue()
		{
			return showGridlines;
		}

		public void SetShowGridlines(bool value)
		{
			showGridlines = value;
		}

		#endregion

		public void ResetAllCaches()
		{
			// Empties each drawing-related collection that exists while keeping the objects.
			// Windows are included, so a chart sheet loses its chart.
			if(printSettings != null)
				printSettings.RemoveAll();
			if(drawings != null)
				drawings.ClearAll();
			if(windows != null)
				windows.ClearWindows();
			if(conditionalFormats != null)
				conditionalFormats.Clear();
			if(sparklines != null)
				sparklines.Clear();
			if(pivots != null)
				pivots.Clear();
			if(links != null)
				links.Clear();
		}

		public System.Collections.ArrayList CollectRangeDescriptors()
		{
			// Builds one range per scenario area, with height and width computed as end − start +
			// 1; rows 2..4 and columns 0..0 give 3 rows by 1 column. The method returns null when
			// there are no scenarios.
			if((scenarios != null) && (scenarios.Count > 0))
			{
				System.Collections.ArrayList al = new System.Collections.ArrayList();
				for(int i = 0; i < scenarios.Count; i++)
				{
					bbx.GroupInfo auf = (bbx.GroupInfo)scenarios[i];
					for(int j = 0; j < auf.Areas().Count; j++)
					{
						Geometry3.Extent pf = (Geometry3.Extent)auf.Areas()[j];
						Ranges2.Range2 r = sheetData.CreateRange(pf.RowStart, pf.ColumnStart, pf.RowEnd - pf.RowStart + 1, pf.ColumnEnd - pf.ColumnStart + 1);
						al.Add(r);
					}
				}
				return al;
			}
			return null;
		}

		/// <summary>
		/// Gets or sets the tab color of worksheet.
		/// </summary>
		public System.Drawing.Color TabColor ()
		{
			// An automatic colour returns Color.Empty; otherwise the colour is resolved against
			// the book's GetWorkbook result.
			if(styles.IsAutomatic())
				return System.Drawing.Color.Empty;
			return styles.ToColor(book.GetWorkbook());
		}

		/// <summary>
		/// Gets or sets the tab color of worksheet.
		/// </summary>
		public void SetTabColor (System.Drawing.Color color)
		{
			// An empty colour calls SetOpaque(true), and any other colour is stored as its ARGB
			// integer.
			if(Drawing.ColorHelper.IsEmpty(color))
			{
				styles.SetOpaque(true);
				return;
			}
			styles.SetColor(ahc.ValueKind.Argb, color.ToArgb());
		}

		internal void SetTabColorIndex (int index)
		{
			// An index of 64 or more is handled like an empty colour, and lower indexes are stored
			// as indexed colours.
			if(index >= 64)
			{
				styles.SetOpaque(true);
				return;
			}
			styles.SetColor(ahc.ValueKind.Indexed, index);
		}

		internal int TabColorIndexValue ()
		{
			// Returns 64 when the colour is automatic; otherwise it takes the palette index,
			// passing 64 as the default.
			if(styles.IsAutomatic())
				return 64;
			bool flag = false;
			return styles.FindPaletteIndex(book, 64, out flag);
		}

		internal System.Drawing.Color TabColorFromIndex ()
		{
			// Reads the tabColorIndex field, which is kept apart from styles.
			if(tabColorIndex >= 64)
				return System.Drawing.Color.Empty;
			return book.Palette().GetColor(tabColorIndex);
		}

		internal void SetTabColorFromColor (System.Drawing.Color color)
		{
			// Only colours present in the palette are accepted. Any other colour throws, and the
			// stored index stays unchanged.
			int palette_index = book.Palette().IndexOf(color);

			if(palette_index == -1)
				throw new FormulaException(ErrorCode.InvalidArgument, FeatureFlags.GetText(7218));

			tabColorIndex = palette_index;
		}

		internal int TabColorIndexField ()
		{
			return tabColorIndex;
		}

		internal void SetTabColorIndexField (int value)
		{
			tabColorIndex = value;
		}

		public void ClearCharts ()
		{
			if(drawings != null)
				drawings.ClearAll();
		}

		#region order

		/// <summary>
		/// Represents the worksheet name.
		/// </summary>
		public string CodeName()
		{
			// An alias that is null or empty falls back to the sheet name.
			if(alias != null && alias != "")
				return alias;
			return sheetName;
		}

		internal void SetAlias(string value)
		{
			alias = value;
		}

		internal string AliasValue()
		{
			return alias;
		}

		#endregion

		// 存取物件影像時用到
		internal void SetPictures (System.Collections.ArrayList value)
		{
			pictures = value;
		}

		/// <summary>
		/// Represents the worksheet's background image.
		/// </summary>
		public void SetImageBytes (byte[] value)
		{
			// Dropping the record list makes ExportBitmapBytes return these bytes.
			pictures = null;
			imageData = value;
		}

		#region get background image

		/// <summary>
		/// Represents the worksheet's background image.
		/// </summary>
		public byte[] ExportBitmapBytes ()
		{
			// Stored bytes are returned as they are. Otherwise the record list is decoded into a
			// 24-bit bitmap and saved again as BMP, and null is returned when neither exists.
			if (imageData != null)
				return imageData;

			if (pictures != null)
			{
				byte[] db0;

				db0 = (byte[])pictures[0];

				// Width and height are read as 16-bit values at offsets 16 and 18 of the first
				// record.
				int    width        = System.BitConverter.ToUInt16(db0, 16);						// the bitmap width
				int    height       = System.BitConverter.ToUInt16(db0, 18);						// the bitmap height
				// A row takes 3 bytes per pixel, padded to a multiple of 4. Width 5 gives 15
				// bytes, 15 % 4 = 3, so 1 fill byte, making 16.
				int    bytesPerLine = width * 3;													// the bitmap bytes per line
				int    fill_byte    = bytesPerLine % 4;
			
				if (fill_byte != 0)																// checkout whether a bitmap row have any fill
				{																				// byte
					fill_byte     = 4 - fill_byte;
					bytesPerLine += fill_byte;
				}
			
				System.Drawing.Bitmap Image;
				Image = new System.Drawing.Bitmap(width, height);
            
				// Pixel data begins at offset 24 of the first record, and each later record is
				// entered at offset 4.
				int pos = 24;
                
				// Rows are stored bottom-up, so y starts at height - 1 and counts down to 0.
				int x    = 0,
					y    = height - 1;
			
				int recordIndex = 1;															// jump first record which is bitmap structure file

				while (y >= 0)																	// deal the whole bitmap image
				{
					while (x < width)															// deal this line
					{
						// Each of the three byte reads first checks for the end of the current
						// record, so one pixel may span two records.
						if (pos >= db0.Length)													// Get Rgb connect data area stream and transform it
						{
							db0       = (byte[])pictures[recordIndex++];
							pos       = 4;
						}
					
						int r = db0[pos++];

						if (pos >= db0.Length)
						{
							db0       = (byte[])pictures[recordIndex++];
							pos       = 4;
						}												
					
						int g = db0[pos++];

						if (pos >= db0.Length)
						{
							db0       = (byte[])pictures[recordIndex++];
							pos       = 4;
						}
					
						int b = db0[pos++];
                    
						// The first byte read becomes the blue channel and the third becomes the
						// red one.
						Image.SetPixel(x, y, System.Drawing.Color.FromArgb(b, g, r));			// set this pixel color

						x++;																	// next pixel
					}

					// Fill bytes are skipped. If that passes the end of the record, the excess
					// carries into the next record after its 4-byte header. This is skipped on the
					// last row, so no record past the final row is fetched.
					pos += fill_byte;															// start next line
					if ((y != 0) && (pos >= db0.Length))
					{
						pos    -= db0.Length;
						db0     = (byte[])pictures[recordIndex++];
						pos    += 4;
					}
					y--;
					x = 0;
				}	

				// The rebuilt image is saved as BMP into memory, and those bytes are returned.
				System.IO.MemoryStream  ms = new System.IO.MemoryStream();
				Image.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
				
				return ms.ToArray();
			}
			return null;
		}

		#endregion

		/// <summary>
		/// Sets the background image within a stream.
		/// </summary>
		public void SetImageData (byte[] ImageBuffer)
		{
			pictures = null;
			imageData = ImageBuffer;
		}

		internal object PictureSource()
		{
			// Returns the record list when present, otherwise the byte array, which may be null.
			if(pictures != null)
				return pictures;
			return imageData;
		}

        public App.Grid2.RowCollection EnsureCharts ()
		{
			if(charts == null)
				charts = new App.Grid2.RowCollection(this);
			return charts;
		}

		public string ScenarioNameOrDefault()
		{
			// Without a scenario list, a looked-up default text is returned.
			if(scenarios == null)
				return FeatureFlags.GetText(7352);
			return scenarios.GetTitle();
		}

		public void SetScenarioName(string value)
		{
			// Creates the scenario list on first use. ClearSelectionToDefault then gives new
			// selections this title.
			if(scenarios == null)
				scenarios = new Excel.Comments.Authors.AuthorList(this);
			scenarios.SetTitle(value);
		}

		internal System.Collections.ArrayList ChartObjectsList ()
		{
			return chartObjects;
		}

		internal void SetChartObjects (System.Collections.ArrayList value)
		{
			chartObjects = value;
		}

		public bsj.NoteSettings EnsureNotes ()
		{
            if (notes == null)
                notes = new bsj.NoteSettings();

			return notes;
		}

		internal bsj.NoteSettings NotesOrNull()
		{
			return notes;
		}

        /// <summary>
        /// Lays out the worksheet and returns the cell ranges of the resulting pages.
        /// </summary>
        /// <param name="opts"></param>
        /// <returns></returns>
        public Geometry3.Extent[] GetCellRanges(boh.ExportOptions opts)
        {
            // Lays the sheet out with opts and returns one extent per page, in page order, copying
            // each page's first and last row and column.
            TableLayout.TableLayouter f = new TableLayout.TableLayouter(this.Book().GetWorkbook());
            f.Render(this, opts);

            Geometry3.Extent[] rs = new Geometry3.Extent[f.pages.Count];
            cks.PageItem ctr3;
            for (int i = 0; i < f.pages.Count; i++)
            {
                ctr3 = (cks.PageItem)f.pages[i];
                rs[i] = new Geometry3.Extent();
                rs[i].RowStart = ctr3.FirstRow;
                rs[i].ColumnStart = ctr3.FirstColumn;
                rs[i].RowEnd = ctr3.LastRow;
                rs[i].ColumnEnd = ctr3.LastColumn;
            }

            return rs;
        }

		public Workbooks.WorksheetCollection EnsureDataConnections()
		{
			if(dataConnections == null)
				dataConnections = new Workbooks.WorksheetCollection(this);
			return dataConnections;
		}

        public Layouts.ColumnSetCollection EnsureShapes()
        {
            if (shapes == null)
                shapes = new Layouts.ColumnSetCollection(this);
            return shapes;
        }

		internal Layouts.ColumnSetCollection ShapesOrNull()
		{
			return shapes;
		}

        /// <summary>
        /// <para>Returns the name of the worksheet.</para>
        /// </summary>
		public override string ToString()
		{
            return string.Format(FeatureFlags.GetText(7360),(object)Name());
        }

		/// <summary>
		/// <para>Gets the formula calculation result.</para>
		/// </summary>
		/// <param name="formula">A string value stores the formula.</param>
		/// <returns>Returns the result object.</returns>
		public object EvaluateFormula(string formula)
		{
			// A temporary cell at row 0, column 0 of this sheet's store holds the formula, and a
			// new engine wrapper in Immediate mode computes its value.
			Evaluation2.Cell cell = new Evaluation2.Cell(0, 0, sheetData);
			cell.SetFormulaInternal(formula);
		
			EngineRouter.EngineWrapper manager = new EngineRouter.EngineWrapper(this.Book().GetWorkbook());
			manager.Format(bin.CalculationMode.Immediate);

			return manager.GetValue(cell);
		}

        /// <summary>
        /// <para>Recalculates dynamically all formulas in the worksheet.</para>
        /// </summary>
        /// <param name="calcAll">A bool value indicates whether the formulas
        /// of the other worksheets are recalculated too.</param>
        /// <param name="option">A bool value indicates whether errors
        /// are ignored instead of thrown.</param>
        /// <param name="manager">Specifies the formula calculation manager.</param>
        /// <exception cref="Errors2.FormulaException">A formula could not be calculated.</exception>
		public void RecalculateCells(bool calcAll, bool option, btj.BorderStyle2 manager)
		{
			// reset all formulas using spreadsheet calculation tracer
			for(int i = 0; i < book.Count; i++)
			{
				CellRuns.RunCollection m_row_stream = book.GetSheet(i).SheetData().CellStore();

				// only the current worksheet is set to calculating unless calcAll is set, the values of the other sheets are kept
				byte traverstate = 0;
				// Flag 0 marks a formula for calculation and flag 2 tells the second pass to skip
				// it. With calcAll, every sheet's formulas get 0.
				if(i != SheetIndex() && !calcAll)
					traverstate = 2;

				for(int row = 0; row < m_row_stream.Count; row ++)
				{
					App.Sequencing.EventList m_row_node = m_row_stream.GetRunAt(row);

					for(int j = 0; j < m_row_node.EventCount(); j++)
					{
						Evaluation2.Cell cell = m_row_node.GetEventAt(j);
						
						if(cell.IsFormula())
							cell.SetFlags(traverstate);
					}
				}
			}

			// The engine is configured with the option and manager arguments before any cell is
			// evaluated.
			EngineRouter.EngineWrapper m_manager = new EngineRouter.EngineWrapper(this.book.GetWorkbook());
			m_manager.ApplyStyle(option, manager);

			CellRuns.RunCollection m_rows = sheetData.CellStore();
			
			for(int i = 0; i < m_rows.Count; i ++)
			{
				App.Sequencing.EventList m_row_node = m_rows.GetRunAt(i);

				for (int j = 0; j < m_row_node.EventCount(); j++)
				{
					Evaluation2.Cell cell = m_row_node.GetEventAt(j);

					// only update these cells not being calculated
					if(cell.GetKind() != atb.CellType.Formula)
						continue;

					// Only this sheet's cells are visited here, and cells already flagged 2 are
					// skipped.
					if(cell.GetFlags() == 2)
						continue;

					App.Charting.Expressions.FormulaNode fml = null;

					try
					{
						fml = this.book.FormulaService().GetCellFormula(cell);

						if(fml == null)
							continue;

						// Flag 1 is set while the formula is being evaluated.
						cell.SetFlags(1);
						
						object obj = m_manager.EvaluateFormula(fml, cell);

						// If evaluation left the cell dirty, its dirty mark is cleared and it is
						// flagged 2 without storing obj. Otherwise a shared formula spreads the
						// result over its range, and any other formula stores it with type
						// argument 2.
						if(cell.IsDirty())
						{
							cell.SetDirty(false);
							cell.SetFlags(2);
						}
						else
						{
							if(cell.IsShared())
								FormulaEvaluation.CellFormulaService.FillRangeValues(obj, cell);
							else
								cell.SetValueWithType(obj, 2);
						}
					}
					catch(System.Exception e)
					{
						// With option false, any exception becomes a FormulaException carrying the
						// message, the cell address and the sheet name, and this ends the
						// recalculation. With option true, the cell is left as it is and the loop
						// continues.
						if(option == false)
							throw new FormulaException(ErrorCode.CalculationError, ErrorMessages.ErrorText.GetErrorMessage(e) + FeatureFlags.GetText(7422) + cell.GetAddress() 
								+ FeatureFlags.GetText(7480) + this.Name());
					}
				}
			}
		}

		internal string GetName ()
		{
			return Name();
		}

		internal agc.ChunkKind GetKind ()
		{
			return kind;
		}

		/// <summary>
		/// The charts of a chart sheet (its windows).
		/// </summary>
		internal App.Windows.WindowCollection GetCharts ()
		{
			return windows;
		}

		/// <summary>
		/// The address of the active cell, such as "B3"; "A1" when nothing is selected.
		/// </summary>
		internal string GetSelectedCellAddress ()
		{
			// With a selection, its FirstRow and FirstColumn are formatted; without one, the (0,0)
			// address is used.
			if (selection == null)
				return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(0, 0);
			return App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(selection.FirstRow, selection.FirstColumn);
		}

		internal Spreadsheet5.Worksheet2 GetCells ()
		{
			return sheetData;
		}

		internal int GetIndex ()
		{
			return position;
		}

		/// <summary>
		/// Text that is empty after trimming counts as 0 in comparisons.
		/// </summary>
		internal bool IsTextTreatedAsZero ()
		{
			// Delegates to the book, so every sheet in it gives the same answer.
			return book.IsTextTreatedAsZero();
		}
	}
}
