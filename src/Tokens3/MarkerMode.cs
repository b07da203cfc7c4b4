namespace Tokens3
{
	/// <summary>
	/// How a grouping marker shows its group value: once at the start of the group (Normal), on
	/// every row (Repeat), or once in cells merged over the group (Merge).
	/// </summary>
	public enum MarkerMode
	{
		Normal = 0,
		Repeat = 1,
		Merge = 2,
	}
}
