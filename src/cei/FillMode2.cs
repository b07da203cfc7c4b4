namespace cei
{
	/// <summary>
	/// The kind of a group of small in-cell charts (Worksheets.Worksheet2): the default kind (0)
	/// or one of the two other kinds the XML text names (1 and 2, EnumTextMapper.ParseOrientation2).
	/// ReadOnly (2) also marks the group read-only when it is built.
	/// </summary>
	public enum FillMode2
	{
		Default = 0,
		ReadOnly = 2,
	}
}
