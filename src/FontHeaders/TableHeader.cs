/*
 * Serializes a fixed header record. The constructor reads it from a byte reader, and WriteHeader
 * writes the same fields in the same order, so reading and then writing reproduces the bytes. The
 * full form is a 4-byte signature followed by fourteen 2-byte fields, 32 bytes in all. ToBytes
 * runs WriteHeader into a new MemoryStream.
 */
using Binary;
namespace FontHeaders
{
    class TableHeader
    {
        internal uint Signature;
        internal ushort Format;
        internal ushort Width;
        internal ushort Height;
        internal ushort Stride;
        internal ushort Depth;
        internal ushort Planes;
        internal ushort Colors;
        internal ushort Flags;
        internal ushort Reserved;
        internal ushort Units;
        internal ushort Origin;
        internal ushort Limit;
        internal ushort Marker;
        internal ushort Checksum;
        /// <summary>
        /// Reads the table at the reader's position, fields in declaration order; for the
        /// short signature only the signature and format are read (as WriteHeader writes them).
        /// </summary>
        internal TableHeader(cmd.ByteReader reader)
        {
            Signature = reader.ReadUInt32();
            Format = reader.ReadUInt16();
            // With the short signature the remaining fields stay zero. WriteHeader makes the same
            // check and writes 6 bytes, so the two checks must change together or the round trip
            // breaks.
            if (Signature == 20480u) return;

            Width = reader.ReadUInt16();
            Height = reader.ReadUInt16();
            Stride = reader.ReadUInt16();
            Depth = reader.ReadUInt16();
            Planes = reader.ReadUInt16();
            Colors = reader.ReadUInt16();
            Flags = reader.ReadUInt16();
            Reserved = reader.ReadUInt16();
            Units = reader.ReadUInt16();
            Origin = reader.ReadUInt16();
            Limit = reader.ReadUInt16();
            Marker = reader.ReadUInt16();
            Checksum = reader.ReadUInt16();
        }
        internal void WriteHeader(BinaryDataWriter writer)
        {
            writer.WriteUInt32(Signature);
            writer.WriteUInt16(Format);
            if (Signature == 20480u) return;

            writer.WriteUInt16(Width);
            writer.WriteUInt16(Height);
            writer.WriteUInt16(Stride);
            writer.WriteUInt16(Depth);
            writer.WriteUInt16(Planes);
            writer.WriteUInt16(Colors);
            writer.WriteUInt16(Flags);
            writer.WriteUInt16(Reserved);
            writer.WriteUInt16(Units);
            writer.WriteUInt16(Origin);
            writer.WriteUInt16(Limit);
            writer.WriteUInt16(Marker);
            writer.WriteUInt16(Checksum);
        }
        /// <summary>
        /// The returned stream is left positioned after the written bytes, 32 or 6, and is not
        /// disposed here. A caller that reads it must set Position back to zero first.
        /// </summary>
        internal System.IO.MemoryStream ToBytes()
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            BinaryDataWriter writer = new BinaryDataWriter(stream);
            WriteHeader(writer);
            writer.Flush();
            return stream;
        }
    }
}
