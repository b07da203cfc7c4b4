/*
 * Pair of an unsigned code and a signed offset, written as two 16-bit values in that order.
 */
using Binary;

namespace CoordinatePairs {
	internal struct CoordinatePair {
		internal ushort Code;
		internal short Offset;
		internal CoordinatePair(ushort pos, short incr) {
            Code = pos;
			Offset = incr;
		}
		internal void WriteTo(BinaryDataWriter w) {
			w.WriteUInt16(Code);
			w.WriteInt16(Offset);
		}
    }
}
