/*
 * Keeps the size, visibility, style and outline (grouping) state of a worksheet's indexed entries,
 * working over two stores: cellStore, a list of runs (EventList) located by index, and Columns, a
 * list of CellFormatBuilder entries. Width helpers convert between points, twentieths of a point,
 * pixels and character units, using the DPI, character width and padding ratio of the workbook
 * that GetPageSetup returns. Outline methods raise or lower levels, capped at 7, keep
 * MaxRowOutlineLevel or MaxColumnOutlineLevel current, and hide or show contiguous neighbours that
 * share at least an anchor's level. Copy, move, clone and remove operations call MarkChanged on
 * the change tracker, then carry the change through runs, merged regions, Sparklines, page breaks,
 * links and other sheet collections. Many methods run only when, or only unless, a
 * Config2.FeatureFlags entry is set.
 */
namespace Spreadsheet5
{
	public partial class Worksheet2 : System.Collections.IEnumerable
	{
		/// <summary>
		/// Visits indexes start through start+count-1, so a count of zero or less changes nothing.
		/// With the arguments true, false, FindOrInsertRun may return null, and such an index is
		/// skipped. A found run is re-enabled with SetDisabled(false) before its length is set.
		/// </summary>
		public void SetRowHeights(int start, int count, double length)
		{
			for (int offset = 0; offset < count; offset++)
			{
				App.Sequencing.EventList row = CellStore().FindOrInsertRun(start + offset, true, false);
				if (row != null)
				{
					row.SetDisabled(false);
					row.Length(length);
				}
			}
		}

		/// <summary>
		/// Treats the value as pixels and converts it to points as pixels * 72 / DpiX, so 96 pixels
		/// at 96 DPI become 72 points. SetColumnWidth then range-checks and stores the result.
		/// </summary>
		public void SetColumnWidthInChars(int column, int pixels)
		{
			double width = pixels * 72f / GetPageSetup().GetDpiX();
			SetColumnWidth(column, width);
		}

		/// <summary>
		/// One inch is 72 points, so 2 inches are stored as 144 points through SetColumnWidth.
		/// </summary>
		public void SetColumnWidthInInches(int column, double inches)
		{
			SetColumnWidth(column, inches * 72d);
		}

		/// <summary>
		/// Accepts widths from 0 to 409.5 points inclusive and throws a FormulaException with
		/// InvalidValue otherwise. A NaN width also throws, because both comparisons fail. The
		/// width is kept as a Duration in twentieths of a point on the run that FindOrInsertRun
		/// returns for the index, and GetColumnWidth divides it by 20 again.
		/// </summary>
		public void SetColumnWidth(int column, double width)
		{
			if (width >= 0 && width <= 409.5)
			{
				// Rounds to the nearest twentieth: 15.75 points give 315 + 0.5, truncated to 315.
				// The largest accepted width, 409.5, becomes 8190, which fits the ushort.
				int scaled = (int)(width * 20.0 + 0.5);
				ushort raw = (ushort)scaled;
				App.Sequencing.EventList row = cellStore.FindOrInsertRun(column, false, true);
				row.Duration(raw);
				// A non-zero width calls SetEnabled(false) and returns. Only an exact zero reaches
				// SetEnabled(true), so that flag follows whether the stored width is zero.
				if (width != 0.0)
				{
					row.SetEnabled(false);
					return;
				}
				row.SetEnabled(true);
			}
			else
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, Config2.FeatureFlags.GetString(15696));
			}
		}

		/// <summary>
		/// Returns points. A found run gives Duration / 20 (315 gives 15.75), or 0 when the run is
		/// disabled. With no run, a protected sheet (SheetFlags bit value 2) reports 0 and any
		/// other sheet reports RowHeight().
		/// </summary>
		public double GetColumnWidth(int column)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(column);
			int index = cellStore.FindRunIndex(column);
			if (index != -1)
			{
				App.Sequencing.EventList row = cellStore.RunAt(index);
				if (row.IsDisabled())
				{
					return 0.0;
				}
				return (double)row.Duration() / 20.0;
			}
			if (IsProtected())
			{
				return 0.0;
			}
			return RowHeight();
		}

		/// <summary>
		/// Returns pixels for the vertical DPI as points * DpiY / 72, rounded to nearest: a stored
		/// Duration of 300 is 15 points, which at 96 DPI gives 20 pixels. When the lookup runs, an
		/// index outside 0..1048575 and an index with no run both fall back to RowHeight(),
		/// converted the same way.
		/// </summary>
		internal int GetColumnWidthInPixels(int column)
		{
			int index = default(int);
			if (!Config2.FeatureFlags.IsSet(428))
			{
				if (column < 0 || column > 1048575)
				{
					return (int)(RowHeight() * (double)GetPageSetup().GetDpiY() / 72.0 + 0.5);
				}
				index = cellStore.FindRunIndex(column);
			}
			if (index != -1)
			{
				App.Sequencing.EventList row = cellStore.RunAt(index);
				return (int)((double)row.Duration() / 20.0 * (double)GetPageSetup().GetDpiY() / 72.0 + 0.5);
			}
			return (int)(RowHeight() * (double)GetPageSetup().GetDpiY() / 72.0 + 0.5);
		}

		/// <summary>
		/// Passing 0.0 makes ApplyColumnScale store a width of zero on the Columns entry, creating
		/// the entry if needed. When ApplyColumnScale's flag is not set, nothing changes.
		/// </summary>
		public void ResetColumnWidth(int column)
		{
			ApplyColumnScale(column, 0.0);
		}

		/// <summary>
		/// Unlike ResetColumnWidth, validates the index first. Range checking and pixel snapping of
		/// the width happen in ApplyColumnScale.
		/// </summary>
		public void SetColumnScale(int column, double width)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
			ApplyColumnScale(column, width);
		}

		/// <summary>
		/// Works on the Columns collection, since GetCellStore returns Columns. It creates an entry
		/// for each index start..start+count-1 if absent and marks it hidden.
		/// </summary>
		public void HideRows2(int start, int count)
		{
			for (int offset = 0; offset < count; offset++)
			{
				GetCellStore().GetOrCreate(offset + start).SetHidden(true);
			}
		}

		/// <summary>
		/// Runs only when flag 432 is set. The width is first snapped to a whole pixel count and
		/// then turned back into character units with two decimals. These are the same steps
		/// ApplyColumnScale uses, so the stored value matches what ApplyColumnScale would store for
		/// the same input.
		/// </summary>
		public void SetRangeZoom(int start, int count, double width)
		{
			if (Config2.FeatureFlags.IsSet(432))
			{
				int charWidth = GetPageSetup().GetCharWidth();
				// Padding is the padding ratio in 256ths of a character width, rounded: with
				// charWidth 7 and ratio 128, padding is (int)(3.5 + 0.5) = 4.
				int padding = (int)((double)GetPageSetup().GetPaddingRatio() / 256.0 * (double)charWidth + 0.5);
				int pixels;
				// From one character up, one extra character width is added for the pixel count
				// and removed again on the way back. For example, 8.43 gives (int)(9.43*7 + 4 +
				// 0.5) = 70 pixels, then (70 - 4 - 7) * 100 / 7 = 842.86, rounded to 843, so 8.43
				// is kept. Below one, the width scales charWidth + padding directly: 0.5 gives 6
				// pixels and then 0.55.
				if (width >= 1.0)
				{
					pixels = (int)((width + 1.0) * (double)charWidth + (double)padding + 0.5);
					width = (int)(((double)pixels - (double)padding - (double)charWidth) * 100.0 / (double)charWidth + 0.5) / 100.0;
				}
				else
				{
					pixels = (int)(width * ((double)charWidth + (double)padding) + 0.5);
					width = (int)((int)((double)pixels * 100.0 / ((double)charWidth + (double)padding) + 0.5)) / 100.0;
				}
				// An index that IsDefined reports is created if needed, unhidden and given the
				// width. Otherwise only an existing entry that is hidden is unhidden and resized;
				// a missing or visible one is left as it is.
				for (int offset = 0; offset < count; offset++)
				{
					if (Columns.IsDefined(start + offset))
					{
						buu.CellFormatBuilder created = Columns.GetOrCreate(start + offset);
						created.SetHidden(false);
						created.SetWidth(width);
						continue;
					}
					buu.CellFormatBuilder existing = Columns.Find(start + offset);
					if (existing != null && existing.IsHidden())
					{
						existing.SetHidden(false);
						existing.SetWidth(width);
					}
				}
			}
		}

		/// <summary>
		/// Converts points to pixels as points * DpiX / 72 and truncates rather than rounds. For
		/// example, 15.75 points at 96 DPI give exactly 21, and 15.8 gives 21.06, which also
		/// becomes 21.
		/// </summary>
		public int GetColumnWidthInChars(int column)
		{
			double width = GetColumnWidth(column);
			return (int)(width * (double)GetPageSetup().GetDpiX() / 72.0);
		}

		/// <summary>
		/// There are 72 points per inch, so 144 points give 2.0.
		/// </summary>
		public double GetColumnWidthInInchesOf(int column)
		{
			double width = GetColumnWidth(column);
			return width / 72.0;
		}

		/// <summary>
		/// Does nothing when flag 436 is set. Pixels below charWidth + GetCellPadding() become a
		/// fraction of that sum, so 6 pixels with charWidth 7 and padding 5 give 0.5. Larger values
		/// subtract the padding derived from the ratio and divide by charWidth to two decimals: 70
		/// pixels with charWidth 7 and ratio 128 give (70 - 4) * 100 / 7 = 942.86, rounded to 9.43.
		/// ApplyColumnScale then range-checks and snaps the result.
		/// </summary>
		public void SetColumnWidthFromPixels(int column, int pixels)
		{
			if (Config2.FeatureFlags.IsSet(436))
			{
				return;
			}
			int charWidth = GetPageSetup().GetCharWidth();
			int paddingRatio = GetPageSetup().GetPaddingRatio();
			int padding = GetPageSetup().GetCellPadding();
			double scale;
			if (pixels < charWidth + padding)
			{
				scale = 1.0 * (double)pixels / (double)(charWidth + padding);
				ApplyColumnScale(column, scale);
				return;
			}
			double chars = (double)((int)(((double)pixels - (double)(int)((double)charWidth * (double)paddingRatio / 256.0 + 0.5)) * 100.0 / (double)charWidth + 0.5)) / 100.0;
			ApplyColumnScale(column, chars);
		}

		/// <summary>
		/// Uses the same conversion as SetColumnWidthFromPixels, but runs only when flag 440 is
		/// set. It caps the character width at 255, the top of ApplyColumnScale's accepted range,
		/// so a very wide pixel count is stored as 255 instead of reaching ApplyColumnScale's
		/// exception.
		/// </summary>
		internal void SetColumnWidthFromPixelsClamped(int column, int pixels)
		{
			if (Config2.FeatureFlags.IsSet(440))
			{
				int charWidth = GetPageSetup().GetCharWidth();
				int paddingRatio = GetPageSetup().GetPaddingRatio();
				int padding = GetPageSetup().GetCellPadding();
				double scale;
				if (pixels < charWidth + padding)
				{
					scale = 1.0 * (double)pixels / (double)(charWidth + padding);
					if (scale > 255.0)
					{
						scale = 255.0;
					}
					ApplyColumnScale(column, scale);
					return;
				}
				double chars = (double)((int)(((double)pixels - (double)(int)((double)charWidth * (double)paddingRatio / 256.0 + 0.5)) * 100.0 / (double)charWidth + 0.5)) / 100.0;
				if (chars > 255.0)
				{
					chars = 255.0;
				}
				ApplyColumnScale(column, chars);
			}
		}

		/// <summary>
		/// The value is multiplied by DpiX and rounded to whole pixels, so 1.5 at 96 DPI becomes
		/// 144 pixels before SetColumnWidthFromPixels converts it.
		/// </summary>
		public void SetColumnWidthFromChars(int column, double inches)
		{
			SetColumnWidthFromPixels(column, (int)((double)GetPageSetup().GetDpiX() * inches + 0.5));
		}

		/// <summary>
		/// Runs only when flag 444 is set; otherwise no width is stored. Accepts 0 to 255 inclusive
		/// and throws a FormulaException with InvalidValue otherwise. It snaps the width through
		/// whole pixels exactly as SetRangeZoom does (with charWidth 7 and ratio 128, 8.43 stays
		/// 8.43 and 0.5 becomes 0.55). It then writes the width to the Columns entry, creating the
		/// entry if absent. Unlike SetRangeZoom, it does not change the hidden state.
		/// </summary>
		public void ApplyColumnScale(int column, double width)
		{
			if (Config2.FeatureFlags.IsSet(444))
			{
				int charWidth;
				int padding;
				int pixels;
				if (width <= 255.0 && width >= 0.0)
				{
					charWidth = GetPageSetup().GetCharWidth();
					padding = (int)((double)GetPageSetup().GetPaddingRatio() / 256.0 * (double)charWidth + 0.5);
					if (width >= 1.0)
					{
						pixels = (int)((width + 1.0) * (double)charWidth + (double)padding + 0.5);
						width = (int)(((double)pixels - (double)padding - (double)charWidth) * 100.0 / (double)charWidth + 0.5) / 100.0;
					}
					else
					{
						pixels = (int)(width * ((double)charWidth + (double)padding) + 0.5);
						width = (int)((int)((double)pixels * 100.0 / ((double)charWidth + (double)padding) + 0.5)) / 100.0;
					}
				}
				else
				{
					throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, Config2.FeatureFlags.GetString(15774));
				}
				buu.CellFormatBuilder entry = Columns.GetOrCreate(column);
				entry.SetWidth(width);
			}
		}

		/// <summary>
		/// Starts from GetDefaultWidth(column, true) and prefers an existing Columns entry's width,
		/// without checking whether the entry is hidden. Above one character, the pixels are width
		/// * charWidth rounded, plus the rounded padding: 8.43 with charWidth 7 and ratio 128 gives
		/// 59 + 4 = 63. At or below one, the width scales charWidth + padding, so 0.5 gives 6.
		/// </summary>
		internal int GetCellWidthInPixels(int column)
		{
			double width = default(double);
			if (!Config2.FeatureFlags.IsSet(448))
			{
				App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
				width = GetCellStore().GetDefaultWidth(column, true);
				int index = Columns.IndexOf(column);
				if (index != -1)
				{
					buu.CellFormatBuilder entry = Columns.GetAt(index);
					width = entry.Width();
				}
			}
			int pixels;
			if (width > 1.0)
			{
				pixels = (int)(width * (double)GetPageSetup().GetCharWidth() + 0.5);
				int padding = (int)((double)GetPageSetup().GetCharWidth() * (double)GetPageSetup().GetPaddingRatio() / 256.0 + 0.5);
				return pixels + padding;
			}
			pixels = (int)(width * ((double)GetPageSetup().GetCharWidth() + (int)((double)GetPageSetup().GetCharWidth() * (double)GetPageSetup().GetPaddingRatio() / 256.0 + 0.5)) + 0.5);
			return pixels;
		}

		/// <summary>
		/// Reads GetColumnRawWidth, so a hidden entry counts as width 0, and uses the same pixel
		/// formula as GetCellWidthInPixels. The result is scaled by 1.05 when the sheet's
		/// OrientationValue is CalcMode.PageLayout and by 1.0 otherwise, then rounded: 63 pixels
		/// become (int)(66.15 + 0.5) = 66.
		/// </summary>
		public int GetColumnFullWidthPixels(int column)
		{
			double width = default(double);
			double factor = default(double);
			int pixels;
			if (!Config2.FeatureFlags.IsSet(452))
			{
				App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
				width = GetColumnRawWidth(column);
				factor = ((sheet.OrientationValue() != awu.CalcMode.PageLayout) ? 1.0 : 1.05);
				if (!(width > 1.0))
				{
					pixels = (int)(width * ((double)GetPageSetup().GetCharWidth() + (int)((double)GetPageSetup().GetCharWidth() * (double)GetPageSetup().GetPaddingRatio() / 256.0 + 0.5)) + 0.5);
					return (int)((double)pixels * factor + 0.5);
				}
			}
			pixels = (int)(width * (double)GetPageSetup().GetCharWidth() + 0.5);
			int padding = (int)((double)GetPageSetup().GetCharWidth() * (double)GetPageSetup().GetPaddingRatio() / 256.0 + 0.5);
			return (int)((double)(pixels + padding) * factor + 0.5);
		}

		/// <summary>
		/// Gives the same pixel value as GetColumnFullWidthPixels without the page layout factor.
		/// It also reads GetColumnRawWidth, so a hidden entry yields 0.
		/// </summary>
		public int GetColumnInnerWidthPixels(int column)
		{
			int pixels = default(int);
			if (!Config2.FeatureFlags.IsSet(456))
			{
				App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
				double width = GetColumnRawWidth(column);
				if (!(width > 1.0))
				{
					pixels = (int)(width * ((double)GetPageSetup().GetCharWidth() + (int)((double)GetPageSetup().GetCharWidth() * (double)GetPageSetup().GetPaddingRatio() / 256.0 + 0.5)) + 0.5);
					return pixels;
				}
				pixels = (int)(width * (double)GetPageSetup().GetCharWidth() + 0.5);
			}
			int padding = (int)((double)GetPageSetup().GetCharWidth() * (double)GetPageSetup().GetPaddingRatio() / 256.0 + 0.5);
			return pixels + padding;
		}

		/// <summary>
		/// Divides the inner pixel width by DpiX: 63 pixels at 96 DPI give 0.65625.
		/// </summary>
		public double GetColumnWidthRatio(int column)
		{
			return (double)GetColumnInnerWidthPixels(column) / (double)GetPageSetup().GetDpiX();
		}

		/// <summary>
		/// A hidden Columns entry reports 0 rather than its stored width. An index with no entry
		/// falls back to GetDefaultWidth(column, false).
		/// </summary>
		public double GetColumnRawWidth(int column)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
			int index = Columns.IndexOf(column);
			if (index != -1)
			{
				buu.CellFormatBuilder entry = Columns.GetAt(index);
				if (entry.IsHidden())
				{
					return 0.0;
				}
				return entry.Width();
			}
			return GetCellStore().GetDefaultWidth(column, false);
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal App.Ranges2.RegionList GetMergedRegions()
		{
			return mergedRegions;
		}

		/// <summary>
		/// Returns the workbook from sheet.Book(). The DPI, character width, padding, style table
		/// and change tracker used throughout this class come from this object.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal Runtime2.Workbook2 GetPageSetup()
		{
			return sheet.Book();
		}

		/// <summary>
		/// Scans runs in stored order and returns the trackIndex of the first run that has events.
		/// With no such run it returns 0, which cannot be told apart from data on index 0.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public int GetFirstUsedRow()
		{
			for (int index = 0; index < cellStore.Count; index++)
			{
				App.Sequencing.EventList row = cellStore.RunAt(index);
				if (row.HasEvents())
				{
					return row.trackIndex;
				}
			}
			return 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetMaxRowIndex()
		{
			return cellStore.FirstUsedRow();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetTotalRowCount()
		{
			return cellStore.LowestUsedIndex();
		}

		/// <summary>
		/// For each run with events, only the first event's column is read, and the smallest of
		/// these wins. The start value -1 marks that nothing has been found yet; it becomes 0 when
		/// no run has events.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public int GetMinColumnIndex()
		{
			int minimum = -1;
			for (int index = 0; index < cellStore.Count; index++)
			{
				App.Sequencing.EventList row = cellStore.RunAt(index);
				if (row.HasEvents())
				{
					Evaluation2.Cell first = row.GetEventAt(0);
					if (first.GetColumn() < minimum || minimum < 0)
					{
						minimum = first.GetColumn();
					}
				}
			}
			if (minimum >= 0)
			{
				return minimum;
			}
			return 0;
		}

		[System.Obsolete("Use Cells.GetLastDataRow(int) method instead.")]
		[System.ComponentModel.Browsable(false)]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public int GetLastDataRow(int column)
		{
			return FindLastDataRow(column);
		}

		/// <summary>
		/// Scans runs from the last stored one back to the first. It returns the trackIndex of the
		/// first run whose cell at the given column exists and is not Blank, or 0 when none
		/// qualifies.
		/// </summary>
		public int FindLastDataRow(int column)
		{
			for (int index = CellStore().Count - 1; index >= 0; index--)
			{
				App.Sequencing.EventList row = CellStore().RunAt(index);
				Evaluation2.Cell cell = row.TryFindEvent(column);
				if (cell != null && cell.GetKind() != atb.CellType.Blank)
				{
					return row.trackIndex;
				}
			}
			return 0;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetRowCapacity()
		{
			return cellStore.LastUsedRow();
		}

		/// <summary>
		/// Passes -1 as the limit to LastRowOrDefault through GetLastRowIndexBefore.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public int GetLastRowIndex()
		{
			return GetLastRowIndexBefore(-1);
		}

		internal int GetLastRowIndexBefore(int limit)
		{
			return cellStore.LastRowOrDefault(limit);
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetColumnCapacity()
		{
			return cellStore.LastEntryIndex();
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetLastColumnIndex()
		{
			return LastColumnIndex;
		}

		internal void SetLastColumnIndex(short value)
		{
			LastColumnIndex = value;
		}

		internal int GetLastColumnIndexOrDefault(short fallback)
		{
			// A negative index means no cell has been made yet, so the fallback is used.
			if (LastColumnIndex < 0)
			{
				return fallback;
			}
			return LastColumnIndex;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal byte GetSheetFlags()
		{
			return SheetFlags;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetSheetFlags(byte value)
		{
			SheetFlags = value;
		}

		/// <summary>
		/// Bit value 1 of SheetFlags set means hidden, so a clear bit reports visible.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public bool IsVisible()
		{
			return (SheetFlags & 1) == 0;
		}

		/// <summary>
		/// Hiding sets bit value 1. Showing masks with 254, which clears only that bit and keeps
		/// the protection bit and any others.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public void SetVisible(bool value)
		{
			if (!value)
			{
				SheetFlags |= 1;
			}
			else
			{
				SheetFlags &= 254;
			}
		}

		/// <summary>
		/// Reads bit value 2 of SheetFlags. GetColumnWidth uses it to report 0 for an index with no
		/// run.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsProtected()
		{
			if ((SheetFlags & 2) != 0)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Masking with 253 clears only bit value 2. SetSheetFlags replaces the whole byte,
		/// including both this bit and the visibility bit.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal void SetProtected(bool value)
		{
			if (value)
			{
				SheetFlags |= 2;
			}
			else
			{
				SheetFlags &= 253;
			}
		}

		/// <summary>
		/// Returns the Columns collection, not the run store held in cellStore. HideRows2 and
		/// SetCellStyle both go through it.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		public pk.ColumnCollection GetCellStore()
		{
			return Columns;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal byte GetRowOutlineMax()
		{
			return MaxRowOutlineLevel;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetRowOutlineMax(byte value)
		{
			MaxRowOutlineLevel = value;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal byte GetColumnOutlineMax()
		{
			return MaxColumnOutlineLevel;
		}

		[System.Runtime.CompilerServices.SpecialName]
		internal void SetColumnOutlineMax(byte value)
		{
			MaxColumnOutlineLevel = value;
		}

		/// <summary>
		/// Creates the Columns entry for the index if absent, then applies the style with the given
		/// options.
		/// </summary>
		public void SetCellStyle(int column, Formatting3.CellStyle style, Features.FeatureFlags options)
		{
			GetCellStore().GetOrCreate(column).ApplyStyle(style, options);
		}

		/// <summary>
		/// Validates the index, finds or inserts its run with the arguments false, true, and calls
		/// RemapReferences on that run.
		/// </summary>
		public void SetRowFormat(int index, Formatting3.CellStyle style, Features.FeatureFlags options)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowIndex(index);
			CellStore().FindOrInsertRun(index, false, true).RemapReferences(style, options);
		}

		/// <summary>
		/// Does nothing when flag 460 is set. When options.GetOption01() is true, the style is
		/// added to the workbook once, and its index replaces the style index of the default
		/// column, every Columns entry, every run (Channel) and every cell; rich text cells are
		/// reset to their formatted text. Otherwise, each distinct old style index is cloned,
		/// merged with the given style by CopyCellFormatting and added as a new style. The result
		/// is recorded in remap, so owners that share an old index reuse one new index.
		/// </summary>
		public void ApplyStyleToAll(Formatting3.CellStyle style, Features.FeatureFlags options)
		{
			if (Config2.FeatureFlags.IsSet(460))
			{
				return;
			}
			buu.CellFormatBuilder defaultColumn = null;
			int lastIndex;
			int i;
			// With no default column, one is made at index 0 with the Columns default style index.
			// If one already exists and Columns is non-empty, GetOrCreate is called for every
			// index from 0 to the default column's index, so each of those indexes has an entry
			// that the loops below restyle.
			if (Columns.DefaultColumn == null)
			{
				defaultColumn = (Columns.DefaultColumn = new buu.CellFormatBuilder(0, sheet, Columns.DefaultStyleIndex()));
			}
			else
			{
				defaultColumn = Columns.DefaultColumn;
				lastIndex = Columns.DefaultColumn.Index();
				if (Columns.Count != 0)
				{
					i = 0;
					for (; i <= lastIndex; i++)
					{
						Columns.GetOrCreate(i);
					}
				}
			}
			int styleIndex;
			int c;
			App.Sequencing.EventList row;
			Evaluation2.Cell cell;
			int r;
			System.Collections.ArrayList events;
			int e;
			if (options.GetOption01())
			{
				// AddStyle returns one index, and every owner below is pointed at it, so they all
				// share a single style entry.
				styleIndex = GetPageSetup().AddStyle(style);
				defaultColumn.SetStyleIndex(styleIndex);
				for (c = 0; c < Columns.Count; c++)
				{
					Columns.GetAt(c).SetStyleIndex(styleIndex);
				}
				row = null;
				cell = null;
				for (r = 0; r < cellStore.Count; r++)
				{
					row = cellStore.RunAt(r);
					row.Channel(styleIndex);
					events = row.GetEvents();
					for (e = 0; e < events.Count; e++)
					{
						cell = (Evaluation2.Cell)events[e];
						cell.SetStoredStyleIndex(styleIndex);
						if (cell.IsRichText())
						{
							cell.SetText(cell.GetFormattedText());
						}
					}
				}
				return;
			}
			// Keys are boxed old style indexes and values are new ones. The Hashtable indexer
			// returns null for a missing key, so a non-null lookup means that old index was
			// already converted. Example: with two columns at old index 20, the first adds a
			// merged style and stores 20 mapped to its new index, and the second just takes that
			// new index.
			System.Collections.Hashtable remap = new System.Collections.Hashtable();
			int oldIndex = 0;
			Formatting3.CellStyle defaultStyle = defaultColumn.CloneStyle();
			App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, defaultStyle, options);
			oldIndex = defaultColumn.StyleIndex();
			defaultColumn.SetStyleIndex(GetPageSetup().AddStyle(defaultStyle));
			remap.Add((object)oldIndex, (object)defaultColumn.StyleIndex());
			for (int columnPosition = 0; columnPosition < Columns.Count; columnPosition++)
			{
				buu.CellFormatBuilder column = Columns.GetAt(columnPosition);
				if (remap[(object)column.StyleIndex()] != null)
				{
					column.SetStyleIndex((int)remap[(object)column.StyleIndex()]);
					continue;
				}
				Formatting3.CellStyle columnStyle = column.CloneStyle();
				App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, columnStyle, options);
				oldIndex = column.StyleIndex();
				column.SetStyleIndex(GetPageSetup().AddStyle(columnStyle));
				remap.Add((object)oldIndex, (object)column.StyleIndex());
			}
			// A run with its own reference (HasReference) is converted under its Channel index. A
			// run without one is handled through the key 15: the first such run builds its style
			// from CreateReference and stores it under that key.
			for (int rowPosition = 0; rowPosition < cellStore.Count; rowPosition++)
			{
				App.Sequencing.EventList current = cellStore.RunAt(rowPosition);
				if (current.HasReference())
				{
					if (remap[(object)current.Channel()] != null)
					{
						current.Channel((int)remap[(object)current.Channel()]);
					}
					else
					{
						Formatting3.CellStyle rowStyle = current.CreateReference();
						App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, rowStyle, options);
						oldIndex = current.Channel();
						current.Channel(GetPageSetup().AddStyle(rowStyle));
						remap.Add((object)oldIndex, (object)current.Channel());
					}
				}
				else if (remap[(object)15] != null)
				{
					current.Channel((int)remap[(object)current.Channel()]);
				}
				else
				{
					Formatting3.CellStyle defaultRowStyle = current.CreateReference();
					App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, defaultRowStyle, options);
					oldIndex = 15;
					current.Channel(GetPageSetup().AddStyle(defaultRowStyle));
					remap.Add((object)15, (object)current.Channel());
				}
				// For each cell, rich text is updated with CopyFormatting before the cell's own
				// stored style index is converted through remap or merged as above.
				for (int eventPosition = 0; eventPosition < current.EventCount(); eventPosition++)
				{
					Evaluation2.Cell target = current.GetEventAt(eventPosition);
					if (target.IsRichText())
					{
						target.GetRichText().CopyFormatting(target, style, options);
					}
					if (remap[(object)target.GetStoredStyleIndex()] != null)
					{
						target.SetStoredStyleIndex((int)remap[(object)target.GetStoredStyleIndex()]);
					}
					else
					{
						Formatting3.CellStyle cellStyle = target.CloneStyle();
						App.Spreadsheet.WorkbookUtilities.CopyCellFormatting(style, cellStyle, options);
						oldIndex = target.GetStoredStyleIndex();
						target.SetStoredStyleIndex(GetPageSetup().AddStyle(cellStyle));
						remap.Add((object)oldIndex, (object)target.GetStoredStyleIndex());
					}
				}
			}
		}

		/// <summary>
		/// Copies a single index by calling CopyRangeWithCount with a count of 1.
		/// </summary>
		public void CopyRowRange(Worksheet2 source, int sourceStart, int destinationStart)
		{
			CopyRangeWithCount(source, sourceStart, destinationStart, 1);
		}

		/// <summary>
		/// Runs only when flag 464 is set, and marks the change before validating either start as a
		/// column index. Copying onto the same sheet at the same start returns without copying.
		/// After the Columns entries, the runs, merged regions, Sparklines, page breaks and links
		/// of the source range are carried to the destination; page breaks and links are copied
		/// only when the source has any.
		/// </summary>
		public void CopyRangeWithCount(Worksheet2 source, int sourceStart, int destinationStart, int count)
		{
			if (Config2.FeatureFlags.IsSet(464))
			{
				GetPageSetup().GetChangeTracker().MarkChanged();
				App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(sourceStart);
				App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(destinationStart);
				if (source == this && sourceStart == destinationStart)
				{
					return;
				}
				// Entries before sourceStart are skipped, and the loop stops at the first entry at
				// or past sourceStart + count, which relies on Columns being ordered by index.
				// Each target keeps its offset: copying 5..7 to 10 puts entry 6 at 11.
				for (int index = 0; index < source.Columns.Count; index++)
				{
					buu.CellFormatBuilder sourceColumn = source.Columns.GetAt(index);
					if (sourceColumn.Index() >= sourceStart)
					{
						if (sourceColumn.Index() >= sourceStart + count)
						{
							break;
						}
						buu.CellFormatBuilder targetColumn = Columns.GetOrCreate(destinationStart + sourceColumn.Index() - sourceStart);
						targetColumn.CopyFrom(sourceColumn);
					}
				}
				cellStore.CopyRangeFrom(source.cellStore, sourceStart, destinationStart, count);
				mergedRegions.AppendRegionsFrom(source.mergedRegions, sourceStart, destinationStart, count);
				Sparklines.SplitRanges(source.Sparklines, sourceStart, destinationStart, count);
				if (source.sheet.PageBreaksList().Count != 0)
				{
					sheet.PageBreaksList().CopyColumnsFrom(source.sheet.PageBreaksList(), sourceStart, destinationStart, count, null);
				}
				if (source.sheet.EnsureLinks().Count != 0)
				{
					sheet.EnsureLinks().CopyColumnsFrom(source.sheet.EnsureLinks(), sourceStart, destinationStart, count);
				}
			}
		}

		/// <summary>
		/// Moves a single index by calling MoveRangeWithCount with a count of 1.
		/// </summary>
		public void MoveRowRange(Worksheet2 source, int sourceStart, int destinationStart)
		{
			MoveRangeWithCount(source, sourceStart, destinationStart, 1);
		}

		/// <summary>
		/// Runs only when flag 468 is set, and marks the change before checking that both starts
		/// lie in 0..1048575. An out-of-range start throws an ArgumentException after the change is
		/// already marked. The same sheet and start returns without work. Runs are pasted and
		/// merged regions moved; Sparklines, charts, page breaks and links are then carried over,
		/// each only when the source holds some.
		/// </summary>
		public void MoveRangeWithCount(Worksheet2 source, int sourceStart, int destinationStart, int count)
		{
			if (Config2.FeatureFlags.IsSet(468))
			{
				GetPageSetup().GetChangeTracker().MarkChanged();
				if (sourceStart >= 0 && sourceStart <= 1048575 && destinationStart >= 0 && destinationStart <= 1048575)
				{
					if (source == this && sourceStart == destinationStart)
					{
						return;
					}
					cellStore.PasteRuns(source.CellStore(), sourceStart, destinationStart, count);
					mergedRegions.MoveRegions(source.mergedRegions, sourceStart, destinationStart, count);
					// The count is read once, so when source is this sheet, the copies appended
					// during the loop are not visited again. Only an entry whose Target rows lie
					// wholly inside sourceStart..sourceStart+count-1 is copied, keeping its
					// columns and row span, and the source entry stays. Example: rows 3..4 with
					// sourceStart 2 and destinationStart 10 give offset 1 and span 1, so the copy
					// covers rows 11..12.
					int linkCount = source.Sparklines.Count;
					for (int index = 0; index < linkCount; index++)
					{
						Links.HyperlinkModel link = source.Sparklines.GetRangeAt(index);
						Geometry3.Extent area = link.Target;
						if (area.RowStart >= sourceStart && area.RowEnd < sourceStart + count)
						{
							Geometry3.Extent moved = default(Geometry3.Extent);
							int offset = area.RowStart - sourceStart;
							int span = area.RowEnd - area.RowStart;
							moved.RowStart = destinationStart + offset;
							moved.RowEnd = moved.RowStart + span;
							moved.ColumnStart = area.ColumnStart;
							moved.ColumnEnd = area.ColumnEnd;
							Links.HyperlinkModel copy = new Links.HyperlinkModel(Sparklines, moved);
							copy.CopyDetailsFrom(link);
							Sparklines.AddExisting(copy);
						}
					}
					if (source.sheet.EnsureCharts().Count != 0)
					{
						sheet.EnsureCharts().CopyRowsFrom(source.sheet.EnsureCharts(), sourceStart, destinationStart, count);
					}
					if (source.sheet.PageBreaksList().Count != 0)
					{
						sheet.PageBreaksList().CopyRowsFrom(source.sheet.PageBreaksList(), sourceStart, destinationStart, count, null);
					}
					if (source.sheet.LinksOrNull() != null && source.sheet.LinksOrNull().Count != 0)
					{
						sheet.EnsureLinks().CopyRowsFrom(source.sheet.LinksOrNull(), sourceStart, destinationStart, count);
					}
					return;
				}
				throw new System.ArgumentException(Config2.FeatureFlags.GetString(15854));
			}
		}

		/// <summary>
		/// Returns without work when flag 472 is set. Copies the outline maxima, default row height
		/// and SheetFlags, then replaces cellStore with a new run collection sized to the source's
		/// run count, never below 32: 5 source runs give capacity 32 and 40 give 40. When state is
		/// given, its Dirty flag is true if state.shared is set, both sheets use the same workbook,
		/// or the workbooks report IsCompatibleWith, and false otherwise. Runs, Columns and charts
		/// are copied with that state.
		/// </summary>
		internal void CloneFrom(Worksheet2 source, Display2.DisplayState state)
		{
			if (Config2.FeatureFlags.IsSet(472))
			{
				return;
			}
			GetPageSetup().GetChangeTracker().MarkChanged();
			MaxRowOutlineLevel = source.MaxRowOutlineLevel;
			MaxColumnOutlineLevel = source.MaxColumnOutlineLevel;
			DefaultRowHeight = source.DefaultRowHeight;
			SheetFlags = source.SheetFlags;
			int capacity = ((source.CellStore().Count <= 32) ? 32 : source.CellStore().Count);
			cellStore = new CellRuns.RunCollection(this, DefaultRowHeight, capacity);
			if (state != null)
			{
				bool sameStyles = false;
				if (state.shared)
				{
					sameStyles = true;
				}
				else if (GetPageSetup() == source.GetPageSetup())
				{
					sameStyles = true;
				}
				else if (GetPageSetup().IsCompatibleWith(source.GetPageSetup()))
				{
					sameStyles = true;
				}
				state.Dirty = sameStyles;
			}
			cellStore.CopyFrom(source.cellStore, state);
			Columns.CopyFrom(source.Columns, state);
			if (source.Sparklines.Count > 0)
			{
				Sparklines.CopyFrom(source.Sparklines);
			}
			if (source.Names.Count > 0)
			{
				Names.CopyFrom(source.Names);
			}
			IsProtectedFlag = source.IsProtectedFlag;
			IsLocked = source.IsLocked;
			if (source.mergedRegions.Count > 0)
			{
				mergedRegions.CloneRegions(source.mergedRegions);
			}
			Charts.CopyFrom(source.Charts, state);
			if (source.ChartObjects.Count > 0)
			{
				for (int index = 0; index < source.ChartObjects.Count; index++)
				{
					// Each chart object is rebuilt by passing its position, size and this
					// worksheet to the Range2 constructor, then takes the remaining details
					// through CopyFrom.
					Ranges2.Range2 original = source.ChartObjects.GetAt(index);
					Ranges2.Range2 copy = new Ranges2.Range2(original.Column, original.Row, original.Width, original.Height, this);
					copy.CopyFrom(original);
				}
			}
			if (source.Hyperlinks.Count > 0)
			{
				Hyperlinks.CopyFrom(source.Hyperlinks);
			}
		}

		/// <summary>
		/// Looks the run up with FindOrInsertRun(index, true, false); a null result reports level
		/// 0.
		/// </summary>
		public int GetRowOutlineLevel(int index)
		{
			App.Sequencing.EventList row = cellStore.FindOrInsertRun(index, true, false);
			if (row == null)
			{
				return 0;
			}
			return row.LayerIndex();
		}

		/// <summary>
		/// An index with no Columns entry reports level 0, and nothing is created.
		/// </summary>
		public int GetColumnOutlineLevel(int column)
		{
			int index = Columns.IndexOf(column);
			if (index == -1)
			{
				return 0;
			}
			buu.CellFormatBuilder entry = Columns.GetAt(index);
			return entry.OutlineLevel();
		}

		public int GetRowOutlineDepth()
		{
			return MaxRowOutlineLevel;
		}

		public int GetColumnOutlineDepth()
		{
			return MaxColumnOutlineLevel;
		}

		/// <summary>
		/// Runs only when flag 476 is set. The anchor is found by TryFindRun for rows or IndexOf
		/// for columns; a missing anchor or one at level 0 changes nothing. From the anchor, the
		/// method walks forward and then backward through stored neighbours. It stops at a gap in
		/// indexes or at a neighbour whose level is below the anchor's. Every visited entry, the
		/// anchor included, gets SetDisabled(false) or SetHidden(false). Example: with anchor row
		/// 10 at level 2 and runs 11 at 2, 12 at 3 and 13 at 1, rows 10 to 12 change.
		/// </summary>
		public void SetOutlineCollapsed(bool isRow, int position)
		{
			if (Config2.FeatureFlags.IsSet(476))
			{
				int index = -1;
				App.Sequencing.EventList anchor, current;
				int next, previous;
				if (isRow)
				{
					if (!cellStore.TryFindRun(position, out index))
					{
						return;
					}
					anchor = cellStore.RunAt(index);
					if (anchor.LayerIndex() == 0)
					{
						return;
					}
					current = null;
					for (next = index; next < cellStore.Count; next++)
					{
						current = cellStore.RunAt(next);
						// The trackIndex must equal position plus the step, so a missing run for
						// any index in between ends the walk.
						if (current.trackIndex != position + next - index || anchor.LayerIndex() > current.LayerIndex())
						{
							break;
						}
						current.SetDisabled(false);
					}
					for (previous = index - 1; previous >= 0; previous--)
					{
						current = cellStore.RunAt(previous);
						if (current.trackIndex != position - (index - previous) || anchor.LayerIndex() > current.LayerIndex())
						{
							break;
						}
						current.SetDisabled(false);
					}
				}
				else
				{
					index = Columns.IndexOf(position);
					if (index == -1)
					{
						return;
					}
					buu.CellFormatBuilder anchorColumn = Columns.GetAt(index);
					if (anchorColumn.OutlineLevel() == 0)
					{
						return;
					}
					buu.CellFormatBuilder column = null;
					for (int following = index; following < Columns.Count; following++)
					{
						column = Columns.GetAt(following);
						if (column.Index() != anchorColumn.Index() + following - index || anchorColumn.OutlineLevel() > column.OutlineLevel())
						{
							break;
						}
						column.SetHidden(false);
					}
					for (int preceding = index - 1; preceding >= 0; preceding--)
					{
						column = Columns.GetAt(preceding);
						if (column.Index() != anchorColumn.Index() - (index - preceding) || anchorColumn.OutlineLevel() > column.OutlineLevel())
						{
							break;
						}
						column.SetHidden(false);
					}
				}
			}
		}

		/// <summary>
		/// Does nothing when flag 480 is set. Finds the same contiguous block as
		/// SetOutlineCollapsed (neighbours without gaps whose level is at least the anchor's) and
		/// records its first and last positions before changing anything. It then applies
		/// SetDisabled(true) for rows or SetHidden(true) for columns to every entry in the block.
		/// </summary>
		public void SetOutlineExpanded(bool isRow, int position)
		{
			if (Config2.FeatureFlags.IsSet(480))
			{
				return;
			}
			int index = -1;
			App.Sequencing.EventList anchor;
			int first;
			int last;
			App.Sequencing.EventList current;
			int next;
			int previous;
			int r;
			if (isRow)
			{
				if (!cellStore.TryFindRun(position, out index))
				{
					return;
				}
				anchor = cellStore.RunAt(index);
				if (anchor.LayerIndex() == 0)
				{
					return;
				}
				first = (last = index);
				current = null;
				for (next = index + 1; next < cellStore.Count; next++)
				{
					current = cellStore.RunAt(next);
					if (current.trackIndex != anchor.trackIndex + next - index || anchor.LayerIndex() > current.LayerIndex())
					{
						break;
					}
					last = next;
				}
				for (previous = index - 1; previous >= 0; previous--)
				{
					current = cellStore.RunAt(previous);
					if (current.trackIndex != anchor.trackIndex + previous - index || anchor.LayerIndex() > current.LayerIndex())
					{
						break;
					}
					first = previous;
				}
				for (r = first; r <= last; r++)
				{
					cellStore.RunAt(r).SetDisabled(true);
				}
				return;
			}
			index = Columns.IndexOf(position);
			if (index == -1)
			{
				return;
			}
			buu.CellFormatBuilder anchorColumn = Columns.GetAt(index);
			if (anchorColumn.OutlineLevel() == 0)
			{
				return;
			}
			buu.CellFormatBuilder column = null;
			int firstColumn = index;
			int lastColumn = index;
			for (int following = index + 1; following < Columns.Count; following++)
			{
				column = Columns.GetAt(following);
				if (column.Index() != anchorColumn.Index() + following - index || anchorColumn.OutlineLevel() > column.OutlineLevel())
				{
					break;
				}
				lastColumn = following;
			}
			for (int preceding = index - 1; preceding >= 0; preceding--)
			{
				column = Columns.GetAt(preceding);
				if (column.Index() != anchorColumn.Index() + preceding - index || anchorColumn.OutlineLevel() > column.OutlineLevel())
				{
					break;
				}
				firstColumn = preceding;
			}
			for (int c = firstColumn; c <= lastColumn; c++)
			{
				Columns.GetAt(c).SetHidden(true);
			}
		}

		/// <summary>
		/// Does nothing when flag 484 is set. Sets level 0 on every existing Columns entry with an
		/// index from start to end inclusive, creating none. It then rescans all entries, so
		/// MaxRowOutlineLevel becomes the highest level left, or 0 when Columns is empty; this can
		/// lower it.
		/// </summary>
		public void ResetColumnOutlines(int start, int end)
		{
			if (Config2.FeatureFlags.IsSet(484))
			{
				return;
			}
			int column;
			int index;
			buu.CellFormatBuilder entry;
			for (column = start; column <= end; column++)
			{
				index = Columns.IndexOf(column);
				if (index != -1)
				{
					entry = Columns.GetAt(index);
					entry.SetOutlineLevel(0);
				}
			}
			int maximum = 0;
			for (int i = 0; i < Columns.Count; i++)
			{
				buu.CellFormatBuilder current = Columns.GetAt(i);
				if (current.OutlineLevel() > maximum)
				{
					maximum = current.OutlineLevel();
				}
			}
			MaxRowOutlineLevel = (byte)maximum;
		}

		/// <summary>
		/// Does nothing when flag 488 is set. A missing entry is created with style index 15 and
		/// level 1, and an existing one goes up by one but not past 7. MaxRowOutlineLevel is raised
		/// to match and is never lowered here.
		/// </summary>
		public void IncreaseColumnOutline(int start, int end)
		{
			if (Config2.FeatureFlags.IsSet(488))
			{
				return;
			}
			for (int column = start; column <= end; column++)
			{
				int index = Columns.IndexOf(column);
				if (index == -1)
				{
					buu.CellFormatBuilder created = Columns.GetOrCreate(column);
					created.SetStyleIndex(15);
					created.SetOutlineLevel(1);
					if (created.OutlineLevel() > MaxRowOutlineLevel)
					{
						MaxRowOutlineLevel = created.OutlineLevel();
					}
					continue;
				}
				buu.CellFormatBuilder existing = Columns.GetAt(index);
				if (existing.OutlineLevel() < 7)
				{
					existing.SetOutlineLevel((byte)(existing.OutlineLevel() + 1));
				}
				if (existing.OutlineLevel() > MaxRowOutlineLevel)
				{
					MaxRowOutlineLevel = existing.OutlineLevel();
				}
			}
		}

		/// <summary>
		/// Runs only when flag 492 is set. Each column from start to end is grouped as in
		/// IncreaseColumnOutline and given SetHidden(collapsed). When collapsed, SetCollapsed(true)
		/// goes on the edge column and its outer neighbour: with summary columns to the right, end
		/// and end + 1; otherwise start and start - 1. For example, grouping 3..5 collapsed with
		/// summary on the right marks 5 and 6, creating 6 with style 15 if absent.
		/// </summary>
		public void SetRowPageBreaks(int start, int end, bool collapsed)
		{
			if (Config2.FeatureFlags.IsSet(492))
			{
				for (int column = start; column <= end; column++)
				{
					int index = Columns.IndexOf(column);
					buu.CellFormatBuilder entry;
					if (index == -1)
					{
						entry = Columns.GetOrCreate(column);
						entry.SetStyleIndex(15);
						entry.SetOutlineLevel(1);
						entry.SetHidden(collapsed);
						if (entry.OutlineLevel() > MaxRowOutlineLevel)
						{
							MaxRowOutlineLevel = entry.OutlineLevel();
						}
					}
					else
					{
						entry = Columns.GetAt(index);
						if (entry.OutlineLevel() < 7)
						{
							entry.SetOutlineLevel((byte)(entry.OutlineLevel() + 1));
						}
						entry.SetHidden(collapsed);
						if (entry.OutlineLevel() > MaxRowOutlineLevel)
						{
							MaxRowOutlineLevel = entry.OutlineLevel();
						}
					}
					if (!collapsed)
					{
						continue;
					}
					if (column == end && sheet.ScrollingState().SummaryColumnsRight)
					{
						entry.SetCollapsed(true);
						// The neighbour past end is touched only while column is below 16383, and
						// the one before start only while column is above 0.
						if (column < 16383)
						{
							index = Columns.IndexOf(column + 1);
							if (index != -1)
							{
								entry = Columns.GetAt(index);
							}
							else
							{
								entry = Columns.GetOrCreate(column + 1);
								entry.SetStyleIndex(15);
							}
							entry.SetCollapsed(true);
						}
					}
					else if (column == start && !sheet.ScrollingState().SummaryColumnsRight)
					{
						entry.SetCollapsed(true);
						if (column > 0)
						{
							index = Columns.IndexOf(column - 1);
							if (index != -1)
							{
								entry = Columns.GetAt(index);
							}
							else
							{
								entry = Columns.GetOrCreate(column - 1);
								entry.SetStyleIndex(15);
							}
							entry.SetCollapsed(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Runs only when flag 496 is set, and validates the range as rows. With ungroup true, each
		/// existing run in start..end drops to level 0 and loses its mark. Otherwise each drops one
		/// level, not below 0, and loses its mark only on reaching 0. Indexes with no run are
		/// skipped.
		/// </summary>
		public void SetRangeVisibility(int start, int end, bool ungroup)
		{
			if (Config2.FeatureFlags.IsSet(496))
			{
				App.Spreadsheet.WorkbookUtilities.ValidateRowRange(start, end);
				int position;
				int index;
				App.Sequencing.EventList row;
				int current;
				int currentIndex;
				App.Sequencing.EventList currentRow;
				if (ungroup)
				{
					position = start;
					for (; position <= end; position++)
					{
						index = cellStore.FindRunIndex(position);
						if (index != -1)
						{
							row = cellStore.RunAt(index);
							row.SetLayerIndex(0);
							row.SetMarked(false);
						}
					}
				}
				else
				{
					current = start;
					for (; current <= end; current++)
					{
						currentIndex = cellStore.FindRunIndex(current);
						if (currentIndex != -1)
						{
							currentRow = cellStore.RunAt(currentIndex);
							if (currentRow.LayerIndex() > 0)
							{
								currentRow.SetLayerIndex((byte)(currentRow.LayerIndex() - 1));
							}
							if (currentRow.LayerIndex() == 0)
							{
								currentRow.SetMarked(false);
							}
						}
					}
				}
				// Recomputes MaxColumnOutlineLevel from the smallest gap between it and any run's
				// level. If some run still sits at the maximum, the gap is 0 and the value stays.
				// Otherwise the maximum falls by the smallest gap: a maximum of 3 with runs at 1
				// and 2 gives gaps 2 and 1, so it becomes 2. With no runs, the gap stays equal to
				// the maximum, which becomes 0.
				int smallestGap = MaxColumnOutlineLevel;
				int gap = 0;
				for (int i = 0; i < cellStore.Count; i++)
				{
					App.Sequencing.EventList item = cellStore.RunAt(i);
					gap = MaxColumnOutlineLevel - item.LayerIndex();
					if (gap == 0)
					{
						return;
					}
					if (gap < smallestGap)
					{
						smallestGap = gap;
					}
				}
				MaxColumnOutlineLevel = (byte)(MaxColumnOutlineLevel - smallestGap);
				return;
			}
		}

		/// <summary>
		/// Steps the range down one level through SetRangeVisibility with ungroup false.
		/// </summary>
		public void ExpandRange(int start, int end)
		{
			SetRangeVisibility(start, end, false);
		}

		/// <summary>
		/// Runs only when flag 500 is set. Each row in start..end gets a run, created if absent,
		/// which goes up one level but not past 7 and takes SetDisabled(collapsed), so grouping
		/// with collapsed false also re-enables rows. MaxColumnOutlineLevel is raised to match.
		/// When collapsed, the mark goes on the edge row and its outer neighbour: with summary rows
		/// below, end and end + 1 while end is below 1048575; otherwise start and start - 1 while
		/// start is above 0.
		/// </summary>
		public void GroupRange(int start, int end, bool collapsed)
		{
			if (Config2.FeatureFlags.IsSet(500))
			{
				App.Spreadsheet.WorkbookUtilities.ValidateRowRange(start, end);
				for (int position = start; position <= end; position++)
				{
					App.Sequencing.EventList row = cellStore.FindOrInsertRun(position, false, true);
					if (row.LayerIndex() < 7)
					{
						row.SetLayerIndex((byte)(row.LayerIndex() + 1));
					}
					row.SetDisabled(collapsed);
					if (row.LayerIndex() > MaxColumnOutlineLevel)
					{
						MaxColumnOutlineLevel = row.LayerIndex();
					}
					if (!collapsed)
					{
						continue;
					}
					if (position == end && sheet.ScrollingState().SummaryRowsBelow)
					{
						row.SetMarked(true);
						if (position < 1048575)
						{
							row = cellStore.FindOrInsertRun(position + 1, false, true);
							row.SetMarked(true);
						}
					}
					else if (position == start && !sheet.ScrollingState().SummaryRowsBelow)
					{
						row.SetMarked(true);
						if (position > 0)
						{
							row = cellStore.FindOrInsertRun(position - 1, false, true);
							row.SetMarked(true);
						}
					}
				}
			}
		}

		/// <summary>
		/// Works like GroupRange but without the flag check, the disabled state or the marks. It
		/// only raises each row's level, capped at 7, and MaxColumnOutlineLevel.
		/// </summary>
		public void IncreaseRangeOutline(int start, int end)
		{
			App.Spreadsheet.WorkbookUtilities.ValidateRowRange(start, end);
			for (int position = start; position <= end; position++)
			{
				App.Sequencing.EventList row = cellStore.FindOrInsertRun(position, false, true);
				if (row.LayerIndex() < 7)
				{
					row.SetLayerIndex((byte)(row.LayerIndex() + 1));
				}
				if (row.LayerIndex() > MaxColumnOutlineLevel)
				{
					MaxColumnOutlineLevel = row.LayerIndex();
				}
			}
		}

		/// <summary>
		/// Does nothing when flag 504 is set. RemoveRow passes false for reference updates, and
		/// RemoveRows acts only when flag 508 is set, so the adjustment here is done separately.
		/// Names are invalidated, and on every other sheet each formula cell and the windows
		/// collection are shifted by -1 at the removed index. The current sheet's own formulas are
		/// not walked here.
		/// </summary>
		public void RemoveRowAndUpdate(int column, bool updateReferences)
		{
			if (Config2.FeatureFlags.IsSet(504))
			{
				return;
			}
			GetPageSetup().GetChangeTracker().MarkChanged();
			RemoveRow(column);
			if (updateReferences)
			{
				GetPageSetup().GetNames().Invalidate(GetPageSetup().GetFormulaContext(), sheet.Position());
				for (int sheetIndex = 0; sheetIndex < GetPageSetup().Count; sheetIndex++)
				{
					if (sheetIndex == sheet.Position())
					{
						continue;
					}
					Spreadsheet3.Sheet otherSheet = GetPageSetup().GetSheetAt(sheetIndex);
					Worksheet2 otherData = otherSheet.SheetData();
					for (int r = 0; r < otherData.cellStore.Count; r++)
					{
						App.Sequencing.EventList row = otherData.cellStore.RunAt(r);
						for (int e = 0; e < row.EventCount(); e++)
						{
							Evaluation2.Cell cell = row.GetEventAt(e);
							if (cell.IsFormula())
							{
								cell.AdjustColumns(column, -1, sheet, false);
							}
						}
					}
					if (otherSheet.Windows().Count > 0)
					{
						otherSheet.Windows().AdjustColumns(column, -1, sheet, false);
					}
				}
			}
		}

		public void RemoveRow(int column)
		{
			RemoveRows(column, 1, false);
		}

		/// <summary>
		/// Runs only when flag 508 is set. Removes count Columns entries starting at the index and
		/// moves LastColumnIndex down by count when it is at or past the index: 10 with 3 removed
		/// at 4 becomes 7. It then deletes the runs and, when asked, updates formulas and windows
		/// on other sheets. Every dependent collection is then shifted by -count: merged regions,
		/// links, Sparklines, chart objects, defined names, page breaks, charts, selection, active
		/// rows, grouping, data connections and outline. Some are shifted only when present or
		/// non-empty.
		/// </summary>
		public void RemoveRows(int column, int count, bool updateReferences)
		{
			if (Config2.FeatureFlags.IsSet(508))
			{
				GetPageSetup().GetChangeTracker().MarkChanged();
				App.Spreadsheet.WorkbookUtilities.ValidateColumnIndex(column);
				Columns.RemoveRange(column, count);
				if (LastColumnIndex >= column)
				{
					LastColumnIndex -= (short)count;
				}
				cellStore.DeleteRange(column, count);
				if (updateReferences)
				{
					GetPageSetup().GetNames().Invalidate(GetPageSetup().GetFormulaContext(), sheet.Position());
					for (int sheetIndex = 0; sheetIndex < GetPageSetup().Count; sheetIndex++)
					{
						if (sheetIndex == sheet.Position())
						{
							continue;
						}
						Spreadsheet3.Sheet otherSheet = GetPageSetup().GetSheetAt(sheetIndex);
						Worksheet2 otherData = otherSheet.SheetData();
						for (int r = 0; r < otherData.cellStore.Count; r++)
						{
							App.Sequencing.EventList row = otherData.cellStore.RunAt(r);
							for (int e = 0; e < row.EventCount(); e++)
							{
								Evaluation2.Cell cell = row.GetEventAt(e);
								if (cell.IsFormula())
								{
									cell.AdjustColumns(column, -count, sheet, false);
								}
							}
						}
						if (otherSheet.Windows().Count > 0)
						{
							otherSheet.Windows().AdjustColumns(column, -count, sheet, false);
						}
					}
				}
				mergedRegions.SubtractSpans(column, -count);
				if (sheet.LinksOrNull() != null)
				{
					sheet.EnsureLinks().ShiftColumns(column, -count, sheet, true);
				}
				Sparklines.DeleteColumns(column, -count);
				foreach (Ranges2.Range2 range in ChartObjects)
				{
					range.Translate(column, -count);
				}
				GetPageSetup().GetDefinedNames().ShiftColumns(sheet.Position(), column, -count);
				sheet.PageBreaksList().ShiftColumns(column, -count);
				if (sheet.charts != null)
				{
					sheet.charts.ShiftColumns(column, -count);
				}
				// The selection is shifted only when sheet.Bit3Set() is true.
				if (sheet.Bit3Set())
				{
					sheet.EnsureSelection().ShiftColumns(column, -count);
				}
				sheet.ActiveRows().AdjustRowReferences(column, -count);
				if (sheet.GroupingCount() != 0)
				{
					sheet.EnsureGrouping().ShiftColumns(column, -count);
				}
				if (sheet.EnsureDataConnections().Count != 0)
				{
					sheet.EnsureDataConnections().ShiftColumns(this, column, -count, true);
				}
				if (sheet.EnsureOutline().Count != 0)
				{
					sheet.EnsureOutline().ShiftColumns(column, -count);
				}
			}
		}
	}
}
