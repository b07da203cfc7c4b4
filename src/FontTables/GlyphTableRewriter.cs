/*
 * Rebuilds a glyph table and its offset table for a subset of glyphs. Rebuild reads the old
 * offsets, then copies each kept glyph in new-index order while renumbering component references
 * in composite glyphs. For each glyph it also writes the pair-table entry into a hint stream, and
 * it ends by encoding the new offsets. Components missing from the map get fresh indices and are
 * copied in the same pass, which also adds them to the caller's glyphMap.
 */
using System.Collections;
using System.IO;
using Binary;
using Collections5;
using PairTables;
using Tables3;
namespace FontTables
{
    partial class GlyphTableRewriter
    {
        cmd.ByteReader reader;
        /// <summary>
        /// When true, offsets are 16-bit values holding half the byte offset; when false, they are
        /// 32-bit byte offsets. Both reading and writing use this flag.
        /// </summary>
        bool shortOffsets;
        PairTable pairTable;
        /// <summary>
        /// Maps each new glyph index to its old glyph index. It is built from glyphMap and extended
        /// with added components.
        /// </summary>
        internal SortedIntMap usedGlyphs;
        int[] offsets;
        ArrayList newOffsets;
        MemoryStream locaStream;
        MemoryStream glyfStream;
        MemoryStream hintStream;
        internal MemoryStream LocaStream
        {
            get { return locaStream; }
        }
        internal MemoryStream GlyfStream
        {
            get { return glyfStream; }
        }
        internal MemoryStream HintStream
        {
            get { return hintStream; }
        }
        internal GlyphTableRewriter(cmd.ByteReader reader, bool shortOffsets, PairTable pairTable)
        {
            this.reader = reader;
            this.shortOffsets = shortOffsets;
            this.pairTable = pairTable;
        }
        internal int Rebuild(TableHeader loca, TableHeader glyf, SortedIntMap glyphMap)
        {
            ReadOffsets(loca);
            RebuildGlyphs(glyf, glyphMap);
            WriteOffsets();

            // newOffsets holds one start offset per written glyph plus a final end offset, so five
            // offsets mean four glyphs.
            return newOffsets.Count - 1;
        }
        void ReadOffsets(TableHeader loca)
        {
            reader.BaseStream.Position = loca.offset;
            // The bytes to read are limited to the table length and to what the stream holds after
            // the table start, and never drop below zero. A 404-byte short table gives 202
            // offsets.
            long available = System.Math.Max(0L, System.Math.Min((long)loca.length, reader.BaseStream.Length - (long)loca.offset));
            if (shortOffsets)
            {
                int count = (int)(available / 2);

                offsets = new int[count];
                // A short entry holds half the byte offset, so a stored 256 means byte 512.
                for (int i = 0; i < count; i++)
                    offsets[i] = reader.ReadUInt16() * 2;
            }
            else
            {
                int count = (int)(available / 4);

                offsets = new int[count];
                for (int i = 0; i < count; i++)
                    offsets[i] = reader.ReadInt32();
            }
        }
        void WriteOffsets()
        {
            locaStream = new MemoryStream();
            BinaryDataWriter writer;
            writer = new BinaryDataWriter(locaStream);
            if (shortOffsets)
            {
                for (int i = 0; i < newOffsets.Count; i++)
                    writer.WriteUInt16((ushort)((int)newOffsets[i] / 2));
            }
            else
            {
                for (int i = 0; i < newOffsets.Count; i++)
                    writer.WriteInt32((int)newOffsets[i]);
            }
            writer.Flush();
        }
        void RebuildGlyphs(TableHeader glyf, SortedIntMap glyphMap)
        {
            usedGlyphs = new SortedIntMap();
            for (int i = 0; i < glyphMap.Count(); ++i)
            {
                int oldIndex = glyphMap.GetKeyAt(i);
                int newIndex = (int)glyphMap.GetValueAt(i);
                // When several old glyphs map to the same new index, only the first in glyphMap
                // order is kept.
                if (!usedGlyphs.ContainsKey(newIndex))
                    usedGlyphs.Add(newIndex, oldIndex);
            }

            newOffsets = new System.Collections.ArrayList();
            glyfStream = new MemoryStream();
            BinaryDataWriter glyfWriter = new BinaryDataWriter(glyfStream);
            hintStream = new MemoryStream();
            BinaryDataWriter hintWriter = new BinaryDataWriter(hintStream);

            int position = 0;
            // The count is read again on each pass, so components appended during the loop are
            // copied too.
            while (position < usedGlyphs.Count())
            {
                int glyph = (int)usedGlyphs.GetValueAt(position);
                // A glyph at or past the last offset has no end offset to give its size, so it is
                // skipped without an offset entry.
                if (glyph >= offsets.Length - 1)
                {
                    position += 1;
                    continue;
                }

                newOffsets.Add((int)glyfWriter.Output().Position);
                int start = 0;
                int size = 0;
                // A glyph whose offsets fall outside the table keeps start and size at zero and is
                // written as an empty glyph.
                if (IsGlyphInTable(glyf, glyph))
                {
                    start = offsets[glyph];
                    size = offsets[glyph + 1] - offsets[glyph];
                }
                reader.BaseStream.Position = glyf.offset + start;

                int remaining = size;
                short contourCount = reader.ReadInt16();
                // A negative contour count is treated as composite data whose component
                // indices must be remapped. Any other glyph is copied unchanged.
                if (size > 0 && contourCount < 0)
                {
                    glyfWriter.WriteInt16(contourCount);
                    byte[] bounds = reader.ReadBytes(8);
                    glyfWriter.WriteBytes(bounds, 0, bounds.Length);
                    remaining -= bounds.Length;

                    GlyphFlags flags;
                    do
                    {
                        flags = (GlyphFlags)reader.ReadUInt16();
                        glyfWriter.WriteUInt16((ushort)flags);
                        remaining -= 2;

                        int component = reader.ReadUInt16();
                        object mapped = glyphMap.GetValue(component);
                        int newIndex;
                        if (mapped == null)
                        {
                            // A component missing from glyphMap gets the index after the last one
                            // in use. With new indices 0 to 2 in use, component 12 becomes 3, is
                            // recorded in both maps, and is copied later in the loop.
                            int last = usedGlyphs.GetKeyAt(usedGlyphs.Count() - 1);
                            newIndex = last + 1;
                            glyphMap.Add(component, newIndex);
                            usedGlyphs.Add(newIndex, component);
                        }
                        else
                        {
                            newIndex = (int)mapped;
                        }

                        byte[] arguments = reader.ReadBytes(GetArgumentSize(flags));
                        glyfWriter.WriteUInt16((ushort)newIndex);
                        remaining -= 2;
                        glyfWriter.WriteBytes(arguments, 0, arguments.Length);
                        remaining -= arguments.Length;
                    }
                    while ((flags & GlyphFlags.MoreComponents) != 0);

                    if ((flags & GlyphFlags.WeHaveInstructions) != 0)
                    {
                        int instructionLength = reader.ReadUInt16();
                        byte[] instructions = reader.ReadBytes(instructionLength);
                        glyfWriter.WriteUInt16((ushort)instructionLength);
                        remaining -= 2;
                        glyfWriter.WriteBytes(instructions, 0, instructions.Length);
                        remaining -= instructions.Length;
                    }
                    // Bytes of the glyph left after the components and instructions are skipped in
                    // the source and written as zeros. This keeps the copied glyph at its original
                    // size.
                    if (remaining > 0)
                    {
                        reader.ReadBytes(remaining);
                        glyfWriter.WriteBytes(new byte[remaining], 0, remaining);
                    }
                }
                else
                {
                    // Steps back over the contour count already read, so the whole glyph is copied
                    // byte for byte.
                    reader.BaseStream.Position -= 2;
                    byte[] data = reader.ReadBytes(size);
                    glyfWriter.WriteBytes(data, 0, data.Length);
                }

                // The entry is looked up by the old index for every written glyph, so hint entries
                // follow the new glyph order.
                pairTable.GetEntry(glyph).WriteTo(hintWriter);
                position += 1;
            }

            glyfWriter.Flush();
            // The final end offset and the table length are rounded up to a multiple of 4. From
            // position 1234 the offset becomes 1236, and two zero bytes are written.
            newOffsets.Add((((int)glyfWriter.Output().Position + 3) & (~3)));
            glyfWriter.WriteBytes(new byte[4], 0, (((int)glyfWriter.Output().Position + 3) & (~3)) - (int)glyfWriter.Output().Position);
            glyfWriter.Flush();

            hintWriter.Flush();
        }
        bool IsGlyphInTable(TableHeader glyf, int glyph)
        {
            long start = offsets[glyph];
            long end = offsets[glyph + 1];
            long limit = System.Math.Min((long)glyf.length, reader.BaseStream.Length - (long)glyf.offset);
            return start >= 0 && end >= start && end <= limit;
        }
        static int GetArgumentSize(GlyphFlags flags)
        {
            // ArgsAreWords gives 4 bytes of arguments, otherwise 2. Only the first scale flag
            // found adds its bytes, so ArgsAreWords with XAndYScale gives 4 + 4 = 8.
            int size;
            if ((flags & GlyphFlags.ArgsAreWords) != 0)
                size = 4;
            else
                size = 2;

            if ((flags & GlyphFlags.WeHaveScale) != 0)
                size += 2;
            else if ((flags & GlyphFlags.XAndYScale) != 0)
                size += 4;
            else if ((flags & GlyphFlags.TwoByTwo) != 0)
                size += 8;

            return size;
        }
    }
}
