/*
 * Formats sheet references as labels for formula text, and reads and writes packed row and column
 * fields in byte buffers. BuildExpressionLabel resolves an external-sheet entry either to this
 * workbook's sheet names or to an external link's path, file and sheet names. The read helpers add
 * a base value when a flag bit is set and wrap sums past the field maximum. The write helpers
 * store either the plain value or its delta from a base, matching that wrap on the way back.
 */
using System;
using System.Text;

namespace Debugging
{
	/// <summary>
	/// Formula reference helpers.
	/// </summary>
	internal class DebugHelpers
	{
		/// <summary>
		/// Looks up refIndex in ExternalSheets. A book index equal to this workbook's own yields
		/// only sheet names. Any other index is resolved through ExternalLinks, and mode 1 takes
		/// the file text from fileNames keyed by that book index.
		/// </summary>
		internal static string BuildExpressionLabel(int refIndex, Runtime2.Workbook2 workbook, int mode, System.Collections.Hashtable fileNames)
		{
			int firstSheet, lastSheet;
			StringBuilder label;
			Links2.LinkTarget link;
			string sheetName;
			px.SheetRange range;
			int bookIndex;

			range = workbook.ExternalSheets().GetAt(refIndex);
			bookIndex = range.aehh;
			firstSheet = range.aehi;
			lastSheet = range.aehj;
			if (bookIndex == workbook.GetBookIndex())
			{
				if (firstSheet >= 0 && firstSheet < workbook.Count)
				{
					string name;
					name = workbook.GetSheet(firstSheet).Name();
					if (firstSheet != lastSheet)
					{
						name = name + Config2.FeatureFlags.atbh(383542) + workbook.GetSheet(lastSheet).Name();
					}

					//single quote check
					if (name.IndexOf('\'') != -1)
					{
						// This branch returns at once, so a name containing a quote skips the
						// special-character check below.
						name = Config2.FeatureFlags.atbh(383548) + name.Replace(Config2.FeatureFlags.atbh(383554), Config2.FeatureFlags.atbh(383560)) + Config2.FeatureFlags.atbh(383568);
						return name;
					}

					//check for special chars which can't appear
					//in sheet names with no quotes
					if (App.Spreadsheet.WorkbookUtilities.HasSpecialReferenceChars(name))
					{
						name = Config2.FeatureFlags.atbh(383574) + name + Config2.FeatureFlags.atbh(383580);
					}
					return name;
				}
				else
				{
					// An out-of-range first sheet returns a fixed string instead of throwing.
					return Config2.FeatureFlags.atbh(383586);
				}
			}
			else
			{
				label = new StringBuilder();
				link = workbook.ExternalLinks().GetLink(bookIndex);
				// Links of kind ATTACHEDLABEL produce an empty label.
				if (link.Kind == bvo.NameScope.ATTACHEDLABEL)
					return "";

				if (link.Names == null || firstSheet < 0 || firstSheet >= link.Names.Length)
					return Config2.FeatureFlags.atbh(383626);

				sheetName = link.Names[firstSheet];
				label.Append('\'');

				if (mode == 1)
				{
					label.Append('[');
					label.Append(fileNames[bookIndex]);
				}
				else
				{
					string file;
					int slash;
					file = link.ExpandMacros(workbook.GetWorkbook());
					// Normalizing separators lets one LastIndexOf split folder from file; for
					// example "C:/data/a.xls" becomes "C:\data\" then "[a.xls".
					file = file.Replace('/', '\\');

					slash = file.LastIndexOf('\\');
					//found a path
					if (slash != -1)
					{
						label.Append(file.Substring(0, slash + 1));
						label.Append('[');
						label.Append(file.Substring(slash + 1));
					}
					//try again: d:\\
					else if (file.Length > 2 && file[1] == ':')
					{
						// With no separator but a colon at index 1, the first three characters are
						// placed before the bracket.
						label.Append(file.Substring(0, 3));
						label.Append('[');
						label.Append(file.Substring(3));
					}
					//relative path
					else
					{
						label.Append('[');
						label.Append(file);
					}
				}
				label.Append(']');

				if (sheetName.IndexOf('\'') != -1)
				{
					sheetName = sheetName.Replace(Config2.FeatureFlags.atbh(383598), Config2.FeatureFlags.atbh(383604));
				}

				label.Append(sheetName);

				// A cross-sheet range puts both names inside the one quoted label, joined by a
				// colon.
				if (firstSheet != lastSheet)
				{
					//range of cells across sheets - use :
					label.Append(':');
					sheetName = link.Names[lastSheet];
					if (sheetName.IndexOf('\'') != -1)
					{
						sheetName = sheetName.Replace(Config2.FeatureFlags.atbh(383612), Config2.FeatureFlags.atbh(383618));
					}
					label.Append(sheetName);
				}
				label.Append('\'');
				return label.ToString();
			}
		}

		/// <summary>
		/// Get the WORD col index from the BYTE array
		/// The max value of the index is 16383
		/// </summary>
		internal static int ReadUInt14Value(byte[] data, int offset)
		{
			// Keeps the low 14 bits, so the top two bits are dropped; 0xC005 reads as 5.
			return BitConverter.ToUInt16(data, offset) & 0x3fff;
		}


		/// <summary>
		/// Get the row index from the BYTE array
		/// The max value of the index is 1048575
		/// </summary>
		internal static int ReadRelativeOffset32(byte[] data, int offset, int baseRow, byte flags)
		{
			int row;

			// Flag bit 0x80 clear means the stored row is returned unchanged.
			if ((flags & 0x80) == 0)
			{
				return BitConverter.ToInt32(data, offset);
			}

			row = BitConverter.ToInt32(data, offset);

			// Sums past 0xfffff wrap around; with baseRow 10 and stored 0xFFFFF, 0xFFFFF + 10 -
			// 0xfffff - 1 gives 9.
			if (row + baseRow > 0xfffff)
			{
				int row0 = row + baseRow - 0xfffff - 1;

				return row0;
			}
			else
			{
				return row + baseRow;
			}
		}



		internal static void WriteInt32Offset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
		{
			if (!absolute && relative)
			{
				// A negative delta is cut to 20 bits: -1 becomes 0xFFFFF, which
				// ReadRelativeOffset32 turns back into baseValue - 1.
				int row_delta = value - baseValue;
				byte[] b = BitConverter.GetBytes(row_delta);
				if (row_delta < 0)
				{
					b[3] = 0x00;
					b[2] = (byte)(b[2] & 0x0f);
				}
				Array.Copy(b, 0, data, offset, 4);
			}
			else
			{
				// The absolute case stores the value as given.
				byte[] byteArray = BitConverter.GetBytes(value);
				if (byteArray.Length == 4)
					Array.Copy(byteArray, 0,
						data, offset, 4);
				else
					Array.Copy(byteArray, 0,
						data, offset, byteArray.Length);
			}
		}

		internal static void WriteShortOffset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
		{

			byte[] table = null;
			if (!absolute && relative)
				table = BitConverter.GetBytes((Int16)(value - baseValue));
			else
				table = BitConverter.GetBytes((Int16)value);

			// The high byte keeps only six bits of the value and the existing top two bits of the
			// buffer, so a delta of -1 is stored as 0x3FFF in the low 14 bits.
			data[offset] = table[0];

			//xx11 1111的与操作，
			//不修改2个高位。
			data[offset + 1] = (byte)((table[1] & 0x3f) | (data[offset + 1] & 0xc0));

		}

		/// <summary>
		/// Write the WORD col index into the BYTE array
		/// </summary>
		internal static void WriteCompactOffset(byte[] data, int offset, int value, int baseValue, bool absolute, bool relative)
		{

			byte[] table = null;
			if (!absolute && relative)
				table = BitConverter.GetBytes((Int16)(value - baseValue));
			else
				table = BitConverter.GetBytes((Int16)value);

			// Same encoding as WriteShortOffset, with the top two bits of the high byte left
			// untouched.
			data[offset] = table[0];

			//xx11 1111的与操作，
			//不修改2个高位。
			data[offset + 1] = (byte)((table[1] & 0x3f) | (data[offset + 1] & 0xc0));
		}


		/// <summary>
		/// Get the col from the BYTE array
		/// The max value of col is 16383
		/// </summary>
		internal static int ReadCompactOffset(byte[] data, int offset, int baseCol, byte flags)
		{
			int col;

			// Flag bit 0x40 clear means the stored column is returned unchanged.
			if ((flags & 0x40) == 0)
			{
				return BitConverter.ToUInt16(data, offset) & 0x3fff;
			}
			col = BitConverter.ToUInt16(data, offset) & 0x3fff;

			// Sums past 0x3fff wrap around; with baseCol 5 and stored 0x3FFF, 0x3FFF + 5 - 0x3fff
			// - 1 gives 4.
			if (col + baseCol > 0x3fff)
			{
				int col0 = col + baseCol - 0x3fff - 1;

				return col0;
			}
			else
			{
				return col + baseCol;
			}
		}
	}
}
