namespace cmi
{
	/// <summary>
	/// A section read from the content: its properties (aooe) and its alignment (aoof).
	/// </summary>
	internal class SectionInfo
	{
		internal bco.PropertyInfo2 aooe;
		internal ahf.SizeInfo aoof;
	}
}
