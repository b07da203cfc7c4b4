namespace aru
{
	/// <summary>
	/// An axis of a chart canvas as the chart builder sets it up: scale, units, crossing, ticks,
	/// gridlines, labels, title and display unit.
	/// </summary>
	internal interface IChartAxis
	{
		bool IsVisible { get; set; }

		void SetCaption(string value);

		bool AxisBetweenCategories { get; set; }

		Categories.AxisCategoryType CategoryType { get; set; }

		Units.DateUnit BaseUnitScale { get; set; }

		void SetBaseUnitAuto(bool value);

		bool IsBaseUnitAuto();

		Units.DateUnit MajorUnitScale { get; set; }

		Units.DateUnit MinorUnitScale { get; set; }

		mg.AxisCrossType CrossType { get; set; }

		double CrossAt { get; set; }

		bool IsLogarithmic { get; set; }

		double LogBase { get; set; }

		bool IsPlotOrderReversed { get; set; }

		double MajorUnit { get; set; }

		void SetMajorUnitAuto(bool value);

		bool IsMajorUnitAuto();

		double MinorUnit { get; set; }

		void SetMinorUnitAuto(bool value);

		bool IsMinorUnitAuto();

		double MaxValue { get; set; }

		void SetMaxValueAuto(bool value);

		bool IsMaxValueAuto();

		double MinValue { get; set; }

		void SetMinValueAuto(bool value);

		bool IsMinValueAuto();

		btu.ILineFormat AxisLine { get; }

		btu.ILineFormat MajorGridLines { get; }

		btu.ILineFormat MinorGridLines { get; }

		bpl.TickMarkType MajorTickMark { get; set; }

		bpl.TickMarkType MinorTickMark { get; set; }

		boz.TickLabelPosition TickLabelPosition { get; set; }

		int TickLabelSpacing { get; set; }

		void SetTickLabelSpacingAuto(bool value);

		int TickMarkSpacing { get; set; }

		cea.ITickLabels TickLabels { get; }

		bzs.IChartTitle Title { get; }

		byh.IDisplayUnit DisplayUnit { get; }

		/// <summary>
		/// True when the axis was removed from the chart, so nothing of it is drawn.
		/// </summary>
		bool IsDeleted();
	}
}
