/*
 * Builds record 137 from a sheet's settings in a 30-byte payload. Byte 0 packs seven sheet flags
 * into bits 2 through 128, and byte 1 holds one more flag in bit 1. Offsets 6, 10 and 14 carry the
 * X offset, Y offset and tab color index as 4-byte integers. Bytes 18 to 19 take the reference
 * size, and bytes 20, 22, 24 and 26 get fixed values.
 */
using System;

namespace Options2
{
    internal class SettingsPacket : bpa.PacketBase
    {
        internal SettingsPacket()
        {
            lht = 137;
        }

        internal void SerializeSettings(Spreadsheet3.Sheet sheet)
        {
            lhs = new byte[30];
            // Bit 1 of byte 0 is never set here. For example, Bit0Set plus landscape gives 2 | 128
            // = 130.
            byte b = 0;
            bool flag2 = sheet.Bit0Set();
            if (flag2)
            {
                b |= 2;
            }

            bool flag3 = sheet.Bit1Set();
            if (flag3)
            {
                b |= 4;
            }

            bool flag4 = sheet.Bit2Set();
            if (flag4)
            {
                b |= 8;
            }

            bool flag5 = sheet.Bit4Set();
            if (flag5)
            {
                b |= 16;
            }

            bool flag6 = sheet.Bit6Set();
            if (flag6)
            {
                b |= 32;
            }

            bool flag7 = sheet.Bit9Set();
            if (flag7)
            {
                b |= 64;
            }

            bool flag8 = sheet.IsLandscape();
            if (flag8)
            {
                b |= 128;
            }

            lhs[0] = b;
            b = 0;
            bool flag9 = sheet.Bit7Set();
            if (flag9)
            {
                b |= 1;
            }

            lhs[1] = b;
            Array.Copy(BitConverter.GetBytes(sheet.OffsetXValue()), 0, lhs, 6, 4);
            Array.Copy(BitConverter.GetBytes(sheet.OffsetYValue()), 0, lhs, 10, 4);
            Array.Copy(BitConverter.GetBytes(sheet.TabColorIndexField()), 0, lhs, 14, 4);
            // The unchecked cast keeps only the low 16 bits, so a reference size of 65537 is
            // written as 1.
            Array.Copy(BitConverter.GetBytes(unchecked((ushort)sheet.ReferenceSize())), 0, lhs, 18, 2);
            lhs[20] = 100;
            lhs[22] = 60;
            lhs[24] = 100;
            lhs[26] = 0;
        }
    }
}
