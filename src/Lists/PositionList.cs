/*
 * Holds Position2 objects in the base class's inner list; AddPosition appends one and GetPosition
 * casts the entry at an index back.
 */
using System.Collections;
using System.Reflection;

namespace Lists
{
    [DefaultMember("Item")]
    internal class PositionList : CollectionBase
    {
        public Coordinates.Position2 GetPosition(int index)
        {
            return (Coordinates.Position2)InnerList[index];
        }

        internal void AddPosition(Coordinates.Position2 position)
        {
            InnerList.Add(position);
        }
    }
}
