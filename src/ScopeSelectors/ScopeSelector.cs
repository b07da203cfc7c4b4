namespace ScopeSelectors
{
    /// <summary>
    /// Holds a target kind and an index for a column filter. The index starts at -1. Accepts
    /// returns true for every cell.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ScopeSelector
    {
        private Grid.Filters.ColumnFilter filter;
        private bdj.BdjKind target;
        private int index;

        internal ScopeSelector(Grid.Filters.ColumnFilter filter)
        {
            this.index = -1;
            this.filter = filter;
        }

        internal void CopyFrom(ScopeSelector other)
        {
            this.target = other.target;
            this.index = other.index;
        }

        public bdj.BdjKind Target
        {
            get
            {
                return this.target;
            }
            set
            {
                this.target = value;
            }
        }

        public int Index
        {
            get
            {
                return this.index;
            }
            set
            {
                this.index = value;
            }
        }

        internal bool Accepts(Evaluation2.Cell cell)
        {
            return true;
        }
    }
}
