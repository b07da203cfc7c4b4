using System.Collections;
using aoc;
using bem;
using cfk;


namespace bns
{
	/// <summary>
	/// Entries are created as ChartLabel instances, so the indexer cast to CategoryItem holds.
	/// </summary>
	internal class LabelCollection : CollectionBase, DataPointList
	{
        private ChartLabel parent;

        internal LabelCollection(ChartLabel parent)
        {
            this.parent = parent;
        }

        public CategoryItem this[int index] => (CategoryItem)InnerList[index];

        /// <summary>
        /// The new label's parent is this collection's owning label, which builds the nesting.
        /// </summary>
        /// <summary>
        /// Adds a label made elsewhere, such as a copy from the other axis.
        /// </summary>
        public void Add(CategoryItem item)
        {
            InnerList.Add(item);
        }

        public CategoryItem AddLabel(object tag)
        {
            ChartLabel label = new ChartLabel(parent, tag);
            InnerList.Add(label);
            return label;
        }
	}
}
