/*
 * Writes a label payload only when atbg(6928) is true: row, column, a visibility byte, object id,
 * character count, then the text as UTF-16.
 */
using System;
using System.Text;

namespace Excel.Biff.Labels
{
	internal class LabelRecord : Network.Packets.PacketBase
	{
		internal LabelRecord()
		{
			SetPacketId(28);
		}

		internal void WriteLabel(ushort row, byte column, ushort objectId, bool visible, string text)
		{
			if (Config2.FeatureFlags.atbg(6928))
			{
				byte[] bytes = System.Text.Encoding.Unicode.GetBytes(text);
				// The size is 12 plus the UTF-16 byte count, so "Hi" gives 16; the text is copied
				// from offset 11, which leaves the last byte zero.
				this.SetPayloadLength((short)(12 + bytes.Length));
				this.Payload = new byte[(int)this.GetPayloadLength()];
				System.Array.Copy(System.BitConverter.GetBytes(row), 0, this.Payload, 0, 2);
				this.Payload[2] = column;
				if (visible)
				{
					this.Payload[4] = 2;
				}
				System.Array.Copy(System.BitConverter.GetBytes(objectId), 0, this.Payload, 6, 2);
				System.Array.Copy(System.BitConverter.GetBytes((ushort)text.Length), 0, this.Payload, 8, 2);
				this.Payload[10] = 1;
				System.Array.Copy(bytes, 0, this.Payload, 11, bytes.Length);
			}
		}
	}
}
