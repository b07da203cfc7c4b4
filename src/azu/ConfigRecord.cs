using System;

namespace azu
{
	/// <summary>
	/// The file sharing record (91), written when the workbook is saved write-protected: opening
	/// read-only is recommended, no reservation password is set, and the saving user is named.
	/// </summary>
	internal class ConfigRecord : Network.Packets.PacketBase
	{
		internal ConfigRecord(Metadata7.Workbook2 workbook)
		{
			SetPacketId(91);
			string user = Environment.UserName;
			if (user.Length > 255)
			{
				user = user.Substring(0, 255);
			}
			byte[] name = aon.StringEncoder.EncodeCharacters(user);
			SetPayloadLength((short)(7 + name.Length));
			Payload = new byte[GetPayloadLength()];
			Payload[0] = (byte)(workbook.GetSettings().IsWriteProtected() ? 1 : 0);
			Array.Copy(BitConverter.GetBytes((ushort)user.Length), 0, Payload, 4, 2);
			Payload[6] = (byte)(name.Length == user.Length ? 0 : 1);
			Array.Copy(name, 0, Payload, 7, name.Length);
		}
	}
}
