namespace Manifests
{
	/// <summary>
	/// The print options record (477) of a sheet: one flag byte and a reserved byte.
	/// </summary>
	internal class ManifestWriter : bpa.PacketBase
	{
		/// <summary>
		/// Byte 0: 1 black and white, 2 row and column headings, 4 centred across the page, 0x18
		/// centred down the page, the bits the sheet reader tests.
		/// </summary>
		internal ManifestWriter(App.Printing.PageSetup setup)
		{
			this.RecordType = 477;
			this.Data = new byte[2];
			byte flags = 0;
			if (setup.GetPrintBlackAndWhite())
			{
				flags |= 1;
			}
			if (setup.GetPrintRowColHeadings())
			{
				flags |= 2;
			}
			if (setup.GetCenterHorizontally())
			{
				flags |= 4;
			}
			if (setup.GetCenterVertically())
			{
				flags |= 0x18;
			}
			this.Data[0] = flags;
		}
	}
}
