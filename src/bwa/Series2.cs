namespace bwa
{
	/// <summary>
	/// A chart series as the chart builder fills it, whichever canvas draws it: its points, type,
	/// name, the formats of its line, area, marker and labels, error bars, trendlines, the lines
	/// and bars drawn between points, and the settings of its chart group.
	/// </summary>
	internal interface Series2
	{
		ap.IPointCollection Points { get; }

		string Name { get; set; }

		Stacking.ChartType Type { get; set; }

		jv.BarShapeKind BarShape { get; set; }

		alc.IArea Area { get; }

		btu.ILineFormat Line { get; }

		byi.IDataPointMarker Marker { get; }

		ael.IDataLabel DataLabels { get; }

		aav.IErrorBar XErrorBar { get; }

		aav.IErrorBar YErrorBar { get; }

		pv.IItemCollection GetTrendlines();

		ap.IPoint GetOtherPoint();

		bool PlotOnSecondAxis { get; set; }

		bool IsColorVaried { get; set; }

		bool Smooth { get; set; }

		bool HasDropLines { get; set; }

		btu.ILineFormat DropLines { get; }

		void SetHasHighLowLines(bool value);

		btu.ILineFormat GetHighLowLines();

		bool HasLeaderLines { get; set; }

		btu.ILineFormat LeaderLines { get; }

		bool HasSeriesLines { get; set; }

		btu.ILineFormat SeriesLines { get; }

		bool HasUpDownBars { get; set; }

		bau.IChartElement UpBars { get; }

		bau.IChartElement DownBars { get; }

		int GapWidth { get; set; }

		int Overlap { get; set; }

		int DoughnutHoleSize { get; set; }

		double Explosion { get; set; }

		bgf.DashStyleNative SplitType { get; set; }

		double SplitValue { get; set; }

		int BubbleScale { get; set; }

		bool ShowNegativeBubbles { get; set; }

		ed.BubbleSizeMode SizeRepresents { get; set; }

		void SetFirstSliceAngle(int value);

		void SetSecondPlotSize(int value);

		void SetIndex(int value);

		void SetPlotOrder(int value);

		void SetFormatIndex(int value);

		void SetSortIndex(int value);

		void SetShadowed(bool value);
	}
}
