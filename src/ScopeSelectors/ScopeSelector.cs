/*
 * Stores a target kind and an index for a column filter. Readers set them and CopyFrom duplicates
 * them. Accepts returns true for every cell, so neither value affects matching here.
 */
namespace ScopeSelectors
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ScopeSelector
    {
        private Grid.Filters.ColumnFilter filter;
        private bdj.BdjKind target;
        private int index;

        internal ScopeSelector(Grid.Filters.ColumnFilter filter)
        {
            // The index starts at -1, and target keeps its enum default until SetScope.
            this.index = -1;
            this.filter = filter;
        }

        /// <summary>
        /// Copies only target and index; this instance keeps its own filter.
        /// </summary>
        internal void CopyFrom(ScopeSelector other)
        {
            this.target = other.target;
            this.index = other.index;
        }

        public bdj.BdjKind Target()
        {
            return this.target;
        }

        // The readers set the target under these names.
        internal void SetScope(bdj.BdjKind value) { this.target = value; }

        public int Index()
        {
            return this.index;
        }

        // The readers set the index under these names.
        internal void SetCount(int value) { this.index = value; }

        internal bool Accepts(Evaluation2.Cell cell)
        {
            return true;
        }
    }
}
