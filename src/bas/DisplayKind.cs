namespace bas
{
	/// <summary>
	/// Separator of a chart data label (0 to 5, the same numbers as the label separator), and the tool
	/// kinds the converter names.
	/// </summary>
	public enum DisplayKind
	{
		Comma = 0,
		Semicolon = 1,
		Period = 2,
		NewLine = 3,
		Space = 4,
		Aces = 6,
		TeesNovice = 7,
		MsaAmerica = 8,
		GarvovanStandard = 9,
		Epa = 10,
		Garvovan = 11,
	}
}
