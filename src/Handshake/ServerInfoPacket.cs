/*
 * Builds record 128 as a fixed 48-byte buffer whose first 16 bytes stay zero. After them come four
 * length-prefixed configured strings, each starting where the previous one ended.
 */
namespace Handshake
{
	internal class ServerInfoPacket : bpa.PacketBase
	{
		internal ServerInfoPacket()
		{
			this.RecordType = 128;
			this.Data = new byte[48];
			int offset = 16;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, Config2.FeatureFlags.GetText(400138));
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, Config2.FeatureFlags.GetText(400146));
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, Config2.FeatureFlags.GetText(400152));
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, Config2.FeatureFlags.GetText(400158));
		}
	}
}
