/*
 * Builds the binary payload of packet 0x868 from an entity list: a fixed header, each range as
 * four 16-bit values, a two-byte hash, a UTF-16 title and an optional trailing byte block. Encode
 * sizes the buffer first, then fills it with a running offset whose steps must add up to that
 * size.
 */
namespace Messages
{
    using System;
    using System.Text;

    internal class ItemListPacket : Network.Packets.PacketBase
    {
        public ItemListPacket()
        {
            this.SetPacketId(0x868);
        }

        [Markup2.Flag(true)]
        internal void Encode(ajp.EntityListData data)
        {
            // When this check is true, Encode returns early and leaves Payload unchanged.
            if (Config2.FeatureFlags.atbg(0x1ba4))
            {
                return;
            }
            // Two ranges and a two-char title give 27+16+8+3+4 = 58 bytes.
            this.SetPayloadLength((short) ((((0x1b + (data.GetRanges().Count * 8)) + 8) + 3) + (data.GetTitle().Length * 2)));
            if (data.wdr != null)
            {
                this.SetPayloadLength((short) (this.GetPayloadLength() + data.wdr.Length));
            }
            this.Payload = new byte[this.GetPayloadLength()];
            this.Payload[0] = 0x68;
            this.Payload[1] = 8;
            this.Payload[12] = 2;
            // The range count goes at offset 19, and the range records start at 27.
            int num = 0x13;
            Array.Copy(BitConverter.GetBytes((ushort) data.GetRanges().Count), 0, this.Payload, 0x13, 2);
            num += 8;
            for (int i = 0; i < data.GetRanges().Count; i++)
            {
                Geometry3.Extent item = (Geometry3.Extent) data.GetRanges()[i];
                Array.Copy(BitConverter.GetBytes((ushort) item.RowStart), 0, this.Payload, num, 2);
                Array.Copy(BitConverter.GetBytes((ushort) item.RowEnd), 0, this.Payload, num + 2, 2);
                Array.Copy(BitConverter.GetBytes((ushort) item.ColumnStart), 0, this.Payload, num + 4, 2);
                Array.Copy(BitConverter.GetBytes((ushort) item.ColumnEnd), 0, this.Payload, num + 6, 2);
                num += 8;
            }
            if (data.wdr != null)
            {
                this.Payload[num] = 1;
            }
            // The extra block sets this flag byte. With two ranges the flag is at 43 and the hash
            // at 47.
            num += 4;
            Array.Copy(BitConverter.GetBytes(data.GetPasswordHash()), 0, this.Payload, num, 2);
            num += 4;
            Array.Copy(BitConverter.GetBytes((ushort) data.GetTitle().Length), 0, this.Payload, num, 2);
            this.Payload[num + 2] = 1;
            num += 3;
            // UTF-16 gives two bytes per char, which matches the space reserved above.
            Array.Copy(Encoding.Unicode.GetBytes(data.GetTitle()), 0, this.Payload, num, data.GetTitle().Length * 2);
            num += data.GetTitle().Length * 2;
            if (data.wdr != null)
            {
                Array.Copy(data.wdr, 0, this.Payload, num, data.wdr.Length);
            }
        }
    }
}
