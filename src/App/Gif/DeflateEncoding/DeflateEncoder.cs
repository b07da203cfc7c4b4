/*
 * Compresses data on its way to an inner stream. Each Write sends the given slice through a
 * CompressedStream built over innerStream in compress mode, then flushes and finishes that
 * compressor before returning.
 */
using System.IO;
using Compression;
using Streams.Wrappers;

namespace App.Gif.DeflateEncoding
{
    class DeflateEncoder : ForwardingStream
    {
        private readonly CompressedStream compressor;

        internal DeflateEncoder(Stream stream) : base(stream)
        {
            compressor = new CompressedStream(innerStream, vq.CompressionMode.Compress);
        }
        public override void Write(byte[] buffer, int offset, int count)
        {
            compressor.Write(buffer, offset, count);
            compressor.Flush();
            compressor.Finish();
        }
    }
}
