namespace bnc
{
	/// <summary>
	/// A data bar switch read from an optional attribute: Open (0) when the attribute is given,
	/// Close (1) when it is left out.
	/// </summary>
	internal enum DataBarGradient
	{
		Open = 0,
		Close = 1,
	}
}
