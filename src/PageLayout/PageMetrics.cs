using bwf;
using bwq;

namespace PageLayout
{
    /// <summary>
    /// Bounds of one page entry as four doubles, plus its number, nesting level and indices.
    /// Nothing here checks that Left &lt;= Right or Top &lt;= Bottom.
    /// </summary>
    internal class PageMetrics
    {
        private int pageNumber;
        private int level;
        private double left;
        private double top;
        private double right;
        private double bottom;
        private int firstIndex;
        private int index;
        private DrawingObject pageObject;
        private int childCount;
        internal System.Collections.ArrayList Children;
        internal bool IsExpanded;
        private string title;
        public double Left
        {
            get { return left; }
            set { left = value; }
        }
        public double Top
        {
            get { return top; }
            set { top = value; }
        }
        public double Right
        {
            get { return right; }
            set { right = value; }
        }
        public double Bottom
        {
            get { return bottom; }
            set { bottom = value; }
        }
        /// <summary>
        /// Reads the kind from the page object, so pageObject must be set first.
        /// </summary>
        internal ItemKind GetContent()
        {
            return pageObject.GetItemKind();
        }
        public int GetPageNumber()
        {
            return pageNumber;
        }
        public int GetFirstIndex()
        {
            return firstIndex;
        }
        public int GetLevel()
        {
            return level;
        }
        public int GetIndex()
        {
            return index;
        }
        internal DrawingObject GetPageObject()
        {
            return pageObject;
        }
    }
}
