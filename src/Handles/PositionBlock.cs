/*
 * Builds packet 248 with an eight-byte payload: Row at bytes 0–1, Column at 2–3, zeros at 4–5 and
 * Flags at 6–7.
 */
using System;

namespace Handles
{
    internal class PositionBlock : Network.Packets.PacketBase
    {
        internal PositionBlock(Coordinates.Position2 position)
        {
            SetPacketId(248);
            SetPayloadLength(8);
            Payload = new byte[(int)GetPayloadLength()];
            Array.Copy(BitConverter.GetBytes(position.Row), 0, Payload, 0, 2);
            Array.Copy(BitConverter.GetBytes(position.Column), 0, Payload, 2, 2);
            Array.Copy(BitConverter.GetBytes(position.Flags), 0, Payload, 6, 2);
        }
    }
}
