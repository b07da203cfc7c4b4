namespace crl
{
	/// <summary>
	/// Fill style and text overflow of a text box, and the machine kinds the converter names.
	/// </summary>
	public enum BorderStyle2
	{
		Solid,
		Overflow,
		lotoGold,
		lotoDragonBoat,
		lotoSpring,
	}
}
