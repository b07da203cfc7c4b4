namespace aok
{
	/// <summary>
	/// The fixed part of a picture's store entry (the BSE record): the format codes for the two
	/// platforms, the 16-byte identifier computed from the picture bytes, the tag, the reference
	/// count and the name length.
	/// </summary>
	internal class PictureData
	{
		/// <summary>The format code for Windows.</summary>
		internal byte WindowsFormat;

		/// <summary>The format code for the Mac.</summary>
		internal byte MacFormat;

		/// <summary>The identifier: 16 bytes derived from the picture bytes.</summary>
		internal byte[] Identifier = new byte[16];

		/// <summary>The tag (0xFF when unused).</summary>
		internal ushort Tag = 0xFF;

		/// <summary>How many shapes use the picture.</summary>
		internal int ReferenceCount;

		/// <summary>Length of the name that follows, in bytes.</summary>
		internal byte NameLength;

		/// <summary>Copies every field from another entry.</summary>
		internal void CopyFrom(PictureData source)
		{
			WindowsFormat = source.WindowsFormat;
			MacFormat = source.MacFormat;
			Identifier = source.Identifier == null ? null : (byte[])source.Identifier.Clone();
			Tag = source.Tag;
			ReferenceCount = source.ReferenceCount;
			NameLength = source.NameLength;
		}
	}
}
