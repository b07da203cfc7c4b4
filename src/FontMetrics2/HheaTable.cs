/*
 * Holds one horizontal metrics header record of 36 bytes: a 4-byte version followed by sixteen
 * 2-byte fields. The constructor reads it from a byte reader. WriteFields writes the fields back
 * in the same order and with the same signedness. ToBytes wraps WriteFields in a new MemoryStream.
 */
using Binary;
namespace FontMetrics2
{
    class HheaTable
    {
        internal uint Version;
        internal short Ascender;
        internal short Descender;
        internal short LineGap;
        /// <summary>
        /// This field is unsigned, like NumberOfMetrics, and every other 2-byte field is signed.
        /// Each read and write pair uses the matching call, so values above 32767 or below zero
        /// keep their bit pattern through a round trip.
        /// </summary>
        internal ushort AdvanceWidthMax;
        internal short MinLeftSideBearing;
        internal short MinRightSideBearing;
        internal short XMaxExtent;
        internal short CaretSlopeRise;
        internal short CaretSlopeRun;
        internal short CaretOffset;
        internal short Reserved1;
        internal short Reserved2;
        internal short Reserved3;
        internal short Reserved4;
        internal short MetricDataFormat;
        internal ushort NumberOfMetrics;
        /// <summary>
        /// Reads the 36-byte table at the reader's position, fields in declaration order (as
        /// WriteFields writes them).
        /// </summary>
        internal HheaTable(cmd.ByteReader reader)
        {
            // Each read advances the reader, so the order of these reads is the byte layout.
            // Reordering a field here or in WriteFields alone shifts every later field.
            Version = reader.ReadUInt32();
            Ascender = reader.ReadInt16();
            Descender = reader.ReadInt16();
            LineGap = reader.ReadInt16();
            AdvanceWidthMax = reader.ReadUInt16();
            MinLeftSideBearing = reader.ReadInt16();
            MinRightSideBearing = reader.ReadInt16();
            XMaxExtent = reader.ReadInt16();
            CaretSlopeRise = reader.ReadInt16();
            CaretSlopeRun = reader.ReadInt16();
            CaretOffset = reader.ReadInt16();
            Reserved1 = reader.ReadInt16();
            Reserved2 = reader.ReadInt16();
            Reserved3 = reader.ReadInt16();
            Reserved4 = reader.ReadInt16();
            MetricDataFormat = reader.ReadInt16();
            NumberOfMetrics = reader.ReadUInt16();
        }
        internal void WriteFields(BinaryDataWriter writer)
        {
            writer.WriteUInt32(Version);
            writer.WriteInt16(Ascender);
            writer.WriteInt16(Descender);
            writer.WriteInt16(LineGap);
            writer.WriteUInt16(AdvanceWidthMax);
            writer.WriteInt16(MinLeftSideBearing);
            writer.WriteInt16(MinRightSideBearing);
            writer.WriteInt16(XMaxExtent);
            writer.WriteInt16(CaretSlopeRise);
            writer.WriteInt16(CaretSlopeRun);
            writer.WriteInt16(CaretOffset);
            writer.WriteInt16(Reserved1);
            writer.WriteInt16(Reserved2);
            writer.WriteInt16(Reserved3);
            writer.WriteInt16(Reserved4);
            writer.WriteInt16(MetricDataFormat);
            writer.WriteUInt16(NumberOfMetrics);
        }
        /// <summary>
        /// The returned stream sits at its end, 36 bytes in, and is not disposed here. A caller
        /// that reads it has to set Position back to zero first.
        /// </summary>
        internal System.IO.MemoryStream ToBytes()
        {
            System.IO.MemoryStream stream = new System.IO.MemoryStream();
            BinaryDataWriter writer = new BinaryDataWriter(stream);
            WriteFields(writer);
            writer.Flush();
            return stream;
        }
    }
}
