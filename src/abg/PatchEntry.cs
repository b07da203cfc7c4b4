namespace abg
{
	/// <summary>
	/// A sheet's entry for a linked template part: the cell range it covers, as reference text
	/// (aord), and the value the exporter writes into the template when it copies the part
	/// (Document).
	/// </summary>
	internal class PatchEntry
	{
		internal string aord;
		internal string Document;
	}
}
