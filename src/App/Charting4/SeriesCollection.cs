/*
 * Keeps an ordered list of chart series for one chart area and answers queries over it: lookups
 * and counts by axis group and chart type, a copy sorted with DataPointComparer, and trendlines
 * gathered across series. Add builds a new series bound to this collection's chart area and stamps
 * it with its position, while AddSeries attaches an existing series. Two label collections are
 * created once in the constructor and handed out by several accessors. The group-list and
 * sorted-group fields are only stored here, for callers to set and read. The queries cast items to
 * age.ChartSeries, so the inner list must hold only that type.
 */
using System;
using System.Collections;
namespace App.Charting4
{
	internal class SeriesCollection : CollectionBase, aar.ISeriesCollection
	{
		private l.ChartArea chartArea;
		private bns.LabelCollection primaryAxis;
		private bns.LabelCollection secondaryAxis;
		private ArrayList firstGroup;
		private ArrayList secondGroup;
		internal bool isPrimaryEnabled;
		internal bool isSecondaryEnabled;
		/// <summary>
		/// Both arrays stay null until a caller sets them, so GetGroupLists and GetSortedGroups can
		/// return null.
		/// </summary>
		private ArrayList[] groupLists;
		private ArrayList seriesList;
		private ArrayList[] sortedGroups;
		internal SeriesCollection(l.ChartArea area)
		{
			seriesList = new ArrayList();
			chartArea = area;
			// Each label collection is built once with a null argument; every accessor below
			// returns one of these same two instances, so a change made through one accessor is
			// seen through all the others.
			primaryAxis = new bns.LabelCollection(null);
			secondaryAxis = new bns.LabelCollection(null);
			firstGroup = new ArrayList();
			secondGroup = new ArrayList();
		}
		public aoc.DataPointList GetPrimaryAxis()
		{
			return primaryAxis;
		}
		public aoc.DataPointList GetSecondaryAxis()
		{
			return secondaryAxis;
		}
		public ArrayList GetFirstGroup()
		{
			return firstGroup;
		}
		public void SetFirstGroup(ArrayList value)
		{
			firstGroup = value;
		}
		public ArrayList GetSecondGroup()
		{
			return secondGroup;
		}
		public void SetSecondGroup(ArrayList value)
		{
			secondGroup = value;
		}
		public ArrayList[] GetGroupLists()
		{
			return groupLists;
		}
		public void SetGroupLists(ArrayList[] value)
		{
			groupLists = value;
		}
		public ArrayList GetSeriesList()
		{
			return seriesList;
		}
		public ArrayList[] GetSortedGroups()
		{
			return sortedGroups;
		}
		public void SetSortedGroups(ArrayList[] value)
		{
			sortedGroups = value;
		}
		public age.ChartSeries this[int index]
		{
			get
			{
				return (age.ChartSeries)base.InnerList[index];
			}
		}

		bwa.Series2 aar.ISeriesCollection.this[int index]
		{
			get
			{
				return this[index];
			}
		}
		internal age.ChartSeries SeriesAt(int index)
		{
			return (age.ChartSeries)base.InnerList[index];
		}
		public bwa.Series2 Add(Stacking.ChartType type)
		{
			age.ChartSeries series = new age.ChartSeries(chartArea, this, type);
			// Each of the three calls gets the count before the insert, so the first series gets 0
			// and the third gets 2, matching the index it lands at.
			series.imethod_8(base.Count);
			series.imethod_1(base.Count);
			series.imethod_0(base.Count);
			base.InnerList.Add(series);
			return series;
		}
		internal int AddSeries(age.ChartSeries series)
		{
			// method_26 runs only when GetOwner() returns null. method_2 runs for every added series.
			if (series.GetOwner() == null)
			{
				series.SetOwner(this);
			}
			// The chart area is always replaced with this collection's area, while an owner that
			// is already set is left as it is.
			series.SetChartArea(this.chartArea);
			return base.InnerList.Add(series);
		}
		/// <summary>
		/// Sorts the point counts ascending and takes the last entry as the maximum, e.g. counts 5,
		/// 12, 3 sort to 3, 5, 12 and give 12; with no series, counts[-1] throws
		/// ArgumentOutOfRangeException.
		/// </summary>
		internal int MaxPointCount()
		{
			ArrayList counts = new ArrayList();
			for (int i = 0; i < base.Count; i++)
			{
				counts.Add(this[i].Points.Count);
			}
			counts.Sort();
			return (int)counts[counts.Count - 1];
		}
		/// <summary>
		/// Returns the first bar or column series on the given axis group in insertion order, or
		/// null if there is none; CountSeriesByAxis counts those same matches.
		/// </summary>
		internal age.ChartSeries FindSeriesByAxis(AxisRoles.AxisGroup axis)
		{
			foreach (age.ChartSeries series in this)
			{
				if (series.IsBarOrColumnType() && series.GetAxisGroup() == axis)
				{
					return series;
				}
			}
			return null;
		}
		internal int CountSeriesByAxis(AxisRoles.AxisGroup axis)
		{
			int num = 0;
			foreach (age.ChartSeries current in this)
			{
				if (current.IsBarOrColumnType() && axis == current.GetAxisGroup())
				{
					num++;
				}
			}
			return num;
		}
		/// <summary>
		/// Matches on exact Type rather than on the bar/column test, so it can find any chart type.
		/// </summary>
		internal age.ChartSeries FindSeriesByAxisAndKind(AxisRoles.AxisGroup axis, Stacking.ChartType kind)
		{
			foreach (age.ChartSeries series in this)
			{
				if (series.Type == kind && axis == series.GetAxisGroup())
				{
					return series;
				}
			}
			return null;
		}
		internal int CountSeriesByAxisAndKind(AxisRoles.AxisGroup axis, Stacking.ChartType kind)
		{
			int num = 0;
			foreach (age.ChartSeries current in this)
			{
				if (current.Type == kind && axis == current.GetAxisGroup())
				{
					num++;
				}
			}
			return num;
		}
		internal ArrayList GetInnerList()
		{
			return base.InnerList;
		}
		/// <summary>
		/// Sorts a shallow copy, so the order behind the indexer and Add stays the insertion order.
		/// </summary>
		internal ArrayList GetSortedSeries()
		{
			ArrayList arrayList = new ArrayList();
			arrayList.AddRange(base.InnerList);
			global::Sorting3.DataPointComparer value = new global::Sorting3.DataPointComparer();
			arrayList.Sort(value);
			return arrayList;
		}
		/// <summary>
		/// Filtering happens after sorting, so results keep the comparer's order and
		/// GetFilteredSeriesAt indexes into that order; an index past the end gives null.
		/// </summary>
		internal IList GetFilteredSeries(AxisRoles.AxisGroup axis, Stacking.ChartType[] kinds)
		{
			IList list = this.GetSortedSeries();
			ArrayList arrayList = new ArrayList();
			foreach (age.ChartSeries series in list)
			{
				if (series.IsChartType(kinds) && series.GetAxisGroup() == axis)
				{
					arrayList.Add(series);
				}
			}
			return arrayList;
		}
		internal age.ChartSeries GetFilteredSeriesAt(int index, AxisRoles.AxisGroup axis, Stacking.ChartType[] kinds)
		{
			IList list = this.GetFilteredSeries(axis, kinds);
			if (list.Count > index)
			{
				return (age.ChartSeries)list[index];
			}
			return null;
		}
		/// <summary>
		/// Picks the same series as GetFilteredSeries but by exact Type match, then sorts and
		/// compares with Equals; if the sorted matches are A, B, C and target is B, the result is
		/// 1, and -1 means the target did not match.
		/// </summary>
		internal int IndexOfFilteredSeries(age.ChartSeries target, AxisRoles.AxisGroup axis, Stacking.ChartType[] kinds)
		{
			ArrayList arrayList = new ArrayList();
			foreach (age.ChartSeries series in this)
			{
				if (series.GetAxisGroup() == axis)
				{
					foreach (Stacking.ChartType kind in kinds)
					{
						if (series.Type == kind && series.GetAxisGroup() == axis)
						{
							arrayList.Add(series);
							break;
						}
					}
				}
			}
			if (arrayList.Count > 0)
			{
				global::Sorting3.DataPointComparer value = new global::Sorting3.DataPointComparer();
				arrayList.Sort(value);
				for (int j = 0; j < arrayList.Count; j++)
				{
					age.ChartSeries other = (age.ChartSeries)arrayList[j];
					if (target.Equals(other))
					{
						return j;
					}
				}
			}
			return -1;
		}
		/// <summary>
		/// Reads series through the chart area's collection rather than this instance, taking
		/// series in sorted order and each series's trendlines in their own sorted order.
		/// </summary>
		internal ArrayList GetAllValues()
		{
			ArrayList arrayList = new ArrayList();
			ArrayList sorted = this.chartArea.GetSeriesCollection().GetSortedSeries();
			for (int i = 0; i < sorted.Count; i++)
			{
				age.ChartSeries series = (age.ChartSeries)sorted[i];
				arrayList.AddRange(series.GetTrendlines().GetSortedItems());
			}
			return arrayList;
		}
		/// <summary>
		/// Walks series in insertion order and keeps only those not on the second axis;
		/// GetSecondaryValues below is the same with the test inverted.
		/// </summary>
		internal ArrayList GetPrimaryValues()
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				age.ChartSeries series = this.SeriesAt(i);
				if (!series.PlotOnSecondAxis)
				{
					for (int j = 0; j < series.GetTrendlines().Count; j++)
					{
						arrayList.Add(series.GetTrendlines()[j]);
					}
				}
			}
			return arrayList;
		}
		internal ArrayList GetSecondaryValues()
		{
			ArrayList arrayList = new ArrayList();
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				age.ChartSeries series = this.SeriesAt(i);
				if (series.PlotOnSecondAxis)
				{
					for (int j = 0; j < series.GetTrendlines().Count; j++)
					{
						arrayList.Add(series.GetTrendlines()[j]);
					}
				}
			}
			return arrayList;
		}
		internal bool HasAnyValues()
		{
			return this.GetAllValues().Count != 0;
		}
		/// <summary>
		/// Returns true at the first line-type series; an empty list gives false.
		/// </summary>
		internal bool HasAnyEnabledSeries()
		{
			if (base.InnerList == null)
			{
				return false;
			}
			foreach (age.ChartSeries series in base.InnerList)
			{
				if (series.IsLineType())
				{
					return true;
				}
			}
			return false;
		}

		// The renderers call the group lists and series by these names as well; each gives what
		// the member named in its comment gives.

		/// <summary>
		/// isPrimaryEnabled: the primary axes have category labels.
		/// </summary>
		internal bool yoy
		{
			get
			{
				return isPrimaryEnabled;
			}
		}

		/// <summary>
		/// isSecondaryEnabled.
		/// </summary>
		internal bool yoz
		{
			get
			{
				return isSecondaryEnabled;
			}
		}

		/// <summary>
		/// Returns the primary label collection, the same instance as GetPrimaryAxis,
		/// GetCategoryLabels and GetBottomCategories.
		/// </summary>
		public aoc.DataPointList imethod_0()
		{
			return primaryAxis;
		}

		public aoc.DataPointList imethod_1()
		{
			return secondaryAxis;
		}

		public aoc.DataPointList GetCategoryLabels()
		{
			return primaryAxis;
		}

		public aoc.DataPointList GetSecondaryCategoryLabels()
		{
			return secondaryAxis;
		}

		internal aoc.DataPointList GetBottomCategories()
		{
			return primaryAxis;
		}

		internal aoc.DataPointList GetTopCategories()
		{
			return secondaryAxis;
		}

		internal aoc.DataPointList GetSecondaryCategories()
		{
			return secondaryAxis;
		}
	}
}
