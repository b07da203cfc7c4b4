/*
 * Reads a fixed 18-byte header in field order: three 16-bit values, a 32-bit size, a 16-bit object
 * count, a 32-bit maximum record size and a 16-bit member count. Only the object count is exposed.
 */
using System.IO;

namespace Headers
{
	internal class TableEntry
	{
		private ushort fileType;
		private ushort headerSize;
		private ushort version;
		private uint fileSize;
		private ushort objectCount;
		private uint maxRecordSize;
		private ushort memberCount;
		internal TableEntry()
		{
		}
		internal void LoadFromReader(BinaryReader br)
		{
			this.fileType = br.ReadUInt16();
			this.headerSize = br.ReadUInt16();
			this.version = br.ReadUInt16();
			this.fileSize = br.ReadUInt32();
			this.objectCount = br.ReadUInt16();
			this.maxRecordSize = br.ReadUInt32();
			this.memberCount = br.ReadUInt16();
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int GetObjectCount()
		{
			return (int)this.objectCount;
		}
	}
}
