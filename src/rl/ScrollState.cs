namespace rl
{
	/// <summary>
	/// Where the outline of a sheet puts its summary rows and columns: below the detail rows and
	/// right of the detail columns unless turned off.
	/// </summary>
	public class ScrollState
	{
		internal bool SummaryRowsBelow = true;

		internal bool SummaryColumnsRight = true;

		// The XML reader and writer use these names for the two settings.
		internal bool vqy
		{
			get { return this.SummaryRowsBelow; }
			set { this.SummaryRowsBelow = value; }
		}

		internal bool vqz
		{
			get { return this.SummaryColumnsRight; }
			set { this.SummaryColumnsRight = value; }
		}
	}
}
