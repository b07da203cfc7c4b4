namespace Attributes
{
	/// <summary>
	/// One colour of the palette section of the binary style part (record 564): the 8-byte colour
	/// that Records12.RecordParser.ReadNumericValue reads, given as an RGB colour with its alpha.
	/// </summary>
	internal class ColorRecord : bpa.PacketBase
	{
		internal ColorRecord(byte alpha, byte red, byte green, byte blue)
		{
			this.lht = 564;
			this.lhs = new byte[8];
			// Kind 2 is an RGB colour, which has no index and no tint.
			this.lhs[0] = 2;
			this.lhs[1] = 0;
			this.lhs[2] = 0;
			this.lhs[3] = 0;
			this.lhs[4] = red;
			this.lhs[5] = green;
			this.lhs[6] = blue;
			this.lhs[7] = alpha;
		}
	}
}
