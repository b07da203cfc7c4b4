/*
 * Abstract Stream that passes every read, write, seek, length, position, flush and capability call
 * straight to a wrapped stream. Subclasses override only the members they need to change and
 * inherit pass-through for the rest.
 */
using System.IO;

namespace Streams.Wrappers
{
	internal abstract class ForwardingStream : Stream
	{
		protected ForwardingStream(Stream innerStream)
		{
			this.innerStream = innerStream;
		}

		public override void Flush()
		{
			this.innerStream.Flush();
		}

		public override long Seek(long offset, SeekOrigin origin)
		{
			return this.innerStream.Seek(offset, origin);
		}

		public override void SetLength(long value)
		{
			this.innerStream.SetLength(value);
		}

		public override int Read(byte[] buffer, int offset, int count)
		{
			return this.innerStream.Read(buffer, offset, count);
		}

		public override void Write(byte[] buffer, int offset, int count)
		{
			this.innerStream.Write(buffer, offset, count);
		}

		public override bool CanRead
		{
			get
			{
				return this.innerStream.CanRead;
			}
		}

		public override bool CanSeek
		{
			get
			{
				return this.innerStream.CanSeek;
			}
		}

		public override bool CanWrite
		{
			get
			{
				return this.innerStream.CanWrite;
			}
		}

		public override long Length
		{
			get
			{
				return this.innerStream.Length;
			}
		}

		public override long Position
		{
			get
			{
				return this.innerStream.Position;
			}
			set
			{
				this.innerStream.Position = value;
			}
		}

		/// <summary>
		/// Wrapped stream given to the constructor; it is protected so subclasses can call it
		/// directly. Position and seek state live in this stream, not in the wrapper.
		/// </summary>
		protected Stream innerStream;
	}
}
