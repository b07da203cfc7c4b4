namespace bvo
{
	/// <summary>
	/// Kind of a link target: an internal or add-in reference, an external workbook, a DDE or OLE link, and
	/// the other kinds the link writers test.
	/// </summary>
	public enum NameScope
	{
		Internal,
		External,
		AddIn,
		Dde,
		Ole,
		Workbook,
		Local,
		Remote,
		Hidden,
		Web,
		Relative,
		Absolute,
		undefined,
		const_3,
		const_4,
		Year,
		Month,
		Hour,
		ATTACHEDLABEL,
	}
}
