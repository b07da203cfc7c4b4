namespace ccb
{
	/// <summary>
	/// Which error bars a data source has: 0 both, 1 minus (vertical), 2 none, 3 plus (horizontal), as
	/// the error bar records give them; Up, Left and UpLeft are the directions of the text form.
	/// </summary>
	public enum Direction
	{
		Both = 0,
		Vertical = 1,
		None = 2,
		Horizontal = 3,
		Plus = Horizontal,
		Up = 4,
		Left = 5,
		UpLeft = 6
	}
}
