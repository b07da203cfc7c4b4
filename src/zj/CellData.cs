using System;
using System.Collections;
using System.Globalization;

namespace zj
{
	/// <summary>
	/// One field of a pivot cache: its name, its shared items (sharedItems, App.Data3.NamedValue
	/// entries), its grouping (fieldGrouping), the formula of a calculated field, and the flag word of the
	/// field record (fieldFlags) with the kinds of values the field holds. The flag bits are those of
	/// the BIFF field record: 0x1 items listed, 0x4 used, 0x8 has a parent field, 0x10 grouped
	/// by range, 0x20 numbers, 0x40 text, 0x80 fractional numbers, 0x100 whole numbers, 0x400
	/// dates, 0x800 blanks, 0x4000 too many distinct items to list, 0x8000 calculated.
	/// </summary>
	public class CellData
	{
		private const ushort ItemsFlag = 0x0001;
		private const ushort UsedFlag = 0x0004;
		private const ushort ParentFlag = 0x0008;
		private const ushort RangeGroupFlag = 0x0010;
		private const ushort NumberFlag = 0x0020;
		private const ushort TextFlag = 0x0040;
		private const ushort FractionFlag = 0x0080;
		private const ushort IntegerFlag = 0x0100;
		private const ushort DateFlag = 0x0400;
		private const ushort BlankFlag = 0x0800;
		private const ushort OverflowFlag = 0x4000;
		private const ushort CalculatedFlag = 0x8000;

		private Spreadsheet.DataTable2 owner;

		/// <summary>The flag word of the field record.</summary>
		internal ushort fieldFlags;

		/// <summary>The parent field (grouping base), as stored in the field record.</summary>
		internal ushort parentField;

		/// <summary>The base field index, set with SetBaseField.</summary>
		internal ushort mrb;

		/// <summary>The number of items the field record announces.</summary>
		internal ushort announcedItemCount;

		/// <summary>The SQL type of the field, for caches read from a database.</summary>
		internal ushort sqlType;

		/// <summary>The field name.</summary>
		internal string fieldName;

		/// <summary>The formula text of a calculated field, with its leading '='.</summary>
		internal string formulaText;

		/// <summary>The parsed formula of a calculated field.</summary>
		internal byte[] parsedFormula;

		/// <summary>The fields a calculated field refers to (Segments2.Segment2 entries).</summary>
		internal ArrayList referredFields;

		/// <summary>The shared items (App.Data3.NamedValue entries), or null when not built.</summary>
		internal ArrayList sharedItems;

		/// <summary>The grouping of the field, or null.</summary>
		internal App.Cells.CellFormat fieldGrouping;

		/// <summary>True for a field that is not a column of the source data.</summary>
		internal bool mre;

		/// <summary>True when some item text is too long for the short form.</summary>
		internal bool hasLongText;

		internal CellData(Spreadsheet.DataTable2 owner)
		{
			this.owner = owner;
		}

		internal CellData(Spreadsheet.DataTable2 owner, string name, bool hasItems)
			: this(owner)
		{
			this.fieldName = name;
			this.SetIndexed(hasItems);
		}

		/// <summary>
		/// A calculated field. Its formula is parsed by the cache, which looks up the referred
		/// fields in referredFields while it does so.
		/// </summary>
		internal CellData(Spreadsheet.DataTable2 owner, string name, string formula)
			: this(owner)
		{
			this.fieldName = name;
			this.formulaText = formula;
			this.referredFields = new ArrayList();
			this.SetCalculated(true);
		}

		private bool GetFlag(ushort flag)
		{
			return (this.fieldFlags & flag) != 0;
		}

		private void SetFlag(ushort flag, bool value)
		{
			if (value)
				this.fieldFlags |= flag;
			else
				this.fieldFlags &= (ushort)~flag;
		}

		/// <summary>The cache the field belongs to.</summary>
		internal Spreadsheet.DataTable2 GetCache()
		{
			return this.owner;
		}

		internal bool IsIndexed() { return GetFlag(ItemsFlag); }
		internal void SetIndexed(bool value) { SetFlag(ItemsFlag, value); }

		internal bool GetColumnFlag() { return GetFlag(UsedFlag); }

		internal bool ContainsNumber() { return GetFlag(NumberFlag); }
		internal void SetContainsNumber(bool value) { SetFlag(NumberFlag, value); }

		internal bool IsIntegerOnly() { return GetFlag(IntegerFlag); }
		internal void SetIntegerOnly(bool value) { SetFlag(IntegerFlag, value); }

		internal bool IsDecimal() { return GetFlag(FractionFlag); }
		internal void SetDecimal(bool value) { SetFlag(FractionFlag, value); }

		internal bool ContainsText() { return GetFlag(TextFlag); }
		internal void SetContainsText(bool value) { SetFlag(TextFlag, value); }

		internal bool ContainsDate() { return GetFlag(DateFlag); }
		internal void SetContainsDate(bool value) { SetFlag(DateFlag, value); }

		internal bool HasParentField() { return GetFlag(ParentFlag); }

		internal bool IsCalculated() { return GetFlag(CalculatedFlag); }
		internal void SetCalculated(bool value) { SetFlag(CalculatedFlag, value); }

		internal bool IsRangeGrouped() { return GetFlag(RangeGroupFlag); }
		internal void SetRangeGrouped(bool value) { SetFlag(RangeGroupFlag, value); }

		/// <summary>True when the items are dates only, so the field can be grouped by date.</summary>
		internal bool CanGroupByDate()
		{
			return ContainsDate() && !ContainsText() && !HasNumbers();
		}

		/// <summary>True when the items are numbers only, so the field can be grouped by range.</summary>
		internal bool CanGroupByRange()
		{
			return HasNumbers() && !ContainsText() && !ContainsDate();
		}

		internal bool HasOverflow() { return GetFlag(OverflowFlag); }

		internal bool ContainsBlank() { return GetFlag(BlankFlag); }
		internal void SetContainsBlank(bool value) { SetFlag(BlankFlag, value); }

		private bool HasNumbers()
		{
			return ContainsNumber() || IsIntegerOnly() || IsDecimal();
		}

		internal void SetBaseField(ushort baseField)
		{
			this.mrb = baseField;
		}

		/// <summary>The position of the field among the fields of its cache.</summary>
		internal int GetColumnIndex()
		{
			if (this.owner == null || this.owner.Headers == null)
				return -1;
			return this.owner.Headers.IndexOf(this);
		}

		// The grid, the XML export and the pivot painter use these names for the same data.
		internal string Name { get { return this.fieldName; } }
		internal ArrayList Values { get { return this.sharedItems; } }
		internal ArrayList DistinctValues { get { return this.sharedItems; } set { this.sharedItems = value; } }
		internal ArrayList ExternalItems { get { return this.referredFields; } }
		internal App.Cells.CellFormat Format { get { return this.fieldGrouping; } }
		internal App.Cells.CellFormat Grouping { get { return this.fieldGrouping; } }
		internal bool Flagged { get { return this.mre; } }
		internal bool Marked { get { return this.hasLongText; } }

		internal string GetFormulaText() { return this.formulaText; }
		internal bool IsSkipped() { return this.mre; }
		internal void SetOverflow(bool value) { SetFlag(OverflowFlag, value); }

		/// <summary>True when the field holds text (the export writes it as mixed when false).</summary>
		internal bool HasTextOrBlank() { return ContainsText() || ContainsBlank(); }
		/// <summary>True when the field holds values other than dates.</summary>
		internal bool HasNonDateValues() { return ContainsText() || HasNumbers() || ContainsBlank(); }
		internal bool IsNumeric() { return HasNumbers(); }

		/// <summary>True when the items are of a single kind (text, numbers or dates).</summary>
		internal bool HasSingleKind()
		{
			int kinds = 0;
			if (ContainsText()) kinds++;
			if (HasNumbers()) kinds++;
			if (ContainsDate()) kinds++;
			return kinds <= 1;
		}

		/// <summary>
		/// The smallest and the largest item as text: numbers in invariant form, dates in the
		/// sortable form. Both are null when the field has no number or date items.
		/// </summary>
		internal string[] GetMinMax()
		{
			string[] limits = new string[2];
			if (this.sharedItems == null)
				return limits;
			bool dates = CanGroupByDate();
			double min = double.MaxValue;
			double max = double.MinValue;
			DateTime minDate = DateTime.MaxValue;
			DateTime maxDate = DateTime.MinValue;
			bool found = false;
			foreach (object entry in this.sharedItems)
			{
				object value = ((App.Data3.NamedValue)entry).Value;
				if (dates && value is DateTime)
				{
					DateTime date = (DateTime)value;
					if (date < minDate) minDate = date;
					if (date > maxDate) maxDate = date;
					found = true;
				}
				else if (!dates && (value is int || value is double))
				{
					double number = value is int ? (int)value : (double)value;
					if (number < min) min = number;
					if (number > max) max = number;
					found = true;
				}
			}
			if (!found)
				return limits;
			if (dates)
			{
				limits[0] = minDate.ToString("s", CultureInfo.InvariantCulture);
				limits[1] = maxDate.ToString("s", CultureInfo.InvariantCulture);
			}
			else
			{
				limits[0] = min.ToString("R", CultureInfo.InvariantCulture);
				limits[1] = max.ToString("R", CultureInfo.InvariantCulture);
			}
			return limits;
		}

		/// <summary>The group items of format's range: its limits, its step and its kind.</summary>
		internal object[] GetGroupItems(App.Cells.CellFormat format)
		{
			ArrayList items;
			if (format.Kind == bko.CellKind.none)
				items = BuildGroupItems(format.NumberStart.ToString("R", CultureInfo.InvariantCulture), format.NumberEnd.ToString("R", CultureInfo.InvariantCulture), null, format.Scale, format.Kind);
			else
				items = BuildGroupItems(format.DateStart.ToString("s", CultureInfo.InvariantCulture), format.DateEnd.ToString("s", CultureInfo.InvariantCulture), null, format.Scale, format.Kind);
			return items.ToArray();
		}

		/// <summary>
		/// The group items from start to end: a first item for values below start, one item per
		/// step (numbers), per day span (days with a step) or per date part, and a last item for
		/// values above end. Years give one item per year of the range.
		/// </summary>
		internal ArrayList BuildGroupItems(string start, string end, ArrayList kinds, double step, bko.CellKind kind)
		{
			ArrayList items = new ArrayList();
			if (kind == bko.CellKind.none)
			{
				double first = double.Parse(start, CultureInfo.InvariantCulture);
				double last = double.Parse(end, CultureInfo.InvariantCulture);
				if (step <= 0)
					step = 1;
				bool whole = Math.Floor(first) == first && Math.Floor(step) == step;
				string separator = Config2.FeatureFlags.atbh(372860);
				items.Add("<" + FormatNumber(first));
				for (double low = first; low <= last; low += step)
				{
					double high = whole ? low + step - 1 : low + step;
					items.Add(FormatNumber(low) + separator + FormatNumber(high));
				}
				items.Add(">" + FormatNumber(last));
				return items;
			}
			DateTime from = DateTime.Parse(start, CultureInfo.InvariantCulture);
			DateTime to = DateTime.Parse(end, CultureInfo.InvariantCulture);
			items.Add("<" + from.ToString("d", CultureInfo.InvariantCulture));
			switch (kind)
			{
				case bko.CellKind.Seconds:
				case bko.CellKind.Minutes:
					for (int i = 0; i < 60; i++)
						items.Add(i.ToString("00", CultureInfo.InvariantCulture));
					break;
				case bko.CellKind.Hours:
					for (int i = 0; i < 24; i++)
						items.Add(i.ToString("00", CultureInfo.InvariantCulture));
					break;
				case bko.CellKind.Days:
					if (step > 1)
					{
						// Spans of step days from the start date.
						for (DateTime day = from.Date; day <= to; day = day.AddDays(step))
						{
							DateTime spanEnd = day.AddDays(step - 1);
							items.Add(day.ToString("d", CultureInfo.InvariantCulture) + Config2.FeatureFlags.atbh(372860) + spanEnd.ToString("d", CultureInfo.InvariantCulture));
						}
					}
					else
					{
						// Every day of a leap year, so that 29 February has its item.
						for (DateTime day = new DateTime(2000, 1, 1); day.Year == 2000; day = day.AddDays(1))
							items.Add(day.ToString("d-MMM", CultureInfo.InvariantCulture));
					}
					break;
				case bko.CellKind.Months:
					for (int i = 0; i < 12; i++)
						items.Add(CultureInfo.InvariantCulture.DateTimeFormat.AbbreviatedMonthNames[i]);
					break;
				case bko.CellKind.Quarters:
					for (int i = 1; i <= 4; i++)
						items.Add(i.ToString(CultureInfo.InvariantCulture));
					break;
				case bko.CellKind.Years:
					for (int year = from.Year; year <= to.Year; year++)
						items.Add(year.ToString(CultureInfo.InvariantCulture));
					break;
			}
			items.Add(">" + to.ToString("d", CultureInfo.InvariantCulture));
			return items;
		}

		private static string FormatNumber(double value)
		{
			return value.ToString("R", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Writes the field record, its type record, then either the formula of a calculated
		/// field or its items, and its grouping records, in BIFF form.
		/// </summary>
		internal void WriteRecords(BinaryIo.ByteStreamWriter writer)
		{
			int itemCount = this.sharedItems != null ? this.sharedItems.Count : 0;
			int groupCount = this.fieldGrouping != null && this.fieldGrouping.Children != null ? this.fieldGrouping.Children.Count : 0;
			string name = this.fieldName ?? string.Empty;

			// SXFDB: flags, parent, base, unique items, group items, items, then the name.
			writer.WriteUInt16(0xC7);
			writer.WriteUInt16((ushort)(14 + 3 + name.Length * 2));
			writer.WriteUInt16(this.fieldFlags);
			writer.WriteUInt16(this.parentField);
			writer.WriteUInt16(this.mrb);
			writer.WriteUInt16((ushort)itemCount);
			writer.WriteUInt16(0);
			writer.WriteUInt16((ushort)groupCount);
			writer.WriteUInt16((ushort)itemCount);
			writer.WriteUInt16((ushort)name.Length);
			writer.WriteByte(1);
			writer.WriteBuffer(System.Text.Encoding.Unicode.GetBytes(name));

			// SXFDBTYPE
			writer.WriteUInt16(0x1BB);
			writer.WriteUInt16(2);
			writer.WriteUInt16(this.sqlType);

			if (IsCalculated() && this.parsedFormula != null)
			{
				// SXFORMULA-style block: the parsed formula with its length.
				writer.WriteUInt16(0xF9);
				writer.WriteUInt16((ushort)(4 + this.parsedFormula.Length));
				writer.WriteUInt16((ushort)this.parsedFormula.Length);
				writer.WriteUInt16(0);
				writer.WriteBuffer(this.parsedFormula);
				return;
			}

			if (this.sharedItems != null)
				WriteItems(writer, this.sharedItems);

			if (this.fieldGrouping != null)
			{
				// SXRNG: the grouping flags, then its limits and step, then its items.
				byte flags = (byte)((this.fieldGrouping.Visible ? 1 : 0) | (this.fieldGrouping.Enabled ? 2 : 0) | ((int)this.fieldGrouping.Kind << 2));
				writer.WriteUInt16(0xD8);
				writer.WriteUInt16(2);
				writer.WriteByte(flags);
				writer.WriteByte(this.fieldGrouping.Data[1]);
				ArrayList limits = new ArrayList();
				App.Data3.NamedValue startValue = new App.Data3.NamedValue();
				App.Data3.NamedValue endValue = new App.Data3.NamedValue();
				App.Data3.NamedValue stepValue = new App.Data3.NamedValue();
				if (this.fieldGrouping.Kind == bko.CellKind.none)
				{
					startValue.Value = this.fieldGrouping.NumberStart;
					endValue.Value = this.fieldGrouping.NumberEnd;
				}
				else
				{
					startValue.Value = this.fieldGrouping.DateStart;
					endValue.Value = this.fieldGrouping.DateEnd;
				}
				stepValue.Value = this.fieldGrouping.Scale;
				limits.Add(startValue);
				limits.Add(endValue);
				limits.Add(stepValue);
				WriteItems(writer, limits);
				if (this.fieldGrouping.Children != null)
					WriteItems(writer, this.fieldGrouping.Children);
			}
		}

		private static void WriteItems(BinaryIo.ByteStreamWriter writer, ArrayList items)
		{
			foreach (object entry in items)
			{
				object value = entry is App.Data3.NamedValue ? ((App.Data3.NamedValue)entry).Value : entry;
				byte[] buffer = new byte[RecordSize(value)];
				int size;
				if (value == null)
					size = WriteNull(buffer, 0);
				else if (value is bool)
					size = WriteBoolean(buffer, 0, (bool)value);
				else if (value is int)
					size = WriteNumber(buffer, 0, (int)value);
				else if (value is double)
					size = WriteNumber(buffer, 0, (double)value);
				else if (value is DateTime)
					size = WriteDate(buffer, 0, (DateTime)value);
				else
					size = WriteString(buffer, 0, value.ToString());
				writer.WriteBytes(buffer, size);
			}
		}

		private static int RecordSize(object value)
		{
			if (value == null)
				return 4;
			if (value is bool)
				return 6;
			if (value is int || value is double || value is DateTime)
				return 12;
			return 7 + value.ToString().Length * 2;
		}

		private static int WriteHeader(byte[] buffer, int position, int type, int length)
		{
			Array.Copy(BitConverter.GetBytes((ushort)type), 0, buffer, position, 2);
			Array.Copy(BitConverter.GetBytes((ushort)length), 0, buffer, position + 2, 2);
			return 4;
		}

		/// <summary>Writes an empty item (SXNIL) at position and returns its size.</summary>
		internal static int WriteNull(byte[] buffer, int position)
		{
			return WriteHeader(buffer, position, 0xCF, 0);
		}

		/// <summary>Writes a boolean item (SXBOOL) at position and returns its size.</summary>
		internal static int WriteBoolean(byte[] buffer, int position, bool value)
		{
			WriteHeader(buffer, position, 0xCA, 2);
			Array.Copy(BitConverter.GetBytes((ushort)(value ? 1 : 0)), 0, buffer, position + 4, 2);
			return 6;
		}

		/// <summary>Writes a whole number as a number item (SXNUM) and returns its size.</summary>
		internal static int WriteNumber(byte[] buffer, int position, int value)
		{
			return WriteNumber(buffer, position, (double)value);
		}

		/// <summary>Writes a number item (SXNUM) at position and returns its size.</summary>
		internal static int WriteNumber(byte[] buffer, int position, double value)
		{
			WriteHeader(buffer, position, 0xC9, 8);
			Array.Copy(BitConverter.GetBytes(value), 0, buffer, position + 4, 8);
			return 12;
		}

		/// <summary>
		/// Writes a date item (SXDTR: year, month, day, hour, minute, second) and returns its size.
		/// </summary>
		internal static int WriteDate(byte[] buffer, int position, DateTime value)
		{
			WriteHeader(buffer, position, 0xCE, 8);
			Array.Copy(BitConverter.GetBytes((ushort)value.Year), 0, buffer, position + 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)value.Month), 0, buffer, position + 6, 2);
			buffer[position + 8] = (byte)value.Day;
			buffer[position + 9] = (byte)value.Hour;
			buffer[position + 10] = (byte)value.Minute;
			buffer[position + 11] = (byte)value.Second;
			return 12;
		}

		/// <summary>
		/// Writes a text item (SXSTRING: length, a 1 for two-byte characters, the characters) and
		/// returns its size.
		/// </summary>
		internal static int WriteString(byte[] buffer, int position, string value)
		{
			byte[] chars = System.Text.Encoding.Unicode.GetBytes(value);
			WriteHeader(buffer, position, 0xCD, 3 + chars.Length);
			Array.Copy(BitConverter.GetBytes((ushort)value.Length), 0, buffer, position + 4, 2);
			buffer[position + 6] = 1;
			Array.Copy(chars, 0, buffer, position + 7, chars.Length);
			return 7 + chars.Length;
		}
	}
}
