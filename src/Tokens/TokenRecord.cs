/*
 * Builds one filter token packet: a 12-byte header with the filter range's bounds, followed by a
 * string, date or reference body. Each Write method adds to the length set in the constructor and
 * allocates a fresh payload, so one write per instance keeps the length at 12 plus that body.
 * CompositeRecord creates a new instance for each token.
 */
using System;
using System.Text;

namespace Tokens
{
    internal class TokenRecord : Network.Packets.PacketBase
    {
        internal TokenRecord()
        {
            this.SetPacketId(2175);
            this.SetPayloadLength(12);
        }

        internal void WriteStringToken(Grid.Filters.ColumnFilter filter, object value)
        {
            string text = value.ToString();
            byte[] bytes = Encoding.Unicode.GetBytes(text);
            // The body is 11 bytes plus the UTF-16 text, so "abc" gives 6 text bytes and a 29-byte
            // payload.
            this.SetPayloadLength((short)(this.GetPayloadLength() + (short)(11 + bytes.Length)));
            this.Payload = new byte[(int)this.GetPayloadLength()];
            int offset = this.WriteHeader(filter.GetSource().GetRange().GetExtent());
            this.Payload[offset] = 6;
            this.Payload[offset + 1] = 2;
            this.Payload[offset + 2] = (byte)(bytes.Length / 2);
            // The byte after the count is set only when the text contains neither '?' nor '*'.
            if (text.IndexOf('?') < 0 && text.IndexOf('*') < 0)
            {
                this.Payload[offset + 3] = 1;
            }
            // Body bytes 4 through 9 stay zero, and a 1 flag byte then comes before the text,
            // which ends the payload exactly.
            offset += 10;
            this.Payload[offset] = 1;
            offset++;
            Array.Copy(bytes, 0, this.Payload, offset, bytes.Length);
        }

        internal void WriteAreaToken(Grid.Filters.ColumnFilter filter, App.Dates.DateSpec date)
        {
            // The date body is 24 bytes. Year, month, day, hour, minute and second fill offsets 12
            // to 25, bytes 26 to 31 stay zero, and a 4-byte precision code sits at 32.
            this.SetPayloadLength((short)(this.GetPayloadLength() + 24));
            this.Payload = new byte[(int)this.GetPayloadLength()];
            int offset = this.WriteHeader(filter.GetSource().GetRange().GetExtent());
            Array.Copy(BitConverter.GetBytes((short)date.Year()), 0, this.Payload, offset, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Month()), 0, this.Payload, offset + 2, 2);
            Array.Copy(BitConverter.GetBytes(date.Day()), 0, this.Payload, offset + 4, 4);
            Array.Copy(BitConverter.GetBytes((short)date.Hour()), 0, this.Payload, offset + 8, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Minute()), 0, this.Payload, offset + 10, 2);
            Array.Copy(BitConverter.GetBytes((short)date.Second()), 0, this.Payload, offset + 12, 2);
            offset += 20;
            int grouping = 0;
            // Month maps to 1, Day to 2, Hour to 3, Minute to 4 and Second to 5; any other
            // precision leaves the code at zero, which the fresh buffer already holds.
            switch (date.Precision())
            {
                case aaq.AreaKind.Day:
                    grouping = 2;
                    break;
                case aaq.AreaKind.Hour:
                    grouping = 3;
                    break;
                case aaq.AreaKind.Minute:
                    grouping = 4;
                    break;
                case aaq.AreaKind.Month:
                    grouping = 1;
                    break;
                case aaq.AreaKind.Second:
                    grouping = 5;
                    break;
            }
            if (grouping != 0)
            {
                Array.Copy(BitConverter.GetBytes(grouping), 0, this.Payload, offset, 4);
            }
        }

        internal void WriteRefToken(Grid.Filters.ColumnFilter filter)
        {
            // The reference body is 10 bytes, of which only the first two are set; CompositeRecord
            // writes one such token when blanks are allowed.
            this.SetPayloadLength((short)(this.GetPayloadLength() + 10));
            this.Payload = new byte[(int)this.GetPayloadLength()];
            int offset = this.WriteHeader(filter.GetSource().GetRange().GetExtent());
            this.Payload[offset] = 12;
            this.Payload[offset + 1] = 2;
        }

        private int WriteHeader(Geometry3.Extent extent)
        {
            // Byte 3 stays zero, and each bound copies only the first two bytes of its converted
            // value into offsets 4 to 11.
            this.Payload[0] = 127;
            this.Payload[1] = 8;
            this.Payload[2] = 1;
            Array.Copy(BitConverter.GetBytes(extent.RowStart), 0, this.Payload, 4, 2);
            Array.Copy(BitConverter.GetBytes(extent.RowEnd), 0, this.Payload, 6, 2);
            Array.Copy(BitConverter.GetBytes(extent.ColumnStart), 0, this.Payload, 8, 2);
            Array.Copy(BitConverter.GetBytes(extent.ColumnEnd), 0, this.Payload, 10, 2);
            return 12;
        }
    }
}
