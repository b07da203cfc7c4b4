/*
 * Builds the payload for packet 432, a shorter region record: cX at offset 0, cY with the complex
 * flag at 2, the bounding box at 4-11, the rect count at 12 and 8-byte rect records from 14, the
 * layout ClipRegion.LoadFromBytes reads back.
 */
using System;

using Geometry3;
using Clipping;
using Network.Packets;
namespace RegionPackets
{
    internal class SmallRegionPacket : PacketBase
    {
        internal SmallRegionPacket()
        {
            SetPacketId(432);
        }

        internal void WriteRegionSmall(ClipRegion g, int cX, int cY)
        {
            // Returns without writing when the atbg check on 7276 is true, the reverse of the test
            // in RegionPacket.WriteRegion.
            if (Config2.FeatureFlags.atbg(7276)) return;
            int nrOfRects = g.RectCount();
            int siz = 14 + (nrOfRects * 8);
            int min_x, min_y, max_x, max_y;
            // Payloads above 8224 bytes are refused with a FormulaException, which caps a region
            // at 1026 rects (14 + 1026*8 = 8222); 3 rects need 38 bytes.
            if (siz <= 8224)
            {
                this.SetPayloadLength((short)siz);
                this.Payload = new byte[this.GetPayloadLength()];
                int i = 0;
                System.Array.Copy(System.BitConverter.GetBytes((short)cX), 0, this.Payload, 0, 2);
                // cY is shifted left one bit and bit 0 carries the complex flag, so cY 5 on a
                // complex region becomes 11.
                System.Array.Copy(System.BitConverter.GetBytes((short)((cY << 1) | (g.IsComplex ? 1 : 0))), 0, this.Payload, i + 2, 2);
                i = 12;
                System.Array.Copy(System.BitConverter.GetBytes((ushort)nrOfRects), 0, this.Payload, 12, 2);
                i = 12 + 2;

                min_x = 0xffff;
                // min_y starts at 0xff whatever the rect count, so a region with no rects writes
                // the box as 0xffff, 0, 0xff, 0.
                min_y = 0xff;
                max_x = 0;
                max_y = 0;
                byte[] arr = this.Payload;
                for (int n = 0; n < nrOfRects; n++)
                {
                    Extent cVar = (Extent)g.Rects[n];
                    if (cVar.RowStart < min_x) min_x = cVar.RowStart;
                    if (cVar.ColumnStart < min_y) min_y = cVar.ColumnStart;
                    if (cVar.RowEnd > max_x) max_x = cVar.RowEnd;
                    if (cVar.ColumnEnd > max_y) max_y = cVar.ColumnEnd;
                    i += WriteRectSmall(arr, i, cVar);
                }
            }
            else throw new Errors2.FormulaException(Codes3.ErrorCode.Error, Config2.FeatureFlags.atbh(221126));

            //Update bounding box
            System.Array.Copy(System.BitConverter.GetBytes((ushort)min_x), 0, this.Payload, 4, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)max_x), 0, this.Payload, 6, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)min_y), 0, this.Payload, 8, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)max_y), 0, this.Payload, 10, 2);
        }

        /// <summary>
        /// Same record layout as RegionPacket.WriteRect: four unsigned 16-bit bounds, rows before
        /// columns, returning the 8 bytes written.
        /// </summary>
        internal static int WriteRectSmall(byte[] source, int offset, Extent a)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.RowStart), 0, source, offset, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.RowEnd), 0, source, offset + 2, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.ColumnStart), 0, source, offset + 4, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.ColumnEnd), 0, source, offset + 6, 2);
            return 8;
        }
    }
}
