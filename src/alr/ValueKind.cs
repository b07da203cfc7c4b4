namespace alr
{
	/// <summary>
	/// Where a list's data comes from; the XML table importer marks the lists it creates as Xml.
	/// </summary>
	internal enum ValueKind
	{
		Xml,
	}
}
