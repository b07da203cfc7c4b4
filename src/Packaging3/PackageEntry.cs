using Config2;
using System.IO;
using ByteUtils;

namespace Packaging3
{
	/// <summary>
	/// One named part of the package with its content type, a memory buffer for its bytes and its
	/// own relationship ids.
	/// </summary>
	internal class PackageEntry
	{
		private readonly string name;

		private string contentType;

		private MemoryStream buffer;

		private readonly IdMapper relations;

		public PackageEntry(string name, string contentType)
		{
			ConversionHelper.RequireNonEmpty(name, FeatureFlags.atbh(284300));
			this.name = name;
			this.contentType = contentType;
			this.buffer = new MemoryStream(2048);
			// Relations resolve relative sources against this entry's own name.
			this.relations = new IdMapper(name);
		}

		public string EntryName() =>
			this.name;

		/// <summary>
		/// Returns the text after the last dot, without the dot, so "fonts/a.odttf" gives "odttf"
		/// and a name with no dot gives an empty string.
		/// </summary>
		public string FileExtension() =>
			Path.GetExtension(this.name).TrimStart(new char[]
			{
				'.'
			});

		public string ContentType() =>
			this.contentType;

		public MemoryStream Buffer() =>
			this.buffer;

		public void SetBuffer(MemoryStream value)
		{
			this.buffer = value;
		}

		public IdMapper Relations() =>
			this.relations;
	}
}
