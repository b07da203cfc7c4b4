/*
 * Builds hash codes from four doubles and from a byte array.
 */
namespace Hashing3
{
    internal class DoubleQuadKey
    {
        private readonly double first;

        private readonly double second;

        private readonly double third;

        private readonly double fourth;

        /// <summary>
        /// Shifts bind tighter than XOR, so each HashDouble result is shifted by a different amount
        /// before they are combined.
        /// </summary>
        public override int GetHashCode() => Numerics2.DoubleUtil.HashDouble(this.first) >> 1 ^ Numerics2.DoubleUtil.HashDouble(this.second) << 3 ^ Numerics2.DoubleUtil.HashDouble(this.third) << 1 ^ Numerics2.DoubleUtil.HashDouble(this.fourth) >> 3;

        public static int ComputeBytesHash(byte[] bytes) => Identifiers.GuidConverter.BytesToGuid(bytes).GetHashCode();
    }
}
