/*
 * Builds a grid of row cells shaped by a Spreadsheet.DataTable2, can replace a column's values
 * with small integer ids into a list of its distinct values, and writes each row as a header of
 * those ids followed by the encoded remaining cells. NamedItemCollection keeps records scoped by a
 * position equal to sheet index plus one, with 0 for records tied to no sheet. It finds them
 * through a lazily built Hashtable keyed on that scope and the upper-cased name. The removal
 * methods clear that Hashtable and give UpdateReferences a map from old to new record indexes,
 * which it applies to the bytes of records, formula cells, links, chart items and page-break
 * entries on every sheet. Sheet insertion, removal and moves shift record positions so the scopes
 * stay in step.
 */
#pragma warning disable CS8604, CS8600, CS8602, CS8618, CS0219, CS0169, CS0162, CS0168, CS0022, CS8509, CS8524
#nullable disable
using System;
using System.Collections;
using Metadata9 = zj;

namespace Data.Grid
{
	/// <summary>
	/// Holds one object[] per row; a column marked in keyColumns holds int ids into its header's
	/// DistinctValues instead of the raw values.
	/// </summary>
	internal class RecordGrid
	{
		/// <summary>
		/// Each element is an object[] as wide as the column count; all rows have the same width.
		/// </summary>
		internal ArrayList rows;
		/// <summary>
		/// True for a column whose cells are ids rather than values; set by LoadFromSource from the
		/// headers or by BuildColumnIndex, and read by WriteRecords to split key bytes from value
		/// bytes.
		/// </summary>
		internal bool[] keyColumns;
		/// <summary>
		/// Filled by LoadFromSource from each header's GetColumnFlag, for the same columns as
		/// keyColumns.
		/// </summary>
		internal bool[] columnFlags;
		internal Spreadsheet.DataTable2 source;

		// The cache readers and writers use these names for the rows and the two builders.
		internal ArrayList moz { get { return rows; } }
		internal ArrayList Rows { get { return rows; } }
		internal ArrayList Records { get { return rows; } }
		/// <summary>
		/// FieldFlags exposes keyColumns, not columnFlags.
		/// </summary>
		internal bool[] FieldFlags { get { return keyColumns; } }

		/// <summary>
		/// Leaves rows and keyColumns null, so LoadFromSource has to run before any other member
		/// uses them.
		/// </summary>
		internal RecordGrid(Spreadsheet.DataTable2 table)
		{
			Runtime3.Bootstrap.Initialize();
			source = table;
		}
		/// <summary>
		/// Sizes the grid directly instead of from the source headers; every key flag starts false
		/// and columnFlags stays null.
		/// </summary>
		internal RecordGrid(Spreadsheet.DataTable2 table, int rowCount, int columnCount)
		{
			Runtime3.Bootstrap.Initialize();
			source = table;
			rows = new ArrayList(rowCount);
			keyColumns = new bool[columnCount];
			for (int row = 0; row < rowCount; row = row + 1)
				rows.Add(new object[columnCount]);
		}
		/// <summary>
		/// Allocates empty rows and copies the key and column flags from the source headers; when
		/// feature flag 2756 is enabled it returns at once and leaves the fields as they were.
		/// </summary>
		internal void LoadFromSource()
		{
			if (Config2.FeatureFlags.IsEnabled(2756)) return;
			// Row count is the smaller of RowCount and Tag, e.g. RowCount 500 and Tag 200 give 200
			// rows.
			int rowCount = Math.Min(source.RowCount, source.Tag);
			rows = new ArrayList(rowCount);
			for (int row = 0; row < rowCount; row = row + 1)
				rows.Add(new object[source.Columns]);
			keyColumns = new bool[source.Columns];
			columnFlags = new bool[source.Columns];
			// Headers are walked by their own count, so the column < keyColumns.Length test skips
			// any header beyond the column count; skipped headers keep both flags false.
			for (int column = 0; column < source.Headers.Count; column = column + 1)
			{	Metadata9.CellData header = (Metadata9.CellData)source.Headers[column];
				if (!header.IsSkipped() && column < keyColumns.Length)
				{
					keyColumns[column] = header.IsIndexed();
					columnFlags[column] = header.GetColumnFlag();
				}
			}
		}
		/// <summary>
		/// Replaces every cell of one column with an id into a new list of distinct values, built
		/// in order of first appearance. For example, with ignoreCase true, the cells "a", null,
		/// "A", "b" give values ["a", null, "b"] and the cells become 0, 1, 0, 2. A column already
		/// marked as key is left alone.
		/// </summary>
		internal void BuildColumnIndex(Metadata9.CellData column)
		{
			if (Config2.FeatureFlags.IsEnabled(2760)) return ;
			// Sized by source.RowCount, which can exceed rows.Count; the row < rowIndexes.Length
			// checks guard the opposite case.
			int[] rowIndexes = new int[source.RowCount];
			int columnIndex;
			columnIndex = column.GetColumnIndex();
			if (keyColumns[columnIndex])		    return ;
			ArrayList values = new ArrayList();
			Hashtable lookup = new Hashtable();
			// Every null cell, and every value that ConvertValue turns into null, shares one id
			// that is allocated the first time either case occurs.
			int emptyIndex =-1;
			int nextIndex=0;
			bool ignoreCase=false;
			for (int row = 0; row < rows.Count; row = row + 1)
			{
                object value = null;
                value =((object[])rows[row])[columnIndex];
				if (value==null)
				{
					if (emptyIndex==(-1))
					{
						emptyIndex = nextIndex;
						++nextIndex;
						App.Data3.NamedValue emptyValue = new App.Data3.NamedValue();
						emptyValue.Value = null;
						values.Add(emptyValue);
					}
					if (row < rowIndexes.Length)
						rowIndexes[row] = emptyIndex;
				}
				else
				{
					// ConvertValue also reports through ignoreCase whether this column compares
					// strings case-blind; in that case the lookup key is the upper-cased string,
					// but the first spelling seen is the one kept in values.
					value = Spreadsheet.DataTable2.ConvertValue(value, column, out ignoreCase);
					if (value==null)
					{
						if (emptyIndex==(-1))
						{
							emptyIndex = nextIndex;
							++nextIndex;
							App.Data3.NamedValue convertedEmpty = new App.Data3.NamedValue();
							convertedEmpty.Value = null;
							values.Add(convertedEmpty);
						}
						if (row < rowIndexes.Length)
							rowIndexes[row] = emptyIndex;
					}
					else
					{
						// The Hashtable maps a value (or its upper-case form) to its id; a miss
						// means the value is new and takes nextIndex.
						object existing = ignoreCase?lookup[((string)value).ToUpper()]:lookup[value];
						if (existing==null)
						{
							if (row < rowIndexes.Length)
								rowIndexes[row] = nextIndex;
							if (ignoreCase)
								lookup.Add(((string)value).ToUpper(), nextIndex++);
							else
								lookup.Add(value, nextIndex++);
							App.Data3.NamedValue newValue = new App.Data3.NamedValue();
							newValue.Value = value;
							values.Add(newValue);
						}
						else
						{
							if (row < rowIndexes.Length)
								rowIndexes[row] = (int)existing;
						}
					}
				}
			}
			// With 32767 or more distinct values the column is not converted: the header is marked
			// as overflowing, DistinctValues is cleared, and the cells keep their raw values.
			if (values.Count < 32767)
			{
				column.DistinctValues = values;
				column.SetIndexed(true);
				// The header is marked indexed even when the source has no rows, but the key flag
				// and the cell rewrite only happen when there is at least one row slot.
				if (rowIndexes.Length > 0)
				{
					keyColumns[columnIndex] = true;
					for (int row = 0; row < rows.Count; row = row + 1)
						if (row < rowIndexes.Length)
							((object[])rows[row])[columnIndex] = rowIndexes[row];
				}
			}
			else
			{
				column.SetOverflow(true);
				column.DistinctValues = null;
			}
		}
		/// <summary>
		/// Counts the key columns, which sets how many id slots each record header has.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		internal int CountKeyColumns()
		{
            int count = 0;
			for (int column = 0; column < keyColumns.Length; column = column + 1)
				if (keyColumns[column]) ++count;
			return count;
		}
		/// <summary>
		/// Writes one record per row: a header whose bytes from offset 4 hold the row's key ids,
		/// then a buffer holding every non-key cell in column order. When feature flag 2764 is
		/// enabled nothing is written.
		/// </summary>
		internal void WriteRecords(BinaryIo.ByteStreamWriter writer)
		{
			if (Config2.FeatureFlags.IsEnabled(2764)) return;
			int keyCount = CountKeyColumns();
			// Ids are written two bytes wide when there are 256 or more key columns, or when any
			// header without ExternalItems has 256 or more distinct values, since such an id
			// cannot fit in one byte.
			bool tooManyKeys = keyCount >= 256;
			bool wide = tooManyKeys;
			int column;
			if (!tooManyKeys)
				for (column = 0; column < source.Headers.Count; column = column + 1)
				{
					Metadata9.CellData columnInfo = (Metadata9.CellData)source.Headers[column];
					if (columnInfo.DistinctValues != null && columnInfo.DistinctValues.Count >= 256 && columnInfo.ExternalItems == null)
					{
						wide = true;
						break;
					}
				}
			byte[] recordHeader = null;
			if(wide)
			{
				// Wide layout: 4 bytes plus two per key, with bytes 2–3 holding keyCount*2 from
				// BitConverter. For example, 3 keys give a 10-byte header with 6 in that field.
				recordHeader = new byte[4 + keyCount * 2];
				Array.Copy(BitConverter.GetBytes((ushort)(keyCount * 2)),0, recordHeader,2,2);
			}
			else
			{
				// Narrow layout: 4 bytes plus one per key, with byte 2 holding the key count. For
				// example, 3 keys give a 7-byte header with 3 at byte 2.
				recordHeader = new byte[4 + keyCount];
				recordHeader[2] = (byte) keyCount;
			}

			// The header array is built once and reused for every row, so only the id slots change
			// between writes.
			recordHeader[0] = 200;
			byte[] buffer = null;
			int position = 0;
			int dataSize = 0;
			int row = 0;
			// First pass: walk the cells to fill the header ids and add up the byte size of the
			// non-key cells. Second pass: encode those cells into the buffer.
			for (row = 0; row < rows.Count; row = row + 1)
			{
                object[] cells = (object[])rows[row];
				dataSize=0;
				position = 0;
				int cell = 0;
				for (cell = 0; cell < cells.Length; cell = cell + 1)
				{
					// Id slots are filled in column order, one per non-null key cell.
					if (keyColumns[cell]) 
					{
						if (cells[cell] != null)
						{
							if(wide)
							{
								Array.Copy(BitConverter.GetBytes((ushort)(int)cells[cell]), 0, recordHeader, 4 + position * 2,2);
							}
							else
							{
								recordHeader[4 + position] = (byte)(int)cells[cell];
							}
							++position;
						}
						continue;
					}
					// The sizes added here have to cover what the matching CellData.Write* call
					// returns in the second pass, since only dataSize bytes of the buffer are
					// written. For example, a row of null, true and 3.5 sizes to 4 + 6 + 12 = 22.
					if (cells[cell] == null)
					{
						dataSize = dataSize + 4;
						continue;
					}
					Type cellType = cells[cell].GetType();
					TypeCode typeCode = Type.GetTypeCode(cellType);
					switch (typeCode)
					{
						case TypeCode.Boolean:
                            dataSize = dataSize + 6;
							break;

						case TypeCode.Int32:
                            dataSize = dataSize + 12;
							break;
						
						case TypeCode.Double:
							dataSize = dataSize + 12;
							break;

						case TypeCode.DateTime:
							dataSize = dataSize + 12;
							break;

						case TypeCode.Decimal:
							break;

						case TypeCode.String:
							// A string costs 6 bytes plus whatever
							// WorkbookUtilities.GetStringRecordSize returns for it.
							dataSize = dataSize + (6 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize((string)cells[cell]));
							break;

						default:
							break;
					}
				}
				// The header goes out before the cell bytes of the same row.
				writer.WriteBuffer(recordHeader);
				// The buffer is reused across rows and only grows, so a row smaller than an
				// earlier one leaves old bytes past dataSize that are not written.
				if (buffer == null || buffer.Length < dataSize)
				{
					buffer = new byte[dataSize];
				}
				// Each Write* call returns how many bytes it wrote, and position moves on by that
				// amount.
				position = 0;
				int valueColumn = 0;
				for (valueColumn = 0; valueColumn < cells.Length; valueColumn = valueColumn + 1)
				{
					if (!keyColumns[valueColumn]) 
					{
						if (cells[valueColumn] == null)
						{							
							position = position +	Metadata9.CellData.WriteNull(buffer, position);
						}
						else
						{
							Type valueType = cells[valueColumn].GetType();
							TypeCode valueCode = Type.GetTypeCode(valueType);
							switch (valueCode)
							{
								case TypeCode.Boolean:
									position = position +	Metadata9.CellData.WriteBoolean(buffer, position, (bool)cells[valueColumn]);
									break;

								case TypeCode.Int32:							
									position = position +	Metadata9.CellData.WriteNumber(buffer, position, (int)cells[valueColumn]);
									break;
						
								case TypeCode.Double:							
									position = position +	Metadata9.CellData.WriteNumber(buffer, position, (double)cells[valueColumn]);
									break;

								case TypeCode.DateTime:							
									position = position +	Metadata9.CellData.WriteDate(buffer, position, (DateTime)cells[valueColumn]);
									break;

								case TypeCode.Decimal:
									break;

								case TypeCode.String:
									position = position +	Metadata9.CellData.WriteString(buffer, position, (string)cells[valueColumn]);
									break;

								default:
									break;
							}
						}
					}
					
				}
				writer.WriteBytes(buffer, dataSize);
			}
		}
			
	}
}

namespace Sheets.Names
{
	/// <summary>
	/// A list of records with a name index. Position is sheet index plus one, with 0 meaning no
	/// sheet; the index keys are built from that scope and the upper-cased name.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class NamedItemCollection : System.Collections.CollectionBase
	{
        private Runtime2.Workbook2 workbook;
		/// <summary>
		/// Built by NameIndex on first use and set to null whenever records are removed, reordered
		/// or replaced, so the next lookup rebuilds it from InnerList.
		/// </summary>
		private Hashtable nameIndex;
        internal NamedItemCollection(Runtime2.Workbook2 book)
		{
			Runtime3.Bootstrap.Initialize();
			workbook = book;			
		}
        /// <summary>
        /// Collects the location ranges of records whose GetKind() is not the default value,
        /// skipping null ranges; returns null rather than an empty array when there are none.
        /// </summary>
        internal Ranges2.Range2[] GetActiveItems(Runtime2.Workbook2 book)
		{
			ArrayList ranges = new ArrayList();
			int index;
			for (index = 0; index < InnerList.Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = (App.Records2.PokemonRecord)InnerList[index];
				if (record.GetKind() != default)
				{
					Ranges2.Range2 range = record.GetLocationRecord();
					if (range != null) ranges.Add(range);
				}
			}
			if (ranges.Count == 0)
				return null;
            Ranges2.Range2[] result = new Ranges2.Range2[ranges.Count];
			ranges.CopyTo(result);
			return result;
		}
		/// <summary>
		/// A "Sheet!Name" input is scoped to that sheet if the sheet exists; otherwise the whole
		/// text is used as a name with no sheet scope.
		/// </summary>
		public int GetOrAddIndex(string name)
		{		
			int sheetIndex =(-1);
			name=SplitSheetPrefix(name,out sheetIndex);
			return AddOrFindItem(sheetIndex,name);
		}
		/// <summary>
		/// Looks only at the exact scope, with no fall-back to an unscoped name. A new record gets
		/// position sheetIndex+1, so sheetIndex -1 creates an unscoped record.
		/// </summary>
		internal int AddOrFindItem(int sheetIndex, string name)
		{
			int found = FindIndex(name, sheetIndex, false);
			if (found != (-1))
				return found;
            App.Records2.PokemonRecord record = new App.Records2.PokemonRecord(workbook, name);
			record.SetPosition(sheetIndex+1);
			return AppendItem(record, true);
		}
		/// <summary>
		/// Unlike AddOrFindItem, a sheet-scoped lookup here also accepts an unscoped name of the
		/// same text before it creates a new record.
		/// </summary>
		internal int AddOrFindItemExact(int sheetIndex, string name)
		{
			int found = FindIndex(name, sheetIndex, true);
			if (found != (-1))
				return found;
            App.Records2.PokemonRecord record = new App.Records2.PokemonRecord(workbook, name);
			record.SetPosition(sheetIndex+1);
			return AppendItem(record, true);
    }

		/// <summary>
		/// The rebuild keys each record by BuildKey(position-1, name); when two records share a
		/// key, the lower index keeps it.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private Hashtable NameIndex()
		{
			if (nameIndex == null)
			{
				nameIndex = new Hashtable();
				for (int index = 0; index < Count; index = index + 1)
				{
                    App.Records2.PokemonRecord record = GetItemAt(index);
					string key = BuildKey(record.GetPosition() - 1, record.GetSpeciesName().ToUpper());
					if(nameIndex[key] ==null)
						nameIndex.Add(key,index);
				}
			}
			return nameIndex;
		}
		/// <summary>
		/// The key is set from the index as it stands before this record is added, so a record with
		/// a duplicate key takes over that key from the earlier one.
		/// </summary>
		internal int AppendItem(App.Records2.PokemonRecord record, bool addToIndex)
		{
			int index = Count;
			if (addToIndex)
			{
				string key = BuildKey(record.GetPosition() -1 , record.GetSpeciesName());
				NameIndex()[key] = index;
			}
			InnerList.Add(record);
			return index;
		}
		/// <summary>
		/// After rows or columns of the sheet at sheetPosition of workbook were removed: the
		/// decoded text of every name that keeps formula bytes is dropped, so it is decoded again
		/// from the bytes as they now stand.
		/// </summary>
		internal void Invalidate(Runtime2.Workbook2 workbook, int sheetPosition)
		{
			for (int index = 0; index < Count; index = index + 1)
			{
				App.Records2.PokemonRecord record = GetItemAt(index);
				if (record.GetRawData() != null)
					record.ClearDecodedText();
			}
		}
		/// <summary>
		/// Passes the current decoded text of each record that has no raw data back through
		/// SetDecodedText, or through SetDecodedTextChecked when unchecked_ is false.
		/// </summary>
		internal void RefreshItemNames(bool unchecked_)
		{
			if (unchecked_)
			{
				for(int index=0; index < Count; index = index + 1)
				{
                    App.Records2.PokemonRecord record = GetItemAt(index);
					if (record.GetRawData() ==null)
						record.SetDecodedText(record.GetDecodedText());
				}
			}
			else
			{
				for(int index=0; index < Count; index = index + 1)
				{
                    App.Records2.PokemonRecord record = GetItemAt(index);
					if (record.GetRawData() ==null)
						record.SetDecodedTextChecked(record.GetDecodedText());
				}
			}
		}
        [System.Runtime.CompilerServices.SpecialName]
        public App.Records2.PokemonRecord GetItemAt(int index)
		{
			return (App.Records2.PokemonRecord)InnerList[index];
		}
        /// <summary>
        /// Upper-cases before splitting the prefix, then finds the name with no fall-back to
        /// unscoped names.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public App.Records2.PokemonRecord GetItemByName(string name)
		{
			name = name.ToUpper();
			int sheetIndex = (-1);
			name = SplitSheetPrefix(name,out sheetIndex);
			int index = FindIndex(name, sheetIndex , false);
			if (index == (-1))
			    return null;
			return GetItemAt(index);
		}
		/// <summary>
		/// Removes the records whose removals value is false; records whose value is true after the
		/// scan stay in place with their data cleared. It does nothing unless feature flag 2768 is
		/// enabled.
		/// </summary>
		private void RemoveIndexes(SortedList removals)
		{
            if (Config2.FeatureFlags.IsEnabled(2768))
            {
                nameIndex = null;
                int sheetIndex;
                int blockIndex;
                for (sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex = sheetIndex + 1)
                {
                    // Each formula cell, the window references, the chart items and the page-break
                    // entries of every sheet are passed to PayloadCodec.WriteSortedList together
                    // with removals before any record is removed.
                    Spreadsheet5.Worksheet2 sheetData = workbook.GetSheet(sheetIndex).SheetData();
                    for (blockIndex = 0; blockIndex < sheetData.CellStore().Count; blockIndex = blockIndex + 1)
                    {
                        App.Sequencing.EventList block = sheetData.CellStore().GetBlock(blockIndex);
                        for (int cellIndex = 0; cellIndex < block.EventCount(); cellIndex++)
                        {
                            Evaluation2.Cell cell = block.GetEventAt(cellIndex);
                            if (cell.IsFormula())
                                if (cell.GetFormulaInfo() != null)
                                    Serialization2.PayloadCodec.WriteSortedList(cell.GetFormulaInfo().GetBytes(), -1, -1, removals, workbook);
                                else
                                    Serialization2.PayloadCodec.WriteSortedList(cell.GetFormulaBytes(), -1, -1, removals, workbook);
                        }
                    }
                    Spreadsheet3.Sheet sheet = workbook.GetSheet(sheetIndex);
                    if (sheet.LinksOrNull() != null && sheet.Windows().Count > 0)
                    {
                        sheet.Windows().CollectReferences(removals);
                    }
                    App.Grid2.RowCollection charts = sheet.EnsureCharts();
                    for (int chartIndex = 0; chartIndex < charts.Count; chartIndex = chartIndex + 1)
                    {
                        Clipping.ClipRegion region = charts.GetEntry(chartIndex);
                        for (int itemIndex = 0; itemIndex < region.ItemCount(); itemIndex++)
                        {
                            App.Spreadsheet2.CellValue value = region.GetItem(itemIndex);
                            value.EnsureEncoded();

                            if (value.GetFormulaBytes() != null)
                            {
                                byte[] formulaBytes = value.GetFormulaBytes();
                                Serialization2.PayloadCodec.WriteSortedList(formulaBytes, -1, formulaBytes.Length - 1, removals, workbook);
                            }
                            if (value.GetValueBytes() != null)
                            {
                                byte[] valueBytes = value.GetValueBytes();
                                Serialization2.PayloadCodec.WriteSortedList(valueBytes, -1, valueBytes.Length - 1, removals, workbook);
                            }
                        }
                    }
                    Ranges3.RangeGroupList breaks = sheet.PageBreaksList();
                    for (int breakIndex = 0; breakIndex < breaks.Count; breakIndex = breakIndex + 1)
                    {
                        Spreadsheet8.CellValue entry = breaks.GetItem(breakIndex);
                        if (entry.DisplayBytes() != null)
                        {
                            byte[] displayBytes = entry.DisplayBytes();
                            Serialization2.PayloadCodec.WriteSortedList(displayBytes, 0, displayBytes.Length - 1, removals, workbook);
                        }
                        if (entry.ResultBytes() != null)
                        {
                            byte[] resultBytes = entry.ResultBytes();
                            Serialization2.PayloadCodec.WriteSortedList(resultBytes, 0, resultBytes.Length - 1, removals, workbook);
                        }
                    }
                }
                // Builds the old-to-new index map for the records that survive after the first
                // removed one. For example, with Count 6 and false entries at 1 and 3, it maps
                // 2→1, 4→2 and 5→3; indexes below the first removal are not in the map.
                int removedCount = 0;
                int lastRemoved = (-1);
                Hashtable mapping = new Hashtable();
                IEnumerator keys = removals.Keys.GetEnumerator();
                int current;

                while (keys.MoveNext())
                {
                    current = (int)keys.Current;
                    // A record that stays is left out of the gap fill here, so it is mapped along
                    // with the other survivors when the next removed index closes the gap.
                    if ((bool)removals[current])
                    {
                        App.Records2.PokemonRecord record = (App.Records2.PokemonRecord)InnerList[current];
                        record.ClearData();
                    }
                    else
                    {
                        if (lastRemoved != (-1) && lastRemoved + 1 != current)
                        {
                            for (++lastRemoved; lastRemoved < current; lastRemoved++)
                                mapping.Add(lastRemoved, lastRemoved - removedCount);
                        }
                        lastRemoved = current;
                        removedCount++;
                    }
                }
                // With no false entry nothing is removed, and the early return skips
                // UpdateReferences.
                if (lastRemoved == (-1))
                    return;
                if (lastRemoved < Count)
                {
                    for (++lastRemoved; lastRemoved < Count; lastRemoved++)
                        mapping.Add(lastRemoved, lastRemoved - removedCount);
                }
                // Removals run in ascending key order, so each earlier removal shifts the later
                // ones down by one; removedCount makes up for this. For example, keys 1 and 3
                // remove list slots 1 and then 2.
                removedCount = 0;
                IEnumerator removalKeys = removals.Keys.GetEnumerator();
                while (removalKeys.MoveNext())
                {
                    int removalIndex = (int)removalKeys.Current;
                    if (!(bool)removals[removalIndex])
                    {
                        InnerList.RemoveAt(removalIndex - removedCount);
                        removedCount++;
                    }
                }
                // Runs after the list has shrunk, so the raw data of removed records is not
                // remapped.
                UpdateReferences(mapping);
            }
        }
        /// <summary>
        /// A name that is not found is skipped; a name that is listed twice makes SortedList.Add
        /// throw ArgumentException.
        /// </summary>
        public void RemoveNamed(string[] names)
		{
			SortedList removals = new SortedList();
			for (int index = 0; index < names.Length; index = index + 1)
			{
				string name = names[index];
				int sheetIndex = -1;
				name = SplitSheetPrefix(name,out sheetIndex);
				int found = FindIndex(name, sheetIndex, false);
				if (found != (-1))
					removals.Add(found, false);
			}
			RemoveIndexes(removals);
		}
        public void RemoveByName(string name)
		{
			int sheetIndex = (-1);
			name = SplitSheetPrefix(name,out sheetIndex);
			int found = FindIndex(name, sheetIndex, false);
			if (found != (-1))
                RemoveItemAt(found);
        }
        /// <summary>
        /// A record that MatchesSearchCriteria keeps its slot and only has its data cleared. Any
        /// other record is removed, and each later index moves down one: with Count 4, removing 1
        /// maps 2→1 and 3→2.
        /// </summary>
        public void RemoveItemAt(int index)
		{
            App.Records2.PokemonRecord record = GetItemAt(index);
			if (record.MatchesSearchCriteria())
			{
				record.ClearData();
				return;
			}
			nameIndex = null;
			Hashtable mapping = new Hashtable();
			for (int later = index + 1; later < Count; later = later + 1)
			    mapping.Add(later, later - 1);
			
			InnerList.RemoveAt(index);
			UpdateReferences(mapping);
		}
		/// <summary>
		/// Returns one flag per record, set by PayloadCodec.WriteBoolArray and Windows().MarkUsed
		/// while they scan the same sources RemoveIndexes scans.
		/// </summary>
		private bool[] FindUsedItems()
		{
            if (Config2.FeatureFlags.IsEnabled(2772))
                throw new NullReferenceException();
            bool[] used = new bool[Count];
            Spreadsheet5.Worksheet2 sheetData = null;

            for (int sheetIndex = 0; sheetIndex < workbook.Count; sheetIndex = sheetIndex + 1)
            {
                sheetData = workbook.GetSheet(sheetIndex).SheetData();
                int blockIndex;
                App.Sequencing.EventList block;
                int cellIndex;
                Evaluation2.Cell cell;
                for (blockIndex = 0; blockIndex < sheetData.CellStore().Count; blockIndex = blockIndex + 1)
                {
                    block = sheetData.CellStore().GetBlock(blockIndex);
                    for (cellIndex = 0; cellIndex < block.EventCount(); cellIndex = cellIndex + 1)
                    {
                        cell = block.GetEventAt(cellIndex);
                        if (cell.IsFormula())
                            if (cell.GetFormulaInfo() != null)
                                Serialization2.PayloadCodec.WriteBoolArray(cell.GetFormulaInfo().GetBytes(), -1, -1, used, workbook);
                            else
                                Serialization2.PayloadCodec.WriteBoolArray(cell.GetFormulaBytes(), -1, -1, used, workbook);
                    }
                }
                Spreadsheet3.Sheet sheet = workbook.GetSheet(sheetIndex);
                if (sheet.LinksOrNull() != null && sheet.Windows().Count > 0)
                    sheet.Windows().MarkUsed(used);
                App.Grid2.RowCollection charts = sheet.EnsureCharts();
                for (int chartIndex = 0; chartIndex < charts.Count; chartIndex = chartIndex + 1)
                {
                    Clipping.ClipRegion region = charts.GetEntry(chartIndex);
                    for (int itemIndex = 0; itemIndex < region.ItemCount(); itemIndex = itemIndex + 1)
                    {
                        App.Spreadsheet2.CellValue value = region.GetItem(itemIndex);
                        value.EnsureEncoded();

                        if (value.GetFormulaBytes() != null)
                        {
                            byte[] formulaBytes = value.GetFormulaBytes();
                            Serialization2.PayloadCodec.WriteBoolArray(formulaBytes, -1, formulaBytes.Length - 1, used, workbook);
                        }
                        if (value.GetValueBytes() != null)
                        {
                            byte[] valueBytes = value.GetValueBytes();
                            Serialization2.PayloadCodec.WriteBoolArray(valueBytes, -1, valueBytes.Length - 1, used, workbook);
                        }
                    }
                }
                Ranges3.RangeGroupList breaks = sheet.PageBreaksList();
                for (int breakIndex = 0; breakIndex < breaks.Count; breakIndex = breakIndex + 1)
                {
                    Spreadsheet8.CellValue entry = breaks.GetItem(breakIndex);
                    if (entry.DisplayBytes() != null)
                    {
                        byte[] displayBytes = entry.DisplayBytes();
                        Serialization2.PayloadCodec.WriteBoolArray(displayBytes, 0, displayBytes.Length - 1, used, workbook);
                    }
                    if (entry.ResultBytes() != null)
                    {
                        byte[] resultBytes = entry.ResultBytes();
                        Serialization2.PayloadCodec.WriteBoolArray(resultBytes, 0, resultBytes.Length - 1, used, workbook);
                    }
                }
            }
            return used;
		}
        /// <summary>
        /// Drops the records that FindUsedItems leaves unflagged and remaps the rest to their new
        /// positions; it does nothing unless feature flag 2776 is enabled.
        /// </summary>
        public void RemoveUnused()
		{
            if (Config2.FeatureFlags.IsEnabled(2776))
            {
                bool[] used = FindUsedItems();
                Hashtable mapping = new Hashtable();
                nameIndex = null;
                int originalIndex = 0;
                for (int index = 0; index < Count; index = index + 1)
                {
                    App.Records2.PokemonRecord record = GetItemAt(index);
                    // originalIndex counts records as they were, while index is stepped back after
                    // each removal. For example, used [T, F, T] maps 0→0 and 2→1, and the record
                    // at 1 is removed.
                    if (used[originalIndex])
                    {
                        mapping.Add(originalIndex, mapping.Count);
                    }
                    else
                        InnerList.RemoveAt(index--);
                    ++originalIndex;
                }
                UpdateReferences(mapping);
            }
		}
        internal void ResetItems()
		{
			nameIndex = null;
			InnerList.Clear();
		}
        /// <summary>
        /// Keeps the first record of each group that has the same position and case-blind raw name,
        /// and sends every later copy's references to the kept one. For example, A, B, a on one
        /// sheet map 0→0, 2→0 and 1→1. It runs only when feature flag 2780 is enabled.
        /// </summary>
        public void RemoveDuplicates()
		{
            if (Config2.FeatureFlags.IsEnabled(2780))
            {
                // Called first, so the sheet-driven records exist before duplicates are looked
                // for.
                EnsureSheetItems();
                nameIndex = null;
                Hashtable mapping = new Hashtable();
                bool[] duplicate = new bool[Count];
                int duplicateCount = 0;
                for (int index = 0; index < Count; index = index + 1)
                {
                    if (duplicate[index])
                    {
                        ++duplicateCount;
                        continue;
                    }
                    App.Records2.PokemonRecord record = GetItemAt(index);
                    // The new index of a kept record is its old index minus the duplicates found
                    // before it.
                    mapping.Add(index, index - duplicateCount);
                    for (int other = index + 1; other < Count; other = other + 1)
                    {
                        App.Records2.PokemonRecord otherRecord = GetItemAt(other);
                        if (record.GetPosition() == otherRecord.GetPosition() && string.Compare(record.GetSpeciesNameRaw(), otherRecord.GetSpeciesNameRaw(), true) == 0)
                        {
                            duplicate[other] = true;
                            mapping.Add(other, index - duplicateCount);
                        }
                    }
                }
                // Removal runs from the end so the lower indexes still to be removed do not shift.
                for (int index = Count - 1; index >= 0; index = index - 1)
                {
                    if (duplicate[index])
                        InnerList.RemoveAt(index);
                }
                UpdateReferences(mapping);
            }
		}
        /// <summary>
        /// The index map comes from ItemIndexer.BuildItemIndexMap and the list itself is not
        /// changed here.
        /// </summary>
        public void RemoveInvalid()
		{
			EnsureSheetItems();		
			nameIndex = null;
			Hashtable mapping = Indexing3.ItemIndexer.BuildItemIndexMap(workbook);
			UpdateReferences(mapping);
		}

		/// <summary>
		/// Applies an old-to-new index map to the raw data of every record, the formula cells, the
		/// links, the chart items and the page-break entries of each sheet. It returns when feature
		/// flag 2784 is enabled or the map is empty.
		/// </summary>
		private void UpdateReferences(Hashtable mapping)
		{
			if (Config2.FeatureFlags.IsEnabled(2784)) return;
			if (mapping.Count == 0) return;
			int index;
			for (index = 0; index < Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = GetItemAt(index);
                byte[] rawData = record.GetRawData();
				if(rawData != null)
					Serialization2.PayloadCodec.WriteHashtable(rawData, -1, rawData.Length - 1, mapping, workbook);
			}
            for (index = 0; index < workbook.Count; index = index + 1)
			{
				Spreadsheet5.Worksheet2 sheetData = workbook.GetSheet(index).SheetData();
				int blockIndex;
				App.Sequencing.EventList block;
				int cellIndex;
				Evaluation2.Cell cell;
				for (blockIndex = 0; blockIndex < sheetData.CellStore().Count; blockIndex = blockIndex + 1)
				{
					block = sheetData.CellStore().GetBlock(blockIndex);
                    for (cellIndex = 0; cellIndex < block.EventCount(); cellIndex = cellIndex + 1)
					{
						cell = block.GetEventAt(cellIndex);
                        // Formula cells are remapped through Cell.ReplaceAddresses rather than
                        // through PayloadCodec.
                        if (cell.IsFormula())
							cell.ReplaceAddresses(mapping);
					}
				}
				Spreadsheet3.Sheet sheet = workbook.GetSheet(index);
				
				if (sheet.LinksOrNull() != null)
					sheet.EnsureLinks().RemapReferences(mapping);

				App.Grid2.RowCollection charts = workbook.GetSheet(index).EnsureCharts();
				int chartIndex;
				Clipping.ClipRegion region;
				int itemIndex;
				App.Spreadsheet2.CellValue value;
				for (chartIndex = 0; chartIndex < charts.Count; chartIndex = chartIndex + 1)
				{
					region = charts.GetEntry(chartIndex);
                    for (itemIndex = 0; itemIndex < region.ItemCount(); itemIndex = itemIndex + 1)
					{
						value = region.GetItem(itemIndex);
						value.EnsureEncoded();

						if (value.GetFormulaBytes() != null)
						{
							byte[] formulaBytes = value.GetFormulaBytes();
							Serialization2.PayloadCodec.WriteHashtable(formulaBytes,  -1, formulaBytes.Length - 1, mapping, workbook);
						}
						if (value.GetValueBytes() != null)
						{
							byte[] valueBytes = value.GetValueBytes();
							Serialization2.PayloadCodec.WriteHashtable(valueBytes,  -1, valueBytes.Length - 1, mapping, workbook);
						}
					}
				}
				Ranges3.RangeGroupList breaks = sheet.PageBreaksList();
				for (int breakIndex = 0; breakIndex < breaks.Count; breakIndex++)
				{
					Spreadsheet8.CellValue entry = breaks.GetItem(breakIndex);
					if (entry.DisplayBytes() != null)
					{
						byte[] displayBytes = entry.DisplayBytes();
						Serialization2.PayloadCodec.WriteHashtable(displayBytes,  0, displayBytes.Length - 1, mapping, workbook);
					}
					if (entry.ResultBytes() != null)
					{
						byte[] resultBytes = entry.ResultBytes();
						Serialization2.PayloadCodec.WriteHashtable(resultBytes,  0, resultBytes.Length - 1, mapping, workbook);
					}
				}
			}
		}
		/// <summary>
		/// Looks up the scoped key first; with allowGlobal and a sheet scope it then tries the bare
		/// name. For example, "total" on sheet 1 tries "1&lt;separator&gt;TOTAL" and then "TOTAL".
		/// Returns -1 when neither is found.
		/// </summary>
		internal int FindIndex(string name, int sheetIndex, bool allowGlobal)
		{
			name = name.ToUpper();
			object found = NameIndex()[BuildKey(sheetIndex,name)];
			if(found != null)
				return (int) found;
			if (allowGlobal && sheetIndex >= 0 )
			{
				found = NameIndex()[name];
				if(found != null)
					return (int) found;
			}
			return -1;
		}
        /// <summary>
        /// No prefix splitting and no fall-back to unscoped names; returns null when the name is
        /// not found.
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        internal App.Records2.PokemonRecord FindItem(string name, int sheetIndex)
		{
			int index = FindIndex(name, sheetIndex, false);
			if (index == (-1))
				return null;
			return GetItemAt(index);
		}
		internal int FindIndexByName(string name, int sheetIndex)
		{
			return FindIndex(name, sheetIndex, false);
		}
		/// <summary>
		/// Returns [bookIndex, itemIndex]. An optional prefix, found by the separator string, is
		/// resolved by FormulaHelpers.ResolveReference into a book index, a link index and a scope
		/// sheet. A name in another book becomes an entry of that link's Items list; local names
		/// are looked up here and optionally created.
		/// </summary>
		internal int[] ResolveReference(int sheetIndex, string reference, bool flagged, bool create)
		{
			if (Config2.FeatureFlags.IsEnabled(2788))
				throw new NullReferenceException();
			int scopeSheet=-1;
			int separator=reference.IndexOf(Config2.FeatureFlags.GetString(101126));
			int bookIndex = -1;
			int itemIndex=-1;
			if (separator != (-1))
			{
				string prefix = reference.Substring(0, separator);
				reference = reference.Substring(separator +1);
				string upperName = reference.ToUpper();
				
				int[] resolved = App.Formulas3.FormulaHelpers.ResolveReference(workbook, prefix);
				bookIndex = resolved[0];
				int linkIndex = resolved[1];
				scopeSheet = resolved[2];

				// For a link other than this workbook, the last entry whose name matches without
				// case is used, and a new entry is appended when none does; the result holds the
				// entry's index in that list.
				if (linkIndex != workbook.GetBookIndex())
				{
					
					Links2.LinkTarget link = workbook.GetExternalLinks().GetLink(linkIndex);
					if (link.Items.Count > 0) 
					{
						for (int entryIndex = 0; entryIndex < link.Items.Count; entryIndex = entryIndex + 1)
						{
							id.NameEntry entry = (id.NameEntry)link.Items[entryIndex];
							if (entry.GetName().ToUpper() == upperName)
								itemIndex = entryIndex;
						}
					}
					if (itemIndex == (-1) )
					{
						id.NameEntry newEntry = new id.NameEntry(link);
						newEntry.SetName(reference);
						itemIndex = link.Items.Add(newEntry);
					}
					int[] external = new int[2];
					external[0] = bookIndex;
					external[1] = itemIndex;
					return external;
				}

				// A sheet given by the prefix takes precedence over the caller's sheetIndex; both
				// lookups fall back to unscoped names.
				if (scopeSheet != (-1 ))
					itemIndex = FindIndex(reference, scopeSheet, true);
				else
					itemIndex = FindIndex(reference, sheetIndex, true);
			}
			else
				itemIndex = FindIndex(reference, sheetIndex, true);

			if (itemIndex == (-1))
			{
				if (create)
				{
                    App.Records2.PokemonRecord created = new App.Records2.PokemonRecord(workbook,reference);
					// The scope of a created record comes from the prefix's sheet, not from
					// sheetIndex, so a name with no prefix is created with position 0.
					created.SetPosition(scopeSheet+1);
					itemIndex = AppendItem(created,true);
                    if (flagged) created.SetFlags(14);
				}				
			}
			else
			{
				// A prefixed reference that resolves to an unscoped record reports bookIndex -1.
				if(bookIndex != (-1))
				{
					App.Records2.PokemonRecord existing = GetItemAt(itemIndex);
					if (existing.GetPosition() ==0)
						bookIndex = -1;
				}
			}
			int[] result = new int[2];
			result[0] = bookIndex;
			result[1] = itemIndex;
			return result;
		}
		/// <summary>
		/// Marks and clears the data of the first record on that sheet whose kind is the default
		/// value and whose species index equals species; nothing happens when no record matches.
		/// </summary>
		internal void MarkSpecialItem(int sheetIndex, byte species)
		{
			int index=0;
			App.Records2.PokemonRecord record = null;
			for (; index < InnerList.Count; index = index + 1)
			{
				record = (App.Records2.PokemonRecord)InnerList[index];
				if(record.GetPosition() == sheetIndex+1 && record.GetKind() == default && record.GetSpeciesIndex()== species)
					break;
			}
			if (index == InnerList.Count)
				return;
            
			record.SetMarked(true);
			record.ClearData();
		}
        /// <summary>
        /// Collects the records of the removed sheet for RemoveIndexes and moves later sheets'
        /// records down one position first. For example, removing sheet 1 drops position 2 and
        /// turns 3 into 2.
        /// </summary>
        internal void RemoveLevel(int sheetIndex)
		{
			SortedList removals = new SortedList();
			for (int index = 0; index < InnerList.Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = (App.Records2.PokemonRecord)InnerList[index];
                if (record.GetPosition() == sheetIndex + 1)
					removals.Add(index, false);
				else if (record.GetPosition() > sheetIndex + 1)
					record.DecrementPosition();
			}
			
			RemoveIndexes(removals);
		}
		
        internal void InsertLevelGap(int sheetIndex)
		{
			// After the increment, records on the given sheet or a later one move up. For example,
			// inserting at 1 turns positions 2 and 3 into 3 and 4, while 0 and 1 stay as they are.
			sheetIndex++;
			nameIndex = null;

			for (int index = 0; index < InnerList.Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = (App.Records2.PokemonRecord)InnerList[index];
                if (record.GetPosition() >= sheetIndex)
					record.SetPosition(record.GetPosition() + 1);
			}
		}

        /// <summary>
        /// The moved sheet's records take targetIndex+1, and those between the two indexes shift by
        /// one toward the old slot. For example, moving 0 to 2 turns positions 1, 2 and 3 into 3, 1
        /// and 2; position 0 never changes.
        /// </summary>
        internal void MoveLevel(int sheetIndex, int targetIndex)
		{
			nameIndex = null;
			for (int index = 0; index < InnerList.Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = (App.Records2.PokemonRecord)InnerList[index];
                if (record.GetPosition() == sheetIndex + 1)
					record.SetPosition(targetIndex + 1);
				else if (record.GetPosition() <= sheetIndex && record.GetPosition() > targetIndex)
					record.SetPosition(record.GetPosition() + 1);
				else if (record.GetPosition() > sheetIndex + 1 && record.GetPosition() <= targetIndex + 1)
					record.SetPosition(record.GetPosition() - 1);
			}
		}
        /// <summary>
        /// Each copy is bound to this collection's workbook. They are appended without indexing
        /// because nameIndex was just cleared and is rebuilt on the next lookup.
        /// </summary>
        internal void CopyFrom(NamedItemCollection other)
		{
			InnerList.Clear();
			nameIndex = null;
			for (int index = 0; index < other.Count; index = index + 1)
			{
                App.Records2.PokemonRecord original = (App.Records2.PokemonRecord)other.InnerList[index];
                App.Records2.PokemonRecord copy = new App.Records2.PokemonRecord(workbook);
				copy.CopyFullState(original);
				AppendItem(copy, false);
            }	
		}
		/// <summary>
		/// Covers unscoped records and records scoped to that sheet that have raw data, and calls
		/// record.RemoveAt on each of them; ShiftDataColumns below calls InsertAt instead.
		/// </summary>
		internal void ShiftDataRows(int sheetIndex, int start, int count)
		{
			for (int index = 0; index < Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = GetItemAt(index);
				if (record.GetPosition() == 0 || record.GetPosition() == sheetIndex+1)
					if (record.GetRawData() != null)
						record.RemoveAt(sheetIndex, start, count);
			}
									
		}
        internal void ShiftDataColumns(int sheetIndex, int start, int count)
		{
			for (int index = 0; index < Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = GetItemAt(index);
				if (record.GetPosition() == 0 || record.GetPosition() == sheetIndex+1)
					if (record.GetRawData() != null)
						record.InsertAt(sheetIndex, start, count);
			}
									
		}
		/// <summary>
		/// After each applicable record's raw data goes to PayloadCodec.DispatchSegmentWrite, its
		/// decoded text is set to null.
		/// </summary>
		internal void RenderItems(Spreadsheet3.Sheet sheet, Geometry3.Extent extent, int offset, acx.BoundsSource bounds)
		{
			for (int index = 0; index < Count; index = index + 1)
			{
                App.Records2.PokemonRecord record = GetItemAt(index);
				if (record.GetPosition() == 0 || record.GetPosition() == sheet.SheetIndex() + 1)
					if (record.GetRawData() != null)
					{
						Serialization2.PayloadCodec.DispatchSegmentWrite(extent,  offset,  bounds,  sheet,  false, record.GetRawData(), -1 ,  -1,	 0,   0,  0,  0);
						record.SetDecodedTextRaw(null);
					}
			}			
		}
        /// <summary>
        /// Brings the sheet-driven records in line with each sheet: the grouping record, then the
        /// print area and the print titles when their changed flags are set. It returns when
        /// feature flag 2792 is enabled.
        /// </summary>
        internal void EnsureSheetItems()
		{
            if(Config2.FeatureFlags.IsEnabled(2792))return;
			for (int sheetIndex=0;sheetIndex < workbook.Count;sheetIndex ++) 
			{
				Spreadsheet3.Sheet sheet = workbook.GetSheet(sheetIndex);
				try 
				{
					// A sheet with groupings gets a named, marked record whose data is set from
					// the grouping extent; a sheet without them has any matching record with
					// species index 13 marked and cleared instead.
					if (sheet.GroupingCount() > 0)
					{
						int index =AddOrFindItem(sheetIndex,Config2.FeatureFlags.GetString(101132));
                        App.Records2.PokemonRecord record = GetItemAt(index);
						record.SetMarked(true);
						record.SetPosition(sheetIndex + 1);
						record.SetSpeciesByName(Config2.FeatureFlags.GetString(101166));
						record.SetDataFromSource(sheetIndex, sheet.EnsureGrouping().GetExtent());
					}
					else
					{
						MarkSpecialItem(sheet.SheetIndex(), 13);
					}
				}
				catch
				{
					// Any failure in the grouping step is rethrown as a FormulaException with
					// InvalidName.
					throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidName,Config2.FeatureFlags.GetString(101200));
				}
				// The changed flag is reset only after the update returns, so an update that
				// throws leaves it set.
				if (sheet.SheetData().SheetObjects().PrintAreaChanged() )
				{
					UpdatePrintArea(sheet,sheetIndex);
					sheet.SheetData().SheetObjects().SetPrintAreaChanged(false);
				}
				
				if (sheet.SheetData().SheetObjects().PrintTitlesChanged() ) 
				{ 
					UpdatePrintTitles(sheet,sheetIndex);
					sheet.SheetData().SheetObjects().SetPrintTitlesChanged(false);
				}
			}
		}
		private void UpdatePrintTitles(Spreadsheet3.Sheet sheet,int sheetIndex)
		{
			if(Config2.FeatureFlags.IsEnabled(2796))return;
			string titles = sheet.ActiveRows().TitleRows();
			// When both title rows and title columns are non-empty they are joined with a
			// separator string; when only columns are set, they are used alone.
			if (sheet.ActiveRows().TitleColumns() != null && sheet.ActiveRows().TitleColumns() !="")
				if (titles != null &&  titles !="")
					titles = titles + Config2.FeatureFlags.GetString(101250) + sheet.ActiveRows().TitleColumns();
				else
					titles = sheet.ActiveRows().TitleColumns();

			if (titles != null &&  titles !="") 
			{
				try 
				{
					int index =AddOrFindItem(sheetIndex,Config2.FeatureFlags.GetString(101256));
                    App.Records2.PokemonRecord record = GetItemAt(index);
                    record.InitializeFromSource(workbook,sheetIndex,titles,Config2.FeatureFlags.GetString(101284));
				}
				catch 
				{
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidName,Config2.FeatureFlags.GetString(101312));
				}
			}
			else 
			{
				// With no titles, a matching record with species index 7 is marked and cleared, as
				// long as the collection is not empty.
				if (Count != 0)  
					MarkSpecialItem(sheetIndex,7);
			}
		}
		/// <summary>
		/// Same pattern as UpdatePrintTitles, using the sheet's print area text and species index
		/// 6.
		/// </summary>
		private void UpdatePrintArea(Spreadsheet3.Sheet sheet ,int sheetIndex)
		{
            string area = sheet.SheetData().SheetObjects().PrintArea();
			if (area != null &&  area !="") 
			{
				try 
				{
					int index =AddOrFindItem(sheetIndex,Config2.FeatureFlags.GetString(101362));
                    App.Records2.PokemonRecord record = GetItemAt(index);
					record.InitializeFromSource(workbook, sheetIndex, area ,Config2.FeatureFlags.GetString(101386));
				}   
				catch
				{
					throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidName ,Config2.FeatureFlags.GetString(101410));
				}			
			}
			else 
			{
				if (Count != 0)  
					MarkSpecialItem(sheetIndex,6);
			}
		}
        /// <summary>
        /// Has to run before the record's name changes, because oldKey is built from the current
        /// name. Renaming "a" to "A" gives equal keys, so it neither throws nor moves anything;
        /// with no index built it does nothing.
        /// </summary>
        internal void RenameIndexKey(App.Records2.PokemonRecord record , string newName)
		{
			if (nameIndex != null)
			{
				string oldKey = BuildKey(record.GetPosition() -1 , record.GetSpeciesName());
				string newKey= BuildKey(record.GetPosition() -1 , newName);

				if (newKey != oldKey && nameIndex[newKey] != null)
					throw new Errors2.FormulaException(Codes3.ErrorCode.DuplicateName , Config2.FeatureFlags.GetString(101460) + newName + Config2.FeatureFlags.GetString(101498));
                
				object index = nameIndex[oldKey];
				if (index != null)
				{
					nameIndex.Remove(oldKey);
					nameIndex[newKey] = index;
				}
			}
		}
		/// <summary>
		/// For example, sheetIndex 2 and "Sales" give "2" + separator + "SALES", while a negative
		/// sheetIndex gives just "SALES".
		/// </summary>
		private static string BuildKey ( int sheetIndex , string name)
		{
			name = name.ToUpper();
			if (sheetIndex < 0 )
				return name;
			return sheetIndex + Config2.FeatureFlags.GetString(101536) + name;
		}
    /// <summary>
    /// Splits at the last '!' and strips the first and last characters of a quoted sheet name. For
    /// example, "'My Sheet'!Total" with "My Sheet" at index 1 gives "Total" and sheetIndex 1. Input
    /// with no '!' or an unknown sheet comes back unchanged with sheetIndex -1.
    /// </summary>
    private string SplitSheetPrefix(string reference, out int sheetIndex)
		{
			sheetIndex = -1;		
            if (Config2.FeatureFlags.IsEnabled(2800))
                return reference;
			int separator = reference.LastIndexOf('!');
			string sheetName=null;
			if (separator != (-1))
			{
				sheetName = reference.Substring(0, separator);

				if (sheetName[0]=='\'')
					sheetName = sheetName.Substring(1, sheetName.Length -2);
			    sheetName = sheetName.ToUpper(); 
			}
            // With no '!' sheetName stays null, no sheet name equals it, and the loop ends at
            // workbook.Count.
            int index = 0;
            for (; index < workbook.Count; index++)
                if (workbook.GetSheet(index).Name().ToUpper().Equals(sheetName))
                    break;
            if (index < workbook.Count)
                sheetIndex=index;
            else
                return reference;
			return reference.Substring(separator + 1);
		}		

		// The formula, reader and sheet code call the methods above by these names.
		internal void mpn(bool b_) { RefreshItemNames(b_); }
		internal int Add(App.Records2.PokemonRecord record, bool addToIndex) { return AppendItem(record, addToIndex); }
		internal int Add(int sheetIndex, string name) { return AddOrFindItem(sheetIndex, name); }
		internal App.Records2.PokemonRecord GetAt(int index) { return GetItemAt(index); }
		internal App.Records2.PokemonRecord Get(int index) { return GetItemAt(index); }
		internal App.Records2.PokemonRecord GetRecord(int index) { return GetItemAt(index); }
		internal App.Records2.PokemonRecord FindByName(string name) { return GetItemByName(name); }
		internal App.Records2.PokemonRecord FindRecord(string name) { return GetItemByName(name); }
		internal App.Records2.PokemonRecord Find(string name, int sheetIndex) { return FindItem(name, sheetIndex); }
		internal int IndexOf(string name, int sheetIndex) { return FindIndexByName(name, sheetIndex); }
		internal int IndexOf(string name, int sheetIndex, bool allowGlobal) { return FindIndex(name, sheetIndex, allowGlobal); }
		internal int[] FindName(int sheetIndex, string reference, bool flagged, bool create) { return ResolveReference(sheetIndex, reference, flagged, create); }
		internal void ShiftColumns(int sheetIndex, int start, int count) { ShiftDataColumns(sheetIndex, start, count); }
		internal void ShiftColumnReferences(int sheetIndex, int start, int count) { ShiftDataColumns(sheetIndex, start, count); }
		internal void ShiftRowReferences(int sheetIndex, int start, int count) { ShiftDataRows(sheetIndex, start, count); }

		/// <summary>
		/// Same lookup as GetItemByName, so a "Sheet!Name" string works and a miss gives null.
		/// </summary>
		public App.Records2.PokemonRecord this[string name]
		{
			get { return GetItemByName(name); }
		}

		/// <summary>
		/// The range a name refers to, looked up for the sheet at sheetIndex; null when there is no
		/// such name or it has no range.
		/// </summary>
		internal Ranges2.Range2 Resolve(string name, int sheetIndex)
		{
			// There is no fall-back to unscoped names, so an unscoped name is not found when
			// sheetIndex is 0 or more.
			App.Records2.PokemonRecord record = FindItem(name, sheetIndex);
			if (record == null)
				return null;
			return record.GetLocationRecord();
		}
	}
}
