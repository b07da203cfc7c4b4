using System;

namespace tp
{
	/// <summary>
	/// One source range of a pivot cache or data table: the sheet it is on (sheet), the range it
	/// resolves to (resolvedRange), the range its values come from (valueRange), the defined name it was given by
	/// (definedName), whether it was named without a sheet (namedWithoutSheet) and the alias it was reached through
	/// (alias). In the binary file it is a source reference record (0x51) or, when it is a name, a
	/// source name record (0x52).
	/// </summary>
	internal class ColumnDescriptor
	{
		internal Spreadsheet3.Sheet sheet;
		internal Ranges2.Range2 resolvedRange;
		internal Ranges2.Range2 valueRange;
		internal string definedName;
		internal bool namedWithoutSheet;
		internal string alias;
		private Spreadsheet.DataTable2 table;
		private string reference;

		internal ColumnDescriptor(Spreadsheet.DataTable2 table, Spreadsheet3.Sheet sheet, string reference)
		{
			this.table = table;
			this.sheet = sheet;
			this.reference = reference;
		}

		internal Spreadsheet.DataTable2 Table
		{
			get { return this.table; }
		}

		/// <summary>
		/// The reference as written: the defined name, if any, and the address text.
		/// </summary>
		internal Reference Source
		{
			get { return new Reference(this.GetSourceName(), this.reference); }
		}

		internal Ranges2.Range2 Range
		{
			get { return this.resolvedRange; }
		}

		internal Ranges2.Range2 AltSource
		{
			get { return this.valueRange; }
		}

		internal bool IsRangeHidden
		{
			get { return this.namedWithoutSheet; }
		}

		internal string Label
		{
			get { return this.alias; }
		}

		/// <summary>
		/// The text the source is known by: its defined name when it was given one, else the
		/// reference it was made with.
		/// </summary>
		internal string GetDisplayName()
		{
			if (this.definedName != null)
			{
				return this.definedName;
			}
			return this.reference;
		}

		/// <summary>
		/// Size in bytes of the record WriteRecord writes, its 4-byte header included.
		/// </summary>
		internal int GetRecordSize()
		{
			string name = this.GetSourceName();
			if (name != null)
			{
				return 4 + 2 + StringSize(name) + 2;
			}
			int size = 4 + 6 + 2;
			string sheetName = this.GetSheetName();
			if (sheetName != null)
			{
				size += StringSize((char)2 + sheetName);
			}
			return size;
		}

		/// <summary>
		/// Writes the source record at offset and returns its size (method_0). A named source
		/// writes its name with an empty sheet part, so the reader finds it by name; a range
		/// writes its rows and columns and the sheet name, marked as a sheet of this book.
		/// </summary>
		internal int WriteRecord(byte[] data, int offset)
		{
			int start = offset;
			int size = this.GetRecordSize();
			string name = this.GetSourceName();
			Array.Copy(BitConverter.GetBytes((ushort)(name != null ? 0x52 : 0x51)), 0, data, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)(size - 4)), 0, data, offset + 2, 2);
			offset += 4;
			if (name != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)name.Length), 0, data, offset, 2);
				offset += 2;
				offset += WriteString(data, offset, name);
				// No sheet part.
				data[offset++] = 0;
				data[offset++] = 0;
				return offset - start;
			}
			Ranges2.Range2 range = this.resolvedRange != null ? this.resolvedRange : this.valueRange;
			if (range != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)range.Bounds.RowStart), 0, data, offset, 2);
				Array.Copy(BitConverter.GetBytes((ushort)range.Bounds.RowEnd), 0, data, offset + 2, 2);
				data[offset + 4] = (byte)range.Bounds.ColumnStart;
				data[offset + 5] = (byte)range.Bounds.ColumnEnd;
			}
			offset += 6;
			string sheetName = this.GetSheetName();
			if (sheetName == null)
			{
				data[offset++] = 0;
				data[offset++] = 0;
				return offset - start;
			}
			// The leading character 2 marks a sheet of the same book.
			Array.Copy(BitConverter.GetBytes((ushort)(sheetName.Length + 1)), 0, data, offset, 2);
			offset += 2;
			offset += WriteString(data, offset, (char)2 + sheetName);
			return offset - start;
		}

		private string GetSourceName()
		{
			if (this.definedName != null && this.definedName.Length > 0)
			{
				return this.definedName;
			}
			if (this.resolvedRange != null && this.resolvedRange.Name != null && this.resolvedRange.Name.Length > 0)
			{
				return this.resolvedRange.Name;
			}
			return null;
		}

		private string GetSheetName()
		{
			Spreadsheet3.Sheet sheet = this.sheet;
			if (sheet == null && this.resolvedRange != null)
			{
				sheet = this.resolvedRange.Worksheet;
			}
			if (sheet == null)
			{
				return null;
			}
			string name = sheet.Name();
			return name != null && name.Length > 0 ? name : null;
		}

		/// <summary>
		/// Bytes of a string body: a flag byte, then one byte a character when every character is
		/// 7-bit, else two.
		/// </summary>
		private static int StringSize(string text)
		{
			return 1 + (IsCompressible(text) ? text.Length : text.Length * 2);
		}

		private static bool IsCompressible(string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] > 0x7F)
				{
					return false;
				}
			}
			return true;
		}

		private static int WriteString(byte[] data, int offset, string text)
		{
			if (IsCompressible(text))
			{
				data[offset] = 0;
				for (int i = 0; i < text.Length; i++)
				{
					data[offset + 1 + i] = (byte)text[i];
				}
				return 1 + text.Length;
			}
			data[offset] = 1;
			byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
			Array.Copy(chars, 0, data, offset + 1, chars.Length);
			return 1 + chars.Length;
		}

		/// <summary>
		/// A source reference as written: the defined name (null when the source is an address)
		/// and the address text.
		/// </summary>
		internal class Reference
		{
			private string name;
			private string address;

			internal Reference(string name, string address)
			{
				this.name = name;
				this.address = address;
			}

			internal string GetName()
			{
				return this.name;
			}

			internal string GetAddress()
			{
				return this.address;
			}
		}
	}
}
