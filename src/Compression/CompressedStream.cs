/*
 * Adapts one ZlibBaseStream, built in the zlib flavor over a caller's stream, to the Stream API.
 * Read, Write, Flush and Finish forward to it, and CanRead and CanWrite report the wrapped
 * stream's abilities. The stream is forward-only, so Seek, SetLength, Length and the Position
 * setter throw NotSupportedException. After Dispose, Read, Write, Flush, CanRead and CanWrite
 * throw ObjectDisposedException.
 */
using System;
using System.IO;
using System.Drawing.Imaging;




namespace Compression
{
    class CompressedStream : Stream
    {
        /// <summary>
        /// Holds the codec that every data call goes through; Dispose closes it.
        /// </summary>
        internal cgc.ZlibBaseStream Compressor;
        private bool disposed;

        /// <summary>
        /// Uses the default compression level and passes leaveOpen as false.
        /// </summary>
        public CompressedStream(Stream stream, vq.CompressionMode mode)
            : this(stream, mode, cbx.CompressionLevel.Default, false)
        {
        }


        public CompressedStream(Stream stream, vq.CompressionMode mode, cbx.CompressionLevel level, bool leaveOpen)
        {
            Compressor = new cgc.ZlibBaseStream(stream, mode, level, cii.ZlibStreamFlavor.Zlib, leaveOpen);
        }

        /// <summary>
        /// The disposed flag makes repeat calls skip closing Compressor, and base.Dispose sits in
        /// finally so it runs even if Close throws. Compressor is closed only on the disposing
        /// path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (!disposed)
                {
                    if (disposing && (Compressor != null))
                        Compressor.Close();
                    disposed = true;
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        public override bool CanRead
        {
            get
            {
                if (disposed)
                    throw new ObjectDisposedException("DflStream");
                return Compressor.InnerStream.CanRead;
            }
        }

        public override bool CanSeek
        {
            get { return false; }
        }

        public override bool CanWrite
        {
            get 
            {
                if (disposed)
                    throw new ObjectDisposedException("DflStream");
                return Compressor.InnerStream.CanWrite;
            }
        }

        public override void Flush()
        {
            if (disposed)
                throw new ObjectDisposedException("DflStream");
            Compressor.Flush();
        }

        public void Finish()
        {
            Compressor.Finish();
        }

        public override long Length
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Reports progress from the codec's counters: TotalBytesOut in writer mode, TotalBytesIn
        /// in reader mode, and 0 in any other mode.
        /// </summary>
        public override long Position
        {
            get
            {
                if (Compressor.Mode == cgc.ZlibBaseStream.StreamMode.Writer)
                    return Compressor.Codec.TotalBytesOut;
                
                if (Compressor.Mode == cgc.ZlibBaseStream.StreamMode.Reader)
                    return Compressor.Codec.TotalBytesIn;

                return 0;
            }
            set { throw new NotSupportedException(); }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (disposed)
                throw new ObjectDisposedException("DflStream");
            return Compressor.Read(buffer, offset, count);
        }

        public override long Seek(long offset, System.IO.SeekOrigin origin)
        {
            throw new NotSupportedException();
        }

        public override void SetLength(long value)
        {
            throw new NotSupportedException();
        }


        

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (disposed)
                throw new ObjectDisposedException("DflStream");
            Compressor.Write(buffer, offset, count);
        }
    }
}
