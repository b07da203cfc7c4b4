namespace MaskPayloads
{
    using atu;
    using cfn;
    using System;

    internal class MaskedIdWriter : bpa.PacketBase
    {
      internal MaskedIdWriter()
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x1d1;
      }

      /// <summary>
      /// Record type 0x1d1. 6 bytes: Codec.EncodeScopeTarget of GetKind at offset 0. Byte 4 gets bit 1 when GetShowValue is
      /// false and bit 2 when IsReversed is true.
      /// </summary>
      internal void WriteMaskRecord(EntryList2 entries)
      {
        this.lhs = new byte[6];
        Array.Copy(BitConverter.GetBytes(Codec.EncodeScopeTarget(entries.GetKind())), 0, this.lhs, 0, 4);
        if (!entries.GetShowValue())
        {
          this.lhs[4] = (byte) (this.lhs[4] | 2);
        }
        if (entries.IsReversed())
        {
          this.lhs[4] = (byte) (this.lhs[4] | 4);
        }
      }
    }
}
