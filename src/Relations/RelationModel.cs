namespace Relations
{
	/// <summary>
	/// The relationship attributes read for a workbook part (arox to arpb, null when absent), and
	/// whether the relationship was made by the reader (b) rather than read.
	/// </summary>
	internal class RelationModel
	{
		internal string arox;
		internal string aroy;
		internal string aroz;
		internal string arpa;
		internal string arpb;
		internal bool IsGenerated;

		internal RelationModel(bool b)
		{
			this.IsGenerated = b;
		}
	}
}
