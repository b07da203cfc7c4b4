using System;

namespace Packets.Handshake
{
	/// <summary>
	/// The pivot table tag record (0x0802): the record id, the 14 header bytes kept from the file,
	/// the tag text and the state that follows it.
	/// </summary>
	internal class HandshakePacket : Network.Packets.PacketBase
	{
		internal HandshakePacket()
		{
			SetPacketId(0x0802);
		}

		/// <summary>
		/// Fills the record from the tag; the text length sits at offset 16 and the text (its
		/// flag byte first) at 18.
		/// </summary>
		internal void SetTag(App.Images.IconImage tag)
		{
			string text = tag.Path != null ? tag.Path : "";
			int length = 18 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(text) + 2;
			Payload = new byte[length];
			SetPayloadLength((short)length);
			Array.Copy(BitConverter.GetBytes((ushort)0x0802), 0, Payload, 0, 2);
			if (tag.Header != null)
			{
				Array.Copy(tag.Header, 0, Payload, 2, Math.Min(14, tag.Header.Length));
			}
			Array.Copy(BitConverter.GetBytes((short)text.Length), 0, Payload, 16, 2);
			int offset = 18 + aon.StringEncoder.WriteFlaggedString(Payload, 18, text);
			Array.Copy(BitConverter.GetBytes(tag.ajde), 0, Payload, offset, 2);
		}
	}
}
