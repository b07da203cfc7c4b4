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
        private int position;

        /// <summary>
        /// The metrics of one drawing: its anchor cells (upper-left row and column, lower-right row
        /// and column) and, in points, its offset within the upper-left cell (Top holds the
        /// horizontal and Left the vertical offset, as the page renderer reads them) and its size
        /// (Right the width, Bottom the height). position is the drawing's place in its list.
        /// </summary>
        internal PageMetrics(DrawingObject drawing, int position, PageMetrics parent)
        {
            this.pageObject = drawing;
            this.position = position;
            this.Children = new System.Collections.ArrayList();
            if (parent != null)
            {
                parent.childCount++;
            }
            if (drawing == null)
            {
                return;
            }
            this.pageNumber = drawing.GetFromRow();
            this.level = drawing.GetFromColumn();
            this.firstIndex = drawing.GetToRow();
            this.index = drawing.GetToColumn();
            // 96 pixels to the inch, 72 points: a pixel is 0.75 point.
            this.top = drawing.MeasureColumns(this.level, 0, this.level, drawing.GetColumnOffset()) * 0.75;
            this.left = drawing.MeasureRows(this.pageNumber, 0, this.pageNumber, drawing.GetRowOffset()) * 0.75;
            this.right = drawing.GetWidth() * 0.75;
            this.bottom = drawing.GetHeight() * 0.75;
        }

        internal int GetPosition()
        {
            return position;
        }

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
