using System.Collections;
using System.Runtime.InteropServices;
using cgf;
namespace PageLayouts
{
    /// <summary>
    /// One page outline: a list of point paths plus its own extents, which PageSet fills in.
    /// </summary>
    [ComVisible(true)]
    public class Sheet
    {
        internal bool isFilled;

        internal CapStyle capStyle;

        internal bool isClosed;

        internal long maxY;

        internal long maxX;

        /// <summary>
        /// Left extent; the outline's coordinates start at 0 unless a path sets it.
        /// </summary>
        internal long minX;

        /// <summary>
        /// The same fields by the names the shape record and the exporters use.
        /// </summary>
        internal ref bool adlr => ref isFilled;

        internal ref bool isEnabled => ref isClosed;

        internal ref CapStyle adls => ref capStyle;

        internal ref bool adlt => ref isClosed;

        /// <summary>
        /// The same fields by the names the drawing reader sets them by (IsFlipped, Scope,
        /// IsScaled) and the drawing writer reads them by (ExtrusionOk, FillMode, Stroke, Width).
        /// </summary>
        internal bool IsFlipped
        {
            get { return isFilled; }
            set { isFilled = value; }
        }

        internal bool ExtrusionOk
        {
            get { return isFilled; }
        }

        internal CapStyle Scope
        {
            get { return capStyle; }
            set { capStyle = value; }
        }

        internal CapStyle FillMode
        {
            get { return capStyle; }
        }

        internal bool IsScaled
        {
            get { return isClosed; }
            set { isClosed = value; }
        }

        internal bool Stroke
        {
            get { return isClosed; }
        }

        internal float Width
        {
            get { return maxY; }
        }

        private ArrayList points;

        public ArrayList Points
        {
            get
            {
                return this.points;
            }
        }

        /// <summary>
        /// Two units per path, plus two for a round cap and two more when open. Example: three
        /// paths with a round cap, left open, give 6 + 2 + 2 = 10.
        /// </summary>
        internal int ComputeSize()
        {
            int size = 2 * this.Points.Count;
            if (this.capStyle == CapStyle.Round)
            {
                size += 2;
            }
            if (!this.isClosed)
            {
                size += 2;
            }
            return size;
        }

        public Sheet()
        {
            this.capStyle = CapStyle.Flat;
            this.isClosed = true;
            this.points = new ArrayList();
        }

        /// <summary>
        /// The path is stored by reference, not copied.
        /// </summary>
        public void AddPath(PointSets.PointPath path)
        {
            this.points.Add(path);
        }
    }
}
