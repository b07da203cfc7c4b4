using System;
using aaq;
using abf;
using aem;
using ajs;
using bdj;
using blv;
using bko;
using bty;
using bvj;
using che;
using ck;
using Flags3;
using k;
using mt;
using rv;
using tg;
using Types;

namespace atu
{
	/// <summary>
	/// Codes of the binary workbook records: turns the numbers the records hold into the model's
	/// enums and back. Unknown codes give the enum's first or empty value, and unknown values
	/// write 0.
	/// </summary>
	internal static class Codec
	{
		/// <summary>
		/// Comparison operator of a conditional format rule: 1 between to 8 less or equal, the same
		/// numbers as the operator's values. Anything else gives None.
		/// </summary>
		internal static DataType ToConditionOperator(int code)
		{
			if (code >= 1 && code <= 8)
			{
				return (DataType)code;
			}
			return DataType.None;
		}

		internal static int EncodeConditionOperator(DataType kind)
		{
			int code = (int)kind;
			if (code >= 1 && code <= 8)
			{
				return code;
			}
			return 0;
		}

		/// <summary>
		/// Vertical alignment code of a format: 0 top, 1 center, 2 bottom, 3 justify, 4
		/// distributed. Other values write 0.
		/// </summary>
		internal static int EncodeTextAlignment(LineStyle alignment)
		{
			switch (alignment)
			{
				case LineStyle.Center:
					return 1;
				case LineStyle.Bottom:
					return 2;
				case LineStyle.Justify:
					return 3;
				case LineStyle.Distributed:
					return 4;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Horizontal alignment code of a format: 0 general, 1 left, 2 center, 3 right, 4 fill,
		/// 5 justify, 6 center across selection, 7 distributed. Other values write 0.
		/// </summary>
		internal static int EncodeHorizontalAlignment(LineStyle alignment)
		{
			switch (alignment)
			{
				case LineStyle.Left:
					return 1;
				case LineStyle.Center:
					return 2;
				case LineStyle.Right:
					return 3;
				case LineStyle.Fill:
					return 4;
				case LineStyle.Justify:
					return 5;
				case LineStyle.CenterAcross:
					return 6;
				case LineStyle.Distributed:
					return 7;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Border line style code, 0 none to 13 slanted dash-dot, the same numbers as the style's
		/// values. Other values write 0.
		/// </summary>
		internal static int EncodeLineStyle(BorderLineStyle style)
		{
			int code = (int)style;
			if (code >= 0 && code <= 13)
			{
				return code;
			}
			return 0;
		}

		/// <summary>
		/// Icon set of a conditional format, 0 three arrows to 19 five boxes. Other codes read as
		/// three arrows, which writes back as 0.
		/// </summary>
		internal static BdjKind ToScope(int code)
		{
			if (code >= 0 && code <= 19)
			{
				return (BdjKind)code;
			}
			return BdjKind.ThreeArrows;
		}

		internal static int EncodeScopeTarget(BdjKind kind)
		{
			int code = (int)kind;
			if (code >= 0 && code <= 19)
			{
				return code;
			}
			return 0;
		}

		/// <summary>
		/// Calendar of a filter's value list: 1 to 12, in the order LookupIdWriter.MapLookupId
		/// numbers the names. 0 and unknown codes give null.
		/// </summary>
		internal static string ToLabel(int code)
		{
			switch (code)
			{
				case 1:
					return Config2.FeatureFlags.atbh(0x60A96);
				case 2:
					return Config2.FeatureFlags.atbh(0x60AAC);
				case 3:
					return Config2.FeatureFlags.atbh(0x60AC6);
				case 4:
					return Config2.FeatureFlags.atbh(0x60AD4);
				case 5:
					return Config2.FeatureFlags.atbh(0x60AE4);
				case 6:
					return Config2.FeatureFlags.atbh(0x60AF2);
				case 7:
					return Config2.FeatureFlags.atbh(0x60B00);
				case 8:
					return Config2.FeatureFlags.atbh(0x60B0C);
				case 9:
					return Config2.FeatureFlags.atbh(0x60B1C);
				case 10:
					return Config2.FeatureFlags.atbh(0x60B42);
				case 11:
					return Config2.FeatureFlags.atbh(0x60B64);
				case 12:
					return Config2.FeatureFlags.atbh(0x60B90);
				default:
					return null;
			}
		}

		/// <summary>
		/// Dynamic filter type: 0 none, 1 above and 2 below average, then 8 tomorrow to 39
		/// December (codes 3 to 7 are unused). Unknown codes give None.
		/// </summary>
		internal static Alignment ToDateOperator(int code)
		{
			if (code == 1 || code == 2)
			{
				return (Alignment)code;
			}
			if (code >= 8 && code <= 39)
			{
				return (Alignment)(code - 5);
			}
			return Alignment.None;
		}

		internal static int EncodeFilterKind(Alignment kind)
		{
			int value = (int)kind;
			if (value == 1 || value == 2)
			{
				return value;
			}
			if (value >= (int)Alignment.Tomorrow && value <= (int)Alignment.December)
			{
				return value + 5;
			}
			return 0;
		}

		/// <summary>
		/// Operator of a custom filter criterion: 1 less, 2 equal, 3 less or equal, 4 greater,
		/// 5 not equal, 6 greater or equal. Other codes give None.
		/// </summary>
		internal static CriterionOperator ToComparison(byte code)
		{
			switch (code)
			{
				case 1:
					return CriterionOperator.LessThan;
				case 2:
					return CriterionOperator.Equal;
				case 3:
					return CriterionOperator.LessOrEqual;
				case 4:
					return CriterionOperator.GreaterThan;
				case 5:
					return CriterionOperator.NotEqual;
				case 6:
					return CriterionOperator.GreaterOrEqual;
				default:
					return CriterionOperator.None;
			}
		}

		internal static byte EncodeComparison(CriterionOperator op)
		{
			switch (op)
			{
				case CriterionOperator.LessThan:
					return 1;
				case CriterionOperator.Equal:
					return 2;
				case CriterionOperator.LessOrEqual:
					return 3;
				case CriterionOperator.GreaterThan:
					return 4;
				case CriterionOperator.NotEqual:
					return 5;
				case CriterionOperator.GreaterOrEqual:
					return 6;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Date-time grouping of a date filter item: 0 year to 5 second. Other codes give Year.
		/// </summary>
		internal static AreaKind ToDatePrecision(int code)
		{
			if (code >= 0 && code <= 5)
			{
				return (AreaKind)code;
			}
			return AreaKind.Year;
		}

		internal static int EncodeDatePrecision(AreaKind kind)
		{
			int code = (int)kind;
			if (code >= 0 && code <= 5)
			{
				return code;
			}
			return 0;
		}

		/// <summary>
		/// Reads the rule kind of a conditional format rule record: its type (1 cell value,
		/// 2 expression, 3 color scale, 4 data bar, 5 top N, 6 icon set), its template and the
		/// template's parameter, the reverse of what LoginPackets.AuthPacket writes. The top-N
		/// flags are bits 8 and 16 of byte 28.
		/// </summary>
		internal static void ReadRuleKind(byte[] data, int type, int template, int parameter, App.Spreadsheet2.CellValue value)
		{
			switch (type)
			{
				case 1:
					value.SetRuleKind(ItemKind.CellIs);
					break;
				case 3:
					value.SetRuleKind(ItemKind.ColorScale);
					break;
				case 4:
					value.SetRuleKind(ItemKind.DataBar);
					break;
				case 5:
				{
					value.SetRuleKind(ItemKind.Top10);
					bbu.AnchorInfo top = value.GetArrayFormula();
					top.SetRank(parameter);
					top.SetPercent((data[28] & 8) != 0);
					top.SetBottom((data[28] & 16) != 0);
					break;
				}
				case 6:
					value.SetRuleKind(ItemKind.IconSet);
					break;
				case 2:
					switch (template)
					{
						case 7:
							value.SetRuleKind(ItemKind.UniqueValues);
							break;
						case 27:
							value.SetRuleKind(ItemKind.DuplicateValues);
							break;
						case 8:
							switch (parameter)
							{
								case 1:
									value.SetRuleKind(ItemKind.NotContainsText);
									break;
								case 2:
									value.SetRuleKind(ItemKind.BeginsWith);
									break;
								case 3:
									value.SetRuleKind(ItemKind.EndsWith);
									break;
								default:
									value.SetRuleKind(ItemKind.ContainsText);
									break;
							}
							break;
						case 9:
							value.SetRuleKind(ItemKind.ContainsBlanks);
							break;
						case 10:
							value.SetRuleKind(ItemKind.NotContainsBlanks);
							break;
						case 11:
							value.SetRuleKind(ItemKind.ContainsErrors);
							break;
						case 12:
							value.SetRuleKind(ItemKind.NotContainsErrors);
							break;
						case 15:
						case 16:
						case 17:
						case 18:
						case 19:
						case 20:
						case 21:
						case 22:
						case 23:
						case 24:
							value.SetRuleKind(ItemKind.TimePeriod);
							value.SetChartKind(ToTimePeriod(template));
							break;
						case 25:
						case 26:
						case 29:
						case 30:
						{
							value.SetRuleKind(ItemKind.AboveAverage);
							DisplayOptions.DisplayFlags format = value.GetCellFormat();
							format.Enabled = template == 25 || template == 29;
							format.Locked = template == 29 || template == 30;
							if (!format.Locked)
							{
								format.Level = parameter;
							}
							break;
						}
						default:
							value.SetRuleKind(ItemKind.Expression);
							break;
					}
					break;
				default:
					value.SetRuleKind(ItemKind.Expression);
					break;
			}
		}

		/// <summary>
		/// Time period of a date-occurring rule from its template, 15 to 24.
		/// </summary>
		private static ChartKind ToTimePeriod(int template)
		{
			switch (template)
			{
				case 16:
					return ChartKind.Tomorrow;
				case 17:
					return ChartKind.Yesterday;
				case 18:
					return ChartKind.Last7Days;
				case 19:
					return ChartKind.LastMonth;
				case 20:
					return ChartKind.NextMonth;
				case 21:
					return ChartKind.ThisWeek;
				case 22:
					return ChartKind.NextWeek;
				case 23:
					return ChartKind.LastWeek;
				case 24:
					return ChartKind.ThisMonth;
				default:
					return ChartKind.Today;
			}
		}

		/// <summary>
		/// Type of a conditional format value object: 1 number, 2 lowest, 3 highest, 4 percent,
		/// 5 percentile, 6 formula, 7 and 8 the automatic lowest and highest. The model numbers
		/// them 0 number, 1 lowest, 2 highest, 3 formula, 4 percent, 5 percentile, 6 and 7
		/// automatic.
		/// </summary>
		internal static btf.BtfKind ToValueObjectKind(int code)
		{
			switch (code)
			{
				case 2:
					return btf.BtfKind.Min;
				case 3:
					return btf.BtfKind.Max;
				case 4:
					return (btf.BtfKind)4;
				case 5:
					return (btf.BtfKind)5;
				case 6:
					return (btf.BtfKind)3;
				case 7:
					return btf.BtfKind.AutoMin;
				case 8:
					return btf.BtfKind.AutoMax;
				default:
					return (btf.BtfKind)0;
			}
		}

		/// <summary>
		/// The record code of a value object's type, the reverse of ToValueObjectKind.
		/// </summary>
		internal static int EncodeValueObjectKind(btf.BtfKind kind)
		{
			switch ((int)kind)
			{
				case 1:
					return 2;
				case 2:
					return 3;
				case 3:
					return 6;
				case 4:
					return 4;
				case 5:
					return 5;
				case 6:
					return 7;
				case 7:
					return 8;
				default:
					return 1;
			}
		}

		/// <summary>
		/// Type of a table: 0 worksheet, 1 XML map, 2 query table.
		/// </summary>
		internal static object ToTableType(int code)
		{
			return (jp.MarkerKind)code;
		}

		/// <summary>
		/// Totals row function of a table column, 0 none to 9 custom, by number.
		/// </summary>
		internal static StyleKind ToTotalsFunction(int code)
		{
			return (StyleKind)code;
		}

		/// <summary>
		/// Source type of a pivot cache: 0 worksheet, 1 external, 2 consolidation, 3 scenario,
		/// which the model numbers from 1.
		/// </summary>
		internal static BitDepth ToPivotSourceType(int code)
		{
			return (BitDepth)(code + 1);
		}

		/// <summary>
		/// Grouping of a pivot field range: 0 numeric, 1 seconds to 7 years, by number.
		/// </summary>
		internal static CellKind ToFieldGrouping(byte code)
		{
			return (CellKind)code;
		}

		/// <summary>
		/// Pivot item type: 0 data, 1 the automatic subtotal, 2 sum to 12 population variance,
		/// each subtotal function one bit from bit 1 on.
		/// </summary>
		internal static AccessFlag ToAccessFlag(byte code)
		{
			if (code == 0 || code > 14)
			{
				return AccessFlag.None;
			}
			return (AccessFlag)(1 << (code - 1));
		}

		/// <summary>
		/// Type of a pivot field filter, by number (0 none).
		/// </summary>
		internal static EntryOptions ToCellStyle(int code)
		{
			return (EntryOptions)code;
		}

		/// <summary>
		/// Assignment mode of a session host, by number.
		/// </summary>
		internal static OverloadKind ToSessionMode(int code)
		{
			return (OverloadKind)code;
		}

		/// <summary>
		/// Fill pattern code, 0 none to 18 the finest grey, the same numbers as the pattern's
		/// values. Other values write 0.
		/// </summary>
		internal static int EncodeFillPattern(BorderStyle2 pattern)
		{
			int code = (int)pattern;
			if (code >= 0 && code <= 18)
			{
				return code;
			}
			return 0;
		}

		/// <summary>
		/// Underline code of a font: 1 single, 2 double, 0x21 single and 0x22 double accounting,
		/// 0 none.
		/// </summary>
		internal static int EncodeNumberFormat(UnderlineStyle underline)
		{
			switch (underline)
			{
				case UnderlineStyle.Single:
					return 1;
				case UnderlineStyle.Double:
					return 2;
				case UnderlineStyle.SingleAccounting:
					return 0x21;
				case UnderlineStyle.DoubleAccounting:
					return 0x22;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Code of the label App.Formatting2.CellFormat.GetUnderlineLabel gives: 1 for its first
		/// label, 2 for its second, 0 for none.
		/// </summary>
		internal static byte EncodeUnderline(string label)
		{
			if (label == null)
			{
				return 0;
			}
			if (label == Config2.FeatureFlags.atbh(105760))
			{
				return 1;
			}
			if (label == Config2.FeatureFlags.atbh(105774))
			{
				return 2;
			}
			return 0;
		}

		// The same maps under the names other record classes call them by.
	}
}
