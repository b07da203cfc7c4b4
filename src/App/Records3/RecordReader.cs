/*
 * Wraps a MemoryStream with a sticky end-of-data flag: a read that returns fewer bytes than
 * requested sets it, and later reads throw until SeekTo moves to an absolute position and clears
 * it.
 */
using System;
using System.IO;

namespace App.Records3
{
    internal class RecordReader
    {
        internal System.IO.MemoryStream stream;

        private bool endReached;

        internal bool IsEndOfStream()
        {
            return endReached;
        }

        internal RecordReader(System.IO.MemoryStream source)
        {
            stream = source;
        }

        internal int ReadInto(byte[] buffer)
        {
            if (endReached) throw new System.Exception("string read error");

            int read = stream.Read(buffer, 0, buffer.Length);

            // A read ending exactly at the stream's end leaves the flag false; only the next,
            // short read sets it.
            if (read < buffer.Length) endReached = true;

            return read;
        }

        internal ushort ReadUInt16(byte[] buffer)
        {
            if (endReached) throw new System.Exception("int16 read error");

            int read = stream.Read(buffer, 0, 2);

            if (read < 2) endReached = true;

            return System.BitConverter.ToUInt16(buffer, 0);
        }

        internal void SeekTo(int offset) { stream.Seek(offset, System.IO.SeekOrigin.Begin); endReached = false; }

        /// <summary>
        /// Leaves the end flag as it is.
        /// </summary>
        internal void SeekRelative(int offset) { stream.Seek(offset, System.IO.SeekOrigin.Current); }

        internal long Position()
        {
            return stream.Position;
        }
    }
}
