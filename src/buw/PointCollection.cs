/*
 * Stores the data points of one series in one chart area and hands them out by index. An index
 * outside 0..Count-1 returns null instead of throwing. A new point is built from a value and
 * appended, then linked to this collection through SetOwner and CopySeriesDataLabel. SortByXValue
 * returns a copy of the points ordered by X value and leaves the stored order unchanged.
 */
using System.Collections;
using buy;
using ap;
using acj;
using age;
using l;

namespace buw
{
	internal class PointCollection : CollectionBase, IPointCollection
	{
        private ChartSeries series;

        private ChartArea area;

        internal PointCollection(ChartArea area, ChartSeries series)
        {
            this.area = area;
            this.series = series;
        }

        public ChartSeries Axis => series;

        internal ChartSeries Initialize() => series;

        public IPoint this[int index]
        {
            get
            {
                // This bounds check makes an empty collection return null for every index.
                if (index >= 0 && index <= Count - 1)
                {
                    return (DataPoint)InnerList[index];
                }
                return null;
            }
        }

        public DataPoint GetPoint(int index)
        {
            if (index >= 0 && index <= Count - 1)
            {
                return (DataPoint)InnerList[index];
            }
            return null;
        }

        internal DataPoint GetItem(int index) => GetPoint(index);

        public ChartArea Chart => area;

        /// <summary>
        /// The point is stored first, and only then gets this collection through method_2 and runs
        /// CopySeriesDataLabel.
        /// </summary>
        private int AddPoint(DataPoint point)
        {
            int num = InnerList.Add(point);
            point.SetOwner(this);
            point.CopySeriesDataLabel();
            return num;
        }

        public IPoint Add(double value)
        {
            DataPoint point = new DataPoint(area, value);
            AddPoint(point);
            return point;
        }

        internal IList Points => InnerList;

        /// <summary>
        /// Insertion sort: each point goes before the first sorted point with a strictly larger X,
        /// so equal X values keep their stored order. X values 3, 1, 3 yield 1, the first 3, then
        /// the second 3. Cost grows with the square of the count.
        /// </summary>
        internal ArrayList SortByXValue()
        {
            ArrayList sorted = new ArrayList();
            for (int i = 0; i < InnerList.Count; i++)
            {
                DataPoint point = GetPoint(i);
                if (i == 0)
                {
                    sorted.Add(point);
                    continue;
                }
                bool inserted = false;
                for (int j = 0; j < sorted.Count; j++)
                {
                    DataPoint other = (DataPoint)sorted[j];
                    if (!(other.XValue <= point.XValue))
                    {
                        sorted.Insert(j, point);
                        inserted = true;
                        break;
                    }
                }
                if (!inserted)
                {
                    sorted.Add(point);
                }
            }
            return sorted;
        }
	}
}
