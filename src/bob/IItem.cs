namespace bob
{
	/// <summary>
	/// A trendline of a chart series: its name, line, fit settings, forecasts, intercept and
	/// what its label shows.
	/// </summary>
	internal interface IItem
	{
		bool IsNameAuto { get; set; }

		string Name { get; set; }

		btu.ILineFormat Border { get; }

		int Order { get; set; }

		int Period { get; set; }

		double Forward { get; set; }

		double Backward { get; set; }

		double Intercept { get; set; }

		bool DisplayEquation { get; set; }

		bool DisplayRSquared { get; set; }

		ael.IDataLabel DataLabels { get; }

		void SetSeriesIndex(int value);
	}
}
