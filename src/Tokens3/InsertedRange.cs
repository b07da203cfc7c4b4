namespace Tokens3
{
	/// <summary>
	/// A block of rows the marker filler inserted: afho rows below template row afhp. Merged
	/// ranges on the template row are repeated over the inserted rows afterwards.
	/// </summary>
	internal class InsertedRange
	{
		internal int afho;

		internal int afhp;

		internal InsertedRange(int count, int row)
		{
			this.afho = count;
			this.afhp = row;
		}
	}
}
