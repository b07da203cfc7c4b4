/*
 * Builds record 159 with an 8-byte payload: the id at offset 0 and the length at offset 4, each as
 * 4 bytes.
 */
using System;

namespace Headers4
{
    internal class HeaderPacket : bpa.PacketBase
    {
        internal HeaderPacket()
        {
            lht = 159;
        }

        internal void SerializeHeader(uint id, int length)
        {
            lhs = new byte[8];
            Array.Copy(BitConverter.GetBytes(id), 0, lhs, 0, 4);
            Array.Copy(BitConverter.GetBytes(length), 0, lhs, 4, 4);
        }
    }
}
