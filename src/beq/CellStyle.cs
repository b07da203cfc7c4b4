namespace beq
{
	/// <summary>
	/// Input method mode of a validation (NoControl 0, On 1, Off 2, the record values, up to 10). The error
	/// styles Stop, Warning and Information and the display styles None, Visible and Hidden share the
	/// values 0 to 2.
	/// </summary>
	public enum CellStyle
	{
		NoControl = 0,
		On = 1,
		Off = 2,
		Stop = 0,
		Warning = 1,
		Information = 2,
		None = 0,
		Visible = 1,
		Hidden = 2,
	}
}
