namespace ta
{
	/// <summary>
	/// Error style of a data validation (0 stop, 1 warning, 2 information, as the records store it),
	/// and the other modes read with it from settings text.
	/// </summary>
	public enum CalcMode
	{
		Stop = 0,
		Warning = 1,
		Information = 2,
		On = 3,
		Off = 4,
		Disabled = 5,
		Xml = 6,
		Html = 7,
		Text = 8
	}
}
