/*
 * Wraps another stream so every byte read or written passes through a Crc32Calculator, whose byte
 * total also serves as the stream position. An optional length limit caps reads, and seeking and
 * resizing are refused.
 */
namespace Streams2
{
	using Checksums;
	using Config2;
	using System;
	using System.IO;

	internal class ChecksumStream : Stream, IDisposable
	{
		/// <summary>
		/// -99 marks "no length limit"; Read and Length compare against it.
		/// </summary>
		private static readonly long UnsetLength;
		internal Stream BaseStream;
		private Crc32Calculator crc;
		private long lengthLimit;
		private bool leaveOpen;

		/// <summary>
		/// Passes leaveOpen as true, so closing this wrapper leaves the base stream open. Because
		/// negative lengths are rejected, streams made here always have a limit.
		/// </summary>
		public ChecksumStream(Stream stream, long length) : this(true, length, stream, null)
		{
			if (length < 0L)
			{
				throw new ArgumentException(FeatureFlags.atbh(224374));
			}
		}

		private ChecksumStream(bool leaveOpen, long length, Stream stream, Crc32Calculator crc)
		{
			this.lengthLimit = -99L;
			this.BaseStream = stream;
			this.crc = (crc ?? new Crc32Calculator());
			this.lengthLimit = length;
			this.leaveOpen = leaveOpen;
		}

		public long BytesProcessed()
		{
			return this.crc.TotalBytes();
		}

		public int Crc()
		{
			return this.crc.Crc();
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			int toRead = count;
			// Reads are capped by the bytes already counted, and 0 is returned once the limit is
			// reached. With a limit of 100 and 90 counted, a request for 32 becomes 10.
			if (this.lengthLimit != ChecksumStream.UnsetLength)
			{
				if (this.crc.TotalBytes() >= this.lengthLimit)
				{
					return 0;
				}
				long remaining = this.lengthLimit - this.crc.TotalBytes();
				if (remaining < (long)count)
				{
					toRead = (int)remaining;
				}
			}
			int n = this.BaseStream.Read(buffer, offset, toRead);
			if (n > 0)
			{
				this.crc.UpdateWithBytes(buffer, offset, n);
			}
			return n;
		}

		/// <summary>
		/// Written bytes are counted too, so reads and writes share one position and one running
		/// total against the read limit.
		/// </summary>
		public override void Write(byte[] buffer, int offset, int count)
		{
			if (count > 0)
			{
				this.crc.UpdateWithBytes(buffer, offset, count);
			}
			this.BaseStream.Write(buffer, offset, count);
		}

		public override bool CanRead
		{
			get
			{
				return this.BaseStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return false;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.BaseStream.CanWrite;
			}
		}

		public override void Flush()
		{
			this.BaseStream.Flush();
		}

		public override long Length
		{
			get
			{
				if (this.lengthLimit == ChecksumStream.UnsetLength)
				{
					return this.BaseStream.Length;
				}
				return this.lengthLimit;
			}
		}

		public override long Position
		{
			get
			{
				return this.crc.TotalBytes();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		void IDisposable.Dispose()
		{
			this.Close();
		}

		/// <summary>
		/// The base stream is closed only when leaveOpen is false.
		/// </summary>
		public override void Close()
		{
			base.Close();
			if (!this.leaveOpen)
			{
				this.BaseStream.Close();
			}
		}

		static ChecksumStream()
		{
			UnsetLength = -99L;
		}
	}
}
