/*
 * Models a filtered block of a sheet: its row and column bounds (extent), the same bounds as
 * address text, and one column filter per filtered column, held in a CellCollection with indexes
 * relative to the first column. The SetCell methods check a relative index, update or create that
 * column's filter and set Modified. RecalculateRange walks the rows below the first row, applies
 * date and top-N filters, passes each row rejected by a criteria filter to the worksheet's
 * SetRowHeight, then clears Modified. ShiftAddress and ShiftCells keep extent, address and filter
 * indexes in step with row and column edits, and ParseAddress turns address text into an ordered
 * extent.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace Spreadsheet2
{
	[ComVisible(true)]
	public class Range2
	{
		private Spreadsheet3.Sheet sheet;

		/// <summary>
		/// ComputeNextAddress checks this for Owners.ActionKey or Designer.ProjectDocument to
		/// decide which rows follow the first row; any other value leaves the default rows.
		/// </summary>
		private object owner;

		/// <summary>
		/// Created on the first call to GetFormat.
		/// </summary>
		internal Spreadsheet.Sorting.SortOperation Format;

		/// <summary>
		/// Bounds of the range; RecalculateRange treats rows from RowStart + 1 on as data rows.
		/// </summary>
		private Geometry3.Extent extent;

		/// <summary>
		/// Text form of extent; several methods treat null or empty as having no range and skip
		/// their work.
		/// </summary>
		private string address;

		/// <summary>
		/// Set by the cell setters and by one ShiftCells branch, cleared at the end of
		/// RecalculateRange; NeedsRefresh reads it.
		/// </summary>
		internal bool Modified;

		private Spreadsheet.Cells.CellCollection cells;

		internal Spreadsheet3.Sheet GetWorksheet()
		{
			return this.sheet;
		}

		internal Range2(Spreadsheet3.Sheet sheet, object owner)
		{
			this.sheet = sheet;
			this.extent = default(Geometry3.Extent);
			this.owner = owner;
			this.cells = new Spreadsheet.Cells.CellCollection(this);
		}

		/// <summary>
		/// Returns the rows below the first row, from RowStart + 1 to the sheet's last row, over
		/// the same columns. An ActionKey owner replaces the rows with FirstRow() + 1 to LastRow(),
		/// and a ProjectDocument owner replaces them with BaseIndex to EndX. When the flag check
		/// returns true, a default extent comes back.
		/// </summary>
		internal Geometry3.Extent ComputeNextAddress()
		{
			Geometry3.Extent result = default(Geometry3.Extent);
			if (!Config2.FeatureFlags.atbg(3800))
			{
				result.RowStart = this.extent.RowStart + 1;
				result.RowEnd = this.sheet.SheetData().GetLastRowIndex();
				result.ColumnStart = this.extent.ColumnStart;
				result.ColumnEnd = this.extent.ColumnEnd;
				if (this.owner == null)
				{
					return result;
				}
				if (this.owner is Owners.ActionKey)
				{
					Owners.ActionKey actionKey = (Owners.ActionKey)this.owner;
					result.RowStart = actionKey.FirstRow() + 1;
					result.RowEnd = actionKey.LastRow();
				}
				else if (this.owner is Designer.ProjectDocument)
				{
					Designer.ProjectDocument document = (Designer.ProjectDocument)this.owner;
					result.RowStart = document.BaseIndex;
					result.RowEnd = document.EndX;
				}
			}
			return result;
		}

		public Spreadsheet.Sorting.SortOperation GetFormat()
		{
			if (this.Format == null)
			{
				this.Format = new Spreadsheet.Sorting.SortOperation(this);
			}
			return this.Format;
		}

		/// <summary>
		/// The address is always copied, but extent and filters are copied only when it is
		/// non-null. Filters are merged, so ones already present at other indexes are kept.
		/// </summary>
		internal void CopyFrom(Range2 source)
		{
			this.address = source.address;
			bool hasAddress = source.address != null;
			if (hasAddress)
			{
				this.extent = Geometry3.Extent.Copy(source.extent);
				this.cells.MergeFrom(source.cells);
			}
		}

		/// <summary>
		/// Makes a one-row range from firstColumn to lastColumn. The address is the two formatted
		/// cell references joined by the string atbh returns, and filters are left untouched.
		/// </summary>
		public void SetAddress(int row, int firstColumn, int lastColumn)
		{
			this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(row, firstColumn) + Config2.FeatureFlags.atbh(131404) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(row, lastColumn);
			this.extent.RowStart = row;
			this.extent.RowEnd = row;
			this.extent.ColumnStart = firstColumn;
			this.extent.ColumnEnd = lastColumn;
		}

		public string GetAddressText()
		{
			return this.address;
		}

		/// <summary>
		/// The text is stored before parsing, so a FormulaException from ParseAddress leaves the
		/// new text in place. A null or empty text clears the filters but leaves extent as it was.
		/// </summary>
		public void SetAddressText(string text)
		{
			this.address = text;
			if (text != null && text != "")
			{
				this.ParseAddress();
			}
			else
			{
				this.cells.Clear();
			}
		}

		/// <summary>
		/// Runs only when the flag check returns true and an address exists. For each column of the
		/// first row, it finds the first merged region covering that cell and clips it to the
		/// range's columns. It then disables the filters from the clipped start up to, but not
		/// including, the clipped end. Setting column to the region end lets the loop's increment
		/// step past the merged block.
		/// </summary>
		internal void SyncCellStates()
		{
			if (Config2.FeatureFlags.atbg(3804) && this.address != null && !(this.address == ""))
			{
				int row = this.extent.RowStart;
				App.Ranges2.RegionList regions = this.sheet.SheetData().GetMergedRegions();
				for (int column = this.extent.ColumnStart; column <= this.extent.ColumnEnd; column++)
				{
					int index;
					for (index = 0; index < regions.Count; index++)
					{
						Geometry3.Extent candidate = regions.GetRegion(index);
						bool contains = row >= candidate.RowStart && row <= candidate.RowEnd && column >= candidate.ColumnStart && column <= candidate.ColumnEnd;
						if (contains)
						{
							break;
						}
					}
					if (index >= regions.Count)
					{
						continue;
					}
					Geometry3.Extent region = regions.GetRegion(index);
					int lastColumn = region.ColumnEnd;
					if (region.ColumnEnd > this.extent.ColumnEnd)
					{
						lastColumn = this.extent.ColumnEnd;
					}
					int firstColumn = region.ColumnStart;
					if (region.ColumnStart < this.extent.ColumnStart)
					{
						firstColumn = this.extent.ColumnStart;
					}
					for (int cellColumn = firstColumn; cellColumn < lastColumn; cellColumn++)
					{
						bool missingCells = this.cells == null;
						if (missingCells)
						{
							this.cells = new Spreadsheet.Cells.CellCollection(this);
						}
						// Filter indexes are relative to the range, so absolute column 7 in a
						// range starting at column 4 becomes index 3.
						Grid.Filters.ColumnFilter filter = this.GetCellList().GetOrAddCell(cellColumn - this.extent.ColumnStart);
						filter.SetDisabled(true);
						filter.SetEnabled(false);
					}
					column = region.ColumnEnd;
				}
			}
		}

		/// <summary>
		/// When the record has no linked range, nothing changes. Otherwise the linked bounds
		/// replace extent and the address is rebuilt from its two corners.
		/// </summary>
		internal void LoadSelection(App.Records2.PokemonRecord record)
		{
			Ranges2.Range2 range = record.GetRecordFromLink();
			bool missingRange = range == null;
			if (!missingRange)
			{
				this.extent = range.Bounds;
				this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(this.extent.RowStart, this.extent.ColumnStart) + Config2.FeatureFlags.atbh(131410) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(this.extent.RowEnd, this.extent.ColumnEnd);
			}
		}

		/// <summary>
		/// Valid indexes run from 0 to ColumnEnd - ColumnStart, so a range over columns 3 to 6
		/// accepts 0 to 3. Anything else throws FormulaException before a filter is created.
		/// </summary>
		public void SetCellValue(int index, string value)
		{
			if (index < 0 || index > this.extent.ColumnEnd - this.extent.ColumnStart)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131416));
			}
			this.cells.GetOrAddCell(index).SetTextFilter(value);
			this.Modified = true;
		}

		public void ApplyCellFormat(int index, aaq.AreaKind kind, int value1, int value2, int value3, int value4, int value5, int value6)
		{
			this.cells.GetOrAddCell(index).SetFilterRange(index, kind, value1, value2, value3, value4, value5, value6);
			this.Modified = true;
		}

		public void ApplyCellBorder(int index, aaq.AreaKind kind, int value1, int value2, int value3, int value4, int value5, int value6)
		{
			this.cells.GetOrAddCell(index).ApplyFilterRange(index, kind, value1, value2, value3, value4, value5, value6);
			this.Modified = true;
		}

		public void SetCellFormula(int index, string formula)
		{
			this.cells.GetOrAddCell(index).ApplyTextFilter(formula);
			this.Modified = true;
		}

		public void SetCellNote(int index, string note)
		{
			if (index < 0 || index > this.extent.ColumnEnd - this.extent.ColumnStart)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131476));
			}
			this.cells.GetOrAddCell(index).FilterByText(note);
			this.Modified = true;
		}

		public void SetCellFlags(int index, bool first, bool second, int mode)
		{
			if (index < 0 || index > this.extent.ColumnEnd - this.extent.ColumnStart)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131536));
			}
			this.cells.GetOrAddCell(index).SetUnrestricted(first, second, mode);
			this.Modified = true;
		}

		public void SetCellAlignment(int index, bvj.Alignment alignment)
		{
			this.cells.GetOrAddCell(index).SetPagedSource(alignment);
			this.Modified = true;
		}

		public void SetCellColor(int index, cgx.BoundsData bounds)
		{
			this.cells.GetOrAddCell(index).BuildQuery(bounds);
			this.Modified = true;
		}

		public void SetCellBorderStyle(int index, bty.BorderStyle2 style, cgx.BoundsData first, cgx.BoundsData second)
		{
			this.cells.GetOrAddCell(index).BuildRangeQuery(style, first, second);
			this.Modified = true;
		}

		public void SetCellNumberFormat(int index, bdj.BdjKind kind, int value)
		{
			this.cells.GetOrAddCell(index).SetLookup(kind, value);
			this.Modified = true;
		}

		public void ClearCellContents(int index)
		{
			if (index < 0 || index > this.extent.ColumnEnd - this.extent.ColumnStart)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131596));
			}
			this.cells.GetOrAddCell(index).SetEmptyFilter();
			this.Modified = true;
		}

		public void ClearCellFormats(int index)
		{
			if (index < 0 || index > this.extent.ColumnEnd - this.extent.ColumnStart)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131656));
			}
			this.cells.GetOrAddCell(index).SetDefaultSort();
			this.Modified = true;
		}

		/// <summary>
		/// A null value throws. Otherwise it becomes a single criterion with no second operator,
		/// and SetCellValidation then checks the index.
		/// </summary>
		public void SetCellValueType(int index, blv.CriterionOperator criterionOperator, object value)
		{
			if (value == null)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131716));
			}
			this.SetCellValidation(index, criterionOperator, value, false, blv.CriterionOperator.None, null);
			this.Modified = true;
		}

		/// <summary>
		/// The index is checked first. Then a second operator other than None requires a second
		/// value. The filter is fetched or created only after both checks pass.
		/// </summary>
		public void SetCellValidation(int index, blv.CriterionOperator firstOperator, object firstValue, bool matchAll, blv.CriterionOperator secondOperator, object secondValue)
		{
			bool outOfRange = index < 0 || index > this.extent.ColumnEnd - this.extent.ColumnStart;
			if (outOfRange)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131932));
			}
			bool missingSecondValue = secondOperator != blv.CriterionOperator.None && secondValue == null;
			if (missingSecondValue)
			{
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(131824));
			}
			this.cells.GetOrAddCell(index).SetSortCriteria(firstOperator, firstValue, matchAll, secondOperator, secondValue);
			this.Modified = true;
		}

		/// <summary>
		/// Drops every filter and clears the disabled state of every row entry in the worksheet's
		/// cell store, including entries outside this range.
		/// </summary>
		public void ResetCells()
		{
			this.cells.Clear();
			Spreadsheet5.Worksheet2 worksheet = this.sheet.SheetData();
			for (int i = 0; i < worksheet.CellStore().Count; i++)
			{
				App.Sequencing.EventList rowInfo = worksheet.CellStore().RunAt(i);
				bool disabled = rowInfo.IsDisabled();
				if (disabled)
				{
					rowInfo.SetDisabled(false);
				}
			}
		}

		/// <summary>
		/// Matches on the filter's column index, not its list position, and removes only the first
		/// match.
		/// </summary>
		public void RemoveCellWithIndex(int index)
		{
			for (int i = 0; i < this.cells.Count; i++)
			{
				Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
				bool found = filter.GetIndex() == index;
				if (found)
				{
					this.cells.RemoveCell(i);
					break;
				}
			}
		}

		internal bool CanAcceptAll(object value)
		{
			for (int i = 0; i < this.cells.Count; i++)
			{
				Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
				bool rejected = !filter.Matches(value);
				if (rejected)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Does nothing when the flag check returns true or there are no filters. It first settles
		/// the last row to scan, then runs every date and top-N filter, then tests each remaining
		/// row against the criteria filters, and finally clears Modified.
		/// </summary>
		public void RecalculateRange()
		{
			bool disabled = Config2.FeatureFlags.atbg(3808);
			if (!disabled)
			{
				bool empty = this.cells.Count == 0;
				if (!empty)
				{
					Spreadsheet5.Worksheet2 worksheet = this.sheet.SheetData();
					int row = this.extent.RowStart + 1;
					int column = 0;
					int firstColumn = this.extent.ColumnStart;
					// A capacity of -1 becomes 0; the scan below can only lower lastRow from here.
					int lastRow = worksheet.GetRowCapacity();
					bool noRows = lastRow == -1;
					if (noRows)
					{
						lastRow = 0;
					}
					int blockEnd = this.extent.RowEnd;
					bool multiRow = this.extent.RowEnd != this.extent.RowStart;
					// Row entries from the first data row on that are disabled or have zero
					// GetDurationBeats get worksheet.RowHeight() back before the filters run
					// again. The break past lastRow relies on the store listing entries by
					// ascending TrackIndex.
					for (int i = 0; i < worksheet.CellStore().Count; i++)
					{
						App.Sequencing.EventList rowInfo = worksheet.CellStore().RunAt(i);
						bool inRange = rowInfo.TrackIndex() >= row;
						if (inRange)
						{
							bool pastEnd = rowInfo.TrackIndex() > lastRow;
							if (pastEnd)
							{
								break;
							}
							bool hidden = rowInfo.GetDurationBeats() == 0.0 || rowInfo.IsDisabled();
							if (hidden)
							{
								worksheet.SetRowHeightValue(rowInfo.trackIndex, worksheet.RowHeight());
							}
							// In a multi-row range, entries past blockEnd that are not AllPlayable
							// grow the block one row at a time, and a gap ends the scan and caps
							// lastRow. Example: rows 0 to 5 with such entries at 6, 7 and 9 give
							// blockEnd 7 and lastRow 7.
							bool extends = multiRow && rowInfo.TrackIndex() > blockEnd && !rowInfo.AllPlayable();
							if (extends)
							{
								bool gap = blockEnd + 1 != rowInfo.TrackIndex();
								if (gap)
								{
									lastRow = blockEnd;
									break;
								}
								blockEnd = rowInfo.TrackIndex();
							}
						}
					}
					for (int i = 0; i < this.cells.Count; i++)
					{
						Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
						object payload = filter.GetPayload();
						Kinds.EntryKind kind = filter.GetKind();
						// Date filters work on the absolute column firstColumn + GetIndex() and on
						// the rows from row to lastRow.
						bool isDateFilter = kind == Kinds.EntryKind.flex;
						if (isDateFilter)
						{
							((DateFilters.DateFilter)payload).ApplyPeriod(worksheet, firstColumn + filter.GetIndex(), row, lastRow);
						}
						bool isTopFilter = filter.GetKind() == Kinds.EntryKind.percent;
						if (isTopFilter)
						{
							column = firstColumn + filter.GetIndex();
							// Groups rows by numeric value in a SortedList, so values come out in
							// ascending order. Cells that are neither number nor datetime are left
							// out of the count, and rows with no cell go to SetRowHeight.
							SortedList rowsByValue = new SortedList();
							int numericCount = 0;
							row = this.extent.RowStart + 1;
							while (row <= lastRow)
							{
								Evaluation2.Cell cell = worksheet.FindCell(row, column);
								bool missingCell = cell == null;
								if (missingCell)
								{
									worksheet.SetRowHeight(row);
								}
								else
								{
									bool numeric = cell.GetValueKind() == Cells4.CellKind.datetime || cell.GetValueKind() == Cells4.CellKind.num;
									if (numeric)
									{
										numericCount++;
										double value = cell.GetDoubleValue();
										ArrayList rows = (ArrayList)rowsByValue[value];
										bool newValue = rows == null;
										if (newValue)
										{
											rows = new ArrayList();
											rowsByValue[value] = rows;
										}
										rows.Add(row);
									}
								}
								row++;
							}
							Spreadsheet.Sorting2.SortKey key = (Spreadsheet.Sorting2.SortKey)payload;
							bool ascending = key.GetAscending();
							bool percent = key.GetIgnoreCase();
							int limit = key.GetThreshold();
							bool usePercent = percent;
							if (usePercent)
							{
								// With the percentage flag set, the threshold becomes a share of
								// the numeric cells by integer division: 37 numeric cells and a
								// threshold of 10 give 370 / 100 = 3.
								limit = numericCount * limit / 100;
							}
							// When GetAscending is false, the walk goes from the smallest value
							// up. Once the running row count reaches limit, that value is stored
							// in the key and every row with a larger value goes to SetRowHeight.
							// Example: values 1 (one row), 3 (two rows) and 8 (one row) with limit
							// 2 stop at 3, store 3 and send the row holding 8. If limit is never
							// reached, no row is sent and the key keeps its old value.
							bool descending = !ascending;
							if (descending)
							{
								IList valueList = rowsByValue.GetValueList();
								int counted = 0;
								for (int position = 0; position < rowsByValue.Count; position++)
								{
									ArrayList rows = (ArrayList)valueList[position];
									counted += rows.Count;
									bool reached = counted >= limit;
									if (reached)
									{
										position++;
										key.SetValue(worksheet.ResolveCell((int)rows[0], column, false).GetDoubleValue());
										while (position < valueList.Count)
										{
											ArrayList hiddenRows = (ArrayList)valueList[position];
											foreach (object hiddenRow in hiddenRows)
											{
												int hiddenIndex = (int)hiddenRow;
												worksheet.SetRowHeight(hiddenIndex);
											}
											position++;
										}
										break;
									}
								}
							}
							else
							{
								// Mirrors the walk above from the largest value down, stopping
								// once the running count is strictly greater than limit. Rows with
								// values below the stored one go to SetRowHeight.
								IList valueList = rowsByValue.GetValueList();
								int counted = 0;
								for (int position = rowsByValue.Count - 1; position >= 0; position--)
								{
									ArrayList rows = (ArrayList)valueList[position];
									counted += rows.Count;
									bool reached = counted > limit;
									if (reached)
									{
										position--;
										key.SetValue(worksheet.ResolveCell((int)rows[0], column, false).GetDoubleValue());
										while (position >= 0)
										{
											ArrayList hiddenRows = (ArrayList)valueList[position];
											foreach (object hiddenRow in hiddenRows)
											{
												int hiddenIndex = (int)hiddenRow;
												worksheet.SetRowHeight(hiddenIndex);
											}
											position--;
										}
										break;
									}
								}
							}
						}
					}
					// Rows whose entry is already disabled or has zero GetDurationBeats are
					// skipped. Top-N filters are left out here because their rows were handled
					// above. A row fails as soon as one other filter's Accepts returns false.
					for (row = this.extent.RowStart + 1; row <= lastRow; row++)
					{
						int storeIndex = worksheet.CellStore().FindRunIndex(row);
						bool hasRowInfo = storeIndex != -1;
						if (hasRowInfo)
						{
							App.Sequencing.EventList rowInfo = worksheet.CellStore().RunAt(storeIndex);
							bool alreadyHidden = rowInfo.IsDisabled() || rowInfo.GetDurationBeats() == 0.0;
							if (alreadyHidden)
							{
								continue;
							}
						}
						bool rejected = false;
						for (int i = 0; i < this.cells.Count; i++)
						{
							Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
							bool isCriteriaFilter = filter.GetKind() != Kinds.EntryKind.percent;
							if (isCriteriaFilter)
							{
								column = firstColumn + filter.GetIndex();
								Evaluation2.Cell cell = worksheet.FindCell(row, column);
								bool accepted = filter.Accepts(cell, row, column);
								if (!accepted)
								{
									rejected = true;
									break;
								}
							}
						}
						if (rejected)
						{
							worksheet.SetRowHeight(row);
						}
					}
					this.Modified = false;
				}
			}
		}

		/// <summary>
		/// Creates the collection on demand, while GetCellList returns the field as it is.
		/// </summary>
		public Spreadsheet.Cells.CellCollection GetCells()
		{
			if (this.cells == null)
			{
				this.cells = new Spreadsheet.Cells.CellCollection(this);
			}
			return this.cells;
		}

		internal Spreadsheet.Cells.CellCollection GetCellList()
		{
			return this.cells;
		}

		internal bool HasCells()
		{
			return this.cells != null && this.cells.Count > 0;
		}

		// The readers, writers and sheet code reach the filter under these names as well.
		internal Spreadsheet.Cells.CellCollection GetColumnFilters() { return this.GetCellList(); }
		internal Spreadsheet.Cells.CellCollection Filters() { return this.GetCellList(); }
		internal bool IsFilterMode() { return this.HasCells(); }
		internal bool NeedsRefresh { get { return this.Modified; } }
		internal void Refresh() { this.RecalculateRange(); }
		internal Spreadsheet.Sorting.SortOperation Sort { get { return this.GetFormat(); } }
		internal Geometry3.Extent GetExtent() { return this.GetAddress(); }
		internal void ShiftRows(int position, int count) { this.ShiftAddress(position, count); }
		internal void ShiftColumns(int position, int count) { this.ShiftCells(position, count); }

		/// <summary>
		/// Counts the columns of the first row, treating each merged region as one column: the
		/// region is clipped to the range and its width minus one is subtracted. Example: columns 2
		/// to 7 give 6, and a merged region over columns 3 to 5 lowers that to 4. Returns 0 when
		/// there is no address or the flag check returns true.
		/// </summary>
		internal int CountSelectedCells()
		{
			bool disabled = Config2.FeatureFlags.atbg(3812);
			if (!disabled)
			{
				bool hasAddress = this.address != null && this.address != "";
				if (hasAddress)
				{
					int count = this.extent.ColumnEnd - this.extent.ColumnStart + 1;
					int row = this.extent.RowStart;
					App.Ranges2.RegionList regions = this.sheet.SheetData().GetMergedRegions();
					for (int column = this.extent.ColumnStart; column <= this.extent.ColumnEnd; column++)
					{
						int index;
						for (index = 0; index < regions.Count; index++)
						{
							Geometry3.Extent candidate = regions.GetRegion(index);
							bool contains = row >= candidate.RowStart && row <= candidate.RowEnd && column >= candidate.ColumnStart && column <= candidate.ColumnEnd;
							if (contains)
							{
								break;
							}
						}
						bool notMerged = index >= regions.Count;
						if (!notMerged)
						{
							Geometry3.Extent region = regions.GetRegion(index);
							int lastColumn = region.ColumnEnd;
							bool clipEnd = region.ColumnEnd > this.extent.ColumnEnd;
							if (clipEnd)
							{
								lastColumn = this.extent.ColumnEnd;
							}
							int firstColumn = region.ColumnStart;
							bool clipStart = region.ColumnStart < this.extent.ColumnStart;
							if (clipStart)
							{
								firstColumn = this.extent.ColumnStart;
							}
							count -= lastColumn - firstColumn;
							column = region.ColumnEnd;
						}
					}
					return count;
				}
			}
			return 0;
		}

		/// <summary>
		/// The cast keeps only the low 16 bits, so a RowStart of 70000 comes back as 4464.
		/// </summary>
		internal ushort GetStartRow()
		{
			return (ushort)this.extent.RowStart;
		}

		internal Geometry3.Extent GetAddress()
		{
			return this.extent;
		}

		/// <summary>
		/// Runs only when the flag check returns true. A negative count deletes rows position
		/// through position - count - 1, and if the first row falls in that span, the address is
		/// dropped and ResetCells runs. Example: position 4 with count -3 deletes rows 4 to 6, so a
		/// range starting at row 5 is lost. Otherwise RangeOperations.ShiftRows moves the extent,
		/// and its out-of-range flag leads to the same reset.
		/// </summary>
		internal void ShiftAddress(int position, int count)
		{
			bool enabled = Config2.FeatureFlags.atbg(3816);
			if (enabled)
			{
				Geometry3.Extent shifted = this.extent;
				bool removed = count < 0 && shifted.RowStart >= position && shifted.RowStart <= position - count - 1;
				if (removed)
				{
					this.address = null;
					this.ResetCells();
				}
				else
				{
					bool outOfRange = false;
					shifted = SheetRanges.RangeOperations.ShiftRows(shifted, position, count, ref outOfRange);
					bool lost = outOfRange;
					if (lost)
					{
						this.address = null;
						this.ResetCells();
					}
					else
					{
						this.extent = shifted;
						this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(131992) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when the flag check returns true. It keeps extent, address and relative filter
		/// indexes in step after columns are inserted (positive count) or deleted (negative count).
		/// </summary>
		internal void ShiftCells(int position, int count)
		{
			bool enabled = Config2.FeatureFlags.atbg(3820);
			if (enabled)
			{
				Geometry3.Extent shifted = this.extent;
				bool inserting = count > 0;
				// Inserting at or before the first column moves the whole range, and relative
				// filter indexes stay as they are. Inserting inside widens the range and moves
				// filters at or after the insertion point: columns 2 to 6 with two columns
				// inserted at 4 become 2 to 8, and filters 2, 3 and 4 become 4, 5 and 6. Inserting
				// past ColumnEnd changes nothing.
				if (inserting)
				{
					bool before = position <= this.extent.ColumnStart;
					if (before)
					{
						shifted.ColumnStart += count;
						shifted.ColumnEnd += count;
						this.extent = shifted;
						this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(131998) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
					}
					else
					{
						bool after = position > this.extent.ColumnEnd;
						if (!after)
						{
							shifted.ColumnEnd += count;
							this.extent = shifted;
							this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(132004) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
							int firstIndex = position - shifted.ColumnStart;
							for (int i = 0; i < this.cells.Count; i++)
							{
								Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
								bool moved = filter.GetIndex() >= firstIndex;
								if (moved)
								{
									filter.SetIndex(filter.GetIndex() + count);
								}
							}
						}
					}
				}
				else
				{
					bool removedCells = false;
					// The last deleted column: position 3 with count -2 deletes columns 3 and 4,
					// so lastRemoved is 4.
					int lastRemoved = position - count - 1;
					bool before = position <= this.extent.ColumnStart;
					if (before)
					{
						// A deletion that ends before the range shifts it left. One that ends
						// inside the range cuts its left part: ColumnStart moves to position,
						// filters up to the last deleted relative index are removed, and count is
						// added to the rest. One that covers the whole range only drops the
						// address.
						bool removedBefore = lastRemoved < this.extent.ColumnStart;
						if (removedBefore)
						{
							shifted.ColumnStart += count;
							shifted.ColumnEnd += count;
							this.extent = shifted;
							this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(132010) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
						}
						else
						{
							bool overlaps = lastRemoved <= this.extent.ColumnEnd;
							if (overlaps)
							{
								int lastRemovedIndex = lastRemoved - shifted.ColumnStart;
								shifted.ColumnStart = position;
								shifted.ColumnEnd += count;
								this.extent = shifted;
								this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(132016) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
								this.Modified = true;
								int i = 0;
								while (i < this.cells.Count)
								{
									Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
									bool removedFilter = filter.GetIndex() <= lastRemovedIndex;
									if (removedFilter)
									{
										// RemoveCell(i--) followed by i++ leaves i on the entry
										// that slid into the removed slot.
										this.cells.RemoveCell(i--);
										removedCells = true;
									}
									else
									{
										filter.SetIndex(filter.GetIndex() + count);
									}
									i++;
								}
							}
							else
							{
								this.address = null;
							}
						}
					}
					else
					{
						bool inside = position < this.extent.ColumnEnd;
						if (inside)
						{
							// A deletion inside the range removes the filters of the deleted
							// columns and shifts later ones: columns 2 to 9 with columns 4 and 5
							// deleted become 2 to 7, filters 2 and 3 are removed, and filter 5
							// becomes 3. If the deletion reaches ColumnEnd or beyond, every filter
							// from the deletion point on is removed.
							bool endsInside = lastRemoved < this.extent.ColumnEnd;
							if (endsInside)
							{
								int firstIndex = position - shifted.ColumnStart;
								int lastIndex = firstIndex - count - 1;
								shifted.ColumnEnd += count;
								this.extent = shifted;
								this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(132022) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
								int i = 0;
								while (i < this.cells.Count)
								{
									Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
									bool affected = filter.GetIndex() >= firstIndex;
									if (affected)
									{
										bool removedFilter = filter.GetIndex() <= lastIndex;
										if (removedFilter)
										{
											this.cells.RemoveCell(i--);
										}
										else
										{
											filter.SetIndex(filter.GetIndex() + count);
										}
									}
									i++;
								}
							}
							else
							{
								int firstIndex = position - shifted.ColumnStart;
								shifted.ColumnEnd += lastRemoved - 1;
								this.extent = shifted;
								this.address = App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowStart, shifted.ColumnStart) + Config2.FeatureFlags.atbh(132028) + App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(shifted.RowEnd, shifted.ColumnEnd);
								for (int i = 0; i < this.cells.Count; i++)
								{
									Grid.Filters.ColumnFilter filter = this.cells.GetCell(i);
									bool removedFilter = filter.GetIndex() >= firstIndex;
									if (removedFilter)
									{
										this.cells.RemoveCell(i--);
									}
								}
							}
						}
					}
					// Only the branch that cuts the left part sets removedCells, so only that
					// branch can reach ResetCells once the last filter is gone.
					bool emptied = removedCells && this.cells.Count == 0;
					if (emptied)
					{
						this.ResetCells();
					}
				}
			}
		}

		/// <summary>
		/// Runs when the flag check returns false. A text without ':' is a single cell, and the
		/// string atbh returns is stripped before ParseCellAddress. Any parse failure becomes a
		/// FormulaException.
		/// </summary>
		private void ParseAddress()
		{
			bool disabled = Config2.FeatureFlags.atbg(3824);
			if (!disabled)
			{
				bool hasAddress = this.address != null && this.address != "";
				if (hasAddress)
				{
					bool singleCell = this.address.IndexOf(':') == -1;
					if (singleCell)
					{
						int row;
						int column;
						try
						{
							App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(this.address.Replace(Config2.FeatureFlags.atbh(132034), ""), out row, out column);
							this.extent.ColumnStart = column;
							this.extent.ColumnEnd = column;
							this.extent.RowStart = row;
							this.extent.RowEnd = row;
						}
						catch (Exception)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(132040));
						}
					}
					else
					{
						string[] parts = this.address.Split(new char[]
						{
							':'
						});
						// Exactly two corners are required, so a text with two colons is rejected.
						bool invalidParts = parts.Length != 2;
						if (invalidParts)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(132110));
						}
						try
						{
							int row;
							int column;
							// If the second corner fails to parse, the first corner has already
							// been written to extent.
							App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(parts[0].Replace(Config2.FeatureFlags.atbh(132180), ""), out row, out column);
							this.extent.ColumnStart = column;
							this.extent.RowStart = row;
							App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(parts[1].Replace(Config2.FeatureFlags.atbh(132186), ""), out row, out column);
							this.extent.ColumnEnd = column;
							this.extent.RowEnd = row;
						}
						catch (Exception)
						{
							throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(132192));
						}
						// Normalises the corners so rows and columns both run from low to high,
						// whichever order the corners were given in. For a pair like row 5, column
						// 4 and row 2, column 2, both rows and columns are swapped.
						bool rowsReversed = this.extent.RowStart > this.extent.RowEnd;
						if (rowsReversed)
						{
							bool columnsReversed = this.extent.ColumnStart >= this.extent.ColumnEnd;
							if (columnsReversed)
							{
								int swapRow = this.extent.RowStart;
								this.extent.RowStart = this.extent.RowEnd;
								this.extent.RowEnd = swapRow;
								int swapColumn = this.extent.ColumnStart;
								this.extent.ColumnStart = this.extent.ColumnEnd;
								this.extent.ColumnEnd = swapColumn;
							}
							else
							{
								int swapRow = this.extent.RowStart;
								this.extent.RowStart = this.extent.RowEnd;
								this.extent.RowEnd = swapRow;
							}
						}
						else
						{
							bool singleRow = this.extent.RowStart == this.extent.RowEnd;
							if (singleRow)
							{
								bool ordered = this.extent.ColumnStart <= this.extent.ColumnEnd;
								if (!ordered)
								{
									int swapColumn = this.extent.ColumnStart;
									this.extent.ColumnStart = this.extent.ColumnEnd;
									this.extent.ColumnEnd = swapColumn;
								}
							}
							else
							{
								bool columnsReversed = this.extent.ColumnStart > this.extent.ColumnEnd;
								if (columnsReversed)
								{
									int swapColumn = this.extent.ColumnStart;
									this.extent.ColumnStart = this.extent.ColumnEnd;
									this.extent.ColumnEnd = swapColumn;
								}
							}
						}
					}
				}
				else
				{
					bool missingAddress = this.address == null || this.address == "";
					if (missingAddress)
					{
						throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(132262));
					}
				}
			}
		}

		/// <summary>
		/// Int32 and Double go through EnumTextMapper, a Boolean picks one of two strings from
		/// atbh, and every other type uses ToString. A null value fails at GetType with
		/// NullReferenceException.
		/// </summary>
		internal static string FormatValue(object value)
		{
			TypeCode typeCode = Type.GetTypeCode(value.GetType());
			switch (typeCode)
			{
				case TypeCode.Int32:
					return Converters2.EnumTextMapper.FormatInt((int)value);
				case TypeCode.Boolean:
					if ((bool)value)
					{
						return Config2.FeatureFlags.atbh(132328);
					}
					return Config2.FeatureFlags.atbh(132340);
				case TypeCode.Double:
					return Converters2.EnumTextMapper.FormatDouble((double)value);
				case TypeCode.String:
					return value.ToString();
			}
			return value.ToString();
		}
	}
}
