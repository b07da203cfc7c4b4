/*
 * Packs a group as record 152: a kind byte at 0, three 4-byte values at 4, 8 and 12, then the
 * range list from offset 16.
 */
namespace Groups
{
	internal class GroupPacket : bpa.PacketBase
	{
		internal GroupPacket()
		{
			this.RecordType = 152;
		}
		internal void WriteGroup(bbx.GroupInfo group)
		{
			// The size is 20 bytes plus 16 per range, so two ranges give 52.
			this.Data = new byte[20 + group.GetRanges().Count * 16];
			this.Data[0] = group.GetKind();
			System.Array.Copy(System.BitConverter.GetBytes(group.GetFirstValue()), 0, this.Data, 4, 4);
			System.Array.Copy(System.BitConverter.GetBytes(group.GetSecondValue()), 0, this.Data, 8, 4);
			System.Array.Copy(System.BitConverter.GetBytes(group.GetThirdValue()), 0, this.Data, 12, 4);
			Records9.RecordSerializer.WriteRectList(group.GetRanges(), this.Data, 16);
		}
	}
}
