namespace Columns
{
	/// <summary>
	/// The page margins record (476) of a sheet: left, right, top, bottom, header and footer
	/// margins in inches, as six doubles.
	/// </summary>
	internal class ColumnWidths : bpa.PacketBase
	{
		internal ColumnWidths(App.Printing.PageSetup setup)
		{
			this.RecordType = 476;
			this.Data = new byte[48];
			double[] margins = new double[]
			{
				setup.GetLeftMarginInches(), setup.GetRightMarginInches(), setup.GetTopMarginInches(),
				setup.GetBottomMarginInches(), setup.GetHeaderMarginInches(), setup.GetFooterMarginInches()
			};
			for (int i = 0; i < margins.Length; i++)
			{
				System.Array.Copy(System.BitConverter.GetBytes(margins[i]), 0, this.Data, i * 8, 8);
			}
		}
	}
}
