/*
 * Parses a binary stream of tagged records that describe one table on a sheet, building the table
 * object, its columns and its auto filter. ProcessStream reads compact record ids in a loop and
 * dispatches known ids to private readers. Unknown records are skipped by their 7-bit encoded
 * length, and the loop stops at the end marker 344. Nested groups (columns, one column, the auto
 * filter, a filter column, custom and value filters) each loop until their own end id and then
 * skip one trailing byte. The fields recordType, buffer and recordLength are scratch space shared
 * and overwritten by every reader.
 */
using System;


namespace App.Packets2
{
	internal class PacketReader
	{
		private Metadata7.Workbook2 workbook;

		/// <summary>
		/// Supplies ReadLengthPrefixedBytes, which every reader uses to fetch a record body from
		/// the shared reader.
		/// </summary>
		private PackageLoading.PackageLoader loader;

		/// <summary>
		/// Input stream set by ProcessStream; all private readers depend on it being set first.
		/// </summary>
		private App.Serialization.ByteReader reader;

		/// <summary>
		/// Taken from the source book; its EnsureOutline result receives the table created by the
		/// header record.
		/// </summary>
		private global::Spreadsheet3.Sheet sheet;

		private apc.Book book;

		private App.Protocol.HeaderRegistry headers;

		/// <summary>
		/// Id of the record just read; nested loops overwrite it, so it only ever holds the current
		/// id.
		/// </summary>
		private int recordType;

		/// <summary>
		/// Body of the most recent record; each reader replaces it, so values must be read out
		/// before any nested reader is called.
		/// </summary>
		private byte[] buffer;

		private int recordLength;

		private Spreadsheet5.Worksheet2 worksheet;

		/// <summary>
		/// Created by ReadTableHeader and dereferenced by ReadStyleInfo, ReadColumns and
		/// ReadAutoFilter, so record 343 must precede those records.
		/// </summary>
		private Owners.ActionKey table;

		internal PacketReader(PackageLoading.PackageLoader packageLoader)
		{
			loader = packageLoader;
			workbook = packageLoader.Host;
			headers = packageLoader.State;
		}

		internal void ProcessStream(apc.Book source, App.Serialization.ByteReader input)
		{
			book = source;
			sheet = source.mxd;
			worksheet = sheet.SheetData();
			reader = input;
			while (true)
			{
				recordType = reader.ReadCompactInt();
				if (recordType == 161)
				{
					ReadAutoFilter();
				}
				else if (recordType == 513)
				{
					ReadStyleInfo();
				}
				else if (recordType == 343)
				{
					ReadTableHeader();
				}
				else if (recordType == 345)
				{
					ReadColumns();
				}
				else if (recordType == 344)
				{
					// End marker: one trailing byte is consumed before the loop exits.
					reader.Skip(1L);
					break;
				}
				else
				{
					// Unrecognised record: its body length follows the id and the body is skipped,
					// so later known records are still found.
					recordLength = reader.Read7BitEncodedInt();
					reader.Skip(recordLength);
				}
			}
		}

		/// <summary>
		/// Header body layout: a rectangle at offsets 0–15, ints at 16 (list kind), 20 (id), 24
		/// (header rows) and 28 (totals rows), a flag byte at 32, six ints at 36–59, an int at 60,
		/// then three length-prefixed strings from 64.
		/// </summary>
		private void ReadTableHeader()
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);

			Geometry3.Extent extent;
			extent = Records9.RecordSerializer.ReadRect(buffer, 0);
			// The new table is bound to the sheet's outline and added to it before any further
			// fields are set.
			table = new Owners.ActionKey(sheet.EnsureOutline());
			table.SetFirstRow(extent.RowStart);
			table.SetFirstColumn(extent.ColumnStart);
			table.SetLastRow(extent.RowEnd);
			table.SetLastColumn(extent.ColumnEnd);
			sheet.EnsureOutline().Add(table);
			int num;
			num = BitConverter.ToInt32(buffer, 16);
			table.SetListKind(atu.Codec.ToTableType(num));
			int num2;
			num2 = BitConverter.ToInt32(buffer, 20);
			table.SetId(num2);
			int num3;
			num3 = BitConverter.ToInt32(buffer, 24);

			// A zero header row count leaves the table's own default in place.
			if (num3 != 0)
			{
				table.SetHeaderRowCount(num3);
			}

			byte b;
			b = buffer[32];
			// Flag bits: bit 0 totals row shown, bit 1 auto filter shown, bit 3 published, bit 4
			// pending; bit 2 is not read. For example, 0x03 sets both totals row and auto filter
			// shown.
			table.SetTotalsRowShown((b & 1) != 0);
			table.SetAutoFilterShown((b & 2) != 0);
			table.SetPublished((b & 8) != 0);
			table.SetPending((b & 0x10) != 0);

			int num4;
			num4 = BitConverter.ToInt32(buffer, 28);

			// The totals count is applied after the flags, so a zero count turns TotalsRowShown
			// off even when bit 0 was set.
			if (num4 != 0)
			{
				table.SetTotalsRowCount(num4);
			}
			else
			{
				table.SetTotalsRowShown(false);
			}
			table.wah[0] = BitConverter.ToInt32(buffer, 36);
			table.wah[1] = BitConverter.ToInt32(buffer, 40);
			table.wah[2] = BitConverter.ToInt32(buffer, 44);
			table.wah[3] = BitConverter.ToInt32(buffer, 48);
			table.wah[4] = BitConverter.ToInt32(buffer, 52);
			table.wah[5] = BitConverter.ToInt32(buffer, 56);
			table.SetKind(BitConverter.ToInt32(buffer, 60));
			int startIndex;
			// Strings follow one after another; each ReadPrefixedString call advances startIndex
			// past the string it read, so the order style, name, comment must be kept.
			startIndex = 64;
			string text;
			text = Records9.RecordSerializer.ReadPrefixedString(buffer, ref startIndex);

			// A null or empty style or name is ignored, whereas the comment is passed on
			// unconditionally.
			if (text != null && text.Length > 0)
			{
				table.SetStyleName(text);
			}

			string text2;
			text2 = Records9.RecordSerializer.ReadPrefixedString(buffer, ref startIndex);

			if (text2 != null && text2.Length > 0)
			{
				table.SetName(text2);
			}
			table.SetComment(Records9.RecordSerializer.ReadPrefixedString(buffer, ref startIndex));
		}

		private void ReadColumns()
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);
			// The first int of the body is read and discarded.
			BitConverter.ToInt32(buffer, 0);
			// A fresh item collection replaces any existing one before columns are added.
			table.SetItems(new Collections9.NamedItemCollection(table));
			int i;
			i = 0;
			while (true)
			{
				recordType = reader.ReadCompactInt();
				if (recordType == 347)
				{
					// The index counts only 347 records, so skipped unknown records do not shift
					// column positions.
					ReadColumn(i);
					i++;
				}
				else if (recordType == 346) break;
				else
				{
					recordLength = reader.Read7BitEncodedInt();
					reader.Skip(recordLength);
				}
			}
			reader.Skip(1L);
		}

		/// <summary>
		/// Fixed ints occupy offsets 0–23, and strings start at 24: the first names the new item,
		/// the second becomes both tag and name, and the third is the formula.
		/// </summary>
		private void ReadColumn(int index)
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);
			int num;
			num = 24;
			string text;
			text = Records9.RecordSerializer.ReadPrefixedString(buffer, ref num);
			global::Documents.SheetItem item;
			item = new global::Documents.SheetItem(table.GetItems(), text, index);
			// The item joins the collection before its fields are filled in.
			table.GetItems().AddEntry(item);
			item.anchorColumn = BitConverter.ToInt32(buffer, 0);
			abf.StyleKind styleKind;
			styleKind = atu.Codec.ToTotalsFunction(BitConverter.ToInt32(buffer, 4));
			item.SetStyleRaw(styleKind);
			item.sortKeys[0] = BitConverter.ToInt32(buffer, 8);
			item.sortKeys[1] = BitConverter.ToInt32(buffer, 12);
			item.sortKeys[2] = BitConverter.ToInt32(buffer, 16);
			item.LastRevision(BitConverter.ToInt32(buffer, 20));
			string text2;
			text2 = Records9.RecordSerializer.ReadPrefixedString(buffer, ref num);
			item.SetTag(text2);
			item.SetName(text2);
			string text3;
			text3 = Records9.RecordSerializer.ReadPrefixedString(buffer, ref num);
			item.Formula(text3);
			// Sub-records of this column are read until the end id 348.
			while (true)
			{
				recordType = reader.ReadCompactInt();
				if (recordType == 348)
				{
					break;
				}

				if (recordType == 352)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					int num2;
					// The byte at offset 0 is not read; the length sits at 1 and the data at 5.
					// The check keeps the copy inside the buffer: a 12-byte body allows at most 7
					// bytes.
					num2 = BitConverter.ToInt32(buffer, 1);
					if (num2 < 0 || num2 > buffer.Length - 5)
					{
						throw new ArgumentOutOfRangeException("num2");
					}
					item.rawData = new byte[num2];
					Array.Copy(buffer, 5, item.rawData, 0, num2);
					continue;
				}

				if (recordType == 351)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);

					int num3;
					// Same layout and bounds check as record 352, but the bytes go into
					// rawPayload.
					num3 = BitConverter.ToInt32(buffer, 1);
					if (num3 < 0 || num3 > buffer.Length - 5)
					{
						throw new ArgumentOutOfRangeException("num3");
					}
					item.rawPayload = new byte[num3];
					Array.Copy(buffer, 5, item.rawPayload, 0, num3);
					continue;
				}

				recordLength = reader.Read7BitEncodedInt();
				reader.Skip(recordLength);
			}
			reader.Skip(1L);
		}

		private void ReadStyleInfo()
		{
			// Bits 0–3 of byte 0 set first-column, last-column, row and column striping; the
			// connection name string starts at offset 2.
			buffer = loader.ReadLengthPrefixedBytes(reader);
			byte b;
			b = buffer[0];
			table.SetFirstColumnStriped((b & 1) != 0);
			table.SetLastColumnStriped((b & 2) != 0);
			table.SetRowsStriped((b & 4) != 0);
			table.SetColumnsStriped((b & 8) != 0);
			table.SetConnectionName(Records9.RecordSerializer.ReadStringAt(buffer, 2));
		}

		private void ReadAutoFilter()
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);
			global::Spreadsheet2.Range2 range;
			// The filter range comes from the table, so the table header must already have been
			// read.
			range = table.GetFilterRange();
			int num;
			num = BitConverter.ToInt32(buffer, 0);
			// The int at offset 4 is read and discarded; the address is built from the ints at 0,
			// 8 and 12.
			BitConverter.ToInt32(buffer, 4);
			int num2;
			num2 = BitConverter.ToInt32(buffer, 8);
			int num3;
			num3 = BitConverter.ToInt32(buffer, 12);
			range.SetAddress(num, num2, num3);
			while (true)
			{
				recordType = reader.ReadCompactInt();
				if (recordType == 163)
					ReadFilterColumn(range);
				else if (recordType == 162)
					break;
				else
				{
					recordLength = reader.Read7BitEncodedInt();
					reader.Skip(recordLength);
				}
			}
			reader.Skip(1L);
		}

		/// <summary>
		/// Reads one filter column: the column number at offset 0, and flags in byte 4. Bit 0 gives
		/// the third constructor argument, and the button is shown when bit 1 is clear.
		/// </summary>
		private void ReadFilterColumn(global::Spreadsheet2.Range2 range)
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);
			int num = BitConverter.ToInt32(buffer, 0);
			bool flag = ((buffer[4] & 1) == 1);
			bool showButton = (buffer[4] & 2) == 0;
			global::Grid.Filters.ColumnFilter filter = null;
			// Each filter-kind record builds a new filter and replaces the previous one, so only
			// the last kind before end id 164 is inserted. If none appeared, nothing is added.
			while (true)
			{
				recordType = reader.ReadCompactInt();

				if (recordType == 172)
				{
					filter = new global::Grid.Filters.ColumnFilter(range.GetCellList(), num, flag, showButton);
					filter.SetKind(Kinds.EntryKind.CustomFilters);
					CriteriaLists.CriteriaList criteria = new CriteriaLists.CriteriaList();
					filter.SetPayload(criteria);
					ReadCustomFilters(criteria);
				}
				else if (recordType == 171)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					filter = new global::Grid.Filters.ColumnFilter(range.GetCellList(), num, flag, showButton);
					filter.SetKind(Kinds.EntryKind.DynamicFilter);
					DateFilters.DateFilter dateFilter = new DateFilters.DateFilter();
					filter.SetPayload(dateFilter);
					// Operator int at 0; byte 4 equal to 1 means the second double at 13 is used,
					// while the first double at 5 is always set.
					int num2 = BitConverter.ToInt32(buffer, 0);
					dateFilter.SetOperator(atu.Codec.ToDateOperator(num2));
					bool flag2 = buffer[4] == 1;
					double num3 = BitConverter.ToDouble(buffer, 5);
					double num4 = BitConverter.ToDouble(buffer, 13);


					if (flag2)
					{
						dateFilter.SetSecondValue(num4);
					}
					dateFilter.SetValue(num3);
				}
				else if (recordType == 170)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					filter = new global::Grid.Filters.ColumnFilter(range.GetCellList(), num, flag, showButton);
					filter.SetKind(Kinds.EntryKind.Top10);
					// Bits 0 and 1 of byte 0 go to the sort key. When bit 2 is set, the count
					// comes from the double at 1 (5.0 gives 5); otherwise it stays 10.
					bool flag3 = (buffer[0] & 1) != 0;
					bool flag4 = (buffer[0] & 2) != 0;
					bool flag5 = (buffer[0] & 4) != 0;
					double num5 = BitConverter.ToDouble(buffer, 1);
					double num6 = BitConverter.ToDouble(buffer, 9);
					int num7;
					num7 = 10;

					if (flag5)
					{
						num7 = (int)num5;
					}
					var sortKey = new global::Spreadsheet.Sorting2.SortKey(flag3, flag4, num7);
					filter.SetPayload(sortKey);
					// Any exception from SetValue is swallowed, so the filter is still kept
					// without the value.
					try
					{
						sortKey.SetValue(num6);
					}
					catch
					{
					}
				}
				else if (recordType == 169)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					// Scope code at offset 0 and count at 4.
					int num8 = BitConverter.ToInt32(buffer, 0);
					int num9 = BitConverter.ToInt32(buffer, 4);
					filter = new global::Grid.Filters.ColumnFilter(range.GetCellList(), num, flag, showButton);
					filter.SetKind(Kinds.EntryKind.IconFilter);
					var selector = new ScopeSelectors.ScopeSelector(filter);
					filter.SetPayload(selector);
					selector.SetScope(atu.Codec.ToScope(num8));
					selector.SetCount(num9);
				}
				else if (recordType == 168)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					filter = new global::Grid.Filters.ColumnFilter(range.GetCellList(), num, flag, showButton);
					filter.SetKind(Kinds.EntryKind.ColorFilter);
					CellStyleRules.CellStyleRule styleRule = new CellStyleRules.CellStyleRule(filter);
					filter.SetPayload(styleRule);
					// Rule index int at offset 0; byte 4 equal to 1 marks the rule inverted.
					styleRule.SetInverted(buffer[4] == 1);
					styleRule.SetRuleIndex(BitConverter.ToInt32(buffer, 0));
				}
				else if (recordType == 165)
				{
					filter = new global::Grid.Filters.ColumnFilter(range.GetCellList(), num, flag, showButton);
					filter.SetKind(Kinds.EntryKind.MultipleFilters);
					ValueFilters.ValueFilterList valueList = new ValueFilters.ValueFilterList();
					filter.SetPayload(valueList);
					ReadValueFilters(valueList);
				}
				else if (recordType == 164)
				{
					reader.Skip(1L);

					// The filter is inserted only here at the end id, after its payload has been
					// fully read.
					if (filter != null)
					{
						range.GetCellList().InsertCell(filter);
					}
					return;
				}
				else
				{
					recordLength = reader.Read7BitEncodedInt();
					reader.Skip(recordLength);
				}
			}
		}

		/// <summary>
		/// Byte 0 equal to 1 means all criteria must match. Criteria records (174) are collected
		/// until end id 173.
		/// </summary>
		private void ReadCustomFilters(CriteriaLists.CriteriaList criteria)
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);
			bool matchAll = buffer[0] == 1;
			criteria.MatchAll = matchAll;
			while (true)
			{
				recordType = reader.ReadCompactInt();
				if (recordType == 174)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					byte b = buffer[0];
					byte b2 = buffer[1];
					Criteria.Criterion criterion = new Criteria.Criterion();
					criteria.AddCriterion(criterion);
					criterion.SetOperation(atu.Codec.ToComparison(b2));
					// Byte 0 selects the operand type: 6 means a string at offset 10, and anything
					// else means a double at offset 2. Byte 1 holds the comparison code.
					if (b == 6)
					{
						string value = Records9.RecordSerializer.ReadStringAt(buffer, 10);
						criterion.SetOperand(value);
					}
					else
					{
						criterion.SetOperand(BitConverter.ToDouble(buffer, 2));
					}
				}
				else if (recordType == 173)
				{
					break;
				}
				else
				{
					recordLength = reader.Read7BitEncodedInt();
					reader.Skip(recordLength);
				}
			}
			reader.Skip(1L);
		}

		private void ReadValueFilters(ValueFilters.ValueFilterList values)
		{
			buffer = loader.ReadLengthPrefixedBytes(reader);

			// Byte 0 equal to 1 marks the list as excluding; the int at offset 4 is converted to
			// the label.
			if (buffer[0] == (byte)1)
			{
				values.SetExclude(true);
			}
			int calendarType = BitConverter.ToInt32(buffer, 4);
			values.label = atu.Codec.ToLabel(calendarType);

			while (true)
			{
				recordType = reader.ReadCompactInt();

				// Text entries (167) and date entries (175) are collected until end id 166.
				if (recordType == 166)
				{
					break;
				}

				if (recordType == 167)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					int startIndex = 0;
					string text = Records9.RecordSerializer.ReadPrefixedString(buffer, ref startIndex);
					values.AddText(text);
				}
				else if (recordType == 175)
				{
					buffer = loader.ReadLengthPrefixedBytes(reader);
					App.Dates.DateSpec dateSpec = new App.Dates.DateSpec();
					values.AddFilter(dateSpec);
					// Date parts are six 16-bit values at offsets 0–10, and precision is an int at
					// 20; bytes 12–19 are not read.
					dateSpec.Year(BitConverter.ToInt16(buffer, 0));
					dateSpec.Month(BitConverter.ToInt16(buffer, 2));
					dateSpec.Day(BitConverter.ToInt16(buffer, 4));
					dateSpec.Hour(BitConverter.ToInt16(buffer, 6));
					dateSpec.Minute(BitConverter.ToInt16(buffer, 8));
					dateSpec.Second(BitConverter.ToInt16(buffer, 10));
					dateSpec.Precision(atu.Codec.ToDatePrecision(BitConverter.ToInt32(buffer, 20)));
				}
				else
				{
					recordLength = reader.Read7BitEncodedInt();
					reader.Skip(recordLength);
				}
			}
			reader.Skip(1L);
		}
	}
}
