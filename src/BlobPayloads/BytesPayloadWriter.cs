/*
 * Wraps a copy of the entry's data bytes as the payload, with lht set to 0x249; a null data array
 * gives an empty payload rather than a null one.
 */
namespace BlobPayloads
{
    using System;

    internal class BytesPayloadWriter : bpa.PacketBase
    {
      internal BytesPayloadWriter(id.NameEntry entry)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x249;
        if (entry.GetData() != null)
        {
          int length = entry.GetData().Length;
          this.lhs = new byte[length];
          Array.Copy(entry.GetData(), 0, this.lhs, 0, length);
        }
        else
        {
          this.lhs = new byte[0];
        }
      }
    }
}
