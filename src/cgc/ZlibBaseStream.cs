using System;
using System.IO;
using System.IO.Compression;

namespace cgc
{
	/// <summary>
	/// The deflate core under Compression.CompressedStream: compresses what is written to it, or
	/// inflates what is read from it, over the wrapped stream, adding or removing the zlib header
	/// and Adler-32 trailer. The framework's DeflateStream does the deflating.
	/// </summary>
	internal class ZlibBaseStream : Stream
	{
		internal enum StreamMode
		{
			Writer,
			Reader,
			Undefined
		}

		/// <summary>
		/// Byte counters of the codec: bytes taken from the wrapped stream and bytes given to it.
		/// </summary>
		internal class ZlibCodec
		{
			internal long TotalBytesIn;

			internal long TotalBytesOut;
		}

		private Stream innerStream;

		private vq.CompressionMode compressionMode;

		private cbx.CompressionLevel level;

		private cii.ZlibStreamFlavor flavor;

		private bool leaveOpen;

		private StreamMode mode;

		private ZlibCodec codec;

		private DeflateStream deflater;

		private uint adler;

		private bool wroteStream;

		private bool closed;

		internal ZlibBaseStream(Stream stream, vq.CompressionMode compressionMode, cbx.CompressionLevel level, cii.ZlibStreamFlavor flavor, bool leaveOpen)
		{
			this.innerStream = stream;
			this.compressionMode = compressionMode;
			this.level = level;
			this.flavor = flavor;
			this.leaveOpen = leaveOpen;
			this.mode = StreamMode.Undefined;
			this.codec = new ZlibCodec();
		}

		internal Stream InnerStream
		{
			get { return this.innerStream; }
		}

		internal StreamMode Mode
		{
			get { return this.mode; }
		}

		internal ZlibCodec Codec
		{
			get { return this.codec; }
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			if (this.compressionMode != vq.CompressionMode.Compress)
			{
				throw new NotSupportedException("The stream was opened for decompression.");
			}
			this.mode = StreamMode.Writer;
			if (this.deflater == null)
			{
				this.StartWriting();
			}
			this.adler = ZlibBaseStream.UpdateAdler(this.adler, buffer, offset, count);
			this.deflater.Write(buffer, offset, count);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			if (this.compressionMode == vq.CompressionMode.Compress)
			{
				throw new NotSupportedException("The stream was opened for compression.");
			}
			this.mode = StreamMode.Reader;
			if (this.deflater == null)
			{
				if (this.flavor == cii.ZlibStreamFlavor.Zlib)
				{
					int cmf = this.innerStream.ReadByte();
					int flg = this.innerStream.ReadByte();
					if (cmf < 0 || flg < 0)
					{
						return 0;
					}
					this.codec.TotalBytesIn += 2;
					if ((cmf & 15) != 8 || (cmf << 8 | flg) % 31 != 0)
					{
						throw new InvalidDataException("Bad zlib header.");
					}
					if ((flg & 32) != 0)
					{
						// A preset dictionary id follows the header; the data cannot be read
						// without that dictionary.
						throw new InvalidDataException("A zlib preset dictionary is not supported.");
					}
				}
				this.deflater = new DeflateStream(new CountingStream(this.innerStream, this.codec), CompressionMode.Decompress, true);
			}
			return this.deflater.Read(buffer, offset, count);
		}

		public override void Flush()
		{
			if (this.deflater != null)
			{
				this.deflater.Flush();
			}
			this.innerStream.Flush();
		}

		/// <summary>
		/// Ends the compressed stream: the last deflate block goes out, then the Adler-32 trailer.
		/// A later Write starts a new stream with its own header.
		/// </summary>
		internal void Finish()
		{
			if (this.compressionMode != vq.CompressionMode.Compress)
			{
				return;
			}
			if (this.deflater == null)
			{
				if (this.wroteStream)
				{
					return;
				}
				this.StartWriting();
			}
			this.deflater.Close();
			this.deflater = null;
			if (this.flavor == cii.ZlibStreamFlavor.Zlib)
			{
				byte[] trailer = new byte[] { (byte)(this.adler >> 24), (byte)(this.adler >> 16), (byte)(this.adler >> 8), (byte)this.adler };
				this.innerStream.Write(trailer, 0, 4);
				this.codec.TotalBytesOut += 4;
			}
			this.innerStream.Flush();
			this.wroteStream = true;
		}

		/// <summary>
		/// Finishes a compressed stream, then closes the wrapped stream unless leaveOpen was given.
		/// </summary>
		public override void Close()
		{
			if (this.closed)
			{
				return;
			}
			this.closed = true;
			if (this.compressionMode == vq.CompressionMode.Compress)
			{
				this.Finish();
			}
			else if (this.deflater != null)
			{
				this.deflater.Close();
				this.deflater = null;
			}
			if (!this.leaveOpen)
			{
				this.innerStream.Close();
			}
			base.Close();
		}

		public override bool CanRead
		{
			get { return this.compressionMode != vq.CompressionMode.Compress && this.innerStream.CanRead; }
		}

		public override bool CanSeek
		{
			get { return false; }
		}

		public override bool CanWrite
		{
			get { return this.compressionMode == vq.CompressionMode.Compress && this.innerStream.CanWrite; }
		}

		public override long Length
		{
			get { throw new NotSupportedException(); }
		}

		public override long Position
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			throw new NotSupportedException();
		}

		public override void SetLength(long value)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Writes the zlib header, whose level bits follow the compression level, and opens the
		/// deflater for a new stream.
		/// </summary>
		private void StartWriting()
		{
			int value = (int)this.level;
			System.IO.Compression.CompressionLevel frameworkLevel;
			int levelBits;
			if (value == 0)
			{
				frameworkLevel = System.IO.Compression.CompressionLevel.NoCompression;
				levelBits = 0;
			}
			else if (value <= 3)
			{
				frameworkLevel = System.IO.Compression.CompressionLevel.Fastest;
				levelBits = value == 1 ? 0 : 1;
			}
			else
			{
				frameworkLevel = System.IO.Compression.CompressionLevel.Optimal;
				levelBits = value <= 6 ? 2 : 3;
			}
			if (this.flavor == cii.ZlibStreamFlavor.Zlib)
			{
				int cmf = 0x78;
				int flg = levelBits << 6;
				flg += 31 - (cmf << 8 | flg) % 31;
				this.innerStream.WriteByte((byte)cmf);
				this.innerStream.WriteByte((byte)flg);
				this.codec.TotalBytesOut += 2;
			}
			this.adler = 1u;
			this.deflater = new DeflateStream(new CountingStream(this.innerStream, this.codec), frameworkLevel, true);
		}

		private static uint UpdateAdler(uint adler, byte[] buffer, int offset, int count)
		{
			uint a = adler & 0xFFFF;
			uint b = adler >> 16;
			int end = offset + count;
			while (offset < end)
			{
				// 5552 bytes is the most that can be summed before b may overflow 32 bits.
				int block = Math.Min(5552, end - offset);
				for (int i = 0; i < block; i++)
				{
					a += buffer[offset + i];
					b += a;
				}
				a %= 65521u;
				b %= 65521u;
				offset += block;
			}
			return b << 16 | a;
		}

		/// <summary>
		/// Passes data to the wrapped stream, counting it into the codec's totals; closing it
		/// leaves the wrapped stream open.
		/// </summary>
		private class CountingStream : Stream
		{
			private Stream inner;

			private ZlibCodec codec;

			internal CountingStream(Stream inner, ZlibCodec codec)
			{
				this.inner = inner;
				this.codec = codec;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int read = this.inner.Read(buffer, offset, count);
				this.codec.TotalBytesIn += read;
				return read;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				this.inner.Write(buffer, offset, count);
				this.codec.TotalBytesOut += count;
			}

			public override void Flush()
			{
				this.inner.Flush();
			}

			public override bool CanRead
			{
				get { return this.inner.CanRead; }
			}

			public override bool CanSeek
			{
				get { return false; }
			}

			public override bool CanWrite
			{
				get { return this.inner.CanWrite; }
			}

			public override long Length
			{
				get { throw new NotSupportedException(); }
			}

			public override long Position
			{
				get { throw new NotSupportedException(); }
				set { throw new NotSupportedException(); }
			}

			public override long Seek(long offset, SeekOrigin origin)
			{
				throw new NotSupportedException();
			}

			public override void SetLength(long value)
			{
				throw new NotSupportedException();
			}
		}
	}
}
