/*
 * Holds the legend entries of one chart area and works out the order in which their series are
 * drawn. Entries are added at the end or at an index, found by id or position, and counted by
 * their deleted flag. GetPlotOrder uses GetSeries to split the entries by kind (B or C) and by
 * axis. It can reverse each split, then joins them with the axis of the area's first chart series
 * placed first.
 */
using System;
using System.Collections;
using ahm;
using ajn;
using bwe;
using age;
using brp;
using l;

namespace ank
{
	internal class SeriesCollection : CollectionBase, ISeriesCollection
	{
        private ChartArea area;

        internal SeriesCollection(ChartArea area)
        {
            this.area = area;
        }

        /// <summary>
        /// IndexerName exposes this indexer as ItemAt to other .NET languages; the cast throws if a
        /// stored item is not a LegendItem.
        /// </summary>
        [System.Runtime.CompilerServices.IndexerName("ItemAt")]
        public LegendItem this[int index] => (LegendItem)List[index];

        /// <summary>
        /// Builds the entry against the area's own legend and appends through InnerList, so
        /// CollectionBase's OnInsert hooks do not run.
        /// </summary>
        public ISeries Add(int id)
        {
            LegendItem item = new LegendItem(area, area.GetLegend(), id);
            InnerList.Add(item);
            return item;
        }

        public int AppendSeries(LegendItem item) => InnerList.Add(item);

        internal LegendItem Item(int index) => (LegendItem)InnerList[index];


        /// <summary>
        /// CountDeleted plus CountActive always equals Count, since each entry falls in exactly one
        /// of the two.
        /// </summary>
        internal int CountDeleted
        {
            get
            {
                int num = 0;
                foreach (LegendItem item in List)
                {
                    if (item.IsDeleted)
                    {
                        num++;
                    }
                }
                return num;
            }
        }

        internal int CountActive
        {
            get
            {
                int num = 0;
                foreach (LegendItem item in List)
                {
                    if (!item.IsDeleted)
                    {
                        num++;
                    }
                }
                return num;
            }
        }

		internal ArrayList GetPlotOrder(bool reverse, bool useAxisOrder)
		{
			ArrayList primary = GetSeries(SeriesKind.B, false);
			ArrayList secondary = GetSeries(SeriesKind.B, true);
			ArrayList otherPrimary = GetSeries(SeriesKind.C, false);
			ArrayList otherSecondary = GetSeries(SeriesKind.C, true);
			bool firstAxisReversed = area.GetPrimaryCategoryAxis().IsPlotOrderReversed;
			bool secondAxisReversed = area.GetPrimaryValueAxis().IsPlotOrderReversed;
			bool primaryFirst = true;
			ArrayList chartSeries = area.GetSeriesCollection().GetInnerList();
			// If the area's first chart series plots on the second axis, the secondary lists come
			// before the primary ones in the result.
			if (chartSeries.Count > 0 && ((ChartSeries)chartSeries[0]).PlotOnSecondAxis)
			{
				primaryFirst = false;
			}
			bool useSecondAxis = false;
			// Only the first kind-B entry on each axis is checked; a stacked or linear gauge
			// series there selects the value-axis rule below.
			if (primary.Count > 0)
			{
				ChartSeries series = ((LegendItem)primary[0]).GetSeries();
				if (series.IsStackedType() || series.IsLinearGauge())
				{
					useSecondAxis = true;
				}
			}
			if (secondary.Count > 0)
			{
				ChartSeries series = ((LegendItem)secondary[0]).GetSeries();
				if (series.IsStackedType() || series.IsLinearGauge())
				{
					useSecondAxis = true;
				}
			}
			bool reverseGroups;
			if (useAxisOrder)
			{
				// Example with useAxisOrder and no stacked series: a category axis that is not
				// reversed, with reverse true, gives true; a reversed category axis gives false
				// and cancels the request.
				reverseGroups = useSecondAxis ? secondAxisReversed && reverse : !firstAxisReversed && reverse;
			}
			else
			{
				reverseGroups = useSecondAxis && reverse;
			}
			if (reverseGroups)
			{
				primary = ReverseWithinGroups(primary);
				secondary = ReverseWithinGroups(secondary);
				// Kind-C lists are reversed as a whole, not per chart type.
				otherPrimary.Reverse();
				otherSecondary.Reverse();
			}
			ArrayList result = new ArrayList();
			if (primaryFirst)
			{
				result.AddRange(primary);
				result.AddRange(secondary);
				result.AddRange(otherPrimary);
				result.AddRange(otherSecondary);
			}
			else
			{
				result.AddRange(secondary);
				result.AddRange(primary);
				result.AddRange(otherSecondary);
				result.AddRange(otherPrimary);
			}
			return result;
		}

		internal LegendItem FindById(int id)
		{
			foreach (LegendItem item in InnerList)
			{
				if (item.GetId() == id)
				{
					return item;
				}
			}
			return null;
		}

		/// <summary>
		/// Reverses each run of consecutive entries that share a chart type, keeping the runs in
		/// place: line1, line2, bar, line3 becomes line2, line1, bar, line3. An empty list comes
		/// back as the same object.
		/// </summary>
		private ArrayList ReverseWithinGroups(ArrayList items)
		{
			if (items.Count <= 0)
			{
				return items;
			}
			ArrayList groups = new ArrayList();
			ChartSeries current = ((LegendItem)items[0]).GetSeries();
			ArrayList firstGroup = new ArrayList();
			firstGroup.Add(items[0]);
			groups.Add(firstGroup);
			for (int i = 1; i < items.Count; i++)
			{
				LegendItem item = (LegendItem)items[i];
				if (item.GetSeries().GetChartType() == current.GetChartType())
				{
					ArrayList lastGroup = (ArrayList)groups[groups.Count - 1];
					lastGroup.Add(items[i]);
				}
				else
				{
					current = item.GetSeries();
					ArrayList group = new ArrayList();
					group.Add(items[i]);
					groups.Add(group);
				}
			}
			ArrayList result = new ArrayList();
			for (int i = 0; i < groups.Count; i++)
			{
				ArrayList group = (ArrayList)groups[i];
				group.Reverse();
				result.AddRange(group);
			}
			return result;
		}

		/// <summary>
		/// Keeps collection order, so each list that GetPlotOrder joins starts in insertion order.
		/// </summary>
		private ArrayList GetSeries(SeriesKind kind, bool onSecondAxis)
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < Count; i++)
			{
				LegendItem item = this[i];
				if (item.GetKind() == kind && item.GetSeries().PlotOnSecondAxis == onSecondAxis)
				{
					result.Add(item);
				}
			}
			return result;
		}

		public void InsertSeries(int index, LegendItem item) => InnerList.Insert(index, item);

		/// <summary>
		/// True when any entry is of kind C, or is a kind-B entry whose series is a line type.
		/// </summary>
		internal bool HasAlternateSeries
		{
			get
			{
				if (List == null)
				{
					return false;
				}
				foreach (LegendItem item in List)
				{
					if (item.GetKind() == SeriesKind.C)
					{
						return true;
					}
					if (item.GetKind() == SeriesKind.B && item.GetSeries().IsLineType())
					{
						return true;
					}
				}
				return false;
			}
		}
	}
}
