/*
 * Builds a binary record with id 158 that describes one ColumnFilter, starting from a 24-byte
 * payload. ParseRecord picks the layout. Simple text lists and value or custom filters go through
 * BuildStyleRecord, which fills two ten-byte criterion slots at offsets 4 and 14 and appends
 * unmatched strings after byte 24. Other text lists keep a fixed payload and hand their details to
 * a CompositeRecord, which WriteTo writes directly after this record. The font and background
 * color tables share the seven colorIndexes values and are built on first use.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Data.Common;
using blv;
using BinaryIo;
using Config2;
using Encoding2;
using Grid.Filters;
using Kinds;
using Markup2;
using Network.Packets;
using Runtime3;
using ValueFilters;
using Writers3;

namespace Formula
{
    /// <summary>
    /// 写属性单元格二进制信息记录类型
    /// </summary>
    internal class FormulaRecord : PacketBase
    {
        /// <summary>
        /// Color indexes shared by both tables: the key at position i in a CreateColorTable call
        /// receives the value at position i here.
        /// </summary>
        private static readonly int[] colorIndexes = new int[] { 7, 42, 29, 0, 36, 23, 15 };

        /// <summary>
        /// Font text to color index table, filled by FontColors on first request.
        /// </summary>
        private static Dictionary<string, int> fontColors;

        /// <summary>
        /// Background table, built like fontColors but from its own seven keys.
        /// </summary>
        private static Dictionary<string, int> backColors;

        /// <summary>
        /// Nested record for text filters that ParseRecord cannot reduce to the style layout; when
        /// it is null, WriteTo writes only this record.
        /// </summary>
        private CompositeRecord filterRecord;

        /// <summary>
        /// 写属性单元格二进制信息记录类型
        /// </summary>
        internal FormulaRecord()
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
            // Packet id and starting payload length; ParseRecord resets the length and
            // BuildStyleRecord may grow it before each payload is allocated.
            this.SetPacketId(158);
            this.SetPayloadLength(24);
        }

        internal override void WriteTo(ByteStreamWriter writer)
        {
            // Base record first, then the nested one, so the nested record follows directly in the
            // stream.
            base.WriteTo(writer);
            if (this.filterRecord != null)
            {
                this.filterRecord.WriteTo(writer);
            }
        }

        private static Dictionary<string, int> CreateColorTable(params int[] keyIds)
        {
            // Capacity follows colorIndexes, and keyIds is read into it position by position, so a
            // call passes no more than seven ids; both shown calls pass exactly seven.
            Dictionary<string, int> table = new Dictionary<string, int>(colorIndexes.Length);
            for (int i = 0; i < keyIds.Length; i++)
            {
                table.Add(FeatureFlags.atbh(keyIds[i]), colorIndexes[i]);
            }
            return table;
        }

        private static Dictionary<string, int> FontColors()
        {
            if (fontColors == null)
            {
                fontColors = CreateColorTable(221632, 221650, 221662, 221678, 221694, 221708, 221722);
            }
            return fontColors;
        }

        private static Dictionary<string, int> BackColors()
        {
            if (backColors == null)
            {
                backColors = CreateColorTable(221740, 221758, 221770, 221786, 221802, 221816, 221830);
            }
            return backColors;
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        [FlagAttribute(true)]
        internal void ParseRecord(ColumnFilter cellFormat)
        {
            // Nothing is rebuilt when this check returns true, so the previous payload and
            // filterRecord stay in place.
            if (FeatureFlags.atbg(7356))
            {
                return;
            }
            // Clearing filterRecord and restoring 24 first means a reused record keeps nothing
            // from the previous filter, including any length added for appended text.
            this.filterRecord = null;
            this.SetPayloadLength(24);
            switch (cellFormat.GetKind())
            {
                case EntryKind.Text:
                    ValueFilterList values = (ValueFilterList)cellFormat.GetPayload();
                    // An empty list goes straight to the style layout.
                    if (values.Count < 1)
                    {
                        this.BuildStyleRecord(new TaggedValue(cellFormat));
                        return;
                    }
                    switch (values.Count)
                    {
                        case 0:
                            this.BuildStyleRecord(new TaggedValue(cellFormat));
                            return;
                        case 1:
                            // The style layout still fits one string value with blanks disallowed,
                            // or (next case) two string values with blanks disallowed. Three or
                            // more values, a non-string value or allowed blanks fall through to
                            // the composite record.
                            if ((!values.AllowBlanks() && (values.GetValue(0) is string)))
                            {
                                this.BuildStyleRecord(new TaggedValue(cellFormat));
                                return;
                            }
                            break;
                        case 2:
                            if (((!values.AllowBlanks() && (values.GetValue(0) is string)) && (values.GetValue(1) is string)))
                            {
                                this.BuildStyleRecord(new TaggedValue(cellFormat));
                                return;
                            }
                            break;
                    }
                    // The composite record carries the list itself; this record keeps only the
                    // fixed 24-byte payload written below.
                    this.filterRecord = new CompositeRecord();
                    this.filterRecord.BuildRecord(cellFormat);
                    break;
                // The Default kind, and any kind not listed here, also ends with that fixed
                // payload.
                case EntryKind.Default:
                    break;
                case EntryKind.Value:
                case EntryKind.Custom:
                    this.BuildStyleRecord(new TaggedValue(cellFormat));
                    return;
            }
            // Byte 0 takes the low eight bits of the filter index and four other bytes get
            // constant values; the rest stay zero.
            this.Payload = new byte[this.GetPayloadLength()];
            this.Payload[0] = (byte)cellFormat.GetIndex();
            this.Payload[2] = 1;
            this.Payload[5] = 2;
            this.Payload[12] = 40;
            this.Payload[13] = 0x40;
        }

        /// <summary>
        /// 设置属性
        /// </summary>
        /// <param name="cellFormat"></param>
        [FlagAttribute(true)]
        private void BuildStyleRecord(TaggedValue cellFormat)
        {
            // Returns when this check is true, and then Payload is not reallocated for this
            // filter.
            if (FeatureFlags.atbg(7360))
            {
                return;
            }
            // red and blue stay -1 unless the font or back text is found in its color table; -1
            // later means the value itself is written and its text is appended.
            int red = -1;
            int blue = -1;
            string hexFont = null;
            string hexBack = null;
            int colorIndex;
            // Text values are examined only when the filter has no extra part; with an extra part
            // the length stays 24 and nothing is appended.
            if (!cellFormat.HasExtra())
            {
                if (cellFormat.ajit != CriterionOperator.Miss && cellFormat.PrimaryValue != null && cellFormat.PrimaryValue is string)
                {
                    hexFont = (string)cellFormat.PrimaryValue;
                    // A table match needs a leading '#' and an exact key. It stores the
                    // colorIndexes value in red and does not grow the length.
                    if (hexFont.Length > 0 && hexFont[0] == '#' && FontColors().TryGetValue(hexFont, out colorIndex))
                    {
                        red = colorIndex;
                    }
                    else
                    {
                        // Text not found in the table is appended after the fixed part as a marker
                        // byte plus UTF-16 characters: "abc" adds 1 + 6 = 7 bytes, taking 24 to
                        // 31. ParseRecord resets the length to 24 first; back text adds to it.
                        this.SetPayloadLength((short)(this.GetPayloadLength() + (2 * hexFont.Length) + 1));
                    }
                }
                if (cellFormat.SecondaryKind != CriterionOperator.Miss && cellFormat.SecondaryValue != null && cellFormat.SecondaryValue is string)
                {
                    hexBack = (string)cellFormat.SecondaryValue;
                    if (hexBack.Length > 0 && hexBack[0] == '#' && BackColors().TryGetValue(hexBack, out colorIndex))
                    {
                        blue = colorIndex;
                    }
                    else
                    {
                        // Back text grows the length the same way; when both texts are unmatched,
                        // the back text follows the font text.
                        this.SetPayloadLength((short)(this.GetPayloadLength() + (2 * hexBack.Length) + 1));
                    }
                }
            }
            // Allocated at the final length computed above, so the appended strings fit exactly.
            this.Payload = new byte[this.GetPayloadLength()];
            this.Payload[0] = (byte)cellFormat.Ordinal;
            // Bytes 2 and 3 get the first two bytes of BitConverter's form of ajis.
            Array.Copy(BitConverter.GetBytes(cellFormat.ajis), 0, this.Payload, 2, 2);
            if (!cellFormat.HasExtra() || (cellFormat.PrimaryValue != null))
            {
                // With no primary value, byte 2 is overwritten with 4. Byte 4 is set from ajit
                // only for Clear or OutputPrint; any other operator leaves it zero.
                if (cellFormat.PrimaryValue == null)
                {
                    this.Payload[2] = 4;
                    switch (cellFormat.ajit)
                    {
                        case CriterionOperator.Clear:
                            this.Payload[4] = 12;
                            break;

                        case CriterionOperator.OutputPrint:
                            this.Payload[4] = 14;
                            break;
                    }
                    this.Payload[5] = 2;
                }
                else
                {
                    // Each criterion fills a ten-byte slot, the primary at 4 to 13 and the
                    // secondary at 14 to 23, which ends exactly where appended text starts.
                    if (cellFormat.ajit != CriterionOperator.Miss)
                    {
                        this.WriteColorItem(4, cellFormat.ajit, cellFormat.PrimaryValue, red);
                    }
                    if (cellFormat.SecondaryKind != CriterionOperator.Miss)
                    {
                        this.WriteColorItem(14, cellFormat.SecondaryKind, cellFormat.SecondaryValue, blue);
                    }
                    int startIndex = 24;
                    // Each appended string is a marker byte 1 followed by its UTF-16 bytes;
                    // startIndex moves past both, so the back text lands directly after the font
                    // text.
                    if (((red == -1) && (hexFont != null)))
                    {
                        this.Payload[24] = 1;
                        Array.Copy(Encoding.Unicode.GetBytes(hexFont), 0, this.Payload, startIndex + 1, hexFont.Length * 2);
                        startIndex += 1 + (hexFont.Length * 2);
                    }
                    if ((blue == -1) && (hexBack != null))
                    {
                        this.Payload[startIndex] = 1;
                        Array.Copy(Encoding.Unicode.GetBytes(hexBack), 0, this.Payload, startIndex + 1, hexBack.Length * 2);
                        startIndex += 1 + (hexBack.Length * 2);
                    }
                }
            }
        }

        /// <summary>
        /// 设置字体和背景色
        /// </summary>
        /// <param name="nItemIndex"></param>
        /// <param name="eType"></param>
        /// <param name="value"></param>
        /// <param name="nColorIndex"></param>
        private void WriteColorItem(int nItemIndex, CriterionOperator eType, object value, int nColorIndex)
        {
            // Unlike the other checks in this record, this one lets the method run only when it
            // returns true.
            if (!FeatureFlags.atbg(7364))
            {
                return;
            }
            // Slot byte 1 holds the operator code; operators not listed leave it zero.
            switch (eType)
            {
                case CriterionOperator.Null:
                    this.Payload[nItemIndex + 1] = 3;
                    break;

                case CriterionOperator.System:
                    this.Payload[nItemIndex + 1] = 1;
                    break;

                case CriterionOperator.Clear:
                    this.Payload[nItemIndex + 1] = 2;
                    break;

                case CriterionOperator.OutputScreen:
                    this.Payload[nItemIndex + 1] = 4;
                    break;

                case CriterionOperator.OutputPrint:
                    this.Payload[nItemIndex + 1] = 5;
                    break;

                case CriterionOperator.ReportPrint:
                    this.Payload[nItemIndex + 1] = 6;
                    break;
            }
            // A table color writes type 8 with the index in slot byte 2; otherwise the slot type
            // and value come from the runtime type of value.
            if (nColorIndex != -1)
            {
                this.Payload[nItemIndex] = 8;
                this.Payload[nItemIndex + 2] = (byte)nColorIndex;
                this.Payload[nItemIndex + 3] = 1;													// [3] 颜色索引标志设置为1
            }
            else
            {
                TypeCode typeCode = Type.GetTypeCode(value.GetType());
                switch (typeCode)
                {
                    // Integers are stored as an 8-byte double in slot bytes 2 to 9, the same as
                    // doubles; in the secondary slot that is bytes 16 to 23.
                    case TypeCode.Int32:
                        this.Payload[nItemIndex] = 4;
                        Array.Copy(BitConverter.GetBytes((double)(int)value), 0, this.Payload, nItemIndex + 2, 8);
                        return;
                    case TypeCode.Boolean:
                        this.Payload[nItemIndex] = 8;
                        this.Payload[nItemIndex + 2] = ((bool)value) ? ((byte)1) : ((byte)0);
                        return;
                    // For strings only the length goes into slot byte 6, cast to a byte so only
                    // its low eight bits remain; BuildStyleRecord writes the characters
                    // separately, after byte 24.
                    case TypeCode.String:
                        this.Payload[nItemIndex] = 6;
                        this.Payload[nItemIndex + 6] = (byte)((string)value).Length;
                        return;
                    case TypeCode.Double:
                        this.Payload[nItemIndex] = 4;
                        Array.Copy(BitConverter.GetBytes((double)value), 0, this.Payload, nItemIndex + 2, 8);
                        return;
                    // Any other type leaves the slot with only the operator byte set.
                    default:
                        return;
                }
            }
        }
    }
}
