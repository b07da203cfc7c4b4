/*
 * Writes a formula's string result as a 519 record, splitting text that does not fit in one record
 * into a first part plus 0x3C continuation records. The constructor converts the text with
 * WorkbookUtilities.ToAsciiBytes and marks it compressed when that gives one byte per character.
 * WriteTo then emits a 7-byte header (id, size, character count, compression flag) followed by the
 * bytes.
 */
using System;
using BinaryIo;

namespace Biff.StringRecords
{
    /// <summary>
    /// String result of a formula, split into continuation records when long
    /// </summary>
    internal class StringValueRecord : Network.Packets.PacketBase
    {
        private bool _isCompressed;
        /// <summary>
        /// This is the character count written in the header, which differs from the byte count
        /// when the text is not compressed.
        /// </summary>
        private int _length;

        internal StringValueRecord(string text)
        {
            this._isCompressed = true;
            this.SetPacketId(519);
            this.Payload = App.Spreadsheet.WorkbookUtilities.ToAsciiBytes(text);
            this._length = text.Length;
            if (this.Payload != null)
            {
                this._isCompressed = this.Payload.Length == text.Length;
            }
        }

        internal override void WriteTo(ByteStreamWriter writer)
        {
            // With no payload, the record is written whole: id bytes 07 02 (519), size 3, and a
            // zero length and flag.
            if (this.Payload == null)
            {
                this.Payload = new byte[7];
                this.Payload[0] = 0x07;
                this.Payload[1] = 0x02;
                this.Payload[2] = 0x03;
                writer.WriteBuffer(this.Payload);
                return;
            }

            int totalLength = 3 + this.Payload.Length;
            byte[] header = new byte[7];
            header[0] = 0x07;
            header[1] = 0x02;
            Array.Copy(BitConverter.GetBytes(_length), 0, header, 4, 2);
            if (!this._isCompressed)
            {
                header[6] = 0x01;
            }
            // Record content stays at most 0x2020 bytes. A 10-character compressed text gives size
            // 13 and goes out as a single record.
            if (totalLength < 0x2020)
            {
                Array.Copy(BitConverter.GetBytes(3 + this.Payload.Length), 0, header, 2, 2);
                writer.WriteBuffer(header);
                writer.WriteBuffer(this.Payload);
                return;
            }

            // The first record carries 8221 bytes when compressed or 8220 when not, so its size of
            // 3 + chunk stays within 0x2020. Continuation chunks are 8223 or 8222 bytes plus a
            // 1-byte flag. The uncompressed sizes are even, so every split falls on an even
            // offset.
            int chunk = this._isCompressed ? 0x201D : 0x201C;
            Array.Copy(BitConverter.GetBytes(3 + chunk), 0, header, 2, 2);
            writer.WriteBuffer(header);
            writer.WriteBytesRange(this.Payload, 0, chunk);
            int offset = chunk;
            chunk = this._isCompressed ? 0x201F : 0x201E;
            header = new byte[5];
            header[0] = 0x3C;
            if (!this._isCompressed)
            {
                header[4] = 0x01;
            }
            // For 20000 compressed bytes the chunks are 8221, then 8223, then the remaining 3556
            // with size 3557.
            while (offset < this.Payload.Length)
            {
                if (chunk > this.Payload.Length - offset)
                {
                    chunk = this.Payload.Length - offset;
                }
                Array.Copy(BitConverter.GetBytes(1 + chunk), 0, header, 2, 2);
                writer.WriteBuffer(header);
                writer.WriteBytesRange(this.Payload, offset, chunk);
                offset += chunk;
            }
        }
    }
}
