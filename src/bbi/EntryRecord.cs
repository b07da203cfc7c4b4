using System.IO;

namespace bbi
{
	/// <summary>
	/// The content source of a package entry to be added to another archive: the entry and the
	/// archive that holds it.
	/// </summary>
	internal class EntryRecord
	{
		private ld.ArchiveEntry entry;

		private Settings4.PackageArchive archive;

		internal EntryRecord(ld.ArchiveEntry entry, Settings4.PackageArchive archive)
		{
			this.entry = entry;
			this.archive = archive;
		}

		internal Stream GetSource()
		{
			return this.archive.OpenEntry(this.entry);
		}
	}
}
