namespace cqf
{
	/// <summary>
	/// Name identifiers of a TrueType 'name' table record.
	/// </summary>
	internal enum NameId
	{
		Copyright = 0,
		FamilyName = 1,
		SubfamilyName = 2,
		UniqueId = 3,
		FullName = 4,
		Version = 5,
		PostScriptName = 6,
		Trademark = 7,
	}
}
