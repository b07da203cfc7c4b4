/*
 * Builds record 158 from a workbook's window settings and sheet list in a 29-byte payload. Offsets
 * 0 through 16 hold the window's left, top, width, height and tab ratio. Offsets 20 and 24 hold
 * the first visible and active sheet indexes from the worksheets collection, each as a 4-byte
 * integer. Byte 28 is a flag byte.
 */
using System;

namespace Records10
{
    internal class RecordPacket : bpa.PacketBase
    {
        internal RecordPacket()
        {
            lht = 158;
        }

        internal void SerializeRecord(Metadata7.Workbook2 book)
        {
            Runtime2.Workbook2 workbook = book.Worksheets();
            apt.CalcContext context = book.GetSettings();
            lhs = new byte[29];
            Array.Copy(BitConverter.GetBytes(context.GetWindowLeft()), 0, lhs, 0, 4);
            Array.Copy(BitConverter.GetBytes(context.GetWindowTop()), 0, lhs, 4, 4);
            Array.Copy(BitConverter.GetBytes(context.GetWindowWidth()), 0, lhs, 8, 4);
            Array.Copy(BitConverter.GetBytes(context.GetWindowHeight()), 0, lhs, 12, 4);
            Array.Copy(BitConverter.GetBytes(context.GetTabRatio()), 0, lhs, 16, 4);
            Array.Copy(BitConverter.GetBytes(workbook.FirstVisibleIndex()), 0, lhs, 20, 4);
            Array.Copy(BitConverter.GetBytes(workbook.ActiveIndex()), 0, lhs, 24, 4);
            // 64 is always present. Hidden adds 1 and iconic adds 4, while horizontal bar,
            // vertical bar and tabs add 8, 16 and 32. A shown window with both bars and tabs gives
            // 64 + 8 + 16 + 32 = 120, and bit 2 is never set.
            byte b = 64;
            bool flag2 = context.IsWindowHidden();
            if (flag2)
            {
                b |= 1;
            }

            bool flag3 = context.IsWindowIconic();
            if (flag3)
            {
                b |= 4;
            }

            bool flag4 = context.ShowHorizontalScrollBar();
            if (flag4)
            {
                b |= 8;
            }

            bool flag5 = context.ShowVerticalScrollBar();
            if (flag5)
            {
                b |= 16;
            }

            bool flag6 = context.ShowSheetTabs();
            if (flag6)
            {
                b |= 32;
            }

            lhs[28] = b;
        }
    }
}
