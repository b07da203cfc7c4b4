namespace rm
{
	/// <summary>
	/// One attribute of an element kept to be written back: its name (aedf) and value (aedg).
	/// </summary>
	internal class XmlAttributeEntry
	{
		internal string aedf;
		internal string aedg;

		internal XmlAttributeEntry(string name, string value)
		{
			this.aedf = name;
			this.aedg = value;
		}

		internal string Name
		{
			get { return this.aedf; }
		}

		internal string Value
		{
			get { return this.aedg; }
		}
	}
}
