/*
 * Holds a position in a shape's command and point arrays, so that repeated NextPath calls resume
 * where the last figure ended, and defines the fill and stroke modes each figure reports.
 */
namespace PathState
{
    /// <summary>
    /// Current path information
    /// </summary>
    struct PathCursor
    {
        public int     commandIndex;
        public int     pointIndex;
        public PathCursor(int f)
        {
            commandIndex = 0;
            pointIndex = 0;
        }

        public enum PathFillMode
        {
            None = 0,
            Darken = 1,
            DarkenLess = 2,
            Normal = 3,
            Lighten = 4,
            LightenLess = 5
        }

        public enum PathStrokeMode
        {
            None = 0,
            Outline = 1,
            Plain = 2
        }
    }
}
