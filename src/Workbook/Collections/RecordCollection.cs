/*
 * Holds Range2 items in order in a CollectionBase list. Add appends an item and returns its
 * zero-based index, and the indexer casts the stored item back to Range2.
 */
namespace Workbook.Collections
{
    using Ranges2;
    using System.Collections;
    using System.Runtime.InteropServices;

    [ComVisible(true)]
    public class RecordCollection : CollectionBase
    {
        // Methods
        internal RecordCollection()
        {
        }

        internal int Add(Range2 range)
        {
            base.InnerList.Add(range);
            return (this.Count - 1);
        }

        // Properties
        internal Range2 GetAt(int index) { return this[index]; }

        public Range2 this[int index]
        {
            get
            {
                return (Range2) base.InnerList[index];
            }
        }
    }
}
