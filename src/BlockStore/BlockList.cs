/*
 * Reads and writes pieces of a compound document. A list of directory entries is serialized and
 * padded to 512-byte sectors, and a FAT table is loaded from a stream and written back with the
 * header's sector count updated. A property set storage parses and rebuilds a stream header,
 * section table and section data. Smaller helpers order strings by length, track optionally named
 * entries and expose an owner and ratio pair to COM. The sector writer and the storage writer both
 * write at the caller's current stream position, so the stream must be placed before they are
 * called.
 */
using System;
using System.IO;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using DirectoryTable;
using SectorMath;
using Spreadsheet.Common;

namespace BlockStore
{
	[DefaultMember("Item")]
	internal class BlockList
	{
		public BlockList()
		{
		}

		private readonly ArrayList blocks = new ArrayList();

		/// <summary>
		/// Indices follow insertion order; an index at or past BlockCount makes ArrayList throw
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal DirectoryEntries.DirectoryEntry GetBlock(uint index)
		{
			DirectoryEntries.DirectoryEntry result = (DirectoryEntries.DirectoryEntry)blocks[(int)index];
			return result;
		}

        internal void SetBlock(uint index, DirectoryEntries.DirectoryEntry entry)
		{
			blocks[(int)index] = entry;
		}

		internal int BlockCount()
		{
			int result = blocks.Count;
			return result;
		}

		internal void AddBlock(DirectoryEntries.DirectoryEntry entry)
		{
			blocks.Add(entry);
		}

		/// <summary>
		/// Returns the entry at index only when index is not uint.MaxValue, is below BlockCount and
		/// is not the very object passed in; otherwise returns the default value. For example, with
		/// five blocks where block 3 is entry, asking for index 3 gives the default value.
		/// </summary>
		internal DirectoryEntries.DirectoryEntry FindOtherBlock(DirectoryEntries.DirectoryEntry entry, uint index)
		{
			DirectoryEntries.DirectoryEntry result = default(DirectoryEntries.DirectoryEntry);
			
			// The object casts force a reference comparison, so any overloaded equality on
			// DirectoryEntry is not used.
			if (index != 4294967295 && index < (ulong)blocks.Count && (object)entry != (object)GetBlock(index))
			{
				result = GetBlock(index);
			}
			
			return result;
		}

        /// <summary>
        /// Serializes every entry in order, then appends empty entries until the length is a
        /// multiple of 512. The stream is returned with its position at the end, so a reader must
        /// rewind it first. The writer is not disposed, so the stream stays open.
        /// </summary>
        internal MemoryStream ToPaddedBytes()
        {
            MemoryStream stream = new MemoryStream();
            BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);

            for (uint index = 0; index < blocks.Count; index++)
            {
                DirectoryEntries.DirectoryEntry entry = GetBlock(index);
                entry.WriteEntry(writer);
            }

            DirectoryEntries.DirectoryEntry emptyEntry = new DirectoryEntries.DirectoryEntry();
            while (stream.Length % 512 != 0)
            {
                emptyEntry.WriteEntry(writer);
            }

            return stream;
        }
	}
}

namespace CompoundFileTable
{
	internal class SectorChainWriter : DirectoryTable.EntryList2
	{
        private readonly Stream stream;
        private readonly CompoundHeader.CompoundHeader2 header;

		internal SectorChainWriter(Stream stream, CompoundHeader.CompoundHeader2 header)
		{
			this.stream = stream;
			this.header = header;
		}

		/// <summary>
		/// Does nothing when flag 21308 is set. Otherwise it gets the FAT sector locations from
		/// SectorChain.LoadSectorChain, then reads each 512-byte FAT sector and appends its 128
		/// four-byte entries.
		/// </summary>
		internal void LoadSectorChain()
		{
			if (!Config2.FeatureFlags.atbg(21308))
			{
				DirectoryTable.EntryList2 chain = CompoundFile.SectorChain.LoadSectorChain(stream, header.FatSectorCount, header.FirstDifatSector, header.anup);
				byte[] array = new byte[512];
				MemoryStream input = new MemoryStream(array);
				BinaryReader binaryReader = new BinaryReader(input, Encoding.Unicode);
				
				for (uint num = 0; num < header.FatSectorCount; num++)
				{
					stream.Position = SectorMath2.SectorToOffset(chain.GetEntry(num), true);
					stream.Read(array, 0, 512);
					// The buffer and reader are reused for every sector, so the reader is rewound
					// before each parse.
					binaryReader.BaseStream.Position = 0;
					
					for (int i = 0; i < 128; i++)
					{
						AddEntry(binaryReader.ReadUInt32());
					}
				}
			}
		}

		/// <summary>
		/// Runs only when flag 21312 is set. It writes this table's entries at the current
		/// position, adds marker entries for the sectors the table itself uses, pads to a sector
		/// boundary and passes the starting sector and count to SectorChain.WriteSectorChain.
		/// </summary>
		internal void WriteSectorChain()
		{
			if (Config2.FeatureFlags.atbg(21312))
			{
				MemoryStream memoryStream = ToStream();
				BinaryWriter binaryWriter = new BinaryWriter(stream, Encoding.Unicode);
				uint value = SectorMath2.OffsetToSector(stream.Position, true);
				int count = GetEntryCount();
				// The FAT must also describe its own sectors, so the sector count is recomputed
				// after adding them. With 300 entries: ceil(300/128)=3, then ceil(303/128)=3. With
				// 255 entries: 2, then ceil(257/128)=3.
				int num = BinaryHelper.CeilDivide(count, 128);
				num = BinaryHelper.CeilDivide(count + num, 128);
				stream.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
				
				for (int i = 0; i < num; i++)
				{
					// 0xFFFFFFFD is the compound file format's marker for a sector that holds FAT
					// data.
					binaryWriter.Write(4294967293u);
				}
				
				int num3 = BinaryHelper.CeilDivide(count + num, 128);
				
				// The header lists at most 109 FAT sectors; beyond that, extension sectors hold
				// 127 more each. For example, 120 FAT sectors need ceil(11/127)=1 extension.
				if (num3 > 109)
				{
					int extensionCount = BinaryHelper.CeilDivide(num3 - 109, 127);

					for (int j = 0; j < extensionCount; j++)
					{
						binaryWriter.Write(4294967293u);
					}
					
					// 0xFFFFFFFC is the compound file format's marker for a DIFAT sector.
					for (int k = 0; k < extensionCount; k++)
					{
						binaryWriter.Write(4294967292u);
					}
					
					num3 = BinaryHelper.CeilDivide(count + num + extensionCount, 128);
				}
				
				// The header is updated before WriteSectorChain, which receives the same header
				// object.
				header.FatSectorCount = num3;
				SectorMath2.PadToSectorBoundary(binaryWriter);
				CompoundFile.SectorChain.WriteSectorChain(stream, value, num3, header);
			}
		}
	}
}

namespace StringSorting
{
	/// <summary>
	/// Orders strings by length first, then by ordinal comparison of their upper-cased text, so "b"
	/// comes before "aa" and "ab" equals "AB". A non-string or null argument makes the length
	/// access throw NullReferenceException.
	/// </summary>
	internal class StringLengthComparer : IComparer
	{
        int IComparer.Compare(object x, object y)
        {
            string first = x as string;
            string second = y as string;
            int length = first.Length;
            int comparison = length.CompareTo(second.Length);

            if (comparison == 0)
            {
                return string.CompareOrdinal(first.ToUpper(), second.ToUpper());
            }
            else
            {
                return comparison;
            }
        }
	}
}

namespace NamedEntries
{
	internal class NamedEntry
	{
		internal NamedEntry(int index, string name, object value)
		{
			Index = index;
			Name = name;
			Value = value;
		}

		/// <summary>
		/// True only for a name that is neither null nor empty.
		/// </summary>
		internal bool HasName()
		{
            return Name != null && Name != "";
		}

		internal int Index;
        internal string Name;
        internal object Value;

        // The property id, as the property set writer calls Index.
        internal int Id { get { return Index; } set { Index = value; } }
	}
}

namespace EntryCollections
{
	[DefaultMember("Item")]
	internal class NamedEntryList : ArrayList
	{
		public NamedEntries.NamedEntry GetEntry(int index)
		{
			// An element that is not a NamedEntry yields null here, and then AnyNamed and
			// CountNamed throw when they call HasName on it.
			NamedEntries.NamedEntry result = base[index] as NamedEntries.NamedEntry;
			return result;
		}

		public void SetEntry(int index, NamedEntries.NamedEntry entry)
		{
			base[index] = entry;
		}

		internal bool AnyNamed()
		{
            for (int index = 0; index < Count; index++)
            {
                if (GetEntry(index).HasName())
                {
                    return true;
                }
            }
            
            return false;
		}

		internal int CountNamed()
		{
            int num = 0;

            for (int index = 0; index < Count; index++)
            {
                if (GetEntry(index).HasName())
                {
                    num++;
                }
            }

            return num;
		}
	}
}

namespace StorageWriting
{
	internal class StorageWriter
	{
        internal StorageWriter()
        {
            classId = Guid.Empty;
            sections = new SeriesStorage.SeriesList();
        }

        /// <summary>
        /// Reads a property set stream: byte order (0xFFFE), version, system id, class id, the
        /// section count, then for each section its format id and its offset from the start of
        /// the stream; each section is parsed by App.Serialization4.PropertySet.Read. A stream
        /// too short or with another byte order gives an empty storage.
        /// </summary>
        internal StorageWriter(Stream input) : this()
        {
            // A null stream leaves an empty class id and no sections.
            if (input == null)
            {
                return;
            }
            byte[] data;
            using (MemoryStream copy = new MemoryStream())
            {
                input.CopyTo(copy);
                data = copy.ToArray();
            }
            // 28 bytes cover byte order, version, system id, class id and section count
            // (2+2+4+16+4).
            if (data.Length < 28 || BitConverter.ToUInt16(data, 0) != 65534)
            {
                return;
            }
            byte[] guid = new byte[16];
            Array.Copy(data, 8, guid, 0, 16);
            classId = new Guid(guid);
            int count = BitConverter.ToInt32(data, 24);
            for (int i = 0; i < count; i++)
            {
                // Each table entry is 20 bytes, a 16-byte format id followed by a 4-byte offset,
                // so the second entry starts at 48. A truncated table stops the loop. A section
                // whose offset is negative or leaves fewer than 8 bytes is skipped.
                int entry = 28 + 20 * i;
                if (entry + 20 > data.Length)
                {
                    break;
                }
                Array.Copy(data, entry, guid, 0, 16);
                Guid formatId = new Guid(guid);
                int offset = BitConverter.ToInt32(data, entry + 16);
                if (offset < 0 || offset + 8 > data.Length)
                {
                    continue;
                }
                sections.Add(App.Serialization4.PropertySet.Read(formatId, data, offset));
            }
        }

        private Guid classId = Guid.Empty;

        private SeriesStorage.SeriesList sections = new SeriesStorage.SeriesList();

        /// <summary>
        /// Does nothing when flag 21320 is set. Otherwise it writes the header, then the section
        /// table, then all section bytes in table order.
        /// </summary>
        internal void WriteStorage(Stream output)
        {
            if (!Config2.FeatureFlags.atbg(21320))
            {
                BinaryWriter writer = new BinaryWriter(output, Encoding.Unicode);
                writer.Write((ushort)65534);
                writer.Write((ushort)0);
                writer.Write(131333u);
                writer.Write(classId.ToByteArray());
                writer.Write(sections.Count);
                // Section data starts right after the table. With output starting at 0 and two
                // sections, that is 28+40=68.
                int num = (int)output.Position + 20 * sections.Count;
                MemoryStream memoryStream = new MemoryStream();

                for (int i = 0; i < sections.Count; i++)
                {
                    writer.Write(sections[i].GetFormatId().ToByteArray());
                    // Each offset is the data start plus the bytes buffered for earlier sections.
                    int value = num + (int)memoryStream.Length;
                    writer.Write(value);
                    byte[] array = sections[i].ToBytes();
                    memoryStream.Write(array, 0, array.Length);
                }

                output.Write(memoryStream.GetBuffer(), 0, (int)memoryStream.Length);
            }
        }

		/// <summary>
		/// Returns the live list, so changes made by the caller show up in the next WriteStorage.
		/// </summary>
		internal SeriesStorage.SeriesList Directory()
		{
			SeriesStorage.SeriesList result = sections;
			return result;
		}
	}
}

namespace ComExports
{
	/// <summary>
	/// Holds an owner and a ratio for COM callers; the setters store values without any checks.
	/// </summary>
	[ComVisible(true)]
	public class ScaleSetting
	{
        private con.ColorRef owner;
        private double ratio;

        public ScaleSetting(con.ColorRef owner, double ratio)
        {
            this.owner = owner;
            this.ratio = ratio;
        }

		public con.ColorRef GetOwner()
		{
            con.ColorRef result = owner;
            return result;
		}

		public void SetOwner(con.ColorRef value)
		{
            owner = value;
		}

		public double GetRatio()
		{
            double result = ratio;
            return result;
		}

		public void SetRatio(double value)
		{
            ratio = value;
		}
    }
}
