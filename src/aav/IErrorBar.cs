namespace aav
{
	/// <summary>
	/// The X or Y error bars of a series: how their length is found, which sides are drawn, the
	/// custom values and the line.
	/// </summary>
	internal interface IErrorBar
	{
		ErrorKinds.ErrorBarType Type { get; set; }

		double Amount { get; set; }

		bcj.DisplayMode DisplayType { get; set; }

		void SetPlusValues(object[] values);

		void SetMinusValues(object[] values);

		void SetLinked(bool value);

		btu.ILineFormat Border { get; }
	}
}
