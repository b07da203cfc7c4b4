/*
 * Builds record 396 from a RangeLimit or a BoundLimit using one 20-byte layout. Base, upper and
 * maximum go in as 4-byte integers at offsets 0, 4 and 8, byte 12 is set to 1, and the rest stays
 * zero. Each call replaces the previous payload.
 */
using System;

namespace Encoders
{
    internal class EncodingWriter : bpa.PacketBase
    {
        internal EncodingWriter()
        {
            lht = 396;
        }

        internal void WriteLimit(Limits.RangeLimit limit)
        {
            lhs = new byte[20];
            Array.Copy(BitConverter.GetBytes(limit.BaseValue()), 0, lhs, 0, 4);
            Array.Copy(BitConverter.GetBytes(limit.UpperValue()), 0, lhs, 4, 4);
            Array.Copy(BitConverter.GetBytes(limit.MaxValue()), 0, lhs, 8, 4);
            lhs[12] = 1;
        }

        internal void WriteBound(Bounds.BoundLimit bound)
        {
            lhs = new byte[20];
            Array.Copy(BitConverter.GetBytes(bound.BaseValue()), 0, lhs, 0, 4);
            Array.Copy(BitConverter.GetBytes(bound.UpperValue()), 0, lhs, 4, 4);
            Array.Copy(BitConverter.GetBytes(bound.MaxValue()), 0, lhs, 8, 4);
            lhs[12] = 1;
        }
    }
}
