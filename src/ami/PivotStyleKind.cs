namespace ami
{
	/// <summary>
	/// Which built-in style a pivot table takes its look from, when it names one by kind rather
	/// than by text: the default style, the style used when the value is of no known type, and
	/// the marker for a style given by name (xlSheetVeryHidden), which the table keeps as text.
	/// </summary>
	public enum PivotStyleKind
	{
		DEFAULT = 0,
		xlSheetHidden = 1,
		xlSheetVeryHidden = 2,
	}
}
