/*
 * Builds packet 259 with a four-byte payload: bytes 0–1 stay zero, and bytes 2–3 hold the
 * formula's Ordinal as a checked short.
 */
using System;

namespace Counters
{
    internal class CounterBlock : Network.Packets.PacketBase
    {
        internal CounterBlock(App.Formulas.Formula formula)
        {
            SetPacketId(259);
            SetPayloadLength(4);
            Payload = new byte[(int)GetPayloadLength()];
            Array.Copy(BitConverter.GetBytes(checked((short)formula.Ordinal)), 0, Payload, 2, 2);
        }
    }
}
