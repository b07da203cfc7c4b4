namespace bqq
{
	/// <summary>
	/// Reads a font's per-size widths table (device records of pre-computed glyph advances) into
	/// agdp, one cqp.KerningPair per pixel size. A font without the table, or with one that does
	/// not read as such, leaves agdp null. The table is a 2-byte version, a 2-byte record count
	/// and a 4-byte record size, then the records: the pixel size, the widest width and one width
	/// byte per glyph, padded to the record size.
	/// </summary>
	internal class KerningReader
	{
		internal cqp.KerningPair[] agdp;

		internal KerningReader(cmd.ByteReader reader, Tables3.TableHeader table, int glyphCount)
		{
			if (table == null)
				return;
			if (table.length < 8)
				return;
			reader.InnerStream().Position = table.offset;
			int version = reader.ReadUInt16();
			int count = reader.ReadInt16();
			int recordSize = reader.ReadInt32();
			// Only version 0 is known; a table whose records would run past its end is not read.
			if (version != 0 || count <= 0 || recordSize < 2 || 8L + (long)count * recordSize > table.length)
				return;
			// A record holds at most recordSize - 2 widths, so a smaller count read from the font
			// is kept and the rest of the glyphs get no entry.
			int widths = System.Math.Min(glyphCount, recordSize - 2);
			this.agdp = new cqp.KerningPair[count];
			for (int i = 0; i < count; i++)
			{
				reader.InnerStream().Position = (long)table.offset + 8 + (long)i * recordSize;
				cqp.KerningPair pair = new cqp.KerningPair();
				pair.agde = reader.ReadByteValue();
				reader.ReadByteValue();
				pair.agdg = reader.ReadByteArray(widths);
				this.agdp[i] = pair;
			}
		}
	}
}
