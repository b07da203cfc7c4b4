using hn = Codes3;
using bap = Errors2;
using System;
using System.IO;

namespace Streams
{
    internal class StreamLoader
    {
        internal MemoryStream Buffer;

        internal Settings4.PackageArchive Document;

        internal void LoadFrom(Stream source)
        {
            long length = source.Length;
            // MemoryStream capacity is an int, so longer streams are rejected. The source must
            // support Length.
            if (length > 2147483647L)
            {
                throw new bap.FormulaException(hn.ErrorCode.FileTooLarge, Config2.FeatureFlags.GetString(365254));
            }
            int capacity = checked((int)length);
            Buffer = new MemoryStream(capacity);
            byte[] array = new byte[1024];
            int read;
            // Copies in 1024-byte chunks until Read returns 0.
            do
            {
                read = source.Read(array, 0, array.Length);
                Buffer.Write(array, 0, read);
            }
            while (read > 0);
            // Rewind so the archive reads from the first byte.
            Buffer.Position = 0L;
            Document = Settings4.PackageArchive.Open(Buffer);
        }

        /// <summary>
        /// Opens the package again over the loaded bytes, unless it is open.
        /// </summary>
        internal void Open()
        {
            if (Document == null && Buffer != null)
            {
                Buffer.Position = 0L;
                Document = Settings4.PackageArchive.Open(Buffer);
            }
        }

        /// <summary>
        /// Lets go of the package; the loaded bytes stay, so Open can read it again.
        /// </summary>
        internal void Close()
        {
            Document = null;
        }

        internal void ReleaseBuffer()
        {
            Buffer = null;
        }

        internal void Reset()
        {
        }
    }
}
