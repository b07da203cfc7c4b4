/*
 * Builds record 632, whose payload is the text as a length-prefixed string of 4 bytes plus two per
 * character.
 */
using PacketBase = bpa.PacketBase;
using RecordSerializer = Records9.RecordSerializer;

namespace Reporting.Text
{
	internal class TextRecord : PacketBase
	{
		internal TextRecord(string text)
		{
			this.lht = 632;
			this.lhs = new byte[4 + text.Length * 2];
			int num = 0;
			RecordSerializer.WritePrefixedString(this.lhs, ref num, text);
		}
	}
}
