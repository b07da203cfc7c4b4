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
		internal byte astx;

		/// <summary>The format code for the Mac.</summary>
		internal byte asty;

		/// <summary>The identifier: 16 bytes derived from the picture bytes.</summary>
		internal byte[] astz = new byte[16];

		/// <summary>The tag (0xFF when unused).</summary>
		internal ushort asua = 0xFF;

		/// <summary>How many shapes use the picture.</summary>
		internal int asub;

		/// <summary>Length of the name that follows, in bytes.</summary>
		internal byte asuc;

		/// <summary>Copies every field from another entry.</summary>
		internal void asuf(PictureData source)
		{
			astx = source.astx;
			asty = source.asty;
			astz = source.astz == null ? null : (byte[])source.astz.Clone();
			asua = source.asua;
			asub = source.asub;
			asuc = source.asuc;
		}
	}
}
