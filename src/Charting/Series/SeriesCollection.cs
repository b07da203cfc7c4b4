/*
 * Holds a chart area's series and orders its bar and column series for drawing. BuildOrderedSeries
 * splits them by kind and by primary or secondary axis. It then reverses all four groups or none,
 * depending on stacking, the reverse and right-axis flags and the axes' plot order. Finally it
 * concatenates them, with the first series' axis group leading within each kind. ReverseGroups
 * reverses bar series only inside runs of one chart type.
 */
using System;
using System.Collections;
using System.Reflection;

namespace Charting.Series
{
	[DefaultMember("Item")]
	internal class SeriesCollection : CollectionBase, ahm.ISeriesCollection
	{
		private ChartModel2.ChartArea _chartArea;

		internal SeriesCollection(ChartModel2.ChartArea data)
		{
			_chartArea = data;
		}
		[System.Runtime.CompilerServices.SpecialName]
		public r.Series2 GetSeries(int index)
		{
			return (r.Series2)List[index];
		}
		/// <summary>
		/// Builds a series for the chart area and its legend from value and appends it through
		/// InnerList, which skips CollectionBase's insert hooks.
		/// </summary>
		public ajn.ISeries Add(int value)
		{
			r.Series2 dt = new r.Series2(_chartArea, _chartArea.GetLegend(), value);
			InnerList.Add(dt);
			return dt;
		}
		internal void AppendSeries(r.Series2 value)
		{
			InnerList.Add(value);
		}
		[System.Runtime.CompilerServices.SpecialName]
		internal int CountActive()
		{
			int rc = 0;
			foreach (r.Series2 pd in List)
				if (!pd.IsDeleted) rc++;
			return rc;
		}
		internal r.Series2 FindByType(int id)
		{
			foreach (r.Series2 pd in InnerList)
				if (pd.GetId() == id) return pd;
			return null;
		}

		internal ArrayList BuildOrderedSeries(bool RightAxis, bool reverse)
		{
			ArrayList barsPri = FilterSeries(brp.SeriesKind.Bar, false);
			ArrayList barsSec = FilterSeries(brp.SeriesKind.Bar, true);
			ArrayList colsPri = FilterSeries(brp.SeriesKind.Column, false);
			ArrayList colsSec = FilterSeries(brp.SeriesKind.Column, true);
			bool xPlotReversed = _chartArea.GetCategoryAxis().IsPlotOrderReversed;
			bool yPlotReversed = _chartArea.GetValueAxis().IsPlotOrderReversed;
			bool firstCategoryAxis = true;
			ArrayList sl = _chartArea.GetSeriesCollection().GetInnerList();
			// When the chart area's first series plots on the secondary axis, secondary groups
			// come before primary ones.
			if (sl.Count > 0 && ((SeriesModel.Series2)sl[0]).PlotOnSecondAxis)
				firstCategoryAxis = false;
			bool useOrder = false;
			// Stacking is judged only from the first bar series of each axis; either one being
			// stacked or percent stacked sets useOrder.
			if (barsPri.Count > 0)
			{
				SeriesModel.Series2 dc = ((r.Series2)barsPri[0]).GetSeries();
				if (dc.IsStacked() || dc.IsPercentStacked())
					useOrder = true;
			}
			if (barsSec.Count > 0)
			{
				SeriesModel.Series2 dc = ((r.Series2)barsSec[0]).GetSeries();
				if (dc.IsStacked() || dc.IsPercentStacked())
					useOrder = true;
			}
			// With reverse set, reversal happens when RightAxis is set and either useOrder holds
			// with a plot-reversed value axis, or useOrder is off with a category axis that is not
			// plot-reversed. Without reverse, only useOrder with RightAxis reverses. Columns are
			// reversed whole, bars per run.
			if (reverse)
			{
				if (useOrder)
				{
					if (yPlotReversed && RightAxis)
					{
						barsPri = ReverseGroups(barsPri);
						barsSec = ReverseGroups(barsSec);
						colsPri.Reverse();
						colsSec.Reverse();
					}
				}
				else if (!xPlotReversed && RightAxis)
				{
					barsPri = ReverseGroups(barsPri);
					barsSec = ReverseGroups(barsSec);
					colsPri.Reverse();
					colsSec.Reverse();
				}
			}
			else if (useOrder && RightAxis)
			{
				barsPri = ReverseGroups(barsPri);
				barsSec = ReverseGroups(barsSec);
				colsPri.Reverse();
				colsSec.Reverse();
			}

			ArrayList rc = new ArrayList();
			if (firstCategoryAxis)
			{
				rc.AddRange(barsPri);
				rc.AddRange(barsSec);
				rc.AddRange(colsPri);
				rc.AddRange(colsSec);
			}
			else
			{
				rc.AddRange(barsSec);
				rc.AddRange(barsPri);
				rc.AddRange(colsSec);
				rc.AddRange(colsPri);
			}
			return rc;
		}
		private ArrayList ReverseGroups(ArrayList views)
		{
			ArrayList rc;
			ArrayList tmp;
			SeriesModel.Series2 dtLast;
			int si;

			// An empty list is returned as the same instance, not a copy.
			if (views.Count <= 0) return views;

			rc = new ArrayList();
			tmp = null;
			dtLast = null;
			dtLast = ((r.Series2)views[0]).GetSeries();
			tmp = new ArrayList();
			tmp.Add(views[0]);
			rc.Add(tmp);

			// A series joins the current run when its chart type equals that of the run's first
			// series. Example: types A, A, B, A form runs [A1, A2], [B1], [A3] and come out as A2,
			// A1, B1, A3.
			for (si = 1; si < views.Count; si++)
			{
				r.Series2 pd = (r.Series2)views[si];
				if (pd.GetSeries().GetChartType() == dtLast.GetChartType())
				{
					tmp = (ArrayList)rc[rc.Count-1];
					tmp.Add(views[si]);
					continue;
				}

				dtLast = pd.GetSeries();
				tmp = new ArrayList();
				tmp.Add(views[si]);
				rc.Add(tmp);
			}
			ArrayList rtn = new ArrayList();
			for (int ri = 0; ri < rc.Count; ri++)
			{
				tmp = (ArrayList)rc[ri];
				tmp.Reverse();
				rtn.AddRange(tmp);
			}
			return rtn;
		}

		private ArrayList FilterSeries(brp.SeriesKind type, bool secondaryAxis)
		{
			ArrayList rc = new ArrayList();
			// Keeps collection order; a series matches only when both its kind and its axis flag
			// equal the arguments.
			for (int j=0; j<Count; j++)
			{
				r.Series2 p = GetSeries(j);
				if (p.GetKind() == type && p.GetSeries().PlotOnSecondAxis == secondaryAxis)
					rc.Add(p);
			}
			return rc;
		}
		public void InsertSeries(int index, r.Series2 value) { InnerList.Insert(index, value); }

		[System.Runtime.CompilerServices.SpecialName]
		internal bool HasReversedSeries()
		{
			if (List == null) return false;
			// True at the first column series, or at a bar series whose series is line type; false
			// when none match or the list is empty.
			foreach (r.Series2 pd in List)
			{
				if (pd.GetKind() == brp.SeriesKind.Column)
					return true;
				if (pd.GetKind() == brp.SeriesKind.Bar && pd.GetSeries().IsLineType())
					return true;
			}
			return false;
		}
	}
}
