namespace ModeBytes
{
    using awh;

    /// <summary>
    /// Record type 0x1d3. 3 bytes: GetMinLength and GetMaxLength each truncated to one byte, then 1 when IsValueShown is true.
    /// </summary>
    internal class ModeBytesWriter : bpa.PacketBase
    {
      internal ModeBytesWriter(BarSettings settings)
      {
        Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
        this.lht = 0x1d3;
        this.lhs = new byte[3];
        this.lhs[0] = (byte) settings.GetMinLength();
        this.lhs[1] = (byte) settings.GetMaxLength();
        if (settings.IsValueShown())
        {
          this.lhs[2] = 1;
        }
      }
    }
}
