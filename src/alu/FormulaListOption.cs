namespace alu
{
	/// <summary>
	/// Options of a formula list, one bit each, stored inverted. Flag129 is Flag128 together with Flag1.
	/// </summary>
	public enum FormulaListOption
	{
		Flag1 = 1,
		Flag2 = 2,
		Flag4 = 4,
		Flag8 = 8,
		Flag16 = 16,
		Flag32 = 32,
		Flag64 = 64,
		Flag128 = 128,
		Flag129 = 129,
	}
}
