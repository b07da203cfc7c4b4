/*
 * Record 169 is 8 bytes: the encoded scope target at 0 and the selector index at 4, each copied as
 * 4 bytes.
 */
namespace ResourceSync
{
	internal class ResourcePacket : bpa.PacketBase
	{
		internal ResourcePacket()
		{
			this.RecordType = 169;
		}
		internal void WriteResource(ScopeSelectors.ScopeSelector selector)
		{
			this.Data = new byte[8];
			System.Array.Copy(System.BitConverter.GetBytes(atu.Codec.EncodeScopeTarget(selector.Target())), 0, this.Data, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes(selector.Index()), 0, this.Data, 4, 4);
		}
	}
}
