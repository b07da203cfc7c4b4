using System.Drawing;

namespace cpn
{
    /// <summary>
    /// A text box of a preset shape, given by its top-left and bottom-right corners in the
    /// shape's coordinate space. A coordinate can be a guide reference instead of a literal.
    /// </summary>
    internal class TextRectangle
    {
        private Point topLeft;

        private Point bottomRight;

        internal TextRectangle(int left, int top, int right, int bottom)
            : this(new Point(left, top), new Point(right, bottom))
        {
        }

        internal TextRectangle(Point topLeft, Point bottomRight)
        {
            this.topLeft = topLeft;
            this.bottomRight = bottomRight;
        }
    }
}
