namespace fm
{
	/// <summary>
	/// A run of cells sharing one format: its first position (aoob), its length (aooc) and the
	/// name of its style (aood).
	/// </summary>
	internal class FormatRun
	{
		internal int aoob;
		internal int aooc;
		internal string aood;
	}
}
