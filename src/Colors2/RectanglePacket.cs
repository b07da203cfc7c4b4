/*
 * Packs an extent as a 16-byte record 176. It holds row start, row end, column start and column
 * end in that order, each as a 4-byte BitConverter value.
 */
namespace Colors2
{
	internal class RectanglePacket : bpa.PacketBase
	{
		internal RectanglePacket(Geometry3.Extent extent)
		{
			this.RecordType = 176;
			this.Data = new byte[16];
			System.Array.Copy(System.BitConverter.GetBytes(extent.RowStart), 0, this.Data, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes(extent.RowEnd), 0, this.Data, 4, 4);
			System.Array.Copy(System.BitConverter.GetBytes(extent.ColumnStart), 0, this.Data, 8, 4);
			System.Array.Copy(System.BitConverter.GetBytes(extent.ColumnEnd), 0, this.Data, 12, 4);
		}
	}
}
