namespace vr
{
	/// <summary>
	/// Source range kind of error bars, 0 to 4 as the record decoder reads them; kind 4 means no source
	/// range.
	/// </summary>
	public enum LineCapKind
	{
		Sustainability = 0,
		ProgramImprovement = 1,
		Exemplary = 2,
		DataQuality = 3,
		Combined = 4,
	}
}
