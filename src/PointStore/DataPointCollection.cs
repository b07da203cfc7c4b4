using System.Collections;

namespace PointStore
{
	/// <summary>
	/// The data points of a series of the modern chart canvas, in the order they were added.
	/// </summary>
	internal class DataPointCollection : CollectionBase, ap.IPointCollection
	{
		private ChartModel2.ChartArea area;

		private SeriesModel.Series2 series;

		internal DataPointCollection(ChartModel2.ChartArea area, SeriesModel.Series2 series)
		{
			this.area = area;
			this.series = series;
		}

		/// <summary>
		/// The series the points belong to.
		/// </summary>
		internal SeriesModel.Series2 GetSeries()
		{
			return series;
		}

		internal ChartModel2.ChartArea GetChartArea()
		{
			return area;
		}

		/// <summary>
		/// The point at an index, or null when the series has no point there.
		/// </summary>
		internal DataPoints2.DataPoint GetAt(int index)
		{
			if (index < 0 || index >= InnerList.Count)
				return null;
			return (DataPoints2.DataPoint)InnerList[index];
		}

		internal DataPoints2.DataPoint GetPoint(int index)
		{
			return GetAt(index);
		}

		internal DataPoints2.DataPoint this[int index]
		{
			get { return GetAt(index); }
		}

		ap.IPoint ap.IPointCollection.this[int index]
		{
			get { return GetAt(index); }
		}

		internal int IndexOf(DataPoints2.DataPoint point)
		{
			return InnerList.IndexOf(point);
		}

		/// <summary>
		/// Adds a point with the given value at the end and returns it.
		/// </summary>
		internal DataPoints2.DataPoint Add(double value)
		{
			DataPoints2.DataPoint point = new DataPoints2.DataPoint(area, value);
			point.SetOwner(this);
			InnerList.Add(point);
			return point;
		}

		ap.IPoint ap.IPointCollection.Add(double value)
		{
			return Add(value);
		}

		/// <summary>
		/// A copy of the point list, so a caller can walk or reorder it while the series keeps its
		/// points.
		/// </summary>
		internal ArrayList ToArrayList()
		{
			return new ArrayList(InnerList);
		}
	}
}
