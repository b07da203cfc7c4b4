namespace Cultures
{
	/// <summary>
	/// The page setup record (478) of a sheet: paper size, scale, resolutions, copies, first page
	/// number and fit-to-pages counts as ints, two flag bytes, and an empty printer settings id.
	/// </summary>
	internal class CultureWriter : bpa.PacketBase
	{
		/// <summary>
		/// Byte 32: 1 landscape, 2 monochrome, 8 gridlines, 0x10 draft, 0x20 comments as shown,
		/// 0x80 own first page number; byte 33: 1 comments at the end, bits 1-2 the page order.
		/// These are the bits the sheet reader tests.
		/// </summary>
		internal CultureWriter(App.Printing.PageSetup setup)
		{
			this.RecordType = 478;
			this.Data = new byte[38];
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetPaperSizeCode()), 0, this.Data, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetScale()), 0, this.Data, 4, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetHorizontalDpiRaw()), 0, this.Data, 8, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetVerticalDpiRaw()), 0, this.Data, 12, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetCopies()), 0, this.Data, 16, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetFirstPageNumber()), 0, this.Data, 20, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetFitToPagesWide()), 0, this.Data, 24, 4);
			System.Array.Copy(System.BitConverter.GetBytes(setup.GetFitToPagesTall()), 0, this.Data, 28, 4);
			byte flags = 0;
			if (setup.GetOrientation() == cpu.AccessLevel.Landscape)
			{
				flags |= 1;
			}
			if (setup.GetColorMode() == ki.ColorMode.Monochrome)
			{
				flags |= 2;
			}
			if (setup.GetPrintGridlines())
			{
				flags |= 8;
			}
			if (setup.GetPrintDraft())
			{
				flags |= 0x10;
			}
			if (setup.GetPrintComments() == qg.FontStyleKind.AsDisplayed)
			{
				flags |= 0x20;
			}
			if (!setup.GetUseFirstPageNumber())
			{
				flags |= 0x80;
			}
			this.Data[32] = flags;
			flags = 0;
			if (setup.GetPrintComments() == qg.FontStyleKind.AtEnd)
			{
				flags |= 1;
			}
			switch (setup.GetPageOrder())
			{
				case rv.LineStyle.DownThenOver:
					flags |= 1 << 1;
					break;
				case rv.LineStyle.OverThenDown:
					flags |= 2 << 1;
					break;
				case rv.LineStyle.Custom:
					flags |= 3 << 1;
					break;
			}
			this.Data[33] = flags;
			// No printer settings part: a null relationship id.
			this.Data[34] = 0xFF;
			this.Data[35] = 0xFF;
			this.Data[36] = 0xFF;
			this.Data[37] = 0xFF;
		}
	}
}
