namespace bsx
{
	/// <summary>
	/// The font header table ('head') of a TrueType font: version, revision, checksum, flags,
	/// units per em, the dates, the bounding box of all glyphs, style, smallest readable size,
	/// direction hint and the format of the glyph location table.
	/// </summary>
	internal class FontHeader
	{
		/// <summary>Table version (16.16 fixed).</summary>
		internal int aqhf;

		/// <summary>Font revision (16.16 fixed).</summary>
		internal int aqhg;

		/// <summary>Checksum adjustment.</summary>
		internal uint aqhh;

		/// <summary>Magic number (0x5F0F3CF5).</summary>
		internal uint aqhi;

		/// <summary>Flags.</summary>
		internal ushort aqhj;

		/// <summary>Units per em.</summary>
		internal ushort aqhk;

		/// <summary>Smallest x of all glyphs.</summary>
		internal short aqhl;

		/// <summary>Smallest y of all glyphs.</summary>
		internal short aqhm;

		/// <summary>Largest x of all glyphs.</summary>
		internal short aqhn;

		/// <summary>Largest y of all glyphs.</summary>
		internal short aqho;

		/// <summary>Style bits (bold 1, italic 2, ...).</summary>
		internal ushort aqhp;

		/// <summary>Smallest readable size in pixels.</summary>
		internal ushort aqhq;

		/// <summary>Font direction hint.</summary>
		internal short aqhr;

		/// <summary>Glyph location offsets: 0 short (16-bit, halved), 1 long (32-bit).</summary>
		internal short aqhs;

		/// <summary>Glyph data format.</summary>
		internal short aqht;

		/// <summary>Creation date, seconds since 1904.</summary>
		internal long aqhu;

		/// <summary>Modification date, seconds since 1904.</summary>
		internal long aqhv;

		/// <summary>
		/// Reads the 54-byte table at the reader's position (big-endian, as the reader returns
		/// it).
		/// </summary>
		internal FontHeader(cmd.ByteReader reader)
		{
			aqhf = reader.ReadInt32();
			aqhg = reader.ReadInt32();
			aqhh = reader.ReadUInt32();
			aqhi = reader.ReadUInt32();
			aqhj = reader.ReadUInt16();
			aqhk = reader.ReadUInt16();
			aqhu = ((long)reader.ReadUInt32() << 32) | reader.ReadUInt32();
			aqhv = ((long)reader.ReadUInt32() << 32) | reader.ReadUInt32();
			aqhl = reader.ReadInt16();
			aqhm = reader.ReadInt16();
			aqhn = reader.ReadInt16();
			aqho = reader.ReadInt16();
			aqhp = reader.ReadUInt16();
			aqhq = reader.ReadUInt16();
			aqhr = reader.ReadInt16();
			aqhs = reader.ReadInt16();
			aqht = reader.ReadInt16();
		}
	}
}
