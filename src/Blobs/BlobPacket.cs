/*
 * Packs a surface as record 427: its region rectangle fills the first 16 bytes, then the surface
 * bytes are copied from offset 16.
 */
namespace Blobs
{
	internal class BlobPacket : bpa.PacketBase
	{
		internal BlobPacket(Drawing2.SurfaceBuffer surface)
		{
			this.RecordType = 427;
			int length = surface.GetData().Length;
			this.Data = new byte[16 + length];
			Records9.RecordSerializer.WriteRect(surface.GetRegion(), this.Data, 0);
			System.Array.Copy(surface.GetData(), 0, this.Data, 16, length);
		}
	}
}
