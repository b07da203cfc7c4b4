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
    }
}
