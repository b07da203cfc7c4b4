/*
 * Writes a 12-byte record with id 0x853 that holds four 16-bit bounds. The payload is created only
 * when WriteRecordPayload runs with feature flag 0x53b8 clear.
 */
namespace RecordWriting
{
    using Network.Packets;
    using System;

    internal class BoundsRecord : PacketBase
    {
        internal BoundsRecord()
        {
            base.SetPacketId(0x853);
        }

        internal void WriteRecordPayload(int left, int top, int right, int bottom)
        {
            if (!Config2.FeatureFlags.IsSet(0x53b8))
            {
                base.SetPayloadLength(12);
                Payload = new byte[(int) this.GetPayloadLength()];
                // The first two bytes repeat the record id 0x0853 in little-endian order, and
                // bytes 2 and 3 stay zero.
                Payload[0] = 0x53;
                Payload[1] = 8;
                // Each int is cut to its low 16 bits, so 70000 is stored as 4464.
                Array.Copy(BitConverter.GetBytes((ushort) left), 0, Payload, 4, 2);
                Array.Copy(BitConverter.GetBytes((ushort) top), 0, Payload, 6, 2);
                Array.Copy(BitConverter.GetBytes((ushort) right), 0, Payload, 8, 2);
                Array.Copy(BitConverter.GetBytes((ushort) bottom), 0, Payload, 10, 2);
            }
        }
    }
}
