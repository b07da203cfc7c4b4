/*
 * Serializes a Snapshot into record 46 with a 51-byte payload. Byte 0 holds the flags (1 for
 * primary, 2 for secondary), and 10-byte edge slots at 1, 11, 21, 31 and 41 hold top, left, right,
 * bottom and the extra edge.
 */
namespace Transfers
{
    internal class TransferPacket : bpa.PacketBase
    {
        internal TransferPacket()
        {
            lht = 46;
        }

        internal void SerializeTransfer(Snapshots.Snapshot snapshot)
        {
            lhs = new byte[51];
            int num = 0;
            bool secondary = snapshot.hasSecondaryFlag;
            if (secondary)
            {
                num |= 2;
            }

            bool primary = snapshot.hasPrimaryFlag;
            if (primary)
            {
                num |= 1;
            }

            lhs[0] = (byte)num;
            this.WriteAttribute(1, snapshot.topValue);
            this.WriteAttribute(11, snapshot.leftValue);
            this.WriteAttribute(21, snapshot.rightValue);
            this.WriteAttribute(31, snapshot.bottomValue);
            // The extra slot is written when either flag is set and stays zero otherwise.
            bool secondary2 = snapshot.hasSecondaryFlag;
            if (secondary2)
            {
                this.WriteAttribute(41, snapshot.extraValue);
            }
            else
            {
                bool primary2 = snapshot.hasPrimaryFlag;
                if (primary2)
                {
                    this.WriteAttribute(41, snapshot.extraValue);
                }
            }
        }

        /// <summary>
        /// Writes the encoded line style at offset and the color from offset + 2 onward. value must
        /// not be null, as Capture guarantees for the four sides.
        /// </summary>
        private void WriteAttribute(int offset, AttributeValues.AttributeValue value)
        {
            lhs[offset] = (byte)atu.Codec.EncodeLineStyle(value.code);
            this.WriteColor(lhs, offset + 2, value.bitSet, 64);
        }
    }
}
