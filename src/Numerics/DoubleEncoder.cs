/*
 * Packs a double into four bytes, using the low two bits of byte 0 as a tag for the form. Tag 0 is
 * the top 32 bits of the IEEE value, and tag 1 is the top 32 bits of value times 100. Tag 2 is an
 * integer shifted left by 2, and tag 3 is value times 100, truncated to an int and shifted left by
 * 2.
 */
using System ;


namespace Numerics
{
    internal class DoubleEncoder : Network.Packets.PacketBase
    {
        internal static byte[] EncodeDouble(double value)
        {
            byte[] result = null, bytes = null;

            if (!Config2.FeatureFlags.atbg(6340))
            {
                result = new byte[4];

                bytes = System.BitConverter.GetBytes(value);

                // This branch is taken when the lower 34 bits of the double are zero. For example,
                // 1.5 is 0x3FF8000000000000 and encodes as 00 00 F8 3F.
                if ((bytes[4] & 3) == 0 && bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0 && bytes[3] == 0)
                {
                    result[0] = bytes[4];

                    result[1] = bytes[5];

                    result[2] = bytes[6];

                    result[3] = bytes[7];

                    return result;
                }

                // The bound 2^29 - 1 keeps the integer form within an int after shifting left by
                // 2. For example, 123456789 has nonzero low bits, so it lands on the integer path
                // as 493827156 with 2 added for the tag.
                if (!(System.Math.Abs(value - (int)value) < double.Epsilon) || System.Math.Abs((int)value) >= 536870911)
                {
                    double scaled = value * 100;

                    bytes = System.BitConverter.GetBytes(scaled);

                    if ((bytes[4] & 3) != 0 || bytes[0] != 0 || bytes[1] != 0 || bytes[2] != 0 || bytes[3] != 0)
                    {
                        bytes = System.BitConverter.GetBytes(((int)scaled) << 2);

                        result[0] = (byte)(bytes[0] + 3);

                        result[1] = bytes[1];

                        result[2] = bytes[2];

                        result[3] = bytes[3];
                    }
                    else
                    {
                        result[0] = (byte)(bytes[4] + 1);

                        result[1] = bytes[5];

                        result[2] = bytes[6];

                        result[3] = bytes[7];
                    }

                    return result;
                }

                int shifted = (int)value << 2;

                bytes = System.BitConverter.GetBytes(shifted);

                result[0] = (byte)(bytes[0] + 2);

                result[1] = bytes[1];

                result[2] = bytes[2];
            }

            result[3] = bytes[3];

            return result;
        }
    }
}
