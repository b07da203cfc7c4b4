/*
 * Keeps an ordered list of ShapeModel items for one ChartModel2 owner on top of CollectionBase's
 * InnerList. Items enter either by padding up to an index with new ShapeModel(this) or through
 * AddSorted, which puts items whose Visible is false ahead of the first visible one. The lookups
 * then scan in list order and stop at the first match.
 */
namespace Collections7
{
    using App.Shapes3;
    using bpr;
    using System;
    using System.Collections;

    internal class ItemList : CollectionBase
    {
        // Fields
        private ChartModel2 owner;

        internal ItemList(ChartModel2 owner)
        {
            this.owner = owner;
        }

        internal ChartModel2 GetOwner()
        {
            return this.owner;
        }

        public ShapeModel this[int index]
        {
            get
            {
                return (ShapeModel) base.InnerList[index];
            }
        }

        /// <summary>
        /// Pads the list until index exists. With 2 items, index 5 adds four new items at positions
        /// 2 to 5 and returns the last one. A negative index adds nothing and then fails in the
        /// indexer.
        /// </summary>
        internal ShapeModel GetOrCreate(int index)
        {
            if (index >= base.Count)
            {
                for (int i = base.Count; i <= index; i++)
                {
                    ShapeModel item = new ShapeModel(this);
                    base.InnerList.Add(item);
                }
            }
            return this[index];
        }

        /// <summary>
        /// A hidden item goes in front of the first visible one: for [hidden, visible], adding a
        /// hidden item inserts it at 1 and returns 1. A visible item, or any item when no visible
        /// one exists, is appended and gets the last index.
        /// </summary>
        internal int AddSorted(ShapeModel item)
        {
            if (!item.Visible)
            {
                for (int i = 0; i < base.InnerList.Count; i++)
                {
                    ShapeModel current = (ShapeModel) base.InnerList[i];
                    if (current.Visible)
                    {
                        base.InnerList.Insert(i, item);
                        return i;
                    }
                }
            }
            base.InnerList.Add(item);
            return (base.Count - 1);
        }

        internal bool HasActiveItem()
        {
            IEnumerator enumerator = this.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ShapeModel current = (ShapeModel) enumerator.Current;
                if (current.Visible)
                {
                    return true;
                }
            }
            return false;
        }

        internal ShapeModel FindItem(bool visible)
        {
            IEnumerator enumerator = this.GetEnumerator();
            while (enumerator.MoveNext())
            {
                ShapeModel current = (ShapeModel) enumerator.Current;
                if (current.Visible == visible)
                {
                    return current;
                }
            }
            return null;
        }

        /// <summary>
        /// This goes through InnerList, so CollectionBase's OnRemove hooks do not run. An item that
        /// is not in the list is ignored.
        /// </summary>
        internal void RemoveItem(ShapeModel item)
        {
            base.InnerList.Remove(item);
        }

        // The names the chart readers and writers use: GetAt as the indexer, AddSorted as AddSorted.
        internal ShapeModel GetAt(int index)
        {
            return this[index];
        }
    }
}
