/*
 * Serializes one CellValue rule into this packet's payload: a rule-code byte, an operator-code
 * byte, two 16-bit operand lengths, the entry's header payload or six zero bytes, then the first
 * operand's tokens and, only for CellIs rules with Between or NotBetween, the second operand's.
 * CellValue.LoadFromBytes reads the same codes and lengths back.
 */
using System;
using aem;
using App.Spreadsheet2;
using Cells3;
using Config2;
using mt;
using Network.Packets;
using Runtime3;

namespace App.Spreadsheet.Records
{
	internal class FormulaRecord : PacketBase
	{
		internal FormulaRecord()
		{
			Bootstrap.SLV0fFIsptsZtjvFft17();
			SetPacketId(433);
		}

		/// <summary>
		/// The first two bytes of each operand array are skipped and only the rest is copied.
		/// Nothing is built when FeatureFlags.atbg(6112) is true.
		/// </summary>
		internal void WriteRecord(CellEntry entry)
		{
			if (FeatureFlags.atbg(6112))
			{
				return;
			}
			CellValue source = entry.Source;
			// Six fixed bytes plus the header, or twelve with no header. Example: no header and a
			// seven-byte formula array give 12 + 5 = 17.
			int length = ((entry.Header != null) ? (entry.Header.GetPayloadLength() + 6) : 12);
			int formulaLength = 0;
			int valueLength = 0;
			ItemKind ruleKind = source.RuleKind;
			DataType valueKind = source.ValueKind;
			byte[] formula = null;
			// Raw bytes on the entry take precedence and force the rule to be written as an
			// expression.
			if (entry.RawData != null)
			{
				ruleKind = ItemKind.Expression;
				formula = entry.RawData;
			}
			else
			{
				source.EnsureEncoded();
				formula = source.GetFormulaBytes();
			}
			if (ruleKind == ItemKind.Expression)
			{
				// Expression rules carry no operator, so byte 1 becomes 0.
				valueKind = DataType.None;
			}
			length += formula.Length - 2;
			formulaLength = formula.Length - 2;
			if (ruleKind == ItemKind.CellIs && source.GetValueBytes() != null && (valueKind == DataType.Between || valueKind == DataType.NotBetween))
			{
				length += source.GetValueBytes().Length - 2;
				valueLength = source.GetValueBytes().Length - 2;
			}
			SetPayloadLength((short)length);
			Payload = new byte[GetPayloadLength()];
			int offset = 0;
			switch (ruleKind)
			{
			case ItemKind.CellIs:
				Payload[offset] = 1;
				break;
			case ItemKind.Expression:
				Payload[offset] = 2;
				break;
			}
			Payload[offset + 1] = MapValueKindToCode(valueKind);
			offset += 2;
			Array.Copy(BitConverter.GetBytes((short)formulaLength), 0, Payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((short)valueLength), 0, Payload, offset + 2, 2);
			offset += 4;
			if (entry.Header != null)
			{
				Array.Copy(entry.Header.GetPayload(), 0, Payload, offset, entry.Header.GetPayloadLength());
				offset += entry.Header.GetPayloadLength();
			}
			else
			{
				// The new payload is zero-filled, so a missing header leaves six zero bytes.
				offset += 6;
			}
			Array.Copy(formula, 2, Payload, offset, formula.Length - 2);
			offset += formula.Length - 2;
			if (ruleKind != ItemKind.CellIs || source.GetValueBytes() == null || (valueKind != DataType.Between && valueKind != DataType.NotBetween))
			{
				return;
			}
			byte[] value = source.GetValueBytes();
			Array.Copy(value, 2, Payload, offset, value.Length - 2);
			offset += value.Length - 2;
		}

		internal static byte MapValueKindToCode(DataType valueKind)
		{
			switch (valueKind)
			{
			case DataType.Between:
				return 1;
			case DataType.Equal:
				return 3;
			case DataType.GreaterThan:
				return 5;
			case DataType.GreaterOrEqual:
				return 7;
			case DataType.NotBetween:
				return 2;
			case DataType.NotEqual:
				return 4;
			case DataType.LessThan:
				return 6;
			case DataType.LessOrEqual:
				return 8;
			default:
				return 0;
			}
		}
	}
}
