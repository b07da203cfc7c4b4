namespace bfo
{
	/// <summary>
	/// Direction parsed from option text; Auto when the text is not known.
	/// </summary>
	public enum Direction
	{
		Auto,
		Horizontal,
		Vertical,
		Diagonal,
	}
}
