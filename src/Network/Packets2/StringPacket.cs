/*
 * Writes a string into packet 442: its character count in two bytes, a flag byte set to 1 when the
 * encoded length differs from the character count, then the encoded characters.
 */
using Network.Packets;
using System;
using System.Text;

namespace Network.Packets2
{
	internal class StringPacket : PacketBase
	{
		internal StringPacket()
		{
			this.SetPacketId(442);
		}

		internal void WriteString(string value)
		{
			byte[] array = aon.StringEncoder.EncodeCharacters(value);
			base.SetPayloadLength((short)(array.Length + 3));
			this.Payload = new byte[(int)this.GetPayloadLength()];
			// Only the first two bytes of the int length are copied.
			System.Array.Copy(BitConverter.GetBytes(value.Length), this.Payload, 2);
			if (array.Length != value.Length)
			{
				this.Payload[2] = 1;
			}
			System.Array.Copy(array, 0, this.Payload, 3, (int)(this.GetPayloadLength() - 3));
		}
	}
}
