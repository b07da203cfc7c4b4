/*
 * Builds a 16-byte payload holding only the given extent, written by WriteRect from offset 0.
 */
namespace StructPayloads
{
    internal class StructPayloadWriter : bpa.PacketBase
    {
      internal StructPayloadWriter(Geometry3.Extent extent)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0xa1;
        this.lhs = new byte[0x10];
        Records9.RecordSerializer.WriteRect(extent, this.lhs, 0);
      }
    }
}
