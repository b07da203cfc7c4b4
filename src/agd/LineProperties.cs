namespace agd
{
	/// <summary>
	/// The line of an imported shape as read: its dash and the raw XML of its fill, kept so that the writer
	/// can put them back.
	/// </summary>
	internal class LineProperties
	{
		internal aek.DashProperties Dash;
		internal string FillXml;
	}
}
