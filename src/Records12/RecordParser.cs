namespace Records12
{
	/// <summary>
	/// Reads the 8-byte colour of the binary workbook records, as bpa.PacketBase.WriteColor
	/// writes it: the kind in byte 0 (0 automatic, 1 palette index, 2 RGB, 3 theme), the index in
	/// byte 1, the tint in bytes 2-3, then red, green, blue and alpha.
	/// </summary>
	internal static class RecordParser
	{
		/// <summary>
		/// A palette index of 64 or more (the system colours) reads as automatic. An unknown kind
		/// reads as automatic and sets unsupported.
		/// </summary>
		internal static Fills.ColorChoice ReadNumericValue(byte[] data, int offset, out bool unsupported)
		{
			unsupported = false;
			Fills.ColorChoice color = new Fills.ColorChoice(false);
			switch (data[offset])
			{
				case 0:
					color.SetOpaque(true);
					break;
				case 1:
					if (data[offset + 1] < 64)
					{
						color.SetColor(ahc.ValueKind.Indexed, data[offset + 1]);
					}
					else
					{
						color.SetOpaque(true);
					}
					break;
				case 2:
					color.SetColor(ahc.ValueKind.Rgb, (data[offset + 4] << 16) + (data[offset + 5] << 8) + data[offset + 6]);
					break;
				case 3:
					color.SetColor(ahc.ValueKind.Theme, data[offset + 1]);
					break;
				default:
					unsupported = true;
					color.SetOpaque(true);
					break;
			}
			return color;
		}
	}
}
