namespace cet
{
	/// <summary>
	/// The operand class a formula token is encoded in: reference (token bits 0x20), value (0x40)
	/// or array (0x60). The encoders take it for the root of a formula: a cell formula starts in
	/// value class (Thin), a defined name, a chart series or a conditional format in reference
	/// class (None, ConditionalFormat).
	/// </summary>
	public enum BorderStyle2
	{
		Reference = 1,
		None = Reference,
		ConditionalFormat = Reference,

		Value = 2,
		Thin = Value,

		Array = 3,
	}
}
