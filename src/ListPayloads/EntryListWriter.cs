/*
 * Builds a payload of 12 bytes plus 16 per rectangle: ItemCount at offset 0, bytes 4-7 left zero,
 * and WriteRectList from offset 8. Three rectangles give 60 bytes.
 */
namespace ListPayloads
{
    using System;

    internal class EntryListWriter : bpa.PacketBase
    {
      internal EntryListWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x1cd;
      }

      internal void WriteEntriesRecord(Clipping.ClipRegion region)
      {
        int num = 12 + (region.Rects.Count * 0x10);
        this.lhs = new byte[num];
        Array.Copy(BitConverter.GetBytes(region.ItemCount()), 0, this.lhs, 0, 4);
        Records9.RecordSerializer.WriteRectList(region.Rects, this.lhs, 8);
      }
    }
}
