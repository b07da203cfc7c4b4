namespace apm
{
	/// <summary>
	/// Id of a summary-information property that the property-set writer treats specially: the revision
	/// number (9) and the total editing time (10).
	/// </summary>
	public enum PropertyType
	{
		RevisionNumber = 9,
		EditTime = 10,
	}
}
