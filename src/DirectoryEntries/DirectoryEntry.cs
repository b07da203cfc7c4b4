/*
 * Represents one 128-byte directory record and converts it to and from a stream field by field: a
 * 64-byte UTF-16 name area and its length, kind and colour bytes, three link ids, class id, state
 * bits, two times, start sector and size. All constructors start from the parameterless one, which
 * sets every link id to uint.MaxValue; the named ones then differ in kind and start sector.
 */
namespace DirectoryEntries
{
	internal class DirectoryEntry
	{
		internal string Name;
		internal cic.EntryKind Kind;
		internal bud.ColorFlag NodeColor;
		internal uint LeftSiblingId;
		internal uint RightSiblingId;
		internal uint ChildId;
		internal System.Guid Clsid;
		internal uint StateBits;
		internal long CreationTime;
		internal long ModifiedTime;
		internal uint StartSector;
		internal long StreamSize;
		internal bool Visited;
		internal DirectoryEntry()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			Kind = cic.EntryKind.Empty;
			NodeColor = bud.ColorFlag.Black;
			// uint.MaxValue stays in any link id that nothing assigns later.
			LeftSiblingId = uint.MaxValue;
			RightSiblingId = uint.MaxValue;
			ChildId = uint.MaxValue;
			Clsid = System.Guid.Empty;
		}

		/// <summary>
		/// Reads a 128-byte entry as WriteEntry writes it.
		/// </summary>
		internal DirectoryEntry(System.IO.BinaryReader reader) : this()
		{
			byte[] nameBuffer = reader.ReadBytes(64);
			int nameLength = reader.ReadUInt16();
			// The stored length counts the 2-byte terminator.
			Name = nameLength > 2 ? System.Text.Encoding.Unicode.GetString(nameBuffer, 0, System.Math.Min(nameLength, 64) - 2) : string.Empty;
			Kind = (cic.EntryKind)reader.ReadByte();
			NodeColor = (bud.ColorFlag)reader.ReadByte();
			LeftSiblingId = reader.ReadUInt32();
			RightSiblingId = reader.ReadUInt32();
			ChildId = reader.ReadUInt32();
			Clsid = new System.Guid(reader.ReadBytes(16));
			StateBits = reader.ReadUInt32();
			CreationTime = reader.ReadInt64();
			ModifiedTime = reader.ReadInt64();
			StartSector = reader.ReadUInt32();
			StreamSize = reader.ReadUInt32();
			// The high half of the size is used only by 4096-byte-sector files.
			reader.ReadUInt32();
		}

		internal long Size
		{
			get { return StreamSize; }
			set { StreamSize = value; }
		}

		internal System.Guid ClassId
		{
			get { return Clsid; }
		}

		internal DirectoryEntry(string name, bool isRoot, System.Guid clsid) : this()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			Name = name;
			Kind = isRoot ? cic.EntryKind.Root : cic.EntryKind.Storage;
			Clsid = clsid;
			// The root starts with uint.MaxValue as its start sector, any other storage with 0.
			StartSector = isRoot ? uint.MaxValue : 0u;
		}

		internal DirectoryEntry(string name, cic.EntryKind kind, long streamSize) : this()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			Name = name;
			Kind = kind;
			StreamSize = streamSize;
			// A stream entry has no start sector until one is assigned.
			StartSector = uint.MaxValue;
		}

		internal void WriteEntry(System.IO.BinaryWriter writer)
		{
			if (Config2.FeatureFlags.atbg(21304))
			{
				return;
			}

			byte[] nameBuffer = new byte[64];
			byte[] nameBytes;
			int nameLength;
			if (Spreadsheet.Common.BinaryHelper.HasText(Name))
			{
				nameBytes = System.Text.Encoding.Unicode.GetBytes(Name);
				// 62 bytes is 31 UTF-16 characters, leaving the last two of the 64 bytes zero as
				// the terminator.
				if (nameBytes.Length > 62)
				{
					throw new System.InvalidOperationException(string.Format(Config2.FeatureFlags.atbh(542154), Name));
				}

				System.Array.Copy(nameBytes, 0, nameBuffer, 0, nameBytes.Length);
				// The stored length counts the terminator: a 10-character name is 20 bytes and is
				// stored as 22.
				nameLength = nameBytes.Length + 2;
			}
			else
			{
				// A name without text is stored with length 0, which the reading constructor turns
				// back into an empty string.
				nameLength = 0;
			}

			writer.Write(nameBuffer);
			writer.Write((ushort)nameLength);
			writer.Write((byte)Kind);
			writer.Write((byte)NodeColor);
			writer.Write(LeftSiblingId);
			writer.Write(RightSiblingId);
			writer.Write(ChildId);
			writer.Write(Clsid.ToByteArray());
			writer.Write(StateBits);
			writer.Write(CreationTime);
			writer.Write(ModifiedTime);
			writer.Write(StartSector);
			// Only the low 32 bits of the size are written, then a zero high half, so sizes above
			// uint.MaxValue lose their upper bits.
			writer.Write((uint)StreamSize);
			writer.Write(0);
		}
	}
}
