/*
 * Reads and writes a compound file made of a 512-byte header, a sector allocation table (FAT) that
 * chains 512-byte sectors, a mini FAT that chains 64-byte sectors inside a mini stream, and a
 * directory of entries that maps to a tree of Folder objects holding MemoryStreams. Loading reads
 * the header, FAT, mini FAT and directory in that order. The folder tree is built from the
 * directory on demand through Root. Saving rebuilds every table from the Folder tree, writing the
 * stream data first and the header last. Load and Save both replace the shared stream, header and
 * table fields.
 */
using System;
using System.IO;
using System.Text;
using Config2;
using CompoundHeader;
using CompoundFileTable;
using DirectoryTable;
using BlockStore;
using DirectoryEntries;
using SectorMath;
using Spreadsheet.Common;
using Folders;
using cic;

namespace Archive2
{
	internal class CompoundFile2
	{
		/// <summary>
		/// The file being read, or the output during Save. Small streams are read from it on
		/// demand, so it must stay open until the tree has been read.
		/// </summary>
		private Stream stream;

		private CompoundHeader2 header = null;

		private SectorChainWriter fat = null;

		private EntryList2 miniFat = null;

		private BlockList directory = null;

		/// <summary>
		/// Holds the bytes that mini FAT sector numbers address. It is loaded on first need while
		/// reading and created fresh by Save.
		/// </summary>
		private MemoryStream miniStream = null;

		private Folder root;

		public CompoundFile2(Folder root)
		{
			this.root = root;
		}

		public CompoundFile2(string path)
		{
			// The tree is read before the using block closes the file, because reading stream
			// entries needs the open stream.
			using (Stream input = File.OpenRead(path))
			{
				this.Load(input);
				this.ReadTree();
			}
		}

		/// <summary>
		/// Only the tables are loaded here. The tree is read on first access to Root, so the caller
		/// must keep the stream open until then.
		/// </summary>
		public CompoundFile2(Stream input)
		{
			this.Load(input);
		}

		public Folder Root
		{
			get
			{
				if (this.root == null)
				{
					this.ReadTree();
				}
				return this.root;
			}
		}

		private void Load(Stream input)
		{
			this.stream = input;
			this.stream.Position = 0L;
			this.header = new CompoundHeader2(new BinaryReader(this.stream, Encoding.Unicode));
			this.fat = new SectorChainWriter(this.stream, this.header);
			this.fat.LoadSectorChain();
			this.CheckFat();
			// The mini FAT is read before the directory. This works only because forceLarge makes
			// ReadChain skip the mini stream branch, which needs directory entry 0.
			this.miniFat = new EntryList2(this.ReadChain(this.header.MiniFatStartSector, this.header.GetMiniFatByteSize(), this.header.GetMiniFatByteSize(), true));
			this.ReadDirectory();
		}

		/// <summary>
		/// Rejects a FAT whose first ten entries (fewer if the table is shorter) are all zero. An
		/// empty FAT also throws, because the loop never reaches its return.
		/// </summary>
		private void CheckFat()
		{
			int count = Math.Min(10, this.fat.GetEntryCount());
			for (uint index = 0u; index < count; index++)
			{
				if (this.fat.GetEntry(index) != 0u)
				{
					return;
				}
			}
			throw new InvalidOperationException(FeatureFlags.atbh(211680));
		}

		public void SaveToFile(string path)
		{
			using (Stream output = File.Create(path))
			{
				this.Save(output);
			}
		}

		public void Save(Stream output)
		{
			// Forces the tree to load from the old stream before the field is switched to the
			// output.
			this.root = this.Root;
			this.stream = output;
			// Leaves the first 512 bytes free for the header, which can only be filled in after
			// every chain is written.
			this.stream.Position = 512L;
			this.header = new CompoundHeader2();
			this.fat = new SectorChainWriter(this.stream, this.header);
			this.miniFat = new EntryList2();
			this.miniStream = new MemoryStream();
			this.directory = new BlockList();
			// Writes all stream data first: small streams fill the mini stream and mini FAT, large
			// ones the FAT.
			this.WriteFolder(this.root, null);
			if (this.miniStream.Length > 0L)
			{
				// The mini stream itself goes into regular sectors, and entry 0 (the root) records
				// where it starts and how long it is.
				this.directory.GetBlock(0u).StartSector = this.WriteStream(this.miniStream, true);
				this.directory.GetBlock(0u).Size = this.miniStream.Length;
				int sectorCount;
				this.header.MiniFatStartSector = this.WriteChain(this.miniFat.ToStream(), true, out sectorCount);
				this.header.MiniFatSectorCount = sectorCount;
			}
			else
			{
				// The end-of-chain marker that the read loops stop on, used here to mean there is
				// no mini FAT.
				this.header.MiniFatStartSector = 4294967294u;
			}
			// The directory is written after the mini stream, so the root entry already holds its
			// start sector.
			this.header.DirectoryStartSector = this.WriteStream(this.directory.ToPaddedBytes(), true);
			// The FAT is written last because every earlier chain adds entries to it.
			this.fat.WriteSectorChain();
			this.stream.Position = 0L;
			this.header.WriteHeader(new BinaryWriter(this.stream, Encoding.Unicode));
			this.stream.Position = this.stream.Length;
		}

		/// <summary>
		/// Adds entries depth-first. A folder's ChildId is the index its first child will get, and
		/// each child's RightSiblingId is the index the next child gets after the current child's
		/// whole subtree is added. For example, with a root at 0 holding folder A (containing one
		/// stream) and folder B: A is 1, its stream is 2, A.RightSiblingId is 3, and B is 3.
		/// </summary>
		private void WriteFolder(Folder folder, DirectoryEntry entry)
		{
			if (entry == null)
			{
				// With no entry passed in, the folder is the root and its entry becomes entry 0.
				entry = new DirectoryEntry(FeatureFlags.atbh(211814), true, folder.Id);
				this.directory.AddBlock(entry);
			}
			if (folder.Count > 0)
			{
				entry.ChildId = (uint)this.directory.BlockCount();
			}
			for (int i = 0; i < folder.Count; i++)
			{
				string name = folder.GetKey(i) as string;
				object value = folder.GetByIndex(i);
				DirectoryEntry child;
				if (value is Folder)
				{
					Folder subFolder = value as Folder;
					child = new DirectoryEntry(name, false, subFolder.Id);
					this.directory.AddBlock(child);
					this.WriteFolder(subFolder, child);
				}
				else
				{
					if (!(value is Stream))
					{
						// Values other than Folder or Stream are rejected.
						throw new InvalidOperationException(FeatureFlags.atbh(211838));
					}
					Stream data = (Stream)value;
					child = new DirectoryEntry(name, EntryKind.Stream, data.Length);
					this.directory.AddBlock(child);
					child.StartSector = this.WriteStream(data, false);
				}
				if (i < folder.Count - 1)
				{
					child.RightSiblingId = (uint)this.directory.BlockCount();
				}
			}
		}

		/// <summary>
		/// Returns the first sector and appends one table entry per sector, each pointing to the
		/// next sector number, so the sectors must be written back to back. For example, 1300 bytes
		/// in large mode take ceil(1300/512) = 3 sectors from start s and add entries s+1, s+2 and
		/// the end marker. Empty data gets no sectors and returns the end marker.
		/// </summary>
		private uint WriteChain(Stream data, bool forceLarge, out int sectorCount)
		{
			sectorCount = 0;
			if (data.Length == 0L)
			{
				return 4294967294u;
			}
			// Data the header treats as large, and any forced data, goes to the FAT with 512-byte
			// sectors; everything else goes to the mini stream with 64-byte sectors.
			bool large = this.header.IsLargeStream(data.Length) ? true : forceLarge;
			EntryList2 table = large ? this.fat : this.miniFat;
			Stream target = large ? this.stream : this.miniStream;
			int sectorSize = large ? 512 : 64;
			uint startSector = SectorMath2.OffsetToSector(target.Position, large);
			data.Position = 0L;
			BinaryHelper.CopyStream(data, target);
			// Padding makes the next chain start on a sector boundary.
			BinaryHelper.AlignStream(target, sectorSize);
			sectorCount = BinaryHelper.CeilDivide(data.Length, sectorSize);
			for (uint index = 1u; index < sectorCount; index++)
			{
				table.AddEntry(startSector + index);
			}
			table.AddEntry(4294967294u);
			return startSector;
		}

		private uint WriteStream(Stream data, bool forceLarge)
		{
			int sectorCount;
			return this.WriteChain(data, forceLarge, out sectorCount);
		}

		/// <summary>
		/// Each directory sector holds four entries, which are read in FAT chain order until the
		/// end marker.
		/// </summary>
		private void ReadDirectory()
		{
			this.directory = new BlockList();
			BinaryReader binaryReader = new BinaryReader(this.stream, Encoding.Unicode);
			int sectorLimit = this.fat.GetEntryCount();
			int sectorsRead = 0;
			for (uint sector = this.header.DirectoryStartSector; sector != 4294967294u; sector = this.fat.GetEntry(sector))
			{
				// A chain longer than the FAT has entries can only come from a cycle, so the walk
				// stops there.
				if (++sectorsRead > sectorLimit)
				{
					throw new InvalidDataException("The directory sector chain is corrupt.");
				}
				this.stream.Position = SectorMath2.SectorToOffset(sector, true);
				for (int i = 0; i < 4; i++)
				{
					this.directory.AddBlock(new DirectoryEntry(binaryReader));
				}
			}
		}

		/// <summary>
		/// Follows a sector chain and copies up to maxLength bytes, never more than length, into a
		/// buffer of exactly that size. It seeks only when the next sector does not start where the
		/// last read ended. For example, 150 bytes in the mini stream are read as 64, 64, then 22.
		/// </summary>
		private MemoryStream ReadChain(uint startSector, int length, int maxLength, bool forceLarge)
		{
			if (length < 0 || maxLength < 0)
			{
				throw new InvalidDataException("The stream size is invalid.");
			}
			maxLength = Math.Min(length, maxLength);
			bool large = forceLarge || this.header.IsLargeStream(length);
			if (!large)
			{
				// Small streams live in the mini stream, which is loaded once from the root
				// entry's chain the first time it is needed.
				DirectoryEntry rootEntry = this.directory.GetBlock(0u);
				if (rootEntry.StartSector != uint.MaxValue && this.miniStream == null)
				{
					this.miniStream = this.ReadChain(rootEntry.StartSector, (int)rootEntry.Size, (int)rootEntry.Size, true);
				}
				// With no mini FAT or no mini stream, small streams read as empty.
				if (this.header.GetMiniFatByteSize() == 0 || this.miniStream == null)
				{
					return new MemoryStream(0);
				}
			}
			EntryList2 table = large ? this.fat : this.miniFat;
			Stream source = large ? this.stream : this.miniStream;
			if ((long)maxLength > source.Length)
			{
				throw new InvalidDataException("The stream size exceeds the file size.");
			}
			MemoryStream memoryStream = new MemoryStream(maxLength);
			memoryStream.SetLength((long)maxLength);
			int sectorSize = large ? 512 : 64;
			int bytesRead = 0;
			long position = source.Position;
			uint sector = startSector;

			while (sector != 4294967294u)
			{
				long offset = SectorMath2.SectorToOffset(sector, large);
				if (position != offset)
				{
					source.Position = (position = offset);
				}
				int remaining = maxLength - bytesRead;
				// Stops once the buffer is full, even if the chain continues.
				if (remaining == 0)
				{
					break;
				}
				int count = Math.Min(sectorSize, remaining);
				source.Read(memoryStream.GetBuffer(), bytesRead, count);
				bytesRead += count;
				position += (long)count;
				sector = table.GetEntry(sector);
			}
			return memoryStream;
		}

		/// <summary>
		/// Entry 0 is the root; every other entry is reached from it through child and sibling
		/// links.
		/// </summary>
		private void ReadTree()
		{
			this.ReadEntry(this.directory.GetBlock(0u), null);
		}

		/// <summary>
		/// Follows child, left and right links recursively, adding siblings to the same parent.
		/// Visited stops any entry from being handled twice, so a link back to an earlier entry
		/// ends that branch. An Empty entry ends its branch without following its siblings.
		/// </summary>
		private void ReadEntry(DirectoryEntry entry, Folder parent)
		{
			if (entry.Visited)
			{
				return;
			}
			entry.Visited = true;
			switch (entry.Kind)
			{
			case EntryKind.Empty:
				return;
			case EntryKind.Stream:
				parent.SetStream(entry.Name, this.ReadChain(entry.StartSector, (int)entry.Size, (int)entry.Size, false));
				break;
			case EntryKind.Storage:
			case EntryKind.Root:
			{
				Folder folder = new Folder { Id = entry.ClassId };
				// Only the first root-kind entry becomes Root; a later one is added to its parent
				// as a subfolder.
				if (entry.Kind == EntryKind.Root && this.root == null)
				{
					this.root = folder;
				}
				else
				{
					parent.AddFolder(entry.Name, folder);
				}
				DirectoryEntry child = this.directory.FindOtherBlock(entry, entry.ChildId);
				if (child != null)
				{
					this.ReadEntry(child, folder);
				}
				break;
			}
			default:
				throw new InvalidOperationException(FeatureFlags.atbh(211908));
			}
			DirectoryEntry left = this.directory.FindOtherBlock(entry, entry.LeftSiblingId);
			if (left != null)
			{
				this.ReadEntry(left, parent);
			}
			DirectoryEntry right = this.directory.FindOtherBlock(entry, entry.RightSiblingId);
			if (right != null)
			{
				this.ReadEntry(right, parent);
			}
		}
	}
}
