/*
 * Builds the payload for packet 2169 from a ClipRegion: a fixed three-byte lead, a bounding box,
 * the cX and cY values with the region's complex flag, a rect count and one 8-byte record per
 * rect. WriteRegion fills the header, streams the records through WriteRect while tracking the
 * extremes, then writes the box and copies it into a second slot.
 */
using System;
using System.Text;
using Geometry3;
using Clipping;
using Network.Packets;
namespace Packets2
{
    internal class RegionPacket : PacketBase
    {
        internal RegionPacket()
        {
            SetPacketId(2169);
        }

        internal void WriteRegion(ClipRegion orgGroup, int cX, int cY)
        {
            if (Config2.FeatureFlags.atbg(7272))
            {
                int nrOfRects = orgGroup.RectCount();
                // Size is 26 header bytes plus 8 per rect, so 3 rects give 50 bytes; offsets used
                // are 4-11 box, 12 cX, 14 cY, 16-23 box copy, 24 count and 26 onward records. All
                // of this is skipped when the atbg check on 7272 is false.
                this.SetPayloadLength((short)(26 + nrOfRects * 8));
                this.Payload = new byte[this.GetPayloadLength()];
                this.Payload[0] = 0x79;
                this.Payload[1] = 0x08;
                this.Payload[2] = 0x01;
                int currentPosition = 12;
                System.Array.Copy(System.BitConverter.GetBytes((short)cX), 0, this.Payload, 12, 2);
                currentPosition = currentPosition + 2;
                // cY is shifted left one bit and the complex flag fills bit 0, so cY 5 on a
                // complex region is stored as 11.
                System.Array.Copy(System.BitConverter.GetBytes((short)((cY << 1) | (orgGroup.IsComplex ? 1 : 0))), 0, this.Payload, currentPosition, 2);
                currentPosition = currentPosition + 10;//Skip trailing 2+ unk 8
                System.Array.Copy(System.BitConverter.GetBytes((ushort)nrOfRects), 0, this.Payload, currentPosition, 2);
                currentPosition = currentPosition + 2;

                int min_x = 0xffff;
                // With no rects the box comes out as min_x 0xffff, min_y 0xff and both maxima 0;
                // otherwise each minimum starts at 0xffff.
                int min_y = nrOfRects > 0 ? 0xffff : 0xff;
                int max_x = 0;
                int max_y = 0;
                byte[] source = this.Payload;
                for (int i = 0; i < nrOfRects; i++)
                {
                    Extent clip = (Extent)orgGroup.Rects[i];
                    if (clip.RowStart < min_x) min_x = clip.RowStart;
                    if (clip.ColumnStart < min_y) min_y = clip.ColumnStart;
                    if (clip.RowEnd > max_x) max_x = clip.RowEnd;
                    if (clip.ColumnEnd > max_y) max_y = clip.ColumnEnd;
                    currentPosition = currentPosition + WriteRect(source, currentPosition, clip);
                }

                //Update bounding box
                System.Array.Copy(System.BitConverter.GetBytes((ushort)min_x), 0, this.Payload, 4, 2);
                // The box order is min row, max row, min column, max column, rows taken from
                // RowStart and RowEnd and columns from ColumnStart and ColumnEnd; those 8 bytes
                // are then duplicated at offset 16.
                System.Array.Copy(System.BitConverter.GetBytes((ushort)max_x), 0, this.Payload, 6, 2);
                System.Array.Copy(System.BitConverter.GetBytes((ushort)min_y), 0, this.Payload, 8, 2);
                System.Array.Copy(System.BitConverter.GetBytes((ushort)max_y), 0, this.Payload, 10, 2);
                //Also fill in address
                System.Array.Copy(this.Payload, 4, this.Payload, 16, 8);
            }
        }

        /// <summary>
        /// Writes the four bounds as unsigned 16-bit values in the order RowStart, RowEnd,
        /// ColumnStart, ColumnEnd and returns the 8 bytes used, which the caller adds to its write
        /// position.
        /// </summary>
        internal static int WriteRect(byte[] source, int offset, Extent a)
        {
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.RowStart), 0, source, offset, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.RowEnd), 0, source, offset + 2, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.ColumnStart), 0, source, offset + 4, 2);
            System.Array.Copy(System.BitConverter.GetBytes((ushort)a.ColumnEnd), 0, source, offset + 6, 2);
            return 8;
        }


    }
}
