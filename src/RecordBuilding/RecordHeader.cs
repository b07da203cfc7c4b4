/*
 * Builds an 18-byte record with id 0x101D whose first payload byte holds the given value and whose
 * other bytes stay zero.
 */
namespace RecordBuilding
{
    using Network.Packets;

    internal class RecordHeader : PacketBase
    {
        internal RecordHeader(byte value)
        {
            base.SetPacketId(0x101d);
            base.SetPayloadLength(0x12);
            Payload = new byte[0x12];
            Payload[0] = value;
        }
    }
}
