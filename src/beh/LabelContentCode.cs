namespace beh
{
	/// <summary>
	/// Condition kind of a conditional rule, as the rule records give it (1 to 5).
	/// </summary>
	public enum LabelContentCode
	{
	}
}
