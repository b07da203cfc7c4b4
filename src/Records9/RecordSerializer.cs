/*
 * Converts text runs, rectangles, dates and strings to and from byte arrays at caller-given
 * offsets, using BitConverter's byte order. Strings carry a character-count prefix followed by
 * UTF-16 code units. A prefix of -1 stands for null and 0 for an empty string. Rectangles are four
 * Int32 values in the order row start, row end, column start, column end, and lists of them start
 * with an Int32 count. ReadSegmentTable builds on ReadPrefixedString, then applies workbook
 * formats to runs of the decoded text.
 */
using System;
using System.Collections;
using System.Text;
using Config2;
using Spreadsheet.Columns;
using Geometry3;
using Markup2;

namespace Records9
{
	internal class RecordSerializer
	{
		public RecordSerializer()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		/// <summary>
		/// Reads a flag byte, the text, and optionally a run table of 4-byte entries (UInt16 start
		/// position, UInt16 style index) that splits the text into styled runs.
		/// </summary>
		internal static void ReadSegmentTable(Runtime2.Workbook2 WTL, Hashtable SFG, Shapes2.TextContent EI, byte[] data, int index)
		{
			if (Config2.FeatureFlags.atbg(2208)) { return; }
			// Only the lowest bit of the first byte decides whether a run table follows the text.
			bool useHashTable = ((data[index] & 1) == 0) ? false : true;
			index++;
			// ReadPrefixedString advances index past the text, so the Int32 entry count is read
			// right after it.
			EI.SetText(ReadPrefixedString(data, ref index));

			if (useHashTable)
			{
				int hashCount = BitConverter.ToInt32(data, index);
				index += 4;
				int charIndex = 0;
				int currentPos = 0;
				int nextPos = 0;
				int ptr = index;
				int i;
				for (i = 0; i < hashCount; i++)
				{
					currentPos = System.BitConverter.ToUInt16(data, ptr);
					// A run ends where the next entry starts. If the current entry ends exactly at
					// the end of the array, the run ends at the text length. For example, starts 3
					// and 10 give a run at 3 of length 7.
					if (ptr + 4 != data.Length)
					{
						nextPos = System.BitConverter.ToUInt16(data, ptr + 4);
					}
					else
					{
						nextPos = EI.GetText().Length;
					}
					ColumnInfo TextRange = EI.GetOrAddTextRun(currentPos, nextPos - currentPos);
					charIndex = BitConverter.ToUInt16(data, ptr + 2);
					// Style indexes not below SFG.Count leave the run's style untouched. Otherwise
					// SFG maps the index to a workbook format index.
					if (charIndex < SFG.Count)
					{
						charIndex = (int)SFG[charIndex];
						TextRange.GetStyle().CopyFrom(WTL.GetFormat(charIndex));
					}
					ptr += 4;
				}
			}
		}

		internal static Extent ReadRect(byte[] values, int i)
		{
			Extent extent = new Extent();
			extent.RowStart = BitConverter.ToInt32(values, i);
			extent.RowEnd = BitConverter.ToInt32(values, i + 4);
			extent.ColumnStart = BitConverter.ToInt32(values, i + 8);
			extent.ColumnEnd = BitConverter.ToInt32(values, i + 12);
			return extent;
		}

		internal static ArrayList ReadRectList(byte[] values, int i)
		{
			int count = BitConverter.ToInt32(values, i);
			ArrayList extents = new ArrayList();
			i += 4;
			for (int j = 0; j < count; j++)
			{
				Extent extent = new Extent();
				extent.RowStart = BitConverter.ToInt32(values, i);
				extent.RowEnd = BitConverter.ToInt32(values, i + 4);
				extent.ColumnStart = BitConverter.ToInt32(values, i + 8);
				extent.ColumnEnd = BitConverter.ToInt32(values, i + 12);
				extents.Add(extent);
				i += 16;
			}
			return extents;
		}

		/// <summary>
		/// The buffer must hold 4 + 16 × count bytes from i, so two rectangles take 36 bytes. When
		/// the flag check fails, nothing is written.
		/// </summary>
		internal static void WriteRectList(ArrayList extents, byte[] values, int i)
		{
			if (Config2.FeatureFlags.atbg(2216))
			{
				System.Array.Copy(BitConverter.GetBytes(extents.Count), 0, values, i, 4);
				i += 4;
				for (int j = 0; j <= extents.Count - 1; j++)
				{
					Extent extent = (Extent)extents[j];
					System.Array.Copy(BitConverter.GetBytes(extent.RowStart), 0, values, i, 4);
					System.Array.Copy(BitConverter.GetBytes(extent.RowEnd), 0, values, i + 4, 4);
					System.Array.Copy(BitConverter.GetBytes(extent.ColumnStart), 0, values, i + 8, 4);
					System.Array.Copy(BitConverter.GetBytes(extent.ColumnEnd), 0, values, i + 12, 4);
					i += 16;
				}
			}
		}

		internal static void WriteRect(Extent extent, byte[] values, int i)
		{
			System.Array.Copy(BitConverter.GetBytes(extent.RowStart), 0, values, i, 4);
			System.Array.Copy(BitConverter.GetBytes(extent.RowEnd), 0, values, i + 4, 4);
			System.Array.Copy(BitConverter.GetBytes(extent.ColumnStart), 0, values, i + 8, 4);
			System.Array.Copy(BitConverter.GetBytes(extent.ColumnEnd), 0, values, i + 12, 4);
		}

		[Flag(true)]
		internal static string ReadPrefixedString(byte[] values, ref int i)
		{
			// When i is already past the end, it is left unchanged and null is returned.
			if (i >= values.Length)
			{
				return null;
			}
			int length = BitConverter.ToInt32(values, i);
			i += 4;
			if (length < 0)
			{
				return null;
			}
			if (length == 0)
			{
				return "";
			}

			// The length counts UTF-16 characters, so "ab" has length 2, takes 4 bytes, and moves
			// i to 8 past the prefix start.
			string returnValue = Encoding.Unicode.GetString(values, i, length * 2);
			i += length * 2;
			return returnValue;
		}

		[Flag(true)]
		internal static DateTime ReadDate(byte[] values, int i)
		{
			int year = 0, month = 0;
			byte isEmpty = 0;
			DateTime returnValue;
			if (Config2.FeatureFlags.atbg(2220))
			{
			}
			else
			{
				year = BitConverter.ToUInt16(values, i);
				month = BitConverter.ToUInt16(values, 2 + i);
				isEmpty = values[4 + i];
				returnValue = new DateTime(1900, 1, 1);
			}
			// A zero at offset 4 yields the first day of the month. Otherwise that same byte is
			// used as the day, and offsets 5 to 7 supply hour, minute and second.
			if (isEmpty == 0)
			{
				returnValue = new DateTime(year, month, 1);
			}
			else
			{
				returnValue = new DateTime(year, month, values[4 + i], values[5 + i], values[6 + i], values[7 + i]);
			}
			return returnValue;
		}

		[Flag(true)]
		internal static void WritePrefixedString(byte[] values, ref int i, string s)
		{
			if (Config2.FeatureFlags.atbg(2224)) { return; }
			int tempi, tempi2;

			// Four 0xFF bytes read back as Int32 -1, which the readers turn into null.
			if (s == null)
			{
				for (tempi = 0; tempi <= 3; tempi++)
				{
					values[i++] = 0xFF;
				}
				return;
			}

			if (s.Length == 0)
			{
				for (tempi2 = 0; tempi2 <= 3; tempi2++)
				{
					values[i++] = 0;
				}
				return;
			}

			System.Array.Copy(BitConverter.GetBytes(s.Length), 0, values, i, 4);
			i += 4;
			byte[] stringBytes = Encoding.Unicode.GetBytes(s);
			System.Array.Copy(stringBytes, 0, values, i, stringBytes.Length);
			i += stringBytes.Length;
		}

		[Flag(true)]
		internal static string ReadStringAt(byte[] values, int i)
		{
			// Here i is passed by value, so unlike ReadPrefixedString, the caller learns nothing
			// about where the string ends.
			int length = BitConverter.ToInt32(values, i);
			i += 4;
			if (length < 0)
			{
				return null;
			}
			if (length == 0)
			{
				return "";
			}
			return Encoding.Unicode.GetString(values, i, length * 2);
		}

		[Flag(true)]
		internal static string ReadShortString(byte[] values, int i)
		{
			// Reads a 2-byte Int16 prefix instead of Int32, so at most 32767 characters can be
			// described.
			int length = BitConverter.ToInt16(values, i);
			i += 2;
			if (length < 0)
			{
				return null;
			}
			if (length == 0)
			{
				return "";
			}
			return Encoding.Unicode.GetString(values, i, length * 2);
		}
	}
}
