/*
 * Holds Segment2 objects in the base class's inner list; AddSegment appends one and GetSegment
 * casts the entry at an index back.
 */
using System.Collections;
using System.Reflection;

namespace app
{
    [DefaultMember("Item")]
    internal class SegmentList : CollectionBase
    {
        public Segments2.Segment2 GetSegment(int index)
        {
            return (Segments2.Segment2)InnerList[index];
        }

        internal void AddSegment(Segments2.Segment2 segment)
        {
            InnerList.Add(segment);
        }
    }
}
