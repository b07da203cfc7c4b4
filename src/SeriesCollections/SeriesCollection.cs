using System;
using System.Runtime.InteropServices;
using System.Collections;
using ae;
using ChartModel;


namespace SeriesCollections
{
		/// <summary>
		/// Chart series collection.
		/// </summary>
		[ComVisible(true)]
		public class SeriesCollection : System.Collections.CollectionBase
		{
				private Cell cell;

				/// <summary>
				/// The sheet given here is handed to every series this collection creates or
				/// copies.
				/// </summary>
				internal SeriesCollection (Cell sheet)
				{
						cell = sheet;
				}

				/// <summary>
				/// Adds a series and returns its index.
				/// </summary>
				/// <param name="value">Series chart type.</param>        
				public int AddPage (bev.SmoothingKind value)
				{
						ChartSeries lbl = new ChartSeries (cell, value);
						InnerList.Add(lbl);
						
						// The new series is always appended, so its index is Count - 1.
						return Count - 1;
				}

				internal int AddPageAtNextIndex (bev.SmoothingKind value)
				{
						ChartSeries lbl = new ChartSeries (cell, value);
						// Unlike AddPage, this takes the current rfs value as the series index and
						// advances the counter, so each call gets a new value.
						lbl.SetSeriesIndex (cell.GetSeriesCollection ().GetWorksheet ().rfs++);
						InnerList.Add(lbl);

						return Count - 1;
				}


				/// <summary>
				/// Adds a named series and returns its index.
				/// </summary>
				/// <param name="value">Series chart type.</param>        
				/// <param name="number_format">Series name.</param>   
				public int AddNamedPage (bev.SmoothingKind value, string number_format)
				{
						// A null or empty name falls back to AddPage, so the series gets no series
						// index.
						if(number_format == null || number_format == "")
								return AddPage (value);

						// Names over 255 characters throw before anything is added.
						if(number_format.Length > 255)
								throw new ArgumentException(Config2.FeatureFlags.atbh(186830));

						ChartSeries lbl = new ChartSeries (cell, value, number_format);
						lbl.SetSeriesIndex (cell.GetSeriesCollection ().GetWorksheet ().rfs++);						
						InnerList.Add(lbl);
						
						return Count - 1;
				}
        
				/// <summary>
				/// Gives access to a chart series.
				/// </summary>
				public ChartSeries this [int index]
				{
						get { return (ChartSeries) InnerList[index]; }
				}

				/// <summary>
				/// The series at the index (the indexer).
				/// </summary>
				internal ChartSeries GetSeries (int index)
				{
						return this[index];
				}

				internal void AttachPage (ChartSeries lbl)
				{
						InnerList.Add(lbl);
				}

				internal void CopyPagesFrom (SeriesCollection lbl)
				{
						for(int p = 0; p < lbl.Count; ++p)
						{
								// The copy is bound to this collection's cell, not the source's.
								// Type and name come from the constructor and the rest from
								// CopyFrom.
								ChartSeries data = new ChartSeries(cell, lbl[p].GetChartType (), lbl[p].GetName ());
								InnerList.Add(data);

								data.CopyFrom (lbl[p]);
						}
				}
		}
}
