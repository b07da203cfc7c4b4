/*
 * Holds one conditional formatting rule over a cell region: its rule kind, comparison operator,
 * two operands and the style, bar, scale and icon settings attached to it. Each operand is kept as
 * text, as encoded token bytes, or both; the text setters clear the bytes, the byte setters clear
 * the text, Get*Text decodes lazily relative to the region's top-left cell, and EnsureEncoded
 * fills in missing bytes before FormulaRecord writes them or RaiseChange shifts their references.
 * CopyFrom re-targets operands into another workbook, LoadFromBytes parses the record form, and
 * BuildFormulaString produces formula text for blank, error, date-period, top/bottom,
 * unique/duplicate and text-match rules.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text;
using aem;
using App.Charting.Data;
using App.Charting.Styles;
using App.Spreadsheet;
using App.Spreadsheet3;
using awh;
using ayp;
using bbu;
using bdj;
using bfy;
using cet;
using cfn;
using Clipping;
using Codes3;
using Config2;
using Display2;
using DisplayOptions;
using Errors2;
using Formatting3;
using FormulaEvaluation;
using Geometry3;
using mt;
using PacketSession;
using Runtime2;
using Runtime3;
using Serialization2;
using tg;

namespace App.Spreadsheet2
{
	/// <summary>
	/// Rule state for one region; auxiliary settings objects are created lazily by their getters,
	/// and BuildFormulaString uses PeekArrayFormula so that reading does not create an anchor.
	/// </summary>
	[ComVisible(true)]
	public class CellValue
	{
		/// <summary>
		/// Region the rule applies to; its Rects are inclusive row and column extents, and
		/// GetBounds supplies the top-left cell that relative references are measured from.
		/// </summary>
		internal ClipRegion Location;

		internal DataType ValueKind;

		internal ItemKind RuleKind;

		/// <summary>
		/// Encoded first operand; the classic layout prefixes a two-byte length, the modern layout
		/// a four-byte one.
		/// </summary>
		private byte[] formulaBytes;

		private byte[] valueBytes;

		private string uniqueId;

		internal string FormulaText;

		internal string ValueText;

		internal CellStyle Tokens;

		private bool isEnabled;

		private int styleIndex;

		/// <summary>
		/// Starts at -1 from the constructor until SetRevision assigns a value.
		/// </summary>
		private int revision;

		private EntryList2 validations;

		private BarSettings chartData;

		private SeriesFormat dataBinding;

		private AnchorInfo arrayFormula;

		private DisplayFlags cellFormat;

		private ChartKind chartKind;

		internal byte[] GetFormulaBytes()
		{
			return formulaBytes;
		}

		internal void SetFormulaBytes(byte[] value)
		{
			formulaBytes = value;
			FormulaText = null;
		}

		internal string GetUniqueId()
		{
			return uniqueId;
		}

		internal void SetUniqueId(string value)
		{
			uniqueId = value;
		}

		internal byte[] GetValueBytes()
		{
			return valueBytes;
		}

		internal void SetValueBytes(byte[] value)
		{
			valueBytes = value;
			ValueText = null;
		}

		internal CellValue(ClipRegion location)
		{
			Bootstrap.SLV0fFIsptsZtjvFft17();
			// The id is a fresh Guid framed by two fixed strings, so each new rule gets a distinct
			// id.
			uniqueId = FeatureFlags.atbh(206806) + Guid.NewGuid() + FeatureFlags.atbh(206812);
			revision = -1;
			Location = location;
			// A new rule defaults to a CellIs comparison with Between.
			RuleKind = ItemKind.CellIs;
			ValueKind = DataType.Between;
		}

		/// <summary>
		/// Operand bytes are converted from the source workbook to this one relative to the
		/// source's top-left cell, or cell (0, 0) when it has no bounds. Text is copied only when
		/// the source has no bytes. Style, format, bar, scale, icon and anchor settings are copied
		/// into newly created objects, never shared with the source. Returns at once when
		/// FeatureFlags.atbg(6072) is true.
		/// </summary>
		internal void CopyFrom(CellValue source, DisplayState state)
		{
			if (FeatureFlags.atbg(6072))
			{
				return;
			}
			Workbook2 sourceBook = source.Location.Host.whh.Book();
			Workbook2 targetBook = Location.Host.whh.Book();
			int[] bounds = source.Location.GetBounds();
			int row;
			int column;
			if (bounds == null)
			{
				row = 0;
				column = 0;
			}
			else
			{
				row = bounds[0];
				column = bounds[1];
			}
			if (source.formulaBytes != null)
			{
				byte[] sourceFormula = source.formulaBytes;
				formulaBytes = CellFormulaService.ConvertValue(sourceBook, targetBook, sourceFormula, -1, row, column);
				// The cache is written only when a state is given, it is not shared, and it has a
				// cache.
				if (state != null && !state.shared && state.cache != null)
				{
					PayloadCodec.WriteHashtable(formulaBytes, -1, formulaBytes.Length, state.cache, targetBook);
				}
			}
			else if (source.FormulaText != null)
			{
				FormulaText = source.FormulaText;
			}
			if (source.valueBytes != null)
			{
				byte[] sourceValue = source.valueBytes;
				valueBytes = CellFormulaService.ConvertValue(sourceBook, targetBook, sourceValue, -1, row, column);
				if (state != null && !state.shared && state.cache != null)
				{
					PayloadCodec.WriteHashtable(valueBytes, -1, valueBytes.Length, state.cache, targetBook);
				}
			}
			else if (source.ValueText != null)
			{
				ValueText = source.ValueText;
			}
			if (source.Tokens != null)
			{
				Tokens = new CellStyle(Location.Host.whh.Book());
				Tokens.CopyFrom(source.GetTokens());
			}
			RuleKind = source.RuleKind;
			ValueKind = source.ValueKind;
			styleIndex = source.styleIndex;
			isEnabled = source.isEnabled;
			if (source.cellFormat != null)
			{
				cellFormat = new DisplayFlags();
				cellFormat.CopyFrom(source.cellFormat);
			}
			if (source.dataBinding != null)
			{
				dataBinding = new SeriesFormat(Location.Host.whh.Book().GetWorkbook(), this);
				dataBinding.CopyFrom(source.dataBinding, state, row, column);
			}
			if (source.chartData != null)
			{
				chartData = new BarSettings(Location.Host.whh.Book().GetWorkbook(), this);
				chartData.CopyFrom(source.chartData, state, row, column);
			}
			if (source.validations != null)
			{
				validations = new EntryList2(this);
				validations.CopyFrom(source.validations, state, row, column);
			}
			chartKind = source.chartKind;
			if (source.arrayFormula != null)
			{
				arrayFormula = new AnchorInfo();
				arrayFormula.CopyFrom(source.arrayFormula);
			}
		}

		/// <summary>
		/// Decodes and caches the text on first call; if the region has no bounds nothing is cached
		/// and null is returned.
		/// </summary>
		public string GetFormulaText()
		{
			if (FormulaText == null && formulaBytes != null)
			{
				int[] bounds = Location.GetBounds();
				if (bounds != null)
				{
					FormulaText = DecodeFormula(formulaBytes, -1, bounds[0], bounds[1]);
				}
			}
			return FormulaText;
		}

		/// <summary>
		/// Null, the empty string and one fixed string all clear both forms. Otherwise the text is
		/// kept and, when the region has at least one rectangle, also encoded; if
		/// PayloadCodec.WriteFlagAt reports true for the encoded bytes, the text is dropped so
		/// later reads decode from the bytes.
		/// </summary>
		public void SetFormulaText(string value)
		{
			if (value != null && !(value == "") && !(value == FeatureFlags.atbh(206818)))
			{
				FormulaText = value;
				formulaBytes = null;
				if (Location.Rects.Count != 0)
				{
					formulaBytes = EncodeFormula(value);
					if (PayloadCodec.WriteFlagAt(Location.Owner.Book(), formulaBytes, -1, false))
					{
						FormulaText = null;
					}
				}
			}
			else
			{
				FormulaText = null;
				formulaBytes = null;
			}
		}

		/// <summary>
		/// Returns null unless (row, column) falls inside one of the region's rectangles, bounds
		/// inclusive; otherwise decodes relative to that cell rather than the top-left, so relative
		/// references read as they apply there. When FeatureFlags.atbg(6076) is true no rectangle
		/// is checked and null is returned.
		/// </summary>
		public string FindFormulaAt(int row, int column)
		{
			bool found = false;
			if (!FeatureFlags.atbg(6076))
			{
				for (int i = 0; i < Location.Rects.Count; i++)
				{
					Extent extent = (Extent)Location.Rects[i];
					if (row >= extent.RowStart && row <= extent.RowEnd && column >= extent.ColumnStart && column <= extent.ColumnEnd)
					{
						found = true;
						break;
					}
				}
			}
			if (!found)
			{
				return null;
			}
			return DecodeFormula(formulaBytes, -1, row, column);
		}

		/// <summary>
		/// Same lazy decode-and-cache as GetFormulaText, for the second operand.
		/// </summary>
		public string GetValueText()
		{
			if (ValueText == null && valueBytes != null)
			{
				int[] bounds = Location.GetBounds();
				if (bounds != null)
				{
					ValueText = DecodeFormula(valueBytes, -1, bounds[0], bounds[1]);
				}
			}
			return ValueText;
		}

		/// <summary>
		/// Same rules as SetFormulaText, applied to the second operand.
		/// </summary>
		public void SetValueText(string value)
		{
			if (value != null && !(value == "") && !(value == FeatureFlags.atbh(206824)))
			{
				ValueText = value;
				valueBytes = null;
				if (Location.Rects.Count != 0)
				{
					valueBytes = EncodeFormula(value);
					if (PayloadCodec.WriteFlagAt(Location.Owner.Book(), valueBytes, -1, false))
					{
						ValueText = null;
					}
				}
			}
			else
			{
				ValueText = null;
				valueBytes = null;
			}
		}

		public string FindValueAt(int row, int column)
		{
			bool found = false;
			if (!FeatureFlags.atbg(6080))
			{
				for (int i = 0; i < Location.Rects.Count; i++)
				{
					Extent extent = (Extent)Location.Rects[i];
					if (row >= extent.RowStart && row <= extent.RowEnd && column >= extent.ColumnStart && column <= extent.ColumnEnd)
					{
						found = true;
						break;
					}
				}
			}
			if (!found)
			{
				return null;
			}
			return DecodeFormula(valueBytes, -1, row, column);
		}

		public DataType GetValueKind()
		{
			return ValueKind;
		}

		public void SetValueKind(DataType value)
		{
			ValueKind = value;
		}

		public bool GetIsEnabled()
		{
			return isEnabled;
		}

		public void SetIsEnabled(bool value)
		{
			isEnabled = value;
		}

		public int GetStyleIndex()
		{
			return styleIndex;
		}

		public void SetStyleIndex(int value)
		{
			styleIndex = value;
		}

		internal int GetRevision()
		{
			return revision;
		}

		internal void SetRevision(int value)
		{
			revision = value;
		}

		internal Workbook2 GetFormulaContext()
		{
			return Location.Owner.Book();
		}

		/// <summary>
		/// Created on first access with state flags cleared, so callers never receive null.
		/// </summary>
		public CellStyle GetTokens()
		{
			if (Tokens == null)
			{
				Tokens = new CellStyle(GetFormulaContext());
				Tokens.WriteStateFlags(0);
			}
			return Tokens;
		}

		public void SetTokens(CellStyle value)
		{
			Tokens = value;
		}

		public ItemKind GetRuleKind()
		{
			return RuleKind;
		}

		public void SetRuleKind(ItemKind value)
		{
			RuleKind = value;
		}

		/// <summary>
		/// Parses the record layout FormulaRecord writes: byte 0 rule code, byte 1 operator code,
		/// bytes 2–5 the two operand lengths, a style block from offset 6 whose end ReadCellStyle
		/// returns, then the operand bodies. Each body is rebuilt with a two-byte length prefix.
		/// Unknown codes leave the current kind unchanged. Parsing happens only when
		/// FeatureFlags.atbg(6084) is true.
		/// </summary>
		internal void LoadFromBytes(byte[] data, int offset)
		{
			if (FeatureFlags.atbg(6084))
			{
				switch (data[0])
				{
				case 1:
					SetRuleKind(ItemKind.CellIs);
					break;
				case 2:
					SetRuleKind(ItemKind.Expression);
					break;
				}
				switch (data[1])
				{
				case 0:
					ValueKind = DataType.None;
					break;
				case 1:
					ValueKind = DataType.Between;
					break;
				case 2:
					ValueKind = DataType.NotBetween;
					break;
				case 3:
					ValueKind = DataType.Equal;
					break;
				case 4:
					ValueKind = DataType.NotEqual;
					break;
				case 5:
					ValueKind = DataType.GreaterThan;
					break;
				case 6:
					ValueKind = DataType.LessThan;
					break;
				case 7:
					ValueKind = DataType.GreaterOrEqual;
					break;
				case 8:
					ValueKind = DataType.LessOrEqual;
					break;
				}
				int length = BitConverter.ToInt16(data, 2);
				int position = PacketHandler.ReadCellStyle(data, 6, GetTokens());
				byte[] array = new byte[length + 2];
				Array.Copy(BitConverter.GetBytes(length), 0, array, 0, 2);
				Array.Copy(data, position, array, 2, length);
				formulaBytes = array;
				// Only range comparisons carry a second operand; it starts right after the first
				// body.
				if (ValueKind == DataType.Between || ValueKind == DataType.NotBetween)
				{
					position += length;
					length = BitConverter.ToInt16(data, 4);
					array = new byte[length + 2];
					Array.Copy(BitConverter.GetBytes(length), 0, array, 0, 2);
					Array.Copy(data, position, array, 2, length);
					valueBytes = array;
				}
			}
		}

		/// <summary>
		/// Non-numeric text becomes a tag-23 token: in the modern layout a 16-bit character count
		/// and UTF-16 bytes, otherwise a one-byte count, a flag byte that is 0 only when the ASCII
		/// form has one byte per character, and those bytes. Numeric text goes to the number
		/// encoding below, which is also reached when FeatureFlags.atbg(6088) is true.
		/// </summary>
		internal byte[] EncodeLiteral(string text)
		{
			if (!FeatureFlags.atbg(6088))
			{
				if (GetFormulaContext().GetWorkbook().IsModernLayout())
				{
					if (!WorkbookUtilities.IsLocalizedNumber(text))
					{
						byte[] unicodeBytes = Encoding.Unicode.GetBytes(text);
						byte[] encoded = new byte[unicodeBytes.Length + 3];
						encoded[0] = 23;
						Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, encoded, 1, 2);
						Array.Copy(unicodeBytes, 0, encoded, 3, unicodeBytes.Length);
						return encoded;
					}
				}
				else if (!WorkbookUtilities.IsLocalizedNumber(text))
				{
					byte[] asciiBytes = WorkbookUtilities.ToAsciiBytes(text);
					byte[] encoded = new byte[asciiBytes.Length + 3];
					encoded[0] = 23;
					encoded[1] = (byte)text.Length;
					encoded[2] = (byte)((asciiBytes.Length == text.Length) ? 0 : 1);
					Array.Copy(asciiBytes, 0, encoded, 3, asciiBytes.Length);
					return encoded;
				}
			}
			double number = double.Parse(text);
			byte[] array = null;
			// Whole numbers from 0 to 65535 take three bytes with tag 30; anything else takes nine
			// with tag 31 and the double. Example: "42" gives {30, 42, 0}; "-1" and "2.5" both
			// take nine bytes.
			if (number == (double)(int)number && number >= 0.0 && number <= 65535.0)
			{
				array = new byte[3];
				array[0] = 30;
				Array.Copy(BitConverter.GetBytes((ushort)number), 0, array, 1, 2);
				return array;
			}
			array = new byte[9];
			array[0] = 31;
			Array.Copy(BitConverter.GetBytes(number), 0, array, 1, 8);
			return array;
		}

		/// <summary>
		/// Text starting with '=' is compiled by the workbook's formula service relative to the
		/// region's top-left cell and needs at least one rectangle. Other text is encoded as a
		/// literal and length-prefixed. Empty or null text throws FormulaException.
		/// </summary>
		internal byte[] EncodeFormula(string text)
		{
			byte[] bytes = null;
			byte[] array = null;
			if (!FeatureFlags.atbg(6092))
			{
				if (text == null || text.Equals(""))
				{
					throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.atbh(206960));
				}
				if (text[0] == '=')
				{
					int count = Location.RectCount();
					if (count < 1)
					{
						throw new FormulaException(ErrorCode.InvalidData, FeatureFlags.atbh(206830));
					}
					int row = 0;
					int column = 0;
					int[] bounds = Location.GetBounds();
					row = bounds[0];
					column = bounds[1];
					return GetFormulaContext().GetFormulaService().EvaluateToBytes(text, row, column, ArgumentClass.Reference, BorderStyle2.ConditionalFormat, true, true);
				}
				bytes = EncodeLiteral(text);
				array = null;
				if (GetFormulaContext().GetWorkbook().IsModernLayout())
				{
					// Modern layout: a four-byte length, the token, then four zero bytes left by
					// the eight-byte allowance.
					array = new byte[bytes.Length + 8];
					Array.Copy(BitConverter.GetBytes(bytes.Length), 0, array, 0, 4);
					Array.Copy(bytes, 0, array, 4, bytes.Length);
					return array;
				}
				array = new byte[bytes.Length + 2];
			}
			// Classic layout: a two-byte length prefix. Example: "42" becomes {3, 0, 30, 42, 0}
			// with little-endian BitConverter.
			Array.Copy(BitConverter.GetBytes(bytes.Length), 0, array, 0, 2);
			Array.Copy(bytes, 0, array, 2, bytes.Length);
			return array;
		}

		internal string DecodeFormula(byte[] data, int offset, int row, int column)
		{
			if (data == null)
			{
				return null;
			}
			// When PayloadCodec.WriteFlagAt reports true, the decoded text loses its first
			// character and, if it then starts with a quote, its first and last characters.
			bool flag = PayloadCodec.WriteFlagAt(GetFormulaContext(), data, offset, true);
			string text = GetFormulaContext().GetFormulaDecoder().Decode(offset, data, row, column, true);
			if (flag)
			{
				text = text.Substring(1);
				if (text.Length > 0 && text[0] == '"')
				{
					text = text.Substring(1, text.Length - 2);
				}
			}
			return text;
		}

		/// <summary>
		/// Encodes only operands that have text but no bytes, so callers that need bytes must call
		/// this first.
		/// </summary>
		internal void EnsureEncoded()
		{
			if (FormulaText != null && formulaBytes == null)
			{
				formulaBytes = EncodeFormula(FormulaText);
			}
			if (ValueText != null && valueBytes == null)
			{
				valueBytes = EncodeFormula(ValueText);
			}
		}

		/// <summary>
		/// Returns "" when there is no value text. Text starting with '=' is used as an expression
		/// without the '='; anything else is escaped and wrapped in fixed delimiters.
		/// </summary>
		private string BuildTextOperand()
		{
			string text = GetUnquotedValueText();
			if (text == null)
			{
				return "";
			}
			if (text.Length > 0 && text[0] == '=')
			{
				return text.Substring(1);
			}
			return FeatureFlags.atbh(207012) + EscapeText(text) + FeatureFlags.atbh(207018);
		}

		/// <summary>
		/// Uses the region's top-left address. Returns null when FeatureFlags.atbg(6096) is true,
		/// when the region has no bounds, or when nothing was appended, for example for other rule
		/// kinds or a Top10 rule without an anchor.
		/// </summary>
		internal string BuildFormulaString()
		{
			if (FeatureFlags.atbg(6096))
			{
				return null;
			}
			int[] bounds = Location.GetBounds();
			if (bounds == null)
			{
				return null;
			}
			int row = bounds[0];
			int column = bounds[1];
			string address = SpreadsheetUtils.FormatCellAddress(row, column);
			StringBuilder stringBuilder = new StringBuilder();
			switch (RuleKind)
			{
			case ItemKind.ContainsBlanks:
				stringBuilder.Append(FeatureFlags.atbh(207480)).Append(address).Append(FeatureFlags.atbh(207504));
				break;
			case ItemKind.NotContainsBlanks:
				stringBuilder.Append(FeatureFlags.atbh(207516)).Append(address).Append(FeatureFlags.atbh(207540));
				break;
			case ItemKind.ContainsErrors:
				stringBuilder.Append(FeatureFlags.atbh(207552)).Append(address).Append(FeatureFlags.atbh(207574));
				break;
			case ItemKind.NotContainsErrors:
				stringBuilder.Append(FeatureFlags.atbh(207580)).Append(address).Append(FeatureFlags.atbh(207610));
				break;
			case ItemKind.TimePeriod:
				switch (GetChartKind())
				{
				case ChartKind.Today:
					stringBuilder.Append(FeatureFlags.atbh(207618)).Append(address).Append(FeatureFlags.atbh(207636));
					break;
				case ChartKind.Yesterday:
					stringBuilder.Append(FeatureFlags.atbh(207662)).Append(address).Append(FeatureFlags.atbh(207680));
					break;
				case ChartKind.Tomorrow:
					stringBuilder.Append(FeatureFlags.atbh(207710)).Append(address).Append(FeatureFlags.atbh(207728));
					break;
				case ChartKind.Last7Days:
					stringBuilder.Append(FeatureFlags.atbh(207758)).Append(address).Append(FeatureFlags.atbh(207800))
						.Append(address)
						.Append(FeatureFlags.atbh(207830));
					break;
				case ChartKind.ThisMonth:
					stringBuilder.Append(FeatureFlags.atbh(207860)).Append(address).Append(FeatureFlags.atbh(207886))
						.Append(address)
						.Append(FeatureFlags.atbh(207934));
					break;
				case ChartKind.LastMonth:
					stringBuilder.Append(FeatureFlags.atbh(207970)).Append(address).Append(FeatureFlags.atbh(207996))
						.Append(address)
						.Append(FeatureFlags.atbh(208054))
						.Append(address)
						.Append(FeatureFlags.atbh(208110))
						.Append(address)
						.Append(FeatureFlags.atbh(208132));
					break;
				case ChartKind.NextMonth:
					stringBuilder.Append(FeatureFlags.atbh(208176)).Append(address).Append(FeatureFlags.atbh(208202))
						.Append(address)
						.Append(FeatureFlags.atbh(208260))
						.Append(address)
						.Append(FeatureFlags.atbh(208316))
						.Append(address)
						.Append(FeatureFlags.atbh(208340));
					break;
				case ChartKind.ThisWeek:
					stringBuilder.Append(FeatureFlags.atbh(208384)).Append(address).Append(FeatureFlags.atbh(208434))
						.Append(address)
						.Append(FeatureFlags.atbh(208506));
					break;
				case ChartKind.LastWeek:
					stringBuilder.Append(FeatureFlags.atbh(208574)).Append(address).Append(FeatureFlags.atbh(208624))
						.Append(address)
						.Append(FeatureFlags.atbh(208712));
					break;
				case ChartKind.NextWeek:
					stringBuilder.Append(FeatureFlags.atbh(208766)).Append(address).Append(FeatureFlags.atbh(208800))
						.Append(address)
						.Append(FeatureFlags.atbh(208890));
					break;
				}
				break;
			case ItemKind.Top10:
			{
				AnchorInfo anchor = PeekArrayFormula();
				// Top/bottom formulas are built only for a single rectangle with an anchor
				// present; PeekArrayFormula avoids creating one.
				if (anchor == null || Location.Rects.Count != 1)
				{
					break;
				}
				string range = BuildRangeList(Location.Rects);
				if (anchor.IsBottom())
				{
					stringBuilder.Append(FeatureFlags.atbh(207024)).Append(range).Append(')')
						.Append('*')
						.Append(anchor.GetRank())
						.Append(FeatureFlags.atbh(207056))
						.Append(anchor.IsPercent() ? FeatureFlags.atbh(207086) : FeatureFlags.atbh(207070))
						.Append(range)
						.Append(',')
						.Append(FeatureFlags.atbh(207102))
						.Append(range)
						.Append(')')
						.Append('*')
						.Append(anchor.GetRank())
						.Append(FeatureFlags.atbh(207126))
						.Append(anchor.IsPercent() ? FeatureFlags.atbh(207150) : FeatureFlags.atbh(207138))
						.Append(range)
						.Append(FeatureFlags.atbh(207162))
						.Append(anchor.IsPercent() ? FeatureFlags.atbh(207178) : FeatureFlags.atbh(207170))
						.Append(address);
				}
				else
				{
					stringBuilder.Append(FeatureFlags.atbh(207186)).Append(anchor.IsPercent() ? FeatureFlags.atbh(207210) : FeatureFlags.atbh(207192))
						.Append(range)
						.Append(FeatureFlags.atbh(207228))
						.Append(anchor.GetRank())
						.Append(FeatureFlags.atbh(207244))
						.Append(range)
						.Append(FeatureFlags.atbh(207262))
						.Append(anchor.IsPercent() ? FeatureFlags.atbh(207280) : FeatureFlags.atbh(207272))
						.Append(address);
				}
				break;
			}
			// Unique uses '=' and duplicate uses '>' against the summed count terms.
			case ItemKind.UniqueValues:
				return BuildCountCondition('=', address);
			case ItemKind.DuplicateValues:
				return BuildCountCondition('>', address);
			case ItemKind.ContainsText:
			{
				string operand = BuildTextOperand();
				if (operand != null)
				{
					stringBuilder.Append(FeatureFlags.atbh(207288)).Append(operand).Append(FeatureFlags.atbh(207332))
						.Append(address)
						.Append(FeatureFlags.atbh(207338));
				}
				break;
			}
			case ItemKind.NotContainsText:
			{
				string operand = BuildTextOperand();
				if (operand != null)
				{
					stringBuilder.Append(FeatureFlags.atbh(207348)).Append(operand).Append(FeatureFlags.atbh(207384))
						.Append(address)
						.Append(FeatureFlags.atbh(207390));
				}
				break;
			}
			case ItemKind.BeginsWith:
			{
				string operand = BuildTextOperand();
				if (operand != null)
				{
					stringBuilder.Append(FeatureFlags.atbh(207398)).Append(address).Append(FeatureFlags.atbh(207414))
						.Append(operand)
						.Append(FeatureFlags.atbh(207428))
						.Append(operand);
				}
				break;
			}
			case ItemKind.EndsWith:
			{
				string operand = BuildTextOperand();
				if (operand != null)
				{
					stringBuilder.Append(FeatureFlags.atbh(207438)).Append(address).Append(FeatureFlags.atbh(207456))
						.Append(operand)
						.Append(FeatureFlags.atbh(207470))
						.Append(operand);
				}
				break;
			}
			}
			if (stringBuilder.Length == 0)
			{
				return null;
			}
			return stringBuilder.ToString();
		}

		private string EscapeText(string text)
		{
			return text.Replace(FeatureFlags.atbh(208962), FeatureFlags.atbh(208968));
		}

		/// <summary>
		/// Appends one count term per rectangle, joined by '+', then the comparison character and a
		/// fixed tail referring to the address. Example: two rectangles give term1+term2 followed
		/// by the comparison.
		/// </summary>
		private string BuildCountCondition(char comparison, string address)
		{
			if (FeatureFlags.atbg(6100))
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append(FeatureFlags.atbh(208976));
			for (int i = 0; i < Location.Rects.Count; i++)
			{
				Extent extent = (Extent)Location.Rects[i];
				stringBuilder.Append(FeatureFlags.atbh(208990));
				AppendRange(extent, stringBuilder);
				stringBuilder.Append(FeatureFlags.atbh(209010)).Append(address).Append(')');
				if (i != Location.Rects.Count - 1)
				{
					stringBuilder.Append('+');
				}
			}
			stringBuilder.Append(comparison).Append(FeatureFlags.atbh(209016)).Append(address)
				.Append(FeatureFlags.atbh(209048));
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Two or more ranges are parenthesized and comma-separated; a single range is left bare,
		/// as Top10 uses it.
		/// </summary>
		private string BuildRangeList(ArrayList ranges)
		{
			if (FeatureFlags.atbg(6104))
			{
				return null;
			}
			StringBuilder stringBuilder = new StringBuilder();
			if (ranges.Count > 1)
			{
				stringBuilder.Append('(');
			}
			for (int i = 0; i < ranges.Count; i++)
			{
				Extent extent = (Extent)ranges[i];
				AppendRange(extent, stringBuilder);
				if (i == ranges.Count - 1)
				{
					break;
				}
				stringBuilder.Append(',');
			}
			if (ranges.Count > 1)
			{
				stringBuilder.Append(')');
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Writes an absolute range and converts zero-based rows to one-based, so rows 0 to 4
		/// appear as 1 and 5.
		/// </summary>
		private void AppendRange(Extent extent, StringBuilder builder)
		{
			builder.Append('$').Append(SpreadsheetUtils.ToColumnLetters(extent.ColumnStart)).Append('$')
				.Append(extent.RowStart + 1)
				.Append(':')
				.Append('$')
				.Append(SpreadsheetUtils.ToColumnLetters(extent.ColumnEnd))
				.Append('$')
				.Append(extent.RowEnd + 1);
		}

		public EntryList2 GetValidations()
		{
			if (validations == null)
			{
				validations = EntryList2.CreateDefault(this);
			}
			return validations;
		}

		internal void SetValidations(EntryList2 value)
		{
			validations = value;
		}

		public BarSettings GetChartData()
		{
			if (chartData == null)
			{
				chartData = BarSettings.CreateDefault(GetFormulaContext().GetWorkbook(), this);
			}
			return chartData;
		}

		internal void SetChartData(BarSettings value)
		{
			chartData = value;
		}

		public SeriesFormat GetDataBinding()
		{
			if (dataBinding == null)
			{
				dataBinding = SeriesFormat.Create(GetFormulaContext().GetWorkbook(), this);
			}
			return dataBinding;
		}

		internal void SetDataBinding(SeriesFormat value)
		{
			dataBinding = value;
		}

		public AnchorInfo GetArrayFormula()
		{
			if (arrayFormula == null)
			{
				arrayFormula = new AnchorInfo();
			}
			return arrayFormula;
		}

		internal void SetArrayFormula(AnchorInfo value)
		{
			arrayFormula = value;
		}

		internal AnchorInfo PeekArrayFormula()
		{
			return arrayFormula;
		}

		public DisplayFlags GetCellFormat()
		{
			if (cellFormat == null)
			{
				cellFormat = new DisplayFlags();
			}
			return cellFormat;
		}

		/// <summary>
		/// Strips the =" prefix and the last character. Example: =\"abc\" (six characters) becomes
		/// abc; text of two characters or fewer is returned unchanged.
		/// </summary>
		public string GetUnquotedValueText()
		{
			string text = GetValueText();
			if (text != null && text != "" && text.Length > 2 && text[0] == '=' && text[1] == '"')
			{
				text = text.Substring(2, text.Length - 3);
			}
			return text;
		}

		public void AssignValueText(string value)
		{
			SetValueText(value);
		}

		public ChartKind GetChartKind()
		{
			return chartKind;
		}

		public void SetChartKind(ChartKind value)
		{
			chartKind = value;
		}

		/// <summary>
		/// True only for icon-set rules whose icon kind is ThreeStars, ThreeTriangles or FiveBoxes.
		/// </summary>
		internal bool IsDataValidationRule()
		{
			bool result = false;
			if (GetRuleKind() == ItemKind.IconSet)
			{
				switch (GetValidations().GetKind())
				{
				default:
					result = false;
					break;
				case BdjKind.ThreeStars:
				case BdjKind.ThreeTriangles:
				case BdjKind.FiveBoxes:
					result = true;
					break;
				}
			}
			return result;
		}

		internal bool IsSimpleRule()
		{
			if (GetRuleKind() == ItemKind.DataBar)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Encodes pending text first so text-only operands are shifted too. The byte setters clear
		/// the cached text, so it is decoded again from the moved bytes. Color-scale, data-bar and
		/// icon-set rules also pass the shift to their threshold cells; other kinds stop after the
		/// operands. Returns at once when FeatureFlags.atbg(6108) is true.
		/// </summary>
		internal void RaiseChange(bool insert, int row, int column)
		{
			if (FeatureFlags.atbg(6108))
			{
				return;
			}
			CellValue rule = this;
			rule.EnsureEncoded();
			if (rule.GetFormulaBytes() != null)
			{
				rule.SetFormulaBytes(ByteTransform.MoveReferences(insert, rule.GetFormulaBytes(), -1, row, column, true));
			}
			if (rule.GetValueBytes() != null)
			{
				rule.SetValueBytes(ByteTransform.MoveReferences(insert, rule.GetValueBytes(), -1, row, column, true));
			}
			switch (rule.RuleKind)
			{
			default:
				return;
			case ItemKind.ColorScale:
				if (rule.GetDataBinding().sourceCell != null)
				{
					rule.GetDataBinding().sourceCell.ApplyTransform(insert, row, column);
				}
				if (rule.GetDataBinding().percentCell != null)
				{
					rule.GetDataBinding().percentCell.ApplyTransform(insert, row, column);
				}
				if (rule.GetDataBinding().primaryCell != null)
				{
					rule.GetDataBinding().primaryCell.ApplyTransform(insert, row, column);
				}
				break;
			case ItemKind.DataBar:
				if (rule.GetChartData().klq != null)
				{
					rule.GetChartData().klq.ApplyTransform(insert, row, column);
				}
				if (rule.GetChartData().klp != null)
				{
					rule.GetChartData().klp.ApplyTransform(insert, row, column);
				}
				break;
			case ItemKind.IconSet:
				for (int i = 0; i < rule.GetValidations().GetEntries().Count; i++)
				{
					CellData entry = rule.GetValidations().GetEntries().GetItem(i);
					entry.ApplyTransform(insert, row, column);
				}
				break;
			}
		}
	}
}
