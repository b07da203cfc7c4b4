/*
 * Builds a filter packet whose 60-byte payload holds the filter's range, index, disabled flag and
 * the counts of value and date tokens. It attaches one TokenRecord per entry as children, and
 * WriteTo emits this packet and then each child in array order.
 */
using System;

namespace Writers3
{
    internal class CompositeRecord : Network.Packets.PacketBase
    {
        internal CompositeRecord()
        {
            this.SetPacketId(2174);
        }

        internal override void WriteTo(BinaryIo.ByteStreamWriter writer)
        {
            base.WriteTo(writer);
            if (this.children != null)
            {
                foreach (Network.Packets.PacketBase child in this.children)
                {
                    child.WriteTo(writer);
                }
            }
        }

        internal void BuildRecord(Grid.Filters.ColumnFilter filter)
        {
            // Clearing first means a build that throws leaves no stale children from an earlier
            // call.
            this.children = null;
            // The filter's payload must be a ValueFilterList, or the cast throws.
            ValueFilters.ValueFilterList values = (ValueFilters.ValueFilterList)filter.GetPayload();
            this.SetPayloadLength(60);
            this.Payload = new byte[(int)this.GetPayloadLength()];
            int offset = this.WriteHeader(filter);
            // Only the low byte of the index is kept at offset 12, and offset 14 holds the
            // disabled flag.
            this.Payload[offset] = (byte)filter.GetIndex();
            offset += 2;
            if (filter.GetDisabled())
            {
                this.Payload[offset] = 1;
            }
            offset += 4;
            offset += 8;
            // The value count covers non-date entries plus one for the blank token when blanks are
            // allowed. For example, "a", a date and "b" with blanks give 3 values and 1 date,
            // written at offsets 26 and 30.
            int valueCount = values.Count;
            int dateCount = 0;
            foreach (object item in values)
            {
                if (item is App.Dates.DateSpec)
                {
                    dateCount++;
                }
            }
            valueCount -= dateCount;
            if (values.AllowBlanks())
            {
                valueCount++;
            }
            Array.Copy(BitConverter.GetBytes(valueCount), 0, this.Payload, offset, 4);
            offset += 4;
            Array.Copy(BitConverter.GetBytes(dateCount), 0, this.Payload, offset, 4);
            offset += 4;
            this.Payload[offset] = 8;
            offset++;
            offset += 5;
            // -1 fills offsets 40 to 43, while bytes 35 to 39 and 44 to 59 stay zero.
            Array.Copy(BitConverter.GetBytes(-1), 0, this.Payload, offset, 4);
            // Children are ordered as string tokens, then the blank token, then date tokens, which
            // matches the two counts and fills the array exactly; the example above yields a, b,
            // blank, date.
            this.children = new Network.Packets.PacketBase[valueCount + dateCount];
            int index = 0;
            foreach (object value in values)
            {
                if (!(value is App.Dates.DateSpec))
                {
                    Tokens.TokenRecord token = new Tokens.TokenRecord();
                    token.WriteStringToken(filter, value);
                    this.children[index++] = token;
                }
            }
            if (values.AllowBlanks())
            {
                Tokens.TokenRecord blankToken = new Tokens.TokenRecord();
                blankToken.WriteRefToken(filter);
                this.children[index++] = blankToken;
            }
            foreach (object value in values)
            {
                if (value is App.Dates.DateSpec)
                {
                    Tokens.TokenRecord dateToken = new Tokens.TokenRecord();
                    dateToken.WriteAreaToken(filter, (App.Dates.DateSpec)value);
                    this.children[index++] = dateToken;
                }
            }
        }

        private int WriteHeader(Grid.Filters.ColumnFilter filter)
        {
            this.Payload[0] = 126;
            this.Payload[1] = 8;
            this.Payload[2] = 1;
            Geometry3.Extent extent = filter.GetSource().GetRange().GetExtent();
            Array.Copy(BitConverter.GetBytes(extent.RowStart), 0, this.Payload, 4, 2);
            Array.Copy(BitConverter.GetBytes(extent.RowEnd), 0, this.Payload, 6, 2);
            Array.Copy(BitConverter.GetBytes(extent.ColumnStart), 0, this.Payload, 8, 2);
            Array.Copy(BitConverter.GetBytes(extent.ColumnEnd), 0, this.Payload, 10, 2);
            return 12;
        }

        private Network.Packets.PacketBase[] children;
    }
}
