/*
 * Holds Level, Index and Parent plus an optional list of positions. The parameterless constructor
 * leaves every field zero with no list, the index constructor sets Index with Level 0 and Parent
 * 65535, and the row/column constructor sets Index and Parent to 65535 and starts the list with
 * one position.
 */
using System;

namespace Segments2
{
    internal class Segment2
    {
        internal Segment2()
        {
        }

        internal Segment2(int index)
        {
            Index = (ushort)index;
            Level = 0;
            Parent = ushort.MaxValue;
        }

        internal Segment2(int row, int column)
        {
            Index = ushort.MaxValue;
            Parent = ushort.MaxValue;
            Coordinates.Position2 position = new Coordinates.Position2();
            position.Row = (ushort)row;
            position.Column = (ushort)column;
            EnsurePositions().AddPosition(position);
        }

        internal Lists.PositionList Positions()
        {
            return positions;
        }

        /// <summary>
        /// Creates the list once and returns that same instance afterwards; Positions returns null
        /// until this runs.
        /// </summary>
        internal Lists.PositionList EnsurePositions()
        {
            if (positions == null)
            {
                positions = new Lists.PositionList();
            }
            return positions;
        }

        internal ushort Level;

        internal ushort Index;

        internal ushort Parent;

        // The cache readers use these names for Level, Index and Parent.
        internal ushort aila { get { return Level; } set { Level = value; } }
        internal ushort ailb { get { return Index; } set { Index = value; } }
        internal ushort ailc { get { return Parent; } set { Parent = value; } }

        private Lists.PositionList positions;
    }
}
