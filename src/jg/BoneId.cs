namespace jg
{
	/// <summary>
	/// The part of a table, pivot table, slicer or timeline that one style of a preset group
	/// (Groups2.Group) is placed on. Values 0 to 27 are the table style parts in the order of the
	/// file formats (0 whole table, 1 header row, 2 total row ... 27 page field values); the text
	/// mapper names exactly these. The pivot presets also place styles on parts 28 and 29 (29 is
	/// their grand total), and the slicer and timeline parts come after them. BoneN is part N.
	/// The border painter and the older presets use other names for the same parts; they are
	/// aliases below.
	/// </summary>
	public enum BoneId
	{
		WholeTable = 0,
		HeaderRow = 1,
		TotalRow = 2,
		FirstColumn = 3,
		LastColumn = 4,
		FirstRowStripe = 5,
		SecondRowStripe = 6,
		FirstColumnStripe = 7,
		SecondColumnStripe = 8,
		FirstHeaderCell = 9,
		LastHeaderCell = 10,
		FirstTotalCell = 11,
		LastTotalCell = 12,
		FirstSubtotalColumn = 13,
		SecondSubtotalColumn = 14,
		ThirdSubtotalColumn = 15,
		FirstSubtotalRow = 16,
		SecondSubtotalRow = 17,
		ThirdSubtotalRow = 18,
		BlankRow = 19,
		FirstColumnSubheading = 20,
		SecondColumnSubheading = 21,
		ThirdColumnSubheading = 22,
		FirstRowSubheading = 23,
		SecondRowSubheading = 24,
		ThirdRowSubheading = 25,
		PageFieldLabels = 26,
		PageFieldValues = 27,
		GrandTotal = 29,

		// Slicer parts.
		UnselectedWithData = 30,
		SelectedWithData = 31,
		UnselectedNoData = 32,
		SelectedNoData = 33,
		HoveredUnselectedWithData = 34,
		HoveredSelectedWithData = 35,
		HoveredUnselectedNoData = 36,
		HoveredSelectedNoData = 37,

		// Timeline parts.
		TimeLevel = 38,
		PeriodLabel1 = 39,
		PeriodLabel2 = 40,

		// Colour parts that a group which is active or not locked writes and reads in their
		// plain form (AutoBackgroundColor as BackgroundColor, Line as OpenLine ...).
		AutoBackgroundColor = 41,
		BackgroundColor = 42,
		AutoTextColor = 43,
		TextColor = 44,
		Line = AutoBackgroundColor,
		OpenLine = BackgroundColor,
		Polygon = AutoTextColor,
		OpenPolygon = TextColor,

		// The names of the table presets.
		Whole = WholeTable,
		Header = HeaderRow,
		Footer = TotalRow,
		FirstStripe = FirstRowStripe,
		SecondStripe = SecondRowStripe,
		Subheading = SecondColumnStripe,
		FirstFooterCell = FirstTotalCell,
		LastFooterCell = LastTotalCell,
		GrandTotalColumn = GrandTotal,
		GrandTotalRow = GrandTotal,

		// The names of the pivot border painter, by the area each pass paints.
		GRID = WholeTable,
		HEADER = PageFieldLabels,
		FOOTER = PageFieldValues,
		ROW_STRIPE_1 = FirstRowStripe,
		ROW_STRIPE_2 = SecondRowStripe,
		COLUMN_STRIPE_1 = FirstColumnStripe,
		COLUMN_STRIPE_2 = SecondColumnStripe,
		OUTER = FirstColumn,
		BOTTOM_EDGE = HeaderRow,
		INNER_GRID = FirstHeaderCell,
		INDEXED_1 = FirstSubtotalColumn,
		INDEXED_2 = SecondSubtotalColumn,
		INDEXED_3 = ThirdSubtotalColumn,
		RANGE_1 = FirstSubtotalRow,
		RANGE_2 = SecondSubtotalRow,
		RANGE_3 = ThirdSubtotalRow,
		LEADING = BlankRow,
		SPAN_1 = FirstColumnSubheading,
		SPAN_2 = SecondColumnSubheading,
		SPAN_3 = ThirdColumnSubheading,
		GROUP_1 = FirstRowSubheading,
		GROUP_2 = SecondRowSubheading,
		GROUP_3 = ThirdRowSubheading,
		BOTTOM = LastColumn,
		LEFT = TotalRow,

		// Parts named by number only.
		Bone0 = 0,
		Bone1 = 1,
		Bone2 = 2,
		Bone3 = 3,
		Bone4 = 4,
		Bone5 = 5,
		Bone6 = 6,
		Bone8 = 8,
		Bone9 = 9,
		Bone11 = 11,
		Bone15 = 15,
		Bone19 = 19,
		Bone20 = 20,
		Bone22 = 22,
		Bone25 = 25,
		Bone26 = 26,
		Bone29 = 29,
	}
}
