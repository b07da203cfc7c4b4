using System;

namespace abt
{
	/// <summary>
	/// The series text record (0x100D): the literal text of a series name or chart text, after
	/// its formula record; at most 255 characters, stored one byte a character when every
	/// character fits, else two.
	/// </summary>
	internal class SeriesNameRecord : Network.Packets.PacketBase
	{
		internal SeriesNameRecord(cnu.AlgorithmKind kind, string text)
		{
			SetPacketId(0x100D);
			Opcode = kind;
			if (text == null)
			{
				text = "";
			}
			if (text.Length > 255)
			{
				text = text.Substring(0, 255);
			}
			bool compressed = true;
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] > 0xFF)
				{
					compressed = false;
					break;
				}
			}
			// Two zero bytes, the length, the flag, then the characters.
			Payload = new byte[4 + (compressed ? text.Length : text.Length * 2)];
			SetPayloadLength((short)Payload.Length);
			Payload[2] = (byte)text.Length;
			if (compressed)
			{
				for (int i = 0; i < text.Length; i++)
				{
					Payload[4 + i] = (byte)text[i];
				}
			}
			else
			{
				Payload[3] = 1;
				byte[] chars = System.Text.Encoding.Unicode.GetBytes(text);
				Array.Copy(chars, 0, Payload, 4, chars.Length);
			}
		}
	}
}
