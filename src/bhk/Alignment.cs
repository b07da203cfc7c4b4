namespace bhk
{
	/// <summary>
	/// Horizontal placement of a profile point or an axis group: general, left, centre or right.
	/// </summary>
	public enum Alignment
	{
		General,
		Left,
		Center,
		Right,
	}
}
