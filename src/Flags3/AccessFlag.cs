namespace Flags3
{
	/// <summary>
	/// The subtotals of a pivot field. The flag word is 0 for none and 1 for the automatic
	/// subtotal; otherwise each function has one bit, Sum (2) to VarP (0x800), as the XML export
	/// turns bit positions back into values (1 &lt;&lt; bit). BitN is the flag of bit N.
	/// </summary>
	public enum AccessFlag
	{
		None = 0,
		Automatic = 1,
		Sum = 0x2,
		Count = 0x4,
		Average = 0x8,
		Max = 0x10,
		Min = 0x20,
		Product = 0x40,
		CountNumbers = 0x80,
		StdDev = 0x100,
		StdDevP = 0x200,
		Var = 0x400,
		VarP = 0x800,
		SUBTOTAL = 0x1000,
		CONSOLIDATE = 0x2000,

		Default = Automatic,
		Bit1 = 1 << 1,
		Bit2 = 1 << 2,
		Bit3 = 1 << 3,
		Bit4 = 1 << 4,
		Bit5 = 1 << 5,
		Bit6 = 1 << 6,
		Bit7 = 1 << 7,
		Bit8 = 1 << 8,
		Bit9 = 1 << 9,
		Bit10 = 1 << 10,
		Bit11 = 1 << 11,
	}
}
