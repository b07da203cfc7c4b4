/*
 * Builds a formula cell record (packet id 6) whose payload is a 20-byte cell header followed by
 * the formula token bytes. SheetWriter constructs it from a FormulaEntry's tokens, calls
 * SetCellHeader to fill the row, column, style, option bits and cached result, and then writes it
 * out. The cached result occupies bytes 6 to 13. It is a double for numeric and date values, and a
 * typed marker for strings, booleans and error texts.
 */
using System;
using System.Collections.Generic;

namespace Biff.FormulaRecords
{
    /// <summary>
    /// Formula cell record
    /// </summary>
    internal class FormulaRecord : Network.Packets.PacketBase
    {
        internal FormulaRecord(byte[] cellData)
        {
            SetPacketId(6);
            // For example, 15 token bytes give a 35-byte payload, and the tokens are copied
            // unchanged from offset 20.
            SetPayloadLength((short)(20 + cellData.Length));
            this.Payload = new byte[GetPayloadLength()];
            this.Payload[19] = 0xff;
            Array.Copy(cellData, 0, this.Payload, 20, cellData.Length);
        }

        /// <summary>
        /// Only bytes 0 to 14 are touched, so the token bytes and byte 19 keep what the constructor
        /// put there. Byte 3 stays zero because the column is written as a single byte.
        /// </summary>
        internal void SetCellHeader(ushort rowIdx, byte columnIndex, ushort xfIndex, object value, bool isSpillAnchor, byte options, bool dateMode)
        {
            Array.Copy(BitConverter.GetBytes(rowIdx), this.Payload, 2);
            this.Payload[2] = columnIndex;
            Array.Copy(BitConverter.GetBytes(xfIndex), 0, this.Payload, 4, 2);
            // The options and the spill bit (8) are ORed in, so bits already present in byte 14
            // are kept.
            this.Payload[14] |= options;
            if (isSpillAnchor)
            {
                this.Payload[14] |= 8;
            }
            // A null value leaves bytes 6 to 13 zero, which read as the double 0.0.
            if (value == null)
            {
                return;
            }

            switch (Type.GetTypeCode(value.GetType()))
            {
                case TypeCode.Double:
                    Array.Copy(BitConverter.GetBytes((double)value), 0, this.Payload, 6, 8);
                    return;
                case TypeCode.DateTime:
                    // Dates are stored as their serial number from SpreadsheetUtils.DateToDouble,
                    // with dateMode choosing the date system.
                    Array.Copy(BitConverter.GetBytes(App.Spreadsheet3.SpreadsheetUtils.DateToDouble((DateTime)value, dateMode)), 0, this.Payload, 6, 8);
                    return;
                case TypeCode.String:
                    {
                        // A string result is marked by 0 at byte 6 and 0xFF at bytes 12 and 13.
                        // The text itself is not stored here; SheetWriter writes it in a following
                        // StringValueRecord.
                        this.Payload[6] = 0x00;
                        this.Payload[12] = 0xFF;
                        this.Payload[13] = 0xFF;
                        string text = (string)value;
                        // The error-text table is built once into the static LookupCache2.jhn and
                        // reused by every later call.
                        if (LookupCache2.LookupCache2.jhn == null)
                        {
                            Dictionary<string, int> errorMap = new Dictionary<string, int>(8);
                            errorMap.Add("#DIV/0!", 0);
                            errorMap.Add("#N/A", 1);
                            errorMap.Add("#NAME?", 2);
                            errorMap.Add("#NULL!", 3);
                            errorMap.Add("#NUM!", 4);
                            errorMap.Add("#REF!", 5);
                            errorMap.Add("#VALUE!", 6);
                            errorMap.Add("???????", 7);
                            LookupCache2.LookupCache2.jhn = errorMap;
                        }
                        int errorIndex;
                        // A text not in the table keeps the plain string marker. A known error
                        // text gets type 2 at byte 6 and its code at byte 8, replacing the string
                        // type while bytes 12 and 13 stay 0xFF.
                        if (!LookupCache2.LookupCache2.jhn.TryGetValue(text, out errorIndex))
                        {
                            return;
                        }
                        switch (errorIndex)
                        {
                            case 0:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x07;     //#DIV/0!
                                return;
                            case 1:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x2A;     //#N/A
                                return;
                            case 2:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x1D;     //#NAME?
                                return;
                            case 3:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x00;     //#NULL!
                                return;
                            case 4:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x24;     //#NUM!
                                return;
                            case 5:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x17;     //#REF!
                                return;
                            case 6:
                                this.Payload[6] = 0x02;
                                this.Payload[8] = 0x0F;     //#VALUE!
                                return;
                            // Index 7 writes type 3 at byte 6 and no code byte.
                            case 7:
                                this.Payload[6] = 0x03;
                                return;
                            default:
                                return;
                        }
                    }
                case TypeCode.Int32:
                    // Integers are widened to double, so 42 is stored as the eight bytes of 42.0.
                    Array.Copy(BitConverter.GetBytes((double)(int)value), 0, this.Payload, 6, 8);
                    return;
                case TypeCode.Boolean:
                    // Booleans use type 1, with 1 or 0 at byte 8.
                    this.Payload[6] = 0x01;
                    this.Payload[8] = (bool)value ? ((byte)1) : ((byte)0);
                    this.Payload[12] = 0xFF;
                    this.Payload[13] = 0xFF;
                    return;
                // A ScopedName is marked like a string, and SheetWriter writes its Name as the
                // string record. Any other type leaves bytes 6 to 13 zero.
                default:
                    if (!(value is Tokens2.ScopedName))
                    {
                        return;
                    }
                    this.Payload[6] = 0x00;
                    this.Payload[12] = 0xFF;
                    this.Payload[13] = 0xFF;
                    return;
            }
        }
    }
}
