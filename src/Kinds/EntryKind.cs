namespace Kinds
{
	/// <summary>
	/// The kind of an autofilter column (Grid.Filters.ColumnFilter), which also fixes the type of
	/// its payload: a colour or style rule (0), criteria (1), a date or dynamic filter (2), a list
	/// of values (3), an icon selector (4) or a top-N key (5), as the filter XML reader casts them.
	/// None (no filter) is 6. The other names are those the record, packet and XML code gives the
	/// same kinds.
	/// </summary>
	public enum EntryKind
	{
		StyleRule = 0,
		Criteria = 1,
		Dates = 2,
		Values = 3,
		Scope = 4,
		Top = 5,
		None = 6,

		Style = StyleRule,
		Color = StyleRule,
		ColorFilter = StyleRule,
		Custom = Criteria,
		CustomFilters = Criteria,
		Date = Dates,
		Dynamic = Dates,
		DynamicFilter = Dates,
		flex = Dates,
		Filters = Values,
		MultipleFilters = Values,
		Text = Values,
		Icon = Scope,
		IconFilter = Scope,
		TopN = Top,
		Top10 = Top,
		Value = Top,
		Sort = Top,
		percent = Top,
		CONSOLIDATE = Top,
		Default = None,
	}
}
