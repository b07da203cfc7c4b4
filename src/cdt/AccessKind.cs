namespace cdt
{
	/// <summary>
	/// Selection mode of a list control, 0 to 2 as the converter writes them.
	/// </summary>
	public enum AccessKind
	{
		Single = 0,
		Multi = 1,
		Extend = 2,
		Multiple = Multi,
	}
}
