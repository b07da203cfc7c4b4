/*
 * Record 552 holds one length-prefixed title of 4 + 2 × length bytes, so an empty title gives 4.
 */
namespace Titles
{
	internal class TitlePacket : bpa.PacketBase
	{
		internal TitlePacket(string title)
		{
			this.RecordType = 552;
			this.Data = new byte[4 + title.Length * 2];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, title);
		}
	}
}
