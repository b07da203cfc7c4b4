/*
 * Holds the fixed fields at the start of a compound file and moves them to and from a stream in
 * the same order, 76 bytes in all. The 109 sector numbers filling the rest of the first 512 bytes
 * are handled by SectorChain. The parameterless constructor sets defaults that match the 512-byte
 * and 64-byte units SectorMath2 uses.
 */
namespace CompoundHeader
{
	internal class CompoundHeader2
	{
		internal ushort MinorVersion;
		internal ushort MajorVersion;
		internal ushort SectorShift;
		internal ushort MiniSectorShift;
		internal int DirectorySectorCount;
		internal int FatSectorCount;
		internal uint FirstDirectorySector;
		internal uint MiniStreamCutoff;
		internal uint FirstMiniFatSector;
		internal int MiniFatSectorCount;
		internal uint FirstDifatSector;
		internal int DifatSectorCount;
		internal CompoundHeader2()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			MinorVersion = 33;
			MajorVersion = 3;
			// 2^9 = 512 and 2^6 = 64 bytes, the sizes SectorMath2 assumes.
			SectorShift = 9;
			MiniSectorShift = 6;
			MiniStreamCutoff = 4096u;
		}

		/// <summary>
		/// Reads the header fields that WriteHeader writes, from the start of the file; the
		/// 109-entry table after them is read by the sector chain.
		/// </summary>
		internal CompoundHeader2(System.IO.BinaryReader reader) : this()
		{
			// Skips the 8-byte signature and the 16-byte class id; the unnamed values between
			// fields are read and dropped so later fields stay at their offsets.
			reader.ReadInt64();
			reader.ReadBytes(16);
			MinorVersion = reader.ReadUInt16();
			MajorVersion = reader.ReadUInt16();
			reader.ReadUInt16();
			SectorShift = reader.ReadUInt16();
			MiniSectorShift = reader.ReadUInt16();
			reader.ReadUInt16();
			reader.ReadInt32();
			DirectorySectorCount = reader.ReadInt32();
			FatSectorCount = reader.ReadInt32();
			FirstDirectorySector = reader.ReadUInt32();
			reader.ReadInt32();
			MiniStreamCutoff = reader.ReadUInt32();
			FirstMiniFatSector = reader.ReadUInt32();
			MiniFatSectorCount = reader.ReadInt32();
			FirstDifatSector = reader.ReadUInt32();
			DifatSectorCount = reader.ReadInt32();
		}

		internal uint MiniFatStartSector
		{
			get { return FirstMiniFatSector; }
			set { FirstMiniFatSector = value; }
		}

		internal uint DirectoryStartSector
		{
			get { return FirstDirectorySector; }
			set { FirstDirectorySector = value; }
		}

		/// <summary>
		/// Number of table extension sectors.
		/// </summary>
		internal int anup
		{
			get { return DifatSectorCount; }
		}

		internal void WriteHeader(System.IO.BinaryWriter writer)
		{
			// Nothing is written unless atbg(21296) returns true. The 76 bytes written end where
			// SectorChain's table begins.
			if (Config2.FeatureFlags.atbg(21296))
			{
				writer.Write(-2226271756974174256L);
				writer.Write(new byte[16]);
				writer.Write(MinorVersion);
				writer.Write(MajorVersion);
				writer.Write((ushort)65534);
				writer.Write(SectorShift);
				writer.Write(MiniSectorShift);
				writer.Write((short)0);
				writer.Write(0);
				writer.Write(DirectorySectorCount);
				writer.Write(FatSectorCount);
				writer.Write(FirstDirectorySector);
				writer.Write(0);
				writer.Write(MiniStreamCutoff);
				writer.Write(FirstMiniFatSector);
				writer.Write(MiniFatSectorCount);
				writer.Write(FirstDifatSector);
				writer.Write(DifatSectorCount);
			}
		}

		internal bool IsLargeStream(long size)
		{
			// With the default cutoff a size of exactly 4096 counts as large and 4095 does not.
			return size >= MiniStreamCutoff;
		}

		internal int GetMiniFatByteSize()
		{
			// Each counted sector is 512 bytes: 3 sectors give 1536.
			return MiniFatSectorCount * 512;
		}
	}
}
