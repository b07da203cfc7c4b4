namespace aek
{
	/// <summary>
	/// The dash of an imported shape line as read: the preset value and the raw XML of the click and hover
	/// parts, kept so that the writer can put them back.
	/// </summary>
	internal class DashProperties
	{
		internal string Value;
		internal string ClickXml;
		internal string HoverXml;
	}
}
