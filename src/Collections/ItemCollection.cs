using System;
using System.Collections;

namespace Collections
{
    /// <summary>
    /// Represents a collection of <see cref="bob.IItem"/> objects.
    /// </summary>
    internal class ItemCollection : System.Collections.CollectionBase,pv.IItemCollection
    {
        private age.ChartSeries series;
        private l.ChartArea chartArea;
        /// <summary>
        /// The area passed as document is handed to every error bar that Add creates.
        /// </summary>
        internal ItemCollection(l.ChartArea document, age.ChartSeries series)
        {
            this.chartArea = document;
            this.series = series;
        }
        /// <summary>
        /// Represents the DataSeries object that owns the trendline.
        /// </summary>
        public age.ChartSeries GetDataPoint()
        {
            return series;
        }
        /// <summary>
        /// Gets the <see cref="bob.IItem"/> object at the specified index.
        /// </summary>
        public bob.IItem this[int index]
        {
            get
            {
                // Unlike DataLabelCollection, an index out of range throws instead of returning
                // null.
                return (bob.IItem)this.InnerList[index];
            }
        }
        /// <summary>
        /// Gets the <see cref="ccs.ErrorBar"/> trendline at the specified index.
        /// </summary>
        internal ccs.ErrorBar GetItem(int index)
        {
            return (ccs.ErrorBar)this.InnerList[index];
        }
        /// <summary>
        /// Adds a <see cref="ccs.ErrorBar"/> trendline to the trendline collection.
        /// </summary>
        public int Add(bjp.TrendlineType type)
        {
            // Each new item gets the chart area and this collection as its owner; its type is set
            // after construction.
            ccs.ErrorBar model = new ccs.ErrorBar(chartArea, this);
            model.Type = type;
            // Returns the index of the new item.
            return this.InnerList.Add(model);
        }

        internal System.Collections.IList GetItems()
        {
            // This is the live inner list, so changes made through it alter the collection and
            // skip the CollectionBase hooks.
            return this.InnerList;
        }

        public System.Collections.ArrayList GetSortedItems()
        {
            // Sorting a copy leaves the stored order unchanged. ArrayList.Sort is not stable, so
            // items with equal keys may come out in any order.
            System.Collections.ArrayList arrayList = new System.Collections.ArrayList();
            arrayList.AddRange(InnerList);
            Ordering.ItemComparer comparer = new Ordering.ItemComparer();
            arrayList.Sort(comparer as System.Collections.IComparer);
            return arrayList;
        }

        internal ccs.ErrorBar GetTrendline(int index)
        {
            return GetItem(index);
        }
	}
}
