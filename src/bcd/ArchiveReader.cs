namespace bcd
{
	/// <summary>
	/// Keeps the package a workbook was loaded from, so that the parts the loader did not take
	/// into the model can be read again when the workbook is saved.
	/// </summary>
	internal class ArchiveReader
	{
		private Settings4.PackageArchive archive;

		internal ArchiveReader(Settings4.PackageArchive archive)
		{
			this.archive = archive;
		}

		/// <summary>
		/// The package the workbook was loaded from.
		/// </summary>
		internal Settings4.PackageArchive Archive
		{
			get { return this.archive; }
		}
	}
}
