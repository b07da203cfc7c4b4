using System;
using System.Collections;

namespace SeriesList
{
	/// <summary>
	/// The series of a modern chart canvas, in the order they were added, with the category
	/// labels of the primary and secondary axes (their leaf labels and, for multi-level
	/// categories, the labels of each level), and lookups of series by axis group and chart type.
	/// Lookups by type walk the series in plot order.
	/// </summary>
	internal class SeriesCollection : CollectionBase, aar.ISeriesCollection
	{
		private ChartModel2.ChartArea chartArea;

		private bns.LabelCollection primaryLabels;

		private bns.LabelCollection secondaryLabels;

		private bns.LabelCollection savedLabels;

		private ArrayList primaryLeafLabels;

		private ArrayList secondaryLeafLabels;

		private ArrayList[] primaryLevels;

		private ArrayList[] secondaryLevels;

		/// <summary>
		/// True when the primary category axis has labels of its own.
		/// </summary>
		internal bool aald;

		/// <summary>
		/// True when the secondary category axis has labels of its own.
		/// </summary>
		internal bool aale;

		internal SeriesCollection(ChartModel2.ChartArea area)
		{
			chartArea = area;
			primaryLabels = new bns.LabelCollection(null);
			secondaryLabels = new bns.LabelCollection(null);
			savedLabels = new bns.LabelCollection(null);
			primaryLeafLabels = new ArrayList();
			secondaryLeafLabels = new ArrayList();
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return chartArea;
		}

		/// <summary>
		/// Category labels of the primary axis, as the chart builder adds them.
		/// </summary>
		public aoc.DataPointList imethod_0()
		{
			return primaryLabels;
		}

		public aoc.DataPointList GetCategoryLabels()
		{
			return primaryLabels;
		}

		/// <summary>
		/// Category labels of the secondary axis.
		/// </summary>
		public aoc.DataPointList imethod_1()
		{
			return secondaryLabels;
		}

		public aoc.DataPointList GetSecondaryCategoryLabels()
		{
			return secondaryLabels;
		}

		/// <summary>
		/// The labels the primary categories are taken from when the secondary labels replace
		/// them.
		/// </summary>
		internal aoc.DataPointList GetSourceLabels()
		{
			return secondaryLabels;
		}

		/// <summary>
		/// Copies of the primary labels kept when the secondary labels replace them.
		/// </summary>
		internal aoc.DataPointList GetSavedLabels()
		{
			return savedLabels;
		}

		internal ArrayList GetCategoryValues()
		{
			return primaryLeafLabels;
		}

		internal ArrayList GetPrimaryCategories()
		{
			return primaryLeafLabels;
		}

		internal ArrayList GetPrimaryLabels()
		{
			return primaryLeafLabels;
		}

		internal void SetPrimaryLabels(ArrayList value)
		{
			primaryLeafLabels = value;
		}

		internal ArrayList GetSecondaryCategories()
		{
			return secondaryLeafLabels;
		}

		internal ArrayList GetSecondaryLabels()
		{
			return secondaryLeafLabels;
		}

		internal void SetSecondaryLabels(ArrayList value)
		{
			secondaryLeafLabels = value;
		}

		internal ArrayList[] GetPrimaryLevels()
		{
			return primaryLevels;
		}

		internal void SetPrimaryLevels(ArrayList[] value)
		{
			primaryLevels = value;
		}

		/// <summary>
		/// Leaf labels of the saved primary labels: the categories shown for a secondary group
		/// whose own category axis is hidden (the labels were swapped onto the primary axis).
		/// </summary>
		internal ArrayList GetSavedLeafLabels()
		{
			return Charting6.AxisHelper.GetLeafItems(savedLabels);
		}

		internal ArrayList[] GetSecondaryLevels()
		{
			return secondaryLevels;
		}

		internal void SetSecondaryLevels(ArrayList[] value)
		{
			secondaryLevels = value;
		}

		internal SeriesModel.Series2 this[int index]
		{
			get { return (SeriesModel.Series2)InnerList[index]; }
		}

		bwa.Series2 aar.ISeriesCollection.this[int index]
		{
			get { return (SeriesModel.Series2)InnerList[index]; }
		}

		internal SeriesModel.Series2 GetSeriesAt(int index)
		{
			return (SeriesModel.Series2)InnerList[index];
		}

		internal SeriesModel.Series2 GetSeries(int index)
		{
			return GetSeriesAt(index);
		}

		/// <summary>
		/// The series of any of the types on the axis group (same as GetSeriesOfTypes).
		/// </summary>
		internal IList GetSeries(AxisRoles.AxisGroup group, params Stacking.ChartType[] types)
		{
			return GetSeriesOfTypes(group, types);
		}

		/// <summary>
		/// Creates a series of the given type at the end. Its index, sort index and plot order all
		/// start as its position.
		/// </summary>
		public bwa.Series2 Add(Stacking.ChartType type)
		{
			SeriesModel.Series2 series = new SeriesModel.Series2(chartArea, this, type);
			series.SetIndex(Count);
			series.SetSortIndex(Count);
			series.SetPlotOrder(Count);
			InnerList.Add(series);
			return series;
		}

		/// <summary>
		/// Adds a series as it is, for a grouping of the chart's series.
		/// </summary>
		internal void Add(SeriesModel.Series2 series)
		{
			InnerList.Add(series);
		}

		/// <summary>
		/// Adds a series; one without a collection of its own takes this one, and every series
		/// takes this collection's chart area.
		/// </summary>
		internal void AddSeries(SeriesModel.Series2 series)
		{
			if (series.GetOwner() == null)
				series.SetOwner(this);
			series.SetChartArea(chartArea);
			InnerList.Add(series);
		}

		/// <summary>
		/// The largest number of points of any series; 0 without series.
		/// </summary>
		internal int GetMaxPointCount()
		{
			int max = 0;
			for (int i = 0; i < Count; i++)
				if (GetSeriesAt(i).GetPoints().Count > max)
					max = GetSeriesAt(i).GetPoints().Count;
			return max;
		}

		/// <summary>
		/// The first stacked series on the axis group, or null.
		/// </summary>
		internal SeriesModel.Series2 FindFirstStacked(AxisRoles.AxisGroup group)
		{
			foreach (SeriesModel.Series2 series in InnerList)
				if (series.IsStacked() && series.GetAxisGroup() == group)
					return series;
			return null;
		}

		/// <summary>
		/// Number of stacked series on the axis group.
		/// </summary>
		internal int CountStacked(AxisRoles.AxisGroup group)
		{
			int count = 0;
			foreach (SeriesModel.Series2 series in InnerList)
				if (series.IsStacked() && series.GetAxisGroup() == group)
					count++;
			return count;
		}

		/// <summary>
		/// The first series of the type on the axis group, or null.
		/// </summary>
		internal SeriesModel.Series2 FindFirstOfType(AxisRoles.AxisGroup group, Stacking.ChartType type)
		{
			foreach (SeriesModel.Series2 series in InnerList)
				if (series.Type == type && series.GetAxisGroup() == group)
					return series;
			return null;
		}

		internal int CountOfType(AxisRoles.AxisGroup group, Stacking.ChartType type)
		{
			int count = 0;
			foreach (SeriesModel.Series2 series in InnerList)
				if (series.Type == type && series.GetAxisGroup() == group)
					count++;
			return count;
		}

		internal ArrayList GetInnerList()
		{
			return InnerList;
		}

		/// <summary>
		/// A copy of the series in plot order; the collection keeps its own order.
		/// </summary>
		internal ArrayList GetSeriesInPlotOrder()
		{
			ArrayList sorted = new ArrayList(InnerList);
			sorted.Sort(new abu.SeriesPlotOrderComparer());
			return sorted;
		}

		internal IList GetSeriesList()
		{
			return GetSeriesInPlotOrder();
		}

		internal IList GetPointLists()
		{
			return GetSeriesInPlotOrder();
		}

		internal IList GetDrawOrder()
		{
			return GetSeriesInPlotOrder();
		}

		/// <summary>
		/// The series of any of the types on the axis group, in plot order.
		/// </summary>
		internal IList GetSeriesOfTypes(AxisRoles.AxisGroup group, params Stacking.ChartType[] types)
		{
			ArrayList result = new ArrayList();
			foreach (SeriesModel.Series2 series in GetSeriesInPlotOrder())
				if (series.IsChartType(types) && series.GetAxisGroup() == group)
					result.Add(series);
			return result;
		}

		/// <summary>
		/// The series at a position of aalq's list, or null past its end.
		/// </summary>
		internal SeriesModel.Series2 GetSeriesOfTypesAt(int index, AxisRoles.AxisGroup group, params Stacking.ChartType[] types)
		{
			IList list = GetSeriesOfTypes(group, types);
			if (index >= 0 && index < list.Count)
				return (SeriesModel.Series2)list[index];
			return null;
		}

		/// <summary>
		/// Position of the series among the series of the types on the axis group, in plot order;
		/// -1 when it is not among them.
		/// </summary>
		internal int IndexOf(SeriesModel.Series2 target, AxisRoles.AxisGroup group, params Stacking.ChartType[] types)
		{
			return GetSeriesOfTypes(group, types).IndexOf(target);
		}

		/// <summary>
		/// The trendlines of the series on the primary axes, series by series.
		/// </summary>
		internal ArrayList GetPrimaryTrendlines()
		{
			return CollectTrendlines(false);
		}

		/// <summary>
		/// The trendlines of the series on the secondary axes.
		/// </summary>
		internal ArrayList GetSecondaryTrendlines()
		{
			return CollectTrendlines(true);
		}

		private ArrayList CollectTrendlines(bool secondary)
		{
			ArrayList result = new ArrayList();
			foreach (SeriesModel.Series2 series in InnerList)
			{
				if (series.PlotOnSecondAxis != secondary)
					continue;
				for (int i = 0; i < series.GetTrendlines().Count; i++)
					result.Add(series.GetTrendlines().GetTrendline(i));
			}
			return result;
		}

		/// <summary>
		/// Number of colours the series need: one past the largest colour index.
		/// </summary>
		internal int GetColorCount()
		{
			int count = 0;
			foreach (SeriesModel.Series2 series in InnerList)
				if (series.GetColorIndex() + 1 > count)
					count = series.GetColorIndex() + 1;
			return count;
		}
	}
}
