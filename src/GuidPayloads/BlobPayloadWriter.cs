/*
 * Builds a payload of 17 leading bytes, where WriteRect puts the region from offset 0, followed by
 * the buffer's data from offset 0x11; 10 data bytes give 27 bytes in all.
 */
namespace GuidPayloads
{
    using System;

    internal class BlobPayloadWriter : bpa.PacketBase
    {
      internal BlobPayloadWriter(Drawing2.SurfaceBuffer buffer)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x1aa;
        int length = buffer.GetData().Length;
        this.lhs = new byte[0x11 + length];
        Records9.RecordSerializer.WriteRect(buffer.GetRegion(), this.lhs, 0);
        Array.Copy(buffer.GetData(), 0, this.lhs, 0x11, length);
      }
    }
}
