/*
 * Converts between in-memory values and the text or bytes used to store them: escaping of names
 * with _xHHHH_ sequences, little-endian integers, cell ranges as text, and paired Format/Parse
 * methods that map enum members to fixed words. The static IsEnabled flag is the only shared state
 * the shown methods read, and it decides which escaping path the name methods take. Every enum
 * Format or Parse method throws Errors2.FormulaException with ErrorCode.InvalidValue for a value
 * or string it does not list. Parsing compares strings exactly, so case matters and a null string
 * falls through to that exception.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

namespace Converters2
{
	internal partial class EnumTextMapper
	{
		/// <summary>
		/// When true, EncodeName, EncodeNameLenient and DecodeName use this class's own escaping.
		/// When false, both encoders call XmlConvert.EncodeName and DecodeName returns its input
		/// unchanged.
		/// </summary>
		internal static bool IsEnabled;

		internal static bool AllowInvalidNames;

		internal static string HeaderTemplate;

		internal static string FooterTemplate;

		internal static string DefaultPrefix;

		internal static string DefaultNamespace;

		/// <summary>
		/// Returns true for every input, including null and empty strings.
		/// </summary>
		internal static bool AcceptAnyName(string name)
		{
			return true;
		}

		/// <summary>
		/// Returns true when a character must be written as an _xHHHH_ escape.
		/// </summary>
		private static bool IsUnencodableChar(char ch, bool encodeLineBreaks)
		{
			try
			{
				// With encodeLineBreaks false, '\n' and '\r' are kept as literal characters
				// instead of being escaped.
				if (!encodeLineBreaks)
				{
					char c = ch;
					if (c == '\n' || c == '\r')
					{
						return false;
					}
				}
				int num = Convert.ToInt32(ch);
				if ((num >= 32 && num <= 55295) || (num >= 57344 && num <= 65533) || (num > 65536 && num <= 1114111))
				{
					return false;
				}
				return true;
			}
			catch
			{
				return true;
			}
		}

		private static bool IsHexDigit(char ch)
		{
			if ((ch >= '0' && ch <= '9') || (ch >= 'a' && ch <= 'f') || (ch >= 'A' && ch <= 'F'))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Builds the escaped name one character at a time. Null and empty input come back as
		/// given.
		/// </summary>
		private static string EncodeNameCustom(string name, bool encodeLineBreaks)
		{
			if (name != null && name.Length > 0)
			{
				StringBuilder stringBuilder = new StringBuilder();
				int num = name.Length;
				int i = 0;
				while (i < num)
				{
					char c = name[i];
					// A tab is replaced by a space here, so it never reaches IsUnencodableChar and
					// is never escaped.
					if (c != '\t')
					{
						if (IsUnencodableChar(c, encodeLineBreaks))
						{
							// Writes four uppercase hex digits. For example, '\n' (10) becomes
							// "_x000A_" when line breaks are being encoded.
							stringBuilder.AppendFormat("_x{0:X4}_", (int)c);
						}
						else if (c == '_' && i + 6 < num && name[i + 1] == 'x' && name[i + 6] == '_')
						{
							// The underscore begins text shaped like an escape: a lowercase 'x',
							// four hex digits and a closing '_' at i+6. Only the underscore itself
							// is replaced; the rest of the sequence is copied on later iterations.
							bool flag = true;
							for (int j = i + 2; j < i + 6; j++)
							{
								char digit = name[j];
								if (!IsHexDigit(digit))
								{
									flag = false;
									break;
								}
							}
							if (flag)
							{
								// Example: "_x0041_" becomes "_x005F_x0041_". DecodeNameCustom
								// turns "_x005F_" back into '_', which restores "_x0041_" instead
								// of decoding it to 'A'.
								stringBuilder.Append("_x005F_");
							}
							else
							{
								stringBuilder.Append(c);
							}
						}
						else
						{
							stringBuilder.Append(c);
						}
					}
					else
					{
						stringBuilder.Append(' ');
					}
					i++;
				}
				return stringBuilder.ToString();
			}
			return name;
		}

		/// <summary>
		/// Leaves '\n' and '\r' unescaped on the custom path. Null and empty input are returned
		/// before IsEnabled is consulted.
		/// </summary>
		internal static string EncodeName(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (name.Length == 0)
			{
				return name;
			}
			if (IsEnabled)
			{
				return EncodeNameCustom(name, false);
			}
			return XmlConvert.EncodeName(name);
		}

		/// <summary>
		/// Same as EncodeName, except that on the custom path '\n' and '\r' are escaped too. With
		/// IsEnabled false the two methods behave identically.
		/// </summary>
		internal static string EncodeNameLenient(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (name.Length == 0)
			{
				return name;
			}
			if (IsEnabled)
			{
				return EncodeNameCustom(name, true);
			}
			return XmlConvert.EncodeName(name);
		}

		/// <summary>
		/// Returns 0–15 for a hex digit and -1 for any other character.
		/// </summary>
		private static int HexDigitValue(char ch)
		{
			switch (ch)
			{
			case '0':
			case '1':
			case '2':
			case '3':
			case '4':
			case '5':
			case '6':
			case '7':
			case '8':
			case '9':
				return ch - 48;
			default:
				return -1;
			case 'A':
			case 'B':
			case 'C':
			case 'D':
			case 'E':
			case 'F':
			case 'a':
			case 'b':
			case 'c':
			case 'd':
			case 'e':
			case 'f':
				// OR-ing with 0x20 lowercases the letter first. For example, 'B' (66) becomes 98,
				// and 98 - 97 + 10 = 11.
				return (ch | 0x20) - 97 + 10;
			}
		}

		/// <summary>
		/// Reverses EncodeNameCustom's escapes, accepting either 'x' or 'X'.
		/// </summary>
		private static string DecodeNameCustom(string name)
		{
			// Decoding runs only when the name contains an escaped underscore. A name whose only
			// escapes are others, such as "_x000A_", is returned unchanged.
			if (name.IndexOf("_x005F_") == -1 && name.IndexOf("_X005F_") == -1)
			{
				return name;
			}
			StringBuilder stringBuilder = new StringBuilder(name.Length);
			char[] array = name.ToCharArray();
			int i = 0;
			while (i < array.Length)
			{
				// Checks for seven characters shaped like an escape; i + 6 must still be inside
				// the array.
				if (array[i] == '_' && i + 6 < array.Length && (array[i + 1] == 'x' || array[i + 1] == 'X') && array[i + 6] == '_')
				{
					int num;
					int num2 = (num = 0);
					while (num2 < 4)
					{
						int num3 = HexDigitValue(array[i + 2 + num2]);
						if (num3 == -1)
						{
							num = -1;
							break;
						}
						// Builds the code point four bits at a time. For example, "005F" gives 0,
						// 0, 0x5, then 0x5F = 95, which is '_'.
						num = (num << 4) | num3;
						num2++;
					}
					if (num == -1)
					{
						// If any of the four characters is not a hex digit, only the underscore is
						// copied, and the scan resumes at the next character.
						stringBuilder.Append(array[i]);
					}
					else
					{
						// A decoded carriage return (13) is dropped, while its six escape
						// characters are still consumed.
						if (num != 13)
						{
							stringBuilder.Append((char)num);
						}
						// Together with the i++ below, this steps past all seven characters of the
						// escape.
						i += 6;
					}
				}
				else
				{
					stringBuilder.Append(array[i]);
				}
				i++;
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Null and empty input are returned as given. Without IsEnabled no decoding happens at
		/// all, including no XmlConvert.DecodeName.
		/// </summary>
		internal static string DecodeName(string name)
		{
			if (name == null)
			{
				return null;
			}
			if (name.Length == 0)
			{
				return name;
			}
			if (IsEnabled)
			{
				return DecodeNameCustom(name);
			}
			return name;
		}

		/// <summary>
		/// Writes one of five fixed words. ParseExportMode accepts exactly the same five.
		/// </summary>
		internal static string FormatExportMode(k.UnderlineStyle value)
		{
			switch (value)
			{
			case k.UnderlineStyle.Null:
				return "null";
			case k.UnderlineStyle.Integer:
				return "integer";
			case k.UnderlineStyle.Float:
				return "float";
			case k.UnderlineStyle.DateTime:
				return "datetime";
			case k.UnderlineStyle.Boolean:
				return "boolean";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid DataColumnType");
			}
		}

		internal static k.UnderlineStyle ParseExportMode(string text)
		{
			if (text == "null")
			{
				return k.UnderlineStyle.Null;
			}
			if (text == "integer")
			{
				return k.UnderlineStyle.Integer;
			}
			if (text == "float")
			{
				return k.UnderlineStyle.Float;
			}
			if (text == "datetime")
			{
				return k.UnderlineStyle.DateTime;
			}
			if (text == "boolean")
			{
				return k.UnderlineStyle.Boolean;
			}
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "Invalid type");
		}

		/// <summary>
		/// Reads two bytes little-endian and returns them as an unsigned value from 0 to 65535. For
		/// example, bytes FF FF produce the short -1, and the mask turns that into 65535.
		/// </summary>
		internal static int ReadInt16(byte[] buffer, int offset)
		{
			short num = (short)ReadUnsigned(buffer, offset, 2);
			if (num < 0)
			{
				return num & 0xFFFF;
			}
			return num;
		}

		/// <summary>
		/// Reads length bytes little-endian. The loop starts at the highest index, so
		/// buffer[offset] ends up as the lowest byte; for example, bytes 34 12 give 0x1234. The
		/// value is built in an int before being returned as a long.
		/// </summary>
		internal static long ReadUnsigned(byte[] buffer, int offset, int length)
		{
			int num = 0;
			for (int num2 = offset + length - 1; num2 >= offset; num2--)
			{
				num <<= 8;
				num |= buffer[num2] & 0xFF;
			}
			return num;
		}

		internal static void WriteInt16(byte[] buffer, int offset, short value)
		{
			WriteUnsigned(buffer, offset, 2, value);
		}

		/// <summary>
		/// Writes the low byte first, shifting right 8 bits for each byte. For example, 0x1234 with
		/// length 2 stores 34 then 12. A negative short is sign-extended, so -1 writes FF FF, which
		/// ReadInt16 reads back as 65535.
		/// </summary>
		internal static void WriteUnsigned(byte[] buffer, int offset, int length, long value)
		{
			for (int i = offset; i < length + offset; i++)
			{
				buffer[i] = (byte)(value & 0xFF);
				value >>= 8;
			}
		}

		/// <summary>
		/// Rows are stored zero-based and written one-based. The column text comes from
		/// SpreadsheetUtils.ToColumnLetters.
		/// </summary>
		internal static string FormatRangeA1(Geometry3.Extent range)
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(range.ColumnStart)).Append(FormatInt(range.RowStart + 1));
			// A single-cell range is written without ':' or the end corner.
			if (range.ColumnStart != range.ColumnEnd || range.RowStart != range.RowEnd)
			{
				stringBuilder.Append(':').Append(App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(range.ColumnEnd)).Append(FormatInt(range.RowEnd + 1));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes a range as one-based numbers joined by commas. The shape of the output depends on
		/// which of the three branches below matches, and the first branch wins when a range meets
		/// both spanning tests.
		/// </summary>
		internal static string FormatRangeCompact(Geometry3.Extent range)
		{
			StringBuilder stringBuilder = new StringBuilder();
			// Only column numbers are written in this branch. For example, columns 2–4 with rows
			// 0–65535 give "1:3,1:5", and a single column gives just "1:3".
			if (range.RowStart == 0 && (range.RowEnd == 65535 || range.RowEnd == 1048575))
			{
				stringBuilder.Append("1:").Append(FormatInt(range.ColumnStart + 1));
				if (range.ColumnStart != range.ColumnEnd)
				{
					stringBuilder.Append(',').Append("1:").Append(FormatInt(range.ColumnEnd + 1));
				}
			}
			else if (range.ColumnStart == 0 && (range.ColumnEnd == 255 || range.ColumnEnd == 16383))
			{
				// Only row numbers are written in this branch.
				stringBuilder.Append("1:").Append(FormatInt(range.RowStart + 1));
				// Here ColumnStart is 0 and ColumnEnd is 255 or 16383, so this test always holds
				// and the end row is always added. For example, row 3 gives "1:4,1:4".
				if (range.ColumnStart != range.ColumnEnd || range.RowStart != range.RowEnd)
				{
					stringBuilder.Append(',').Append("1:").Append(FormatInt(range.RowEnd + 1));
				}
			}
			else
			{
				// Writes row then column. For example, rows 1–2 and columns 0–3 give "2,1,3,4",
				// and a single cell at row 1, column 0 gives "2,1".
				stringBuilder.Append("").Append(FormatInt(range.RowStart + 1)).Append(',').Append(FormatInt(range.ColumnStart + 1));
				if (range.ColumnStart != range.ColumnEnd || range.RowStart != range.RowEnd)
				{
					stringBuilder.Append(',').Append("").Append(FormatInt(range.RowEnd + 1)).Append(',').Append(FormatInt(range.ColumnEnd + 1));
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Strips '$' and splits on ':'. The first part becomes the start corner and the second, if
		/// present, the end corner; any further parts are ignored. A null text throws on Replace.
		/// </summary>
		internal static Geometry3.Extent ParseRange(string text)
		{
			Geometry3.Extent result = default(Geometry3.Extent);
			string[] array = text.Replace("$", "").Split(new char[1] { ':' });
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(array[0], out var row, out var column);
			result.RowStart = row;
			result.ColumnStart = column;
			// Without ':' the range is a single cell, so the end corner copies the start.
			if (array.Length == 1)
			{
				result.RowEnd = result.RowStart;
				result.ColumnEnd = result.ColumnStart;
			}
			else
			{
				App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(array[1], out var row2, out column);
				result.RowEnd = row2;
				result.ColumnEnd = column;
			}
			return result;
		}

		internal static string FormatToggleKind(ki.ColorMode value)
		{
			switch (value)
			{
			case ki.ColorMode.Browse:
				return "browse";
			case ki.ColorMode.Edit:
				return "edit";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid value for history BrowseOrEdit");
			}
		}

		/// <summary>
		/// An empty string is also read as Edit, but FormatToggleKind never writes "". A null
		/// string matches neither test and throws.
		/// </summary>
		internal static ki.ColorMode ParseToggleKind(string text)
		{
			if (text == "browse")
			{
				return ki.ColorMode.Browse;
			}
			if (text == "" || text == "edit")
			{
				return ki.ColorMode.Edit;
			}
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for history BrowseOrEdit");
		}

		/// <summary>
		/// Writes one of three words, including "top-of-bunch", and ParseSortOrder accepts the same
		/// three.
		/// </summary>
		internal static string FormatSortOrder(qg.FontStyleKind value)
		{
			switch (value)
			{
			case qg.FontStyleKind.Hierarchical:
				return "hierarchical";
			case qg.FontStyleKind.Sequential:
				return "sequential";
			case qg.FontStyleKind.TopOfBunch:
				return "top-of-bunch";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid value for what to edit");
			}
		}

		internal static qg.FontStyleKind ParseSortOrder(string text)
		{
			if (text == "hierarchical")
			{
				return qg.FontStyleKind.Hierarchical;
			}
			if (text == "sequential")
			{
				return qg.FontStyleKind.Sequential;
			}
			if (text == "top-of-bunch")
			{
				return qg.FontStyleKind.TopOfBunch;
			}
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for what to edit");
		}

		/// <summary>
		/// Handles only four members of rv.LineStyle. FormatCellErrorKind and
		/// FormatCellErrorKindDisplay map other subsets of the same enum, and each method throws
		/// for members outside its own subset.
		/// </summary>
		internal static string FormatLineStyle(rv.LineStyle value)
		{
			switch (value)
			{
			case rv.LineStyle.Start:
				return "start";
			case rv.LineStyle.End:
				return "end";
			case rv.LineStyle.Above:
				return "above";
			case rv.LineStyle.Below:
				return "below";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid value for NodePosition");
			}
		}

		internal static rv.LineStyle ParseLineStyle(string text)
		{
			if (text == "start")
			{
				return rv.LineStyle.Start;
			}
			if (text == "end")
			{
				return rv.LineStyle.End;
			}
			if (text == "above")
			{
				return rv.LineStyle.Above;
			}
			if (text == "below")
			{
				return rv.LineStyle.Below;
			}
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for NodePosition");
		}

		/// <summary>
		/// Maps the two cpu.AccessLevel members, Move and Copy, to "move" and "copy". ParseYesNo
		/// reverses this.
		/// </summary>
		internal static string FormatYesNo(cpu.AccessLevel value)
		{
			switch (value)
			{
			case cpu.AccessLevel.Move:
				return "move";
			case cpu.AccessLevel.Copy:
				return "copy";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid value for PasteMode");
			}
		}

		internal static cpu.AccessLevel ParseYesNo(string text)
		{
			if (text == "move")
			{
				return cpu.AccessLevel.Move;
			}
			if (text == "copy")
			{
				return cpu.AccessLevel.Copy;
			}
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for PasteMode");
		}

		internal static string FormatDataType(bph.DataType value)
		{
			switch (value)
			{
			case bph.DataType.undefined:
				return "undefined";
			case bph.DataType.ie:
				return "ie";
			case bph.DataType.other:
				return "other";
			case bph.DataType.js:
				return "js";
			case bph.DataType.perl:
				return "perl";
			case bph.DataType.vbscript:
				return "vbscript";
			case bph.DataType.sql:
				return "sql";
			case bph.DataType.xslt:
				return "xslt";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid value for scripting language");
			}
		}

		internal static bph.DataType ParseDataType(string text)
		{
			switch (text)
			{
			case "undefined":
			// "jsunknown" is read as undefined, and FormatDataType writes it back as "undefined".
			case "jsunknown":
				return bph.DataType.undefined;
			case "ie":
				return bph.DataType.ie;
			case "other":
				return bph.DataType.other;
			case "js":
				return bph.DataType.js;
			case "perl":
				return bph.DataType.perl;
			case "vbscript":
				return bph.DataType.vbscript;
			case "sql":
				return bph.DataType.sql;
			case "xslt":
				return bph.DataType.xslt;
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for scripting language");
			}
		}

		internal static string FormatPatternType(mt.DataType value)
		{
			switch (value)
			{
			case mt.DataType.North:
				return "n";
			case mt.DataType.East:
				return "e";
			case mt.DataType.South:
				return "s";
			case mt.DataType.West:
				return "w";
			case mt.DataType.NorthEast:
				return "ne";
			case mt.DataType.NorthWest:
				return "nw";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "cardinality is invalid");
			case mt.DataType.SouthEast:
				return "se";
			case mt.DataType.SouthWest:
				return "sw";
			}
		}

		/// <summary>
		/// Writes compass degrees, rising by 45 clockwise from North at 0. For example, SouthWest
		/// is 225.
		/// </summary>
		internal static string FormatPatternTypeLong(mt.DataType value)
		{
			switch (value)
			{
			case mt.DataType.North:
				return "0";
			case mt.DataType.East:
				return "90";
			case mt.DataType.South:
				return "180";
			case mt.DataType.West:
				return "270";
			case mt.DataType.NorthEast:
				return "45";
			case mt.DataType.NorthWest:
				return "315";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "cardinality is invalid");
			case mt.DataType.SouthEast:
				return "135";
			case mt.DataType.SouthWest:
				return "225";
			}
		}

		/// <summary>
		/// Accepts only the four main directions, as either a letter or degrees. Diagonal values
		/// written by either Format method, such as "ne" or "45", throw here.
		/// </summary>
		internal static mt.DataType ParsePatternType(string text)
		{
			switch (text)
			{
			case "w":
				return mt.DataType.West;
			case "0":
				return mt.DataType.North;
			case "n":
				return mt.DataType.North;
			case "90":
				return mt.DataType.East;
			case "e":
				return mt.DataType.East;
			case "180":
				return mt.DataType.South;
			case "s":
				return mt.DataType.South;
			case "270":
				return mt.DataType.West;
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "cardinality is invalid");
			}
		}

		/// <summary>
		/// Formats the items from index start up to, but not including, end, separated by ','. The
		/// same character also appears inside each compact range. An end at or before start yields
		/// an empty string, and an item that is not a Geometry3.Extent fails the unboxing cast.
		/// </summary>
		internal static string FormatRangeListCompact(ArrayList ranges, int start, int end)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = start; i < end; i++)
			{
				if (i > start)
				{
					stringBuilder.Append(',');
				}
				Geometry3.Extent range = (Geometry3.Extent)ranges[i];
				stringBuilder.Append(FormatRangeCompact(range));
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Ranges are joined with ':', the same character FormatRangeA1 places between a range's
		/// two corners.
		/// </summary>
		internal static string FormatRangeListA1(ArrayList ranges, int start, int end)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = start; i < end; i++)
			{
				if (i > start)
				{
					stringBuilder.Append(':');
				}
				Geometry3.Extent range = (Geometry3.Extent)ranges[i];
				stringBuilder.Append(FormatRangeA1(range));
			}
			return stringBuilder.ToString();
		}

		internal static string FormatOperatorKind(bty.BorderStyle2 value)
		{
			switch (value)
			{
			case bty.BorderStyle2.NotSet:
				return "NotSet";
			case bty.BorderStyle2.Black:
				return "black";
			case bty.BorderStyle2.Blue:
				return "blue";
			case bty.BorderStyle2.Cyan:
				return "cyan";
			case bty.BorderStyle2.Gray:
				return "gray";
			case bty.BorderStyle2.Green:
				return "green";
			case bty.BorderStyle2.Magenta:
				return "magenta";
			case bty.BorderStyle2.Red:
				return "red";
			case bty.BorderStyle2.White:
				return "white";
			case bty.BorderStyle2.Yellow:
				return "yellow";
			case bty.BorderStyle2.NewColor:
				return "newcolor";
			case bty.BorderStyle2.LightGray:
				return "lightgray";
			case bty.BorderStyle2.PowderBlue:
				return "powderblue";
			case bty.BorderStyle2.LightBlue:
				return "lightblue";
			case bty.BorderStyle2.SlateBlue:
				return "slateblue";
			case bty.BorderStyle2.LightSkyBlue:
				return "lightskyblue";
			case bty.BorderStyle2.DarkSlateBlue:
				return "darkslateblue";
			case bty.BorderStyle2.SkyBlue:
				return "skyblue";
			case bty.BorderStyle2.NextColor:
				return "nextcolor";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "color is invalid");
			}
		}

		internal static bty.BorderStyle2 ParseOperatorKind(string text)
		{
			switch (text)
			{
			case "nextcolor":
				return bty.BorderStyle2.NextColor;
			// "NotSet" is the only capitalized word here, and it must match exactly.
			case "NotSet":
				return bty.BorderStyle2.NotSet;
			case "black":
				return bty.BorderStyle2.Black;
			case "blue":
				return bty.BorderStyle2.Blue;
			case "cyan":
				return bty.BorderStyle2.Cyan;
			case "gray":
				return bty.BorderStyle2.Gray;
			case "green":
				return bty.BorderStyle2.Green;
			case "magenta":
				return bty.BorderStyle2.Magenta;
			case "red":
				return bty.BorderStyle2.Red;
			case "white":
				return bty.BorderStyle2.White;
			case "yellow":
				return bty.BorderStyle2.Yellow;
			case "newcolor":
				return bty.BorderStyle2.NewColor;
			case "lightgray":
				return bty.BorderStyle2.LightGray;
			case "powderblue":
				return bty.BorderStyle2.PowderBlue;
			case "lightblue":
				return bty.BorderStyle2.LightBlue;
			case "slateblue":
				return bty.BorderStyle2.SlateBlue;
			case "lightskyblue":
				return bty.BorderStyle2.LightSkyBlue;
			case "darkslateblue":
				return bty.BorderStyle2.DarkSlateBlue;
			case "skyblue":
				return bty.BorderStyle2.SkyBlue;
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for color");
			}
		}

		/// <summary>
		/// Maps 14 symbol shapes to lowercase words. ParseChartType accepts the same set.
		/// </summary>
		internal static string FormatChartType(ajs.BorderLineStyle value)
		{
			switch (value)
			{
			case ajs.BorderLineStyle.Rectangle:
				return "rectangle";
			case ajs.BorderLineStyle.Ellipse:
				return "ellipse";
			case ajs.BorderLineStyle.Column:
				return "column";
			case ajs.BorderLineStyle.Fill:
				return "fill";
			case ajs.BorderLineStyle.Outline:
				return "outline";
			case ajs.BorderLineStyle.Insertion:
				return "insertion";
			case ajs.BorderLineStyle.Bumper:
				return "bumper";
			case ajs.BorderLineStyle.Table:
				return "table";
			case ajs.BorderLineStyle.Perimeter:
				return "perimeter";
			case ajs.BorderLineStyle.Diamond:
				return "diamond";
			case ajs.BorderLineStyle.LargeRectangle:
				return "largerectangle";
			case ajs.BorderLineStyle.LargeDiamond:
				return "largediamond";
			case ajs.BorderLineStyle.Triangle:
				return "triangle";
			case ajs.BorderLineStyle.Invisible:
				return "invisible";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid symbol type");
			}
		}

		internal static ajs.BorderLineStyle ParseChartType(string text)
		{
			switch (text)
			{
			case "rectangle":
				return ajs.BorderLineStyle.Rectangle;
			case "ellipse":
				return ajs.BorderLineStyle.Ellipse;
			case "table":
				return ajs.BorderLineStyle.Table;
			case "column":
				return ajs.BorderLineStyle.Column;
			case "bumper":
				return ajs.BorderLineStyle.Bumper;
			case "insertion":
				return ajs.BorderLineStyle.Insertion;
			case "fill":
				return ajs.BorderLineStyle.Fill;
			case "outline":
				return ajs.BorderLineStyle.Outline;
			case "perimeter":
				return ajs.BorderLineStyle.Perimeter;
			case "diamond":
				return ajs.BorderLineStyle.Diamond;
			case "largerectangle":
				return ajs.BorderLineStyle.LargeRectangle;
			case "largediamond":
				return ajs.BorderLineStyle.LargeDiamond;
			case "triangle":
				return ajs.BorderLineStyle.Triangle;
			case "invisible":
				return ajs.BorderLineStyle.Invisible;
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid symbol type");
			}
		}

		/// <summary>
		/// Covers a different subset of rv.LineStyle from FormatLineStyle. ParseCellErrorKind
		/// accepts the same eight words.
		/// </summary>
		internal static string FormatCellErrorKind(rv.LineStyle value)
		{
			switch (value)
			{
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid resize behavior");
			case rv.LineStyle.Auto:
				return "auto";
			case rv.LineStyle.QuikDraw:
				return "quikdraw";
			case rv.LineStyle.Emanate:
				return "emanate";
			case rv.LineStyle.Minimal:
				return "minimal";
			case rv.LineStyle.None:
				return "none";
			case rv.LineStyle.BumpAndGrow:
				return "bumpandgrow";
			case rv.LineStyle.Default:
				return "default";
			case rv.LineStyle.Proportional:
				return "proportional";
			}
		}

		internal static rv.LineStyle ParseCellErrorKind(string text)
		{
			switch (text)
			{
			case "minimal":
				return rv.LineStyle.Minimal;
			case "none":
				return rv.LineStyle.None;
			case "quikdraw":
				return rv.LineStyle.QuikDraw;
			case "auto":
				return rv.LineStyle.Auto;
			case "default":
				return rv.LineStyle.Default;
			case "bumpandgrow":
				return rv.LineStyle.BumpAndGrow;
			case "emanate":
				return rv.LineStyle.Emanate;
			case "proportional":
				return rv.LineStyle.Proportional;
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for resize");
			}
		}

		/// <summary>
		/// Both Unspecified and OneLine produce "", so the result cannot identify the member. Its
		/// "rb.SizeBehavior…" strings are not among the words ParseCellErrorKindDisplay accepts.
		/// </summary>
		internal static string FormatCellErrorKindDisplay(rv.LineStyle value)
		{
			switch (value)
			{
			case rv.LineStyle.Unspecified:
				return "";
			case rv.LineStyle.Auto:
				return "rb.SizeBehaviorAuto";
			case rv.LineStyle.Emanate:
				return "rb.SizeBehaviorEmanate";
			case rv.LineStyle.BumpAndGrow:
				return "rb.SizeBehaviorBumpAndGrow";
			case rv.LineStyle.OneLine:
				return "";
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid internal value for resizebehavior");
			}
		}

		/// <summary>
		/// Uses plain words, and "none" maps to Unspecified rather than to LineStyle.None.
		/// </summary>
		internal static rv.LineStyle ParseCellErrorKindDisplay(string text)
		{
			switch (text)
			{
			case "none":
				return rv.LineStyle.Unspecified;
			case "bumpandgrow":
				return rv.LineStyle.BumpAndGrow;
			case "auto":
				return rv.LineStyle.Auto;
			case "emanate":
				return rv.LineStyle.Emanate;
			case "oneline":
				return rv.LineStyle.OneLine;
			default:
				throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for resizebehavior");
			}
		}

		/// <summary>
		/// Reads the reader's current "Index" attribute and parses it with ParseInt. A missing
		/// attribute yields 0.
		/// </summary>
		internal static int ReadAttributeCode(XmlTextReader xmlTextReader)
		{
			string attribute = xmlTextReader.GetAttribute("Index");
			if (attribute != null)
			{
				return ParseInt(attribute);
			}
			return 0;
		}

		/// <summary>
		/// Accepts exactly "xml", "html" or "text", and throws for any other string.
		/// </summary>
		internal static ta.CalcMode ParseCalcMode(string text)
		{
			if (text == "xml")
			{
				return ta.CalcMode.Xml;
			}
			if (text == "html")
			{
				return ta.CalcMode.Html;
			}
			if (text == "text")
			{
				return ta.CalcMode.Text;
			}
			throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidValue, "invalid string for output");
		}
	}
}
