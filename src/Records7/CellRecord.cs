/*
 * Fills the payload of a packet with a fixed id from a CellEntry. It lays out position, slot,
 * value kind, item type, style index and flags at fixed offsets, then an optional item list and
 * the item info. WriteIndex instead writes an 18-byte payload that holds only an index.
 */
using System;

namespace Records7
{
    internal class CellRecord : Network.Packets.PacketBase
    {
        internal CellRecord()
        {
            this.SetPacketId(2171);
        }

        internal void WriteRecord(Cells3.CellEntry entry)
        {
            App.Spreadsheet2.CellValue source = entry.Source;
            // The length is 43 bytes, plus entry.Size() only when the entry has extras, which is
            // the one case in which WriteItemList writes into the buffer.
            int length = 18;
            length += 8;
            if (entry.Extras != null)
            {
                length += entry.Size();
            }
            length += 17;
            this.SetPayloadLength((short)length);
            this.Payload = new byte[length];
            this.Payload[0] = 123;
            this.Payload[1] = 8;
            int offset = 12;
            offset += 4;
            Array.Copy(BitConverter.GetBytes((short)entry.Position), 0, this.Payload, 16, 2);
            offset += 2;
            Array.Copy(BitConverter.GetBytes((short)entry.Slot), 0, this.Payload, 18, 2);
            offset += 2;
            // A value whose rule kind is 0 is coded by its own value kind; any other rule kind is
            // coded as an expression.
            this.Payload[20] = App.Spreadsheet.Records.FormulaRecord.MapValueKindToCode((source.GetRuleKind() == 0) ? source.GetValueKind() : mt.DataType.Expression);
            offset++;
            this.Payload[offset] = (byte)App.Packets.ItemPacketWriter.GetItemTypeCode(source);
            offset++;
            Array.Copy(BitConverter.GetBytes((ushort)source.GetStyleIndex()), 0, this.Payload, offset, 2);
            offset += 2;
            // Bit 0 is always set, and bit 1 marks an enabled value.
            this.Payload[offset] = 1;
            if (source.GetIsEnabled())
            {
                this.Payload[offset] |= 2;
            }
            offset++;
            if (entry.Extras != null)
            {
                this.Payload[offset] = 1;
                offset++;
                offset = App.Packets.ItemPacketWriter.WriteItemList(entry.Header, entry.Extras, this.Payload, offset);
            }
            else
            {
                // Without extras this byte stays zero and is skipped, so the item info starts
                // right after it.
                offset++;
            }
            offset = App.Packets.ItemPacketWriter.WriteItemInfo(source, this.Payload, offset);
        }

        internal void WriteIndex(int index)
        {
            this.SetPayloadLength(18);
            this.Payload = new byte[(int)this.GetPayloadLength()];
            this.Payload[0] = 123;
            this.Payload[1] = 8;
            this.Payload[12] = 1;
            Array.Copy(BitConverter.GetBytes((ushort)index), 0, this.Payload, 16, 2);
        }
    }
}
