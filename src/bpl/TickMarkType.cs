namespace bpl {
	/// <summary>
	/// Tick marks of an axis (Cross 0, Inside 1, None 2, Outside 3, as azd.AxisBound numbers them). The short
	/// names are the same kinds: ysg/zfd cross, ysh/zfe inside, ysi/zff none, ysj/zfg outside.
	/// </summary>
	public enum TickMarkType {
		Cross = 0,
		Inside = 1,
		None = 2,
		Outside = 3,
		ysg = Cross,
		ysh = Inside,
		ysi = None,
		ysj = Outside,
		zfd = Cross,
		zfe = Inside,
		zff = None,
		zfg = Outside
	}
}
