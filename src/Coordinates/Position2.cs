using System;

namespace Coordinates
{
    /// <summary>
    /// Three 16-bit values. PositionBlock writes Flags at bytes 6 and 7.
    /// </summary>
    internal class Position2
    {
        internal ushort Row;

        internal ushort Column;

        internal ushort Flags;

        // The same values under the names the pivot cache reader sets them by.
        internal ushort ailu { get { return Row; } set { Row = value; } }

        internal ushort ailv { get { return Column; } set { Column = value; } }

        internal ushort ailw { get { return Flags; } set { Flags = value; } }
    }
}
