/*
 * Builds a packet with id 449 whose constructor fills an 8-byte payload with a fixed byte pattern;
 * unset bytes stay zero.
 */
namespace Handshakes {
    internal class HelloPacket : Network.Packets.PacketBase {
        internal HelloPacket(cnu.AlgorithmKind kind) {
            this.SetPacketId(449);
            this.SetPayloadLength((short)8);
            this.Payload = new byte[8];
            this.Payload[0] = (byte)193;
            this.Payload[1] = (byte)1;
            this.Payload[4] = (byte)34;
            this.Payload[5] = (byte)190;
            this.Payload[6] = (byte)1;
        }
    }
}
