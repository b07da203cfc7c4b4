namespace abf
{
	/// <summary>
	/// Function of a list item's subtotal, 0 to 9 as the converter reads them; abg to abo are 0 to 8.
	/// </summary>
	public enum StyleKind
	{
		abg = 0,
		abh = 1,
		abi = 2,
		abj = 3,
		abk = 4,
		abl = 5,
		abm = 6,
		abn = 7,
		abo = 8,
	}
}
