namespace Records8 {
    using System;
    using App.Spreadsheet;

    internal class RecordPacket : Network.Packets.PacketBase {
        internal RecordPacket() {
            this.SetPacketId(35);
        }

        /// <summary>
        /// Layout: method_10 in 2 bytes, method_1 in 4 bytes, the name's character count at byte 6,
        /// the flag at byte 7, the name from byte 8, then any method_12 bytes. When method_14 is
        /// true, the name is the single byte builtInCode, byte 6 is 1 and byte 7 stays 0. Byte 6 holds the
        /// count in one byte, so counts above 255 wrap.
        /// </summary>
        internal void WriteRecord(id.NameEntry entry) {
            byte[] nameBytes = (byte[]) null;
            if (entry.IsBuiltIn()) {
                byte[] single = new byte[1];
                single[0] = (byte) entry.builtInCode;
                nameBytes = single;
            } else
                nameBytes = WorkbookUtilities.ToAsciiBytes(entry.GetName());

            this.SetPayloadLength((short) (8 + nameBytes.Length));
            if (entry.GetData() != null)
                this.SetPayloadLength((short) (this.GetPayloadLength() + (short) entry.GetData().Length));

            this.Payload = new byte[(int) this.GetPayloadLength()];
            Array.Copy(BitConverter.GetBytes(entry.GetOptions()), 0, this.Payload, 0, 2);
            Array.Copy(BitConverter.GetBytes(entry.GetStorageId()), 0, this.Payload, 2, 4);
            if (entry.IsBuiltIn()) {
                this.Payload[6] = (byte) 1;
            } else {
                this.Payload[6] = (byte) entry.GetName().Length;
                this.Payload[7] = (byte) (nameBytes.Length == entry.GetName().Length ? 0 : 1);
            }

            Array.Copy(nameBytes, 0, this.Payload, 8, nameBytes.Length);
            if (entry.GetData() != null)
                Array.Copy(entry.GetData(), 0, this.Payload, 8 + nameBytes.Length, entry.GetData().Length);
        }
    }
}
