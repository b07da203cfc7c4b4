/*
 * Reads one record and its payload from a BinaryReader, either in a layout sized in 16-bit words
 * (ReadHeader) or in an 8-byte type-and-size layout (ReadChunk). A record whose size is too small
 * or runs past the end of the stream is marked RecordType.None, which IsNull reports, and its data
 * is not read. For GDI comment records, ReadChunk also opens a reader over the payload and
 * compares its second 32-bit value with a fixed signature.
 */
using System.IO;

namespace Objects
{
	internal class EmbeddedChunk
	{
		private int dataLength;
		private uint size;
		private RecordType kind;
		private byte[] data;
		private bool hasSignature;
		private BinaryReader dataReader;
		internal void ReadHeader(BinaryReader br)
		{
			this.size = br.ReadUInt32();
			this.kind = (RecordType)br.ReadUInt16();
			// Size counts 16-bit words including the 6-byte header, so a size of 10 gives (10 - 3)
			// * 2 = 14 payload bytes.
			long length = ((long)this.size - 3L) * 2L;
			if (this.size < 3u || length > br.BaseStream.Length - br.BaseStream.Position)
			{
				this.kind = RecordType.None;
				return;
			}
			this.dataLength = (int)length;
			this.data = br.ReadBytes(this.dataLength);
		}
		internal void ReadChunk(BinaryReader br)
		{
			if (!Config2.FeatureFlags.atbg(22676))
			{
				return;
			}
			if (br.BaseStream.Position + 8L > br.BaseStream.Length)
			{
				this.kind = RecordType.None;
				return;
			}
			this.kind = (RecordType)br.ReadUInt32();
			this.size = br.ReadUInt32();
			// Size includes the 8-byte header, so 20 means 12 payload bytes. The header itself is
			// read only when at least 8 bytes remain.
			if (this.size < 8u || (long)this.size - 8L > br.BaseStream.Length - br.BaseStream.Position)
			{
				this.kind = RecordType.None;
				return;
			}
			this.dataLength = (int)(this.size - 8u);
			this.data = br.ReadBytes(this.dataLength);
			if (this.GetChunkKind() == RecordType.GdiComment)
			{
				if (this.GetDataLength() < 8)
				{
					this.kind = RecordType.None;
					return;
				}
				MemoryStream memoryStream = new MemoryStream();
				memoryStream.Write(this.data, 0, this.GetDataLength());
				// Writing moved the position to the end, so it is rewound to the start before
				// reading.
				memoryStream.Position -= (long)this.GetDataLength();
				this.dataReader = new BinaryReader(memoryStream);
				// The first 32-bit value is skipped, and the second is treated as the signature.
				this.dataReader.ReadInt32();
				int signature = this.dataReader.ReadInt32();
				this.hasSignature = (signature == 726027589);
			}
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool IsNull()
		{
			return this.kind == RecordType.None;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal bool GetHasSignature()
		{
			return this.hasSignature;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetDataLength()
		{
			return this.dataLength;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal RecordType GetChunkKind()
		{
			return this.kind;
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal byte[] GetData()
		{
			return this.data;
		}
	}
}
