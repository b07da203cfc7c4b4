namespace FieldKinds
{
	/// <summary>
	/// The type of a pivot item: a data item (0), the default subtotal (1), the subtotal functions
	/// SUM to VarP (2 to 12), the grand total (13) and the blank line (14), as the pivot records
	/// store them. The other names are those given to the same values by the painter (sk*) and
	/// by the XML item-type labels (EnumTextMapper.GetModeLabel, ParseMode2).
	/// </summary>
	public enum ItemKind
	{
		Regular = 0,
		Custom = 1,
		SUM = 2,
		COUNT = 3,
		AVGERAGE = 4,
		MAX = 5,
		MIN = 6,
		PRODUCT = 7,
		COUNTNUMS = 8,
		StdDev = 9,
		StdDevP = 10,
		Var = 11,
		VarP = 12,
		GrandTotal = 13,
		Blank = 14,

		Total = Custom,
		Calculated = VarP,
		number = Blank,

		skl = 2,
		skm = 3,
		skn = 4,
		sko = 5,
		skp = 6,
		skq = 7,
		skr = 8,
		sks = 9,
		skt = 10,
		sku = 11,
		skv = 12,
		skw = 13,
		skh = GrandTotal,
		skj = Blank,

		halfAuto = 0,
		oneSocket = 1,
		oneCounterPower = 2,
		oneCounterExPower = 3,
		fiveCounterPower = 4,
		lockTouch = 5,
		singleLine = 6,
		twoLine = 7,
		reset = 8,
		exitPower = 9,
		onePowerBlt = 10,
		fiveCounterExPower = 11,
		threePowerBlt = 12,
		enterPower = 13,
		codeCount = 14,
	}
}
