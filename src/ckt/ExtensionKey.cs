namespace ckt
{
	/// <summary>
	/// Key of an extension value stored on a shape: alpha, blank, font reference, mode, style and the
	/// primary and secondary align, anchor and fill modes.
	/// </summary>
	public enum ExtensionKey
	{
		Alpha,
		Blank,
		FontRef,
		Mode,
		Style,
		PrimaryAlign,
		PrimaryAnchor,
		PrimaryFillMode,
		SecondaryAlign,
		SecondaryAnchor,
		SecondaryFillMode,

		Transparency = Alpha,
		BlankKind = Blank,
		AlignMode = PrimaryAlign,
		SecondaryAlignMode = SecondaryAlign,
		AnchorKind = PrimaryAnchor,
		SecondaryAnchorKind = SecondaryAnchor,
		FillMode = PrimaryFillMode,
		ColorRef = Mode,
		CapStyle = Style,
	}
}
