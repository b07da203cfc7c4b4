/*
 * Serializes one rule-style cell value into record 463. The payload is a 42-byte header followed
 * by a length-prefixed text and the optional formula and value byte arrays. The size is worked out
 * first from those same three parts, so the payload is allocated once and then filled in order.
 * The value's kind picks the type codes at bytes 0 and 4, and sometimes a detail at byte 16.
 * Revision, style index, a flag byte and the two array lengths sit at fixed header offsets.
 */
using System;

namespace LoginPackets
{
    internal class AuthPacket : bpa.PacketBase
    {
        internal AuthPacket()
        {
            lht = 463;
        }

        internal void SerializeAuth(App.Spreadsheet2.CellValue value)
        {
            // Worked size: a 42-byte header, 10 formula bytes, no value bytes and the text "abc"
            // give 42 + 10 + (4 + 6) = 62.
            int size = 42;
            byte[] formulaBytes = null;
            byte[] valueBytes = null;
            aem.ItemKind kind = value.GetRuleKind();
            formulaBytes = value.GetFormulaBytes();
            valueBytes = value.GetValueBytes();
            string text = value.GetUnquotedValueText();

            bool flag3 = formulaBytes != null;
            if (flag3)
            {
                size += formulaBytes.Length;
            }

            bool flag4 = valueBytes != null;
            if (flag4)
            {
                size += valueBytes.Length;
            }

            bool flag6 = text != null;
            if (flag6)
            {
                // Reserves a 4-byte prefix plus two bytes per character. A null text still costs 4
                // bytes, which are later filled with four 0xFF bytes.
                size += 4 + text.Length * 2;
            }
            else
            {
                size += 4;
            }

            lhs = new byte[size];
            // Bytes 0 and 4 together identify the rule. Several kinds share byte 0 value 2 and
            // differ only in byte 4, and a kind not listed here leaves both bytes zero.
            switch (kind)
            {
                case aem.ItemKind.aom:
                    lhs[0] = 1;
                    lhs[4] = 0;
                    // Byte 16 holds: the encoded operator for this kind, the array formula rank
                    // for aor, a fixed 0 to 3 for aou to aox, and a 4-byte level for apd.
                    lhs[16] = (byte)atu.Codec.EncodeConditionOperator(value.GetValueKind());
                    break;
                case aem.ItemKind.aon:
                    lhs[0] = 2;
                    lhs[4] = 0;
                    break;
                case aem.ItemKind.aoo:
                    lhs[0] = 3;
                    lhs[4] = 2;
                    break;
                case aem.ItemKind.aop:
                    lhs[0] = 4;
                    lhs[4] = 3;
                    break;
                case aem.ItemKind.aoq:
                    lhs[0] = 6;
                    lhs[4] = 4;
                    break;
                case aem.ItemKind.aor:
                    lhs[0] = 5;
                    lhs[4] = 5;
                    lhs[16] = (byte)value.GetArrayFormula().GetRank();
                    break;
                case aem.ItemKind.aos:
                    lhs[0] = 2;
                    lhs[4] = 7;
                    break;
                case aem.ItemKind.aot:
                    lhs[0] = 2;
                    lhs[4] = 27;
                    break;
                case aem.ItemKind.aou:
                    lhs[0] = 2;
                    lhs[4] = 8;
                    lhs[16] = 0;
                    break;
                case aem.ItemKind.aov:
                    lhs[0] = 2;
                    lhs[4] = 8;
                    lhs[16] = 1;
                    break;
                case aem.ItemKind.aow:
                    lhs[0] = 2;
                    lhs[4] = 8;
                    lhs[16] = 2;
                    break;
                case aem.ItemKind.aox:
                    lhs[0] = 2;
                    lhs[4] = 8;
                    lhs[16] = 3;
                    break;
                case aem.ItemKind.aoy:
                    lhs[0] = 2;
                    lhs[4] = 9;
                    break;
                case aem.ItemKind.aoz:
                    lhs[0] = 2;
                    lhs[4] = 10;
                    break;
                case aem.ItemKind.apa:
                    lhs[0] = 2;
                    lhs[4] = 11;
                    break;
                case aem.ItemKind.apb:
                    lhs[0] = 2;
                    lhs[4] = 12;
                    break;
                case aem.ItemKind.apc:
                    // Chart kinds map to byte 4 values between 15 and 24. An unlisted chart kind
                    // gets 15, the same as iwt.
                    switch (value.GetChartKind())
                    {
                        default:
                            lhs[0] = 2;
                            lhs[4] = 15;
                            break;
                        case tg.ChartKind.iwt:
                            lhs[0] = 2;
                            lhs[4] = 15;
                            break;
                        case tg.ChartKind.iwu:
                            lhs[0] = 2;
                            lhs[4] = 17;
                            break;
                        case tg.ChartKind.iwv:
                            lhs[0] = 2;
                            lhs[4] = 16;
                            break;
                        case tg.ChartKind.iww:
                            lhs[0] = 2;
                            lhs[4] = 18;
                            break;
                        case tg.ChartKind.iwx:
                            lhs[0] = 2;
                            lhs[4] = 24;
                            break;
                        case tg.ChartKind.iwy:
                            lhs[0] = 2;
                            lhs[4] = 19;
                            break;
                        case tg.ChartKind.iwz:
                            lhs[0] = 2;
                            lhs[4] = 20;
                            break;
                        case tg.ChartKind.ixa:
                            lhs[0] = 2;
                            lhs[4] = 21;
                            break;
                        case tg.ChartKind.ixb:
                            lhs[0] = 2;
                            lhs[4] = 23;
                            break;
                        case tg.ChartKind.ixc:
                            lhs[0] = 2;
                            lhs[4] = 22;
                            break;
                    }
                    break;
                case aem.ItemKind.apd:
                    {
                        // Level fills bytes 16 to 19. Enabled and Locked together choose byte 4:
                        // enabled gives 29 if locked and 25 if not; disabled gives 30 if locked
                        // and 26 if not.
                        DisplayOptions.DisplayFlags format = value.GetCellFormat();
                        Array.Copy(BitConverter.GetBytes(format.Level), 0, lhs, 16, 4);
                        bool flag7 = format.Enabled;
                        if (flag7)
                        {
                            bool flag8 = format.Locked;
                            if (flag8)
                            {
                                lhs[0] = 2;
                                lhs[4] = 29;
                            }
                            else
                            {
                                lhs[0] = 2;
                                lhs[4] = 25;
                            }
                        }
                        else
                        {
                            bool flag9 = format.Locked;
                            if (flag9)
                            {
                                lhs[0] = 2;
                                lhs[4] = 30;
                            }
                            else
                            {
                                lhs[0] = 2;
                                lhs[4] = 26;
                            }
                        }

                        break;
                    }
            }

            // Revision and style index fill bytes 8 to 15, which no case above writes.
            Array.Copy(BitConverter.GetBytes(value.GetRevision()), 0, lhs, 8, 4);
            Array.Copy(BitConverter.GetBytes(value.GetStyleIndex()), 0, lhs, 12, 4);
            // Flag byte at offset 28: 2 when enabled, 8 for a percent array formula, 16 for a
            // bottom one. For example, enabled plus bottom gives 18. Both array-formula checks
            // accept a null array formula.
            byte b = 0;
            bool flag10 = value.GetIsEnabled();
            if (flag10)
            {
                b |= 2;
            }

            bool flag11 = value.GetArrayFormula() != null && value.GetArrayFormula().IsPercent();
            if (flag11)
            {
                b |= 8;
            }

            bool flag12 = value.GetArrayFormula() != null && value.GetArrayFormula().IsBottom();
            if (flag12)
            {
                b |= 16;
            }

            lhs[28] = b;
            bool flag17 = formulaBytes != null;
            if (flag17)
            {
                // The header stores the array's length here as 4 bytes.
                Array.Copy(BitConverter.GetBytes(formulaBytes.Length), 0, lhs, 30, 4);
            }

            bool flag18 = valueBytes != null;
            if (flag18)
            {
                // Same 4-byte length as the formula bytes, at header offset 34.
                Array.Copy(BitConverter.GetBytes(valueBytes.Length), 0, lhs, 34, 4);
            }

            // The variable part starts right after the 42-byte header. It holds the text (or the
            // 0xFF marker), then the formula bytes, then the value bytes, matching the lengths
            // stored at 30 and 34.
            int offset = 42;
            bool flag20 = text != null;
            if (flag20)
            {
                // offset is passed by ref so the writer can move it past the text before the
                // arrays are copied after it.
                Records9.RecordSerializer.WritePrefixedString(lhs, ref offset, text);
            }
            else
            {
                byte[] emptyMarker = new byte[]
                {
                    byte.MaxValue,
                    byte.MaxValue,
                    byte.MaxValue,
                    byte.MaxValue
                };
                Array.Copy(emptyMarker, 0, lhs, offset, 4);
                offset += 4;
            }

            bool flag21 = formulaBytes != null;
            if (flag21)
            {
                Array.Copy(formulaBytes, 0, lhs, offset, formulaBytes.Length);
                offset += formulaBytes.Length;
            }

            bool flag22 = valueBytes != null;
            if (flag22)
            {
                Array.Copy(valueBytes, 0, lhs, offset, valueBytes.Length);
                offset += valueBytes.Length;
            }
        }
    }
}
