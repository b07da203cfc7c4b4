/*
 * Record 551 holds one length-prefixed tag, sized at 4 bytes plus two per character.
 */
namespace NameTags
{
	internal class NameTagPacket : bpa.PacketBase
	{
		internal NameTagPacket(string tag)
		{
			this.RecordType = 551;
			this.Data = new byte[4 + tag.Length * 2];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, tag);
		}
	}
}
