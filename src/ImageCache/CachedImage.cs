namespace ImageCache
{
	/// <summary>
	/// Holds one image's bytes, built file name and relationship id.
	/// </summary>
	internal class CachedImage
	{
		public CachedImage()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		internal byte[] Data;

		internal string MimeType;

		internal string RelationId;

		internal object Tag;

		/// <summary>
		/// RelationId under the name the export writer reads and sets it by.
		/// </summary>
		internal string alfx
		{
			get { return RelationId; }
			set { RelationId = value; }
		}
	}
}
