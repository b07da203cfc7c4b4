using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using ld;

namespace Settings4
{
	/// <summary>
	/// A zip package read from a stream: the entries of its central directory, opened one at a
	/// time. Entries can be removed and added between BeginUpdate and lys, and map writes the package as it
	/// then stands.
	/// </summary>
	internal class PackageArchive : IEnumerable
	{
		private Stream stream;

		private ArrayList entries;

		private ArrayList pending;

		private PackageArchive(Stream stream)
		{
			this.stream = stream;
			this.entries = new ArrayList();
		}

		/// <summary>
		/// Reads the central directory. A stream that cannot seek is copied into memory first.
		/// </summary>
		internal static PackageArchive Open(Stream stream)
		{
			if (!stream.CanSeek)
			{
				MemoryStream copy = new MemoryStream();
				byte[] buffer = new byte[8192];
				int read;
				while ((read = stream.Read(buffer, 0, buffer.Length)) > 0)
				{
					copy.Write(buffer, 0, read);
				}
				stream = copy;
			}
			PackageArchive archive = new PackageArchive(stream);
			archive.ReadDirectory();
			return archive;
		}

		internal static PackageArchive FromStream(Stream stream)
		{
			return PackageArchive.Open(stream);
		}

		/// <summary>
		/// Index of the entry with this name, or -1.
		/// </summary>
		internal int FindEntry(string name, bool ignoreCase)
		{
			for (int i = 0; i < this.entries.Count; i++)
			{
				ArchiveEntry entry = (ArchiveEntry)this.entries[i];
				if (string.Compare(entry.GetName(), name, ignoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal) == 0)
				{
					return i;
				}
			}
			return -1;
		}

		internal int IndexOf(string name, bool ignoreCase)
		{
			return this.FindEntry(name, ignoreCase);
		}

		/// <summary>
		/// The entry with this name (case ignored), or null.
		/// </summary>
		internal ArchiveEntry GetEntry(string name)
		{
			int index = this.FindEntry(name, true);
			if (index < 0)
			{
				return null;
			}
			return (ArchiveEntry)this.entries[index];
		}

		internal ArchiveEntry FindEntry(string name)
		{
			return this.GetEntry(name);
		}

		/// <summary>
		/// The uncompressed content of the entry, as a stream positioned at its start.
		/// </summary>
		internal Stream OpenEntry(ArchiveEntry entry)
		{
			if (entry.Data != null)
			{
				return new MemoryStream(entry.Data, false);
			}
			byte[] header = new byte[30];
			this.stream.Seek(entry.HeaderOffset, SeekOrigin.Begin);
			PackageArchive.ReadFully(this.stream, header, header.Length);
			if (BitConverter.ToUInt32(header, 0) != 0x04034b50u)
			{
				throw new InvalidDataException("Bad local header in the zip package.");
			}
			int skip = BitConverter.ToUInt16(header, 26) + BitConverter.ToUInt16(header, 28);
			this.stream.Seek(skip, SeekOrigin.Current);
			byte[] data = new byte[entry.CompressedSize];
			PackageArchive.ReadFully(this.stream, data, data.Length);
			if (entry.Method == 0)
			{
				return new MemoryStream(data, false);
			}
			if (entry.Method != 8)
			{
				throw new NotSupportedException("Zip compression method " + entry.Method + " is not supported.");
			}
			MemoryStream result = new MemoryStream(entry.Size > 0 && entry.Size < int.MaxValue ? (int)entry.Size : 0);
			using (DeflateStream inflater = new DeflateStream(new MemoryStream(data, false), CompressionMode.Decompress))
			{
				byte[] buffer = new byte[8192];
				int read;
				while ((read = inflater.Read(buffer, 0, buffer.Length)) > 0)
				{
					result.Write(buffer, 0, read);
				}
			}
			result.Position = 0L;
			return result;
		}

		internal Stream GetEntryStream(ArchiveEntry entry)
		{
			return this.OpenEntry(entry);
		}

		public IEnumerator GetEnumerator()
		{
			return this.entries.GetEnumerator();
		}

		internal void Close()
		{
			if (this.stream != null)
			{
				this.stream.Close();
				this.stream = null;
			}
		}

		/// <summary>
		/// Starts an update: removals and additions collect in a copy of the entry list until lys.
		/// </summary>
		internal void BeginUpdate()
		{
			this.pending = new ArrayList(this.entries);
		}

		/// <summary>
		/// Ends the update: the changed entry list becomes the archive's.
		/// </summary>
		internal void CommitUpdate()
		{
			if (this.pending != null)
			{
				this.entries = this.pending;
				this.pending = null;
			}
		}

		/// <summary>
		/// Removes the entry with this name (case ignored) in the update under way.
		/// </summary>
		internal void RemoveEntry(string name)
		{
			ArrayList list = this.pending != null ? this.pending : this.entries;
			for (int i = list.Count - 1; i >= 0; i--)
			{
				if (string.Compare(((ArchiveEntry)list[i]).GetName(), name, StringComparison.OrdinalIgnoreCase) == 0)
				{
					list.RemoveAt(i);
				}
			}
		}

		/// <summary>
		/// Adds an entry under this name with the content of the record's source entry.
		/// </summary>
		internal void AddEntry(bbi.EntryRecord record, string name)
		{
			ArchiveEntry entry = new ArchiveEntry(name);
			MemoryStream content = new MemoryStream();
			Stream source = record.GetSource();
			byte[] buffer = new byte[8192];
			int read;
			while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
			{
				content.Write(buffer, 0, read);
			}
			source.Close();
			entry.Data = content.ToArray();
			entry.Size = entry.Data.Length;
			ArrayList list = this.pending != null ? this.pending : this.entries;
			list.Add(entry);
		}

		/// <summary>
		/// Writes the whole package, every entry deflated, to the stream.
		/// </summary>
		internal void Save(Stream output)
		{
			kq.WriteOptions writer = new kq.WriteOptions(output);
			foreach (ArchiveEntry entry in this.entries)
			{
				ArchiveEntry copy = writer.PutNextEntry(entry.GetName());
				copy.SetModified(entry.GetModified());
				if (!entry.IsDirectory())
				{
					Stream source = this.OpenEntry(entry);
					byte[] buffer = new byte[8192];
					int read;
					while ((read = source.Read(buffer, 0, buffer.Length)) > 0)
					{
						writer.Write(buffer, 0, read);
					}
					source.Close();
				}
			}
			writer.Finish();
		}

		/// <summary>
		/// Finds the end record (it may be followed by a comment of up to 64 KB), then reads
		/// every central directory header it points to.
		/// </summary>
		private void ReadDirectory()
		{
			long length = this.stream.Length;
			int tail = (int)Math.Min(length, 22L + 65535L);
			byte[] end = new byte[tail];
			this.stream.Seek(length - tail, SeekOrigin.Begin);
			PackageArchive.ReadFully(this.stream, end, tail);
			int at = -1;
			for (int i = tail - 22; i >= 0; i--)
			{
				if (end[i] == 0x50 && end[i + 1] == 0x4b && end[i + 2] == 5 && end[i + 3] == 6)
				{
					at = i;
					break;
				}
			}
			if (at < 0)
			{
				throw new InvalidDataException("The stream is not a zip package.");
			}
			int count = BitConverter.ToUInt16(end, at + 10);
			long size = BitConverter.ToUInt32(end, at + 12);
			long start = BitConverter.ToUInt32(end, at + 16);
			// Data before the package (a self-extracting stub) shifts every offset by the same
			// amount.
			long shift = (length - tail + at) - (start + size);
			byte[] directory = new byte[size];
			this.stream.Seek(start + shift, SeekOrigin.Begin);
			PackageArchive.ReadFully(this.stream, directory, directory.Length);
			int position = 0;
			for (int i = 0; i < count && position + 46 <= directory.Length; i++)
			{
				if (BitConverter.ToUInt32(directory, position) != 0x02014b50u)
				{
					throw new InvalidDataException("Bad central directory in the zip package.");
				}
				int flags = BitConverter.ToUInt16(directory, position + 8);
				int nameLength = BitConverter.ToUInt16(directory, position + 28);
				int extraLength = BitConverter.ToUInt16(directory, position + 30);
				int commentLength = BitConverter.ToUInt16(directory, position + 32);
				System.Text.Encoding encoding = (flags & 2048) != 0 ? System.Text.Encoding.UTF8 : PackageArchive.GetLegacyEncoding();
				ArchiveEntry entry = new ArchiveEntry(encoding.GetString(directory, position + 46, nameLength));
				entry.Flags = flags;
				entry.Method = BitConverter.ToUInt16(directory, position + 10);
				entry.SetDosTime(BitConverter.ToUInt32(directory, position + 12));
				entry.Crc = BitConverter.ToUInt32(directory, position + 16);
				entry.CompressedSize = BitConverter.ToUInt32(directory, position + 20);
				entry.Size = BitConverter.ToUInt32(directory, position + 24);
				entry.HeaderOffset = BitConverter.ToUInt32(directory, position + 42) + shift;
				this.entries.Add(entry);
				position += 46 + nameLength + extraLength + commentLength;
			}
		}

		/// <summary>
		/// Names without the UTF-8 flag are in the DOS code page 437; where the runtime lacks it
		/// they are read as Latin-1, which agrees with it on ASCII.
		/// </summary>
		private static System.Text.Encoding GetLegacyEncoding()
		{
			try
			{
				return System.Text.Encoding.GetEncoding(437);
			}
			catch (ArgumentException)
			{
				return System.Text.Encoding.GetEncoding(28591);
			}
			catch (NotSupportedException)
			{
				return System.Text.Encoding.GetEncoding(28591);
			}
		}

		private static void ReadFully(Stream stream, byte[] buffer, int count)
		{
			int done = 0;
			while (done < count)
			{
				int read = stream.Read(buffer, done, count - done);
				if (read <= 0)
				{
					throw new EndOfStreamException("The zip package ends early.");
				}
				done += read;
			}
		}
	}
}
