using System;
using System.Collections;
using System.IO;
using System.IO.Compression;

namespace kq
{
	/// <summary>
	/// Writes a zip package to a stream, one entry after another. Each entry's bytes are gathered
	/// in memory and go out, compressed, with a complete local header when the entry is closed;
	/// Finish adds the central directory. The output stream stays open.
	/// </summary>
	internal class WriteOptions : Stream
	{
		private Stream output;

		private long offset;

		private ArrayList written;

		private ld.ArchiveEntry current;

		private MemoryStream currentData;

		private afz.CompressionMethod method;

		private cbx.CompressionLevel level;

		private bool finished;

		internal WriteOptions(Stream output)
		{
			this.output = output;
			this.written = new ArrayList();
			this.method = afz.CompressionMethod.Deflated;
			this.level = cbx.CompressionLevel.Default;
		}

		internal void SetLevel(cbx.CompressionLevel level)
		{
			this.level = level;
		}

		internal void SetMethod(afz.CompressionMethod method)
		{
			this.method = method;
		}

		/// <summary>
		/// Closes the open entry, if any, and opens a new one; what is written next is its content.
		/// </summary>
		internal ld.ArchiveEntry PutNextEntry(string name)
		{
			if (this.finished)
			{
				throw new InvalidOperationException("The archive is already finished.");
			}
			this.CloseEntry();
			ld.ArchiveEntry entry = new ld.ArchiveEntry(name);
			entry.Method = (this.method == afz.CompressionMethod.None || entry.IsDirectory()) ? 0 : 8;
			if (System.Text.Encoding.UTF8.GetByteCount(name) != name.Length)
			{
				entry.Flags |= 2048;
			}
			this.current = entry;
			this.currentData = new MemoryStream();
			return entry;
		}

		/// <summary>
		/// Closes the open entry: computes its checksum, compresses its data and writes its local
		/// header and data. Does nothing when no entry is open.
		/// </summary>
		internal void CloseEntry()
		{
			if (this.current == null)
			{
				return;
			}
			ld.ArchiveEntry entry = this.current;
			byte[] data = this.currentData.ToArray();
			this.current = null;
			this.currentData = null;
			Checksums.Crc32Calculator crc = new Checksums.Crc32Calculator();
			crc.UpdateWithBytes(data, 0, data.Length);
			entry.Crc = (uint)crc.Crc();
			entry.Size = data.Length;
			byte[] stored = data;
			if (entry.Method == 8)
			{
				stored = WriteOptions.Deflate(data, this.level);
			}
			entry.CompressedSize = stored.Length;
			entry.HeaderOffset = this.offset;
			byte[] name = WriteOptions.EncodeName(entry.GetName());
			MemoryStream header = new MemoryStream();
			WriteOptions.WriteUInt32(header, 0x04034b50u);
			WriteOptions.WriteUInt16(header, 20);
			WriteOptions.WriteUInt16(header, entry.Flags);
			WriteOptions.WriteUInt16(header, entry.Method);
			WriteOptions.WriteUInt32(header, entry.GetDosTime());
			WriteOptions.WriteUInt32(header, entry.Crc);
			WriteOptions.WriteUInt32(header, (uint)entry.CompressedSize);
			WriteOptions.WriteUInt32(header, (uint)entry.Size);
			WriteOptions.WriteUInt16(header, name.Length);
			WriteOptions.WriteUInt16(header, 0);
			header.Write(name, 0, name.Length);
			this.WriteOut(header.ToArray());
			this.WriteOut(stored);
			this.written.Add(entry);
		}

		/// <summary>
		/// Closes the open entry and writes the central directory and its end record. The output
		/// stream is flushed but stays open, so a memory stream can be read back afterwards.
		/// </summary>
		internal void Finish()
		{
			if (this.finished)
			{
				return;
			}
			this.CloseEntry();
			long start = this.offset;
			MemoryStream directory = new MemoryStream();
			foreach (ld.ArchiveEntry entry in this.written)
			{
				byte[] name = WriteOptions.EncodeName(entry.GetName());
				WriteOptions.WriteUInt32(directory, 0x02014b50u);
				WriteOptions.WriteUInt16(directory, 20);
				WriteOptions.WriteUInt16(directory, 20);
				WriteOptions.WriteUInt16(directory, entry.Flags);
				WriteOptions.WriteUInt16(directory, entry.Method);
				WriteOptions.WriteUInt32(directory, entry.GetDosTime());
				WriteOptions.WriteUInt32(directory, entry.Crc);
				WriteOptions.WriteUInt32(directory, (uint)entry.CompressedSize);
				WriteOptions.WriteUInt32(directory, (uint)entry.Size);
				WriteOptions.WriteUInt16(directory, name.Length);
				WriteOptions.WriteUInt16(directory, 0);
				WriteOptions.WriteUInt16(directory, 0);
				WriteOptions.WriteUInt16(directory, 0);
				WriteOptions.WriteUInt16(directory, 0);
				WriteOptions.WriteUInt32(directory, entry.IsDirectory() ? 16u : 0u);
				WriteOptions.WriteUInt32(directory, (uint)entry.HeaderOffset);
				directory.Write(name, 0, name.Length);
			}
			long size = directory.Length;
			WriteOptions.WriteUInt32(directory, 0x06054b50u);
			WriteOptions.WriteUInt16(directory, 0);
			WriteOptions.WriteUInt16(directory, 0);
			WriteOptions.WriteUInt16(directory, this.written.Count);
			WriteOptions.WriteUInt16(directory, this.written.Count);
			WriteOptions.WriteUInt32(directory, (uint)size);
			WriteOptions.WriteUInt32(directory, (uint)start);
			WriteOptions.WriteUInt16(directory, 0);
			this.WriteOut(directory.ToArray());
			this.output.Flush();
			this.finished = true;
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (this.current == null)
			{
				throw new InvalidOperationException("No archive entry is open.");
			}
			this.currentData.Write(buffer, offset, count);
		}

		public override void Flush()
		{
			this.output.Flush();
		}

		/// <summary>
		/// Finishes the archive if that has not been done, then closes the output stream.
		/// </summary>
		public override void Close()
		{
			if (this.output != null)
			{
				this.Finish();
				this.output.Close();
				this.output = null;
			}
			base.Close();
		}

		public override bool CanRead
		{
			get { return false; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return !this.finished; }
		}

		/// <summary>
		/// Bytes written to the output so far.
		/// </summary>
		public override long Length
		{
			get { return this.offset; }
		}

		public override long Position
		{
			get { return this.offset; }
			set { throw new NotSupportedException(); }
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			throw new NotSupportedException();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		private void WriteOut(byte[] data)
		{
			this.output.Write(data, 0, data.Length);
			this.offset += data.Length;
		}

		/// <summary>
		/// Raw deflate (no zlib header), as zip stores it. Level 0 stores the blocks uncompressed,
		/// levels 1 to 3 favour speed and the others size.
		/// </summary>
		internal static byte[] Deflate(byte[] data, cbx.CompressionLevel level)
		{
			System.IO.Compression.CompressionLevel frameworkLevel;
			int value = (int)level;
			if (value == 0)
			{
				frameworkLevel = System.IO.Compression.CompressionLevel.NoCompression;
			}
			else if (value > 0 && value <= 3)
			{
				frameworkLevel = System.IO.Compression.CompressionLevel.Fastest;
			}
			else
			{
				frameworkLevel = System.IO.Compression.CompressionLevel.Optimal;
			}
			MemoryStream result = new MemoryStream();
			using (DeflateStream deflater = new DeflateStream(result, frameworkLevel, true))
			{
				deflater.Write(data, 0, data.Length);
			}
			return result.ToArray();
		}

		/// <summary>
		/// Names are written in UTF-8; flag bit 11 (set in PutNextEntry) marks a name outside ASCII.
		/// </summary>
		private static byte[] EncodeName(string name)
		{
			return System.Text.Encoding.UTF8.GetBytes(name);
		}

		private static void WriteUInt16(Stream stream, int value)
		{
			stream.WriteByte((byte)value);
			stream.WriteByte((byte)(value >> 8));
		}

		private static void WriteUInt32(Stream stream, uint value)
		{
			stream.WriteByte((byte)value);
			stream.WriteByte((byte)(value >> 8));
			stream.WriteByte((byte)(value >> 16));
			stream.WriteByte((byte)(value >> 24));
		}
	}
}
