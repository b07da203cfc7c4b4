/*
 * Reads consecutive bytes from a caller-supplied array; SetSource must run before ReadBytes, as
 * the constructor leaves the buffer null.
 */
namespace Buffering
{
    using System;

    /// <summary>Summary description for BuffByteReader.</summary>
    internal class BufferReader
    {
        public BufferReader() 
        {
            position = 0;
            buffer = null;
        }

        public void SetSource(byte[] inputs, ushort pos, uint len)
        {
            buffer = inputs;
            position = pos;
            // length keeps the bytes left, so pos 4, len 10 gives length 6 and GetEndOffset 10.
            length = len - pos;
        }
        
        public uint GetEndOffset()
        {
            return length + position;
        }
        
        public uint ReadBytes(byte[] pb, int offset, uint len)
        {
            Array.Copy(buffer, (int) position, pb, offset, (int) len);
            position += len;
            length -= len;
            return len;
        }

        private uint length;
        private uint position;
        private byte[] buffer;
    }
}
