/*
 * Reads and writes worksheet cells through cellStore, where each row is an EventList run and cells
 * in a run are looked up by column number. It fills arrays of values and value kinds over
 * rectangular ranges, imports collections through a data cursor, and applies grouping formats.
 * Bulk passes walk every run to replace formula results or rewrite string formulas, and one pass
 * compares rows so that repeated rows can be collapsed. It also finds formula cells that depend on
 * a position, builds a cell style whose empty border edges are filled in from neighbouring cells,
 * and resolves which style index applies to a cell.
 */
using bsc = Values2;
using pm = RowOperations;
using bk = Cells4;
using System;
using System.Collections;

namespace Spreadsheet5
{
	public partial class Worksheet2 : IEnumerable
	{
		/// <summary>
		/// A zero row or column count returns null before the range is validated. Slots for rows
		/// with no run or no events, and for absent cells, are left null. For example, firstRow 3
		/// with rowCount 2 validates rows 3 through 4.
		/// </summary>
		public object[,] GetValues(int firstRow, int firstColumn, int rowCount, int columnCount)
		{
			if (rowCount == 0 || columnCount == 0)
			{
				return null;
			}
			App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
			object[,] result = new object[rowCount, columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				App.Sequencing.EventList row = this.cellStore.FindOrInsertRun(firstRow + i, true, false);
				if (row != null && row.EventCount() != 0)
				{
					for (int j = 0; j < columnCount; j++)
					{
						Evaluation2.Cell cell = row.TryFindEvent(firstColumn + j);
						if (cell != null)
						{
							bk.CellKind kind = cell.GetValueKind();
							// DateTime cells are read through GetDateValue. Every other kind is
							// read through GetValueForFormat.
							if (kind == bk.CellKind.DateTime)
							{
								result[i, j] = cell.GetDateValue();
							}
							else
							{
								result[i, j] = cell.GetValueForFormat();
							}
						}
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Follows the same lookup as GetValues, but every slot is written. Absent rows and absent
		/// cells get CellKind.Null, so a caller can tell empty cells from other kinds without null
		/// checks.
		/// </summary>
		public bk.CellKind[,] GetValueKinds(int firstRow, int firstColumn, int rowCount, int columnCount)
		{
			if (rowCount == 0 || columnCount == 0)
			{
				return null;
			}
			App.Spreadsheet.WorkbookUtilities.ValidateCellRange(firstRow, firstColumn, firstRow + rowCount - 1, firstColumn + columnCount - 1);
			bk.CellKind[,] result = new bk.CellKind[rowCount, columnCount];
			for (int i = 0; i < rowCount; i++)
			{
				App.Sequencing.EventList row = this.cellStore.FindOrInsertRun(firstRow + i, true, false);
				if (row != null && row.EventCount() != 0)
				{
					for (int j = 0; j < columnCount; j++)
					{
						Evaluation2.Cell cell = row.TryFindEvent(j + firstColumn);
						if (cell != null)
						{
							result[i, j] = cell.GetValueKind();
						}
						else
						{
							result[i, j] = bk.CellKind.Null;
						}
					}
				}
				else
				{
					for (int k = 0; k < columnCount; k++)
					{
						result[i, k] = bk.CellKind.Null;
					}
				}
			}
			return result;
		}
		/// <summary>
		/// The flags are copied into a new ExportOptions. If CreateObjectSource gives no cursor,
		/// nothing is imported. The header names are then written across firstRow only when
		/// appendHeaderRow is set and columnNames is given, and the method returns 1. Otherwise it
		/// returns 0.
		/// </summary>
		public int ImportColumns(ICollection data, string[] columnNames, bool appendHeaderRow, int firstRow, int firstColumn, int rowLimit, bool writeHeader, string defaultStyle, bool isTextMode)
		{
			int result;
			ExportModels.ExportOptions options = new ExportModels.ExportOptions();
			options.AppendHeaderRow = appendHeaderRow;
			options.RowLimit = rowLimit;
			options.WriteHeader = writeHeader;
			options.DefaultStyle = defaultStyle;
			options.IsTextMode = isTextMode;
			bmb.DataCursor source = crd.MarkerUtils.CreateObjectSource(data);
			if (source == null)
			{
				if (appendHeaderRow && columnNames != null)
				{
					for (int i = 0; i < columnNames.Length; i++)
					{
						this.GetItem(firstRow, firstColumn + i).SetText(columnNames[i]);
					}
					result = 1;
				}
				else
				{
					result = 0;
				}
			}
			else
			{
				// Each requested name is matched against source.Columns with string.Compare, and
				// the first equal position is used. For example, names ["B"] against columns
				// ["A","B"] set ColumnIndexes[0] to 1.
				if (columnNames != null)
				{
					options.ColumnIndexes = new int[columnNames.Length];
					string[] columns = source.Columns;
					for (int j = 0; j < columnNames.Length; j++)
					{
						int num = 0;
						while (num < columns.Length && string.Compare(columnNames[j], columns[num]) != 0)
						{
							num++;
						}
						if (num < columns.Length)
						{
							options.ColumnIndexes[j] = num;
						}
					}
				}
				result = this.ImportSource(source, firstRow, firstColumn, options);
			}
			return result;
		}
		/// <summary>
		/// Returns 0 without touching the sheet when CreateObjectSource gives no cursor. Otherwise
		/// the caller's options go to ImportSource unchanged, and its return value is passed back.
		/// </summary>
		public int ImportTable(ICollection data, int firstRow, int firstColumn, ExportModels.ExportOptions options)
		{
			bmb.DataCursor source = crd.MarkerUtils.CreateObjectSource(data);
			int result;
			if (source == null)
			{
				result = 0;
			}
			else
			{
				result = this.ImportSource(source, firstRow, firstColumn, options);
			}
			return result;
		}
		/// <summary>
		/// Uses replaceExisting true, insertBreaks false and placeBelow true.
		/// </summary>
		public void ApplyRangeFormat(Geometry3.Extent area, int groupColumn, bsc.Alignment alignment, int[] columns)
		{
			this.ApplyRangeFormatWithOptions(area, groupColumn, alignment, columns, true, false, true);
		}
		/// <summary>
		/// A null columns array makes this a no-op. IsModernLayout on the owning workbook selects
		/// RowMover or GroupRowBuilder, and both receive the same arguments.
		/// </summary>
		public void ApplyRangeFormatWithOptions(Geometry3.Extent area, int groupColumn, bsc.Alignment alignment, int[] columns, bool replaceExisting, bool insertBreaks, bool placeBelow)
		{
			if (columns != null)
			{
				if (this.GetPageSetup().GetWorkbook().IsModernLayout())
				{
					pm.RowMover mover = new pm.RowMover(this);
					mover.MoveCells(area, groupColumn, alignment, columns, replaceExisting, insertBreaks, placeBelow);
				}
				else
				{
					GroupedReports.GroupRowBuilder builder = new GroupedReports.GroupRowBuilder(this);
					builder.ApplyGrouping(area, groupColumn, alignment, columns, replaceExisting, insertBreaks, placeBelow);
				}
			}
		}
		/// <summary>
		/// Every formula cell in every run gets the result of GetValueForFormat written back
		/// through SetValue. The event count of each run is read once before its inner loop.
		/// </summary>
		public void CommitEditedCells()
		{
			for (int i = 0; i < this.CellStore().Count; i++)
			{
				App.Sequencing.EventList row = this.CellStore().RunAt(i);
				int num = row.EventCount();
				for (int j = 0; j < num; j++)
				{
					Evaluation2.Cell cell = row.GetEventAt(j);
					if (cell.IsFormula())
					{
						cell.SetValue(cell.GetValueForFormat());
					}
				}
			}
		}
		/// <summary>
		/// lastRow is first clamped to GetLastRowIndexBefore(0). If that is -1, or falls below
		/// firstRow, nothing happens. The array marks each row that equals an earlier unmarked row
		/// across columns firstColumn to lastColumn, so the first row of each group is kept.
		/// </summary>
		public void CollapseUniformCells(int firstRow, int firstColumn, int lastRow, int lastColumn)
		{
			if (lastRow > this.GetLastRowIndexBefore(0))
			{
				lastRow = this.GetLastRowIndexBefore(0);
			}
			if (lastRow == -1 || lastRow < firstRow)
			{
				return;
			}
			bool[] array = new bool[lastRow - firstRow + 1];
			for (int i = firstRow; i <= lastRow; i++)
			{
				// Rows that are already marked are never used as a base for comparison, which
				// keeps each group anchored on its first row.
				if (!array[i - firstRow])
				{
					App.Sequencing.EventList row = this.FindRow(i);
					for (int j = i + 1; j <= lastRow; j++)
					{
						if (!array[j - firstRow])
						{
							bool flag = true;
							App.Sequencing.EventList otherRow = this.FindRow(j);
							// Two rows that both lack a run count as equal without looking at any
							// column.
							if (row == null && otherRow == null)
							{
								array[j - firstRow] = true;
							}
							else
							{
								for (int k = firstColumn; k <= lastColumn && flag; k++)
								{
									Evaluation2.Cell cell = (row == null) ? null : row.TryFindEvent(k);
									Evaluation2.Cell otherCell = (otherRow == null) ? null : otherRow.TryFindEvent(k);
									// A missing cell and a cell of kind Null are treated alike.
									// Such a slot matches only another missing cell or another
									// Null-kind cell.
									if (cell != null && cell.GetValueKind() != bk.CellKind.Null)
									{
										if (otherCell == null)
										{
											flag = false;
										}
										else
										{
											bk.CellKind kind = cell.GetValueKind();
											if (kind != otherCell.GetValueKind())
											{
												flag = false;
											}
											else if (cell.GetValueForFormat() != otherCell.GetValueForFormat())
											{
												switch (kind)
												{
												case bk.CellKind.Boolean:
													flag = cell.GetBoolValue() == otherCell.GetBoolValue();
													break;
												case bk.CellKind.DateTime:
													flag = cell.GetDateValue() == otherCell.GetDateValue();
													break;
												case bk.CellKind.Error:
													flag = cell.GetFormattedText() == otherCell.GetFormattedText();
													break;
												case bk.CellKind.Numeric:
													flag = cell.GetDoubleValue() == otherCell.GetDoubleValue();
													break;
												case bk.CellKind.String:
													flag = cell.GetFormattedText() == otherCell.GetFormattedText();
													break;
												default:
													flag = false;
													break;
												}
											}
										}
									}
									else if (otherCell != null && otherCell.GetValueKind() != bk.CellKind.Null)
									{
										flag = false;
									}
								}
								if (flag)
								{
									array[j - firstRow] = true;
								}
							}
						}
					}
				}
			}
			// Each stretch of consecutive marked rows becomes one InsertRangeCells call with
			// BoundsSource.Up. num counts the rows already passed, and it is subtracted so later
			// starts follow the rows moved up. For example, with firstRow 10 and marks at indexes
			// 2, 3 and 6, the calls cover rows 12 to 13 and then 14 to 14.
			int num = 0;
			for (int l = 0; l < array.Length; l++)
			{
				if (array[l])
				{
					int num2 = 1;
					int m = l;
					l++;
					while (l < array.Length)
					{
						if (!array[l])
						{
							// Stepping back one place lets the for loop's increment land on the
							// unmarked index. If the stretch reaches the end, l equals
							// array.Length and the loop ends.
							l--;
							break;
						}
						num2++;
						l++;
					}
					int num3 = firstRow + m - num;
					int endRow = num3 + num2 - 1;
					this.InsertRangeCells(num3, firstColumn, endRow, lastColumn, acx.BoundsSource.Up);
					num += num2;
				}
			}
		}
		/// <summary>
		/// Each StringFormula cell is passed its own formatted text through SetFormulaValue(text,
		/// true). Cells whose text is null or empty are left alone.
		/// </summary>
		public void NormalizeTextCells()
		{
			for (int i = 0; i < this.CellStore().Count; i++)
			{
				App.Sequencing.EventList row = this.CellStore().RunAt(i);
				for (int j = 0; j < row.EventCount(); j++)
				{
					Evaluation2.Cell cell = row.GetEventAt(j);
					if (cell.GetKind() == atb.CellType.StringFormula)
					{
						string text = cell.GetFormattedText();
						if (text != null && !(text == ""))
						{
							cell.SetFormulaValue(text, true);
						}
					}
				}
			}
		}
		/// <summary>
		/// Named items are scanned first. An item's index is marked in the hashtable when its
		/// linked range lies on this sheet and covers the given position, or when ReadRecordFields
		/// matches its raw data. The same hashtable is passed into every later call, so this loop
		/// must finish before the cells are scanned.
		/// </summary>
		public Evaluation2.Cell[] FindMatchingCells(bool includeOtherSheets, int row, int column)
		{
			int columnNumber = this.GetPageSetup().ExternalSheets().IndexOfSpan(this.GetPageSetup().GetBookIndex(), this.sheet.SheetIndex(), this.sheet.SheetIndex());
			Hashtable hashtable = new Hashtable();
			for (int j = 0; j < this.GetPageSetup().GetNamedItems().Count; j++)
			{
				App.Records2.PokemonRecord record = this.GetPageSetup().GetNamedItems().GetAt(j);
				if (record.GetRawData() != null)
				{
					Ranges2.Range2 range = record.GetRecordFromLink();
					if (range != null && range.Worksheet.SheetIndex() == this.sheet.SheetIndex() && range.Column <= row && range.Column + range.Width - 1 >= row && range.Row <= column && range.Row + range.Height - 1 >= column)
					{
						hashtable[j] = true;
					}
					else if (Serialization2.PayloadCodec.ReadRecordFields(0, 0, record.GetRawData(), -1, -1, row, column, columnNumber, this, false, hashtable))
					{
						hashtable[j] = true;
					}
				}
			}
			ArrayList arrayList = new ArrayList();
			// Formula cells are collected only from this sheet, or from every sheet when
			// includeOtherSheets is set. isSelf tells ReadRecordFields whether the formula lives
			// on this sheet, and results keep the order of the scan.
			for (int i = 0; i < this.GetPageSetup().Count; i++)
			{
				Worksheet2 worksheet = this.GetPageSetup().GetSheet(i).SheetData();
				bool isSelf = worksheet == this;
				if (isSelf || includeOtherSheets)
				{
					for (int k = 0; k < worksheet.CellStore().Count; k++)
					{
						App.Sequencing.EventList cellRow = worksheet.CellStore().GetRunAt(k);
						ArrayList list = cellRow.GetEvents();
						for (int l = 0; l < list.Count; l++)
						{
							Evaluation2.Cell cell = (Evaluation2.Cell)list[l];
							if (cell.IsFormula() && Serialization2.PayloadCodec.ReadRecordFields(cell.GetRow(), cell.GetColumn(), cell.GetFormulaBytes(), -1, -1, row, column, columnNumber, worksheet, isSelf, hashtable))
							{
								arrayList.Add(cell);
							}
						}
					}
				}
			}
			Evaluation2.Cell[] result = new Evaluation2.Cell[arrayList.Count];
			for (int m = 0; m < arrayList.Count; m++)
			{
				result[m] = (Evaluation2.Cell)arrayList[m];
			}
			arrayList.Clear();
			arrayList = null;
			return result;
		}
		/// <summary>
		/// An edge is filled only when the style has no borders, or that edge's line style is 0.
		/// The facing edge of the neighbour's cloned style is then copied, with both its line style
		/// and uko. Top and bottom are considered only when RowHasCells reports false for the
		/// neighbouring row, while left and right have no such check.
		/// </summary>
		private void SyncBorderEdges(Formatting3.CellStyle style, int row, int column)
		{
			if ((style.GetBordersIfPresent() == null || (int)style.Borders().GetSlot(atl.BorderEdge.Top).GetLineStyle() == 0) && !this.RowHasCells(row - 1))
			{
				Evaluation2.Cell above = this.FindCell(row - 1, column);
				if (above != null)
				{
					Formatting3.CellStyle aboveStyle = above.CloneStyle();
					if (aboveStyle.GetBordersIfPresent() != null && (int)aboveStyle.Borders().GetSlot(atl.BorderEdge.Bottom).GetLineStyle() != 0)
					{
						style.Borders().GetSlot(atl.BorderEdge.Top).SetLineStyle(aboveStyle.Borders().GetSlot(atl.BorderEdge.Bottom).GetLineStyle());
						style.Borders().GetSlot(atl.BorderEdge.Top).uko.CopyFrom(aboveStyle.Borders().GetSlot(atl.BorderEdge.Bottom).uko);
					}
				}
			}
			if ((style.GetBordersIfPresent() == null || (int)style.Borders().GetSlot(atl.BorderEdge.Bottom).GetLineStyle() == 0) && !this.RowHasCells(row + 1))
			{
				Evaluation2.Cell below = this.FindCell(row + 1, column);
				if (below != null)
				{
					Formatting3.CellStyle belowStyle = below.CloneStyle();
					if (belowStyle.GetBordersIfPresent() != null && (int)belowStyle.Borders().GetSlot(atl.BorderEdge.Top).GetLineStyle() != 0)
					{
						style.Borders().GetSlot(atl.BorderEdge.Bottom).SetLineStyle(belowStyle.Borders().GetSlot(atl.BorderEdge.Top).GetLineStyle());
						style.Borders().GetSlot(atl.BorderEdge.Bottom).uko.CopyFrom(belowStyle.Borders().GetSlot(atl.BorderEdge.Top).uko);
					}
				}
			}
			if (style.GetBordersIfPresent() == null || (int)style.Borders().GetSlot(atl.BorderEdge.Left).GetLineStyle() == 0)
			{
				Evaluation2.Cell left = this.FindCell(row, column - 1);
				if (left != null)
				{
					Formatting3.CellStyle leftStyle = left.CloneStyle();
					if (leftStyle.GetBordersIfPresent() != null && (int)leftStyle.Borders().GetSlot(atl.BorderEdge.Right).GetLineStyle() != 0)
					{
						style.Borders().GetSlot(atl.BorderEdge.Left).SetLineStyle(leftStyle.Borders().GetSlot(atl.BorderEdge.Right).GetLineStyle());
						style.Borders().GetSlot(atl.BorderEdge.Left).uko.CopyFrom(leftStyle.Borders().GetSlot(atl.BorderEdge.Right).uko);
					}
				}
			}
			if (style.GetBordersIfPresent() == null || (int)style.Borders().GetSlot(atl.BorderEdge.Right).GetLineStyle() == 0)
			{
				Evaluation2.Cell right = this.FindCell(row, column + 1);
				if (right != null)
				{
					Formatting3.CellStyle rightStyle = right.CloneStyle();
					if (rightStyle.GetBordersIfPresent() != null && (int)rightStyle.Borders().GetSlot(atl.BorderEdge.Left).GetLineStyle() != 0)
					{
						style.Borders().GetSlot(atl.BorderEdge.Right).SetLineStyle(rightStyle.Borders().GetSlot(atl.BorderEdge.Left).GetLineStyle());
						style.Borders().GetSlot(atl.BorderEdge.Right).uko.CopyFrom(rightStyle.Borders().GetSlot(atl.BorderEdge.Left).uko);
					}
				}
			}
		}
		/// <summary>
		/// If no style index resolves, index 15 is used. A new CellStyle is loaded from that index,
		/// and SyncBorderEdges then merges in neighbour borders.
		/// </summary>
		public Formatting3.CellStyle CreateBorderInfo(int row, int column)
		{
			int num = this.GetCellIndex(row, column);
			if (num == -1)
			{
				num = 15;
			}
			Formatting3.CellStyle style = new Formatting3.CellStyle(this.GetPageSetup());
			style.AssignFromSheet(this.GetPageSetup(), num);
			this.SyncBorderEdges(style, row, column);
			return style;
		}
		/// <summary>
		/// The entry from GetOrCreateEntry may be null. ResolveCellIndex handles that case by
		/// falling back to the row and column sources.
		/// </summary>
		internal int GetCellIndex(int row, int column)
		{
			Evaluation2.Cell cell = this.cellStore.GetOrCreateEntry(row, column, true, false, false);
			return this.ResolveCellIndex(cell, row, column);
		}
		/// <summary>
		/// Order of precedence: the cell's own index, then the row's Channel when the row has a
		/// reference, then the column format, then Columns.GetColumnStyleIndex. A column format without method_10
		/// gives -1.
		/// </summary>
		internal int ResolveCellIndex(Evaluation2.Cell cell, int row, int column)
		{
			int result;
			// A styleIndex of -1 means the cell has no index of its own, so resolution moves on to
			// the row.
			if (cell != null && cell.styleIndex != -1)
			{
				result = cell.styleIndex;
			}
			else
			{
				App.Sequencing.EventList cellRow = this.cellStore.FindOrInsertRun(row, true, false);
				if (cellRow != null && cellRow.HasReference())
				{
					result = cellRow.Channel();
				}
				else
				{
					int num = this.Columns.IndexOf(column);
					if (num != -1)
					{
						buu.CellFormatBuilder format = this.Columns.GetAt(num);
						if (format.HasStyle())
						{
							result = format.StyleIndex();
						}
						else
						{
							result = -1;
						}
					}
					else
					{
						result = this.Columns.GetColumnStyleIndex(column);
					}
				}
			}
			return result;
		}
		/// <summary>
		/// Extents parsed from each non-null entry in the sheet's tables hashtable come first, in
		/// the hashtable's enumeration order. Areas from validation follow. A missing tables object
		/// is skipped through the null-conditional access.
		/// </summary>
		internal ArrayList GetSelectionRanges()
		{
			ArrayList result;
			ArrayList arrayList = new ArrayList();
			Hashtable hashtable = this.sheet.tables?.ajey;
			if (hashtable != null && hashtable.Count > 0)
			{
				IDictionaryEnumerator enumerator = hashtable.GetEnumerator();
				while (enumerator.MoveNext())
				{
					abg.PatchEntry entry = (abg.PatchEntry)enumerator.Value;
					if (entry != null)
					{
						Geometry3.Extent extent = Converters2.EnumTextMapper.ParseRange(entry.aord);
						arrayList.Add(extent);
					}
				}
			}
			if (this.sheet.validation != null)
			{
				ArrayList collection = this.sheet.validation.GetAreas();
				arrayList.AddRange(collection);
			}
			// An empty result is returned as null rather than as an empty list, so callers must
			// check for null.
			if (arrayList.Count == 0)
			{
				result = null;
			}
			else
			{
				result = arrayList;
			}
			return result;
		}
	}
}
