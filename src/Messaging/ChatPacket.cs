/*
 * Builds record 44 as a 2-byte id followed by a length-prefixed string. The size is 6 + 2 × length
 * bytes, so five characters give 16.
 */
namespace Messaging
{
	internal class ChatPacket : bpa.PacketBase
	{
		internal ChatPacket()
		{
			this.RecordType = 44;
		}
		internal void BuildStringMessage(int id, string text)
		{
			int size = 6 + 2 * text.Length;
			this.Data = new byte[size];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)id), 0, this.Data, 0, 2);
			int offset = 2;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, text);
		}
	}
}
