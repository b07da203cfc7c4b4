namespace Records11
{
	/// <summary>
	/// A hyperlink of a sheet as the exporters collect it: the link (Data), how it is classified
	/// (Mode: 0 and 1 link outside the book and get a relationship, 2 points into the book) and
	/// the relationship id made for it (Name, null without one).
	/// </summary>
	internal class RecordEntry
	{
		internal Links.HyperlinkModel Data;
		internal int Mode;
		internal string Name;
	}
}
