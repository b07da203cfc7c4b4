namespace bcw
{
	/// <summary>
	/// Image compression; the values are the TIFF compression codes (1 none, 2 CCITT RLE, 3 and 4 CCITT
	/// fax groups, 5 LZW, 7 JPEG, 32773 PackBits). JPEG 2000 and 256-colour output are other encoder
	/// choices.
	/// </summary>
	public enum ImageCodec
	{
		None = 1,
		Rle = 2,
		Ccitt3 = 3,
		Ccitt4 = 4,
		Lzw = 5,
		Jpeg = 7,
		PackBits = 32773,
		Jpeg2000 = 34712,
		Color256 = 65536
	}
}
