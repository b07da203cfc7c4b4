/*
 * Builds record 550, whose payload is the name as a length-prefixed string sized 4 bytes plus two
 * per character.
 */
using PacketBase = bpa.PacketBase;
using RecordSerializer = Records9.RecordSerializer;

namespace Reporting.Headers
{
	internal class SheetNameRecord : PacketBase
	{
		internal SheetNameRecord(string name)
		{
			this.lht = 550;
			this.lhs = new byte[4 + name.Length * 2];
			int num = 0;
			RecordSerializer.WritePrefixedString(this.lhs, ref num, name);
		}
	}
}
