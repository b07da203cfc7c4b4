/*
 * Writes streams as named entries of an archive on an output stream, with compression method None
 * set at construction. Call AddEntry once per entry, then Finish once at the end.
 */
using System;
using System.IO;
namespace Archiving
{
	internal class ArchiveWriter
	{
		private readonly kq.WriteOptions zipStream;
		internal ArchiveWriter(System.IO.Stream output)
		{
			this.zipStream = new kq.WriteOptions(output);
			this.zipStream.SetMethod(afz.CompressionMethod.None);
		}
		internal void AddEntry(string name, System.IO.Stream source)
		{
			ld.ArchiveEntry entry = this.zipStream.PutNextEntry(name);
			// Each entry gets the local time at which it is added as its modified time.
			entry.SetModified(System.DateTime.Now);
			byte[] array = new byte[1024];
			int read;
			// Copies in 1024-byte chunks until Read returns 0; the entry is flushed and closed
			// only after the whole source is consumed.
			do
			{
				read = source.Read(array, 0, array.Length);
				this.zipStream.Write(array, 0, read);
			}
			while (read > 0);
			this.zipStream.Flush();
			this.zipStream.CloseEntry();
		}
		public void Finish()
		{
			this.zipStream.Flush();
			this.zipStream.Finish();
		}
		public void SetCompressionLevel(int level)
		{
			this.zipStream.SetLevel((cbx.CompressionLevel)level);
		}
	}
}
