/*
 * Reverses the byte order of 16- and 32-bit integers with masks and shifts, e.g. 0x12345678
 * becomes 0x78563412; SwapInt16 reuses SwapUInt16 on the same bits.
 */
namespace ByteOrder
{
  internal class ByteOrderConverter
  {
    private ByteOrderConverter()
    {
    }
    
    public static uint SwapUInt32(uint value)
    {
      return (value & 255u) << 24 | (value & 65280u) << 8 | (value & 16711680u) >> 8 | (value & 4278190080u) >> 24;
    }
    
    public static short SwapInt16(short value)
    {
      return (short) ByteOrderConverter.SwapUInt16((ushort) value);
    }
    
    public static ushort SwapUInt16(ushort value)
    {
      return (ushort) ((value & 255) << 8 | (value & 65280) >> 8);
    }
  }
}
