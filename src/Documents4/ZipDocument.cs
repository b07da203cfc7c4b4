using System.IO;

namespace Documents4
{
	/// <summary>
	/// Wraps the stream in a zip archive writer at compression level 2, and Finish writes the
	/// queued entries before finishing the archive.
	/// </summary>
	internal class ZipDocument : DocumentBase
	{
		public ZipDocument(Stream stream)
		{
			this.archive = new bmo.ZipArchiveWriter(stream);
			this.archive.SetCompressionLevel(2);
			this.SetEntries(new Collections10.EntryCollection(this.archive));
		}

		public void Finish()
		{
			this.Entries().FlushQueued();
			this.archive.Finish();
		}
	}
}
