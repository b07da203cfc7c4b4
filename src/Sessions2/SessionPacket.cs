/*
 * Writes packets with id 2150, each frame being the id, a length, a 14-byte header and data.
 * Prepare fills a PageWriter from a workbook and owner, and WritePayload then sends its first part
 * and one more frame per extra page. LoadBlob and WriteBlob do the same for a single ChunkWriter
 * frame. Header byte 12 differs between first, follow-on and blob frames.
 */
namespace Sessions2 {
    using System.Collections;
    using BinaryIo;
    using PageStorage;

    internal class SessionPacket : Network.Packets.PacketBase {
        /// <summary>
        /// Size of the header sent before every frame's data; it is counted in each frame's length
        /// field.
        /// </summary>
        private short headerLength;

        private PageWriter pageWriter;

        private b.ChunkWriter chunkWriter;

        public SessionPacket() {
            this.SetPacketId(2150);
            this.headerLength = (short)14;
        }

        /// <summary>
        /// Must run before WritePayload, which reads pageWriter.
        /// </summary>
        internal void Prepare(afe.Workbook2 workbook, bgk.BlockOwner owner) {
            this.pageWriter = new PageWriter(workbook, this.headerLength);
            this.pageWriter.WriteRecord(owner);
        }

        internal void WritePayload(ByteStreamWriter handler) {
            // Without page offsets the whole payload goes in the first frame; otherwise only the
            // bytes up to the first offset.
            int num = this.pageWriter.pageOffsets == null ? this.pageWriter.GetPayloadLength() : (int)this.pageWriter.pageOffsets[0];
            handler.WriteInt16(this.GetPacketId());
            handler.WriteInt16((short)(num + this.headerLength));
            byte[] header = new byte[(int)this.headerLength];
            header[0] = (byte)102;
            header[1] = (byte)8;
            header[12] = (byte)2;
            handler.WriteBuffer(header);
            handler.WriteBytes(this.pageWriter.GetPayload(), num);
            ArrayList pages = this.pageWriter.Pages();
            if (pages == null)
                return;
            // The same header array is reused, with byte 12 changed, for every follow-on page
            // frame.
            header[12] = (byte)6;
            for (int index = 0; index < pages.Count; ++index)
            {
                byte[] buffer = (byte[])pages[index];
                // A page's length field uses the next offset when there is one, else the page
                // buffer's own length.
                num = index + 1 < this.pageWriter.pageOffsets.Count ? (int)this.pageWriter.pageOffsets[index + 1] : buffer.Length;
                handler.WriteInt16(this.GetPacketId());
                handler.WriteInt16((short)(num + this.headerLength));
                handler.WriteBuffer(header);
                handler.WriteBuffer(buffer);
            }
        }

        internal void LoadBlob(gl.ItemList record) {
            this.chunkWriter = new b.ChunkWriter();
            this.chunkWriter.SetDrawing(record);
        }

        /// <summary>
        /// Needs LoadBlob first; sends one frame whose header byte 12 is 1.
        /// </summary>
        internal void WriteBlob(ByteStreamWriter handler) {
            handler.WriteInt16(this.GetPacketId());
            handler.WriteInt16((short)(this.chunkWriter.PayloadLength + (int)this.headerLength));
            byte[] header = new byte[(int)this.headerLength];
            header[0] = (byte)102;
            header[1] = (byte)8;
            header[12] = (byte)1;
            handler.WriteBuffer(header);
            handler.WriteBuffer(this.chunkWriter.GetPayload());
        }
    }
}
