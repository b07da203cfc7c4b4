/*
 * Holds one path's points together with its SegmentKind; the Points list is handed out live, so
 * callers can change it in place.
 */
using System.Collections;
using System.Runtime.InteropServices;
using jm;
namespace PointSets
{
    [ComVisible(true)]
    public class PointPath
    {
        private SegmentKind source;

        private ArrayList points;

        public SegmentKind Source
        {
            get
            {
                return this.source;
            }
        }

        public ArrayList Points
        {
            get
            {
                return this.points;
            }
        }

        public PointPath(SegmentKind source)
        {
            this.source = source;
            this.points = new ArrayList(4);
        }

        public PointPath(SegmentKind source, ArrayList points)
        {
            this.source = source;
            if (points != null)
            {
                // ArrayList.Clone makes a shallow copy: later adds or removals on the caller's
                // list do not reach this path, but reference-type elements are shared. A null list
                // gives an empty list, as with the single-argument constructor.
                this.points = (ArrayList)points.Clone();
            }
            else
            {
                this.points = new ArrayList(4);
            }
        }
    }
}
