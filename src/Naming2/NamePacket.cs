/*
 * Record 167 holds one length-prefixed name, sized at two bytes per character plus a 4-byte
 * prefix.
 */
namespace Naming2
{
	internal class NamePacket : bpa.PacketBase
	{
		internal NamePacket(string name)
		{
			this.RecordType = 167;
			this.Data = new byte[name.Length * 2 + 4];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, name);
		}
	}
}
