namespace cgf
{
	/// <summary>
	/// The alert a layout gives: none, or one of the five kinds that Conversion.EnumConverter
	/// reads and writes as "#Bell", "#Exclamation", "#Question", "#Stop" and "#Sound". The page
	/// layout outlines keep their line cap in it too: none, flat or round.
	/// </summary>
	public enum CapStyle
	{
		None = 0,
		Bell = 1,
		Exclamation = 2,
		Question = 3,
		Stop = 4,
		Sound = 5,
		Flat = 6,
		Round = 7,

		/// <summary>The cap an outline has unless it says otherwise (flat).</summary>
		Normal = Flat,
	}
}
