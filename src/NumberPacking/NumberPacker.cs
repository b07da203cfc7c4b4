/*
 * Packs a double into four bytes when it can be rebuilt exactly, and Unpack turns the int form of
 * those bytes back into a double. The two low bits of the least significant byte are flags: value
 * 2 marks a whole number shifted left by two, and value 1 marks a value multiplied by 100. With
 * value 2 clear, the bytes are the upper half of the double's bit pattern, whose lower half must
 * be zero.
 */
namespace NumberPacking
{
    using System;

    internal class NumberPacker
    {
        /// <summary>
        /// 判断一个整型数据能否直接无损地保存为float类型数据
        /// </summary>
        internal static bool FitsInPackedRange(int num)
        {
            // 0x1FFFFFFF is 536870911, and any value within it survives a left shift by two inside
            // an int.
            if (num >= -0x1FFFFFFF && num <= 0x1FFFFFFF)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 判断一个浮点型数据能否直接无损地保存为float类型数据
        /// </summary>
        internal static bool CanPack(double num)
        {
            try
            {
                byte[] floatData = new byte[8];
                floatData = System.BitConverter.GetBytes((double)num);

                // Succeeds when the low 32 bits of the double are zero and so are the two lowest
                // bits of the upper half, which are needed for the flags.
                if ((floatData[4] & 3) == 0 && floatData[0] == 0 && floatData[1] == 0 && floatData[2] == 0 && floatData[3] == 0)
                {
                    return true;
                }

                if (Math.Abs(num - (int)num) < double.Epsilon && Math.Abs((int)num) < 0x1FFFFFFF)
                {
                    return true;
                }

                // Scaling by 100 lets values such as 1.25 use the same two forms, since 125 is a
                // whole number.
                double t = num * 100;
                floatData = System.BitConverter.GetBytes((double)t);
                if ((floatData[4] & 3) == 0 && floatData[0] == 0 && floatData[1] == 0 && floatData[2] == 0 && floatData[3] == 0)
                {
                    return true;
                }

                if (Math.Abs(t - (int)t) < double.Epsilon && Math.Abs((int)t) < 0x1FFFFFFF)
                {
                    return true;
                }

                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 还原一个小于536870911，大于-536870911的整型数据的原始值
        /// </summary>
        internal static double Unpack(int num)
        {
            double v = 0;
            // For example, 30 has flag value 2 set, giving 30 >> 2 = 7. 31 also has flag value 1,
            // giving 7 / 100 = 0.07. The arithmetic shift keeps the sign of negative numbers.
            if ((num & 2) != 0)
            {
                v = num >> 2;
            }
            else
            {
                // Clears the flag bits and places the int as the high four bytes of a double,
                // leaving the low four zero.
                int num2 = num - (num & 3);
                byte[] b2 = new byte[8];
                Array.Copy(System.BitConverter.GetBytes(num2), 0, b2, 4, 4);
                v = BitConverter.ToDouble(b2, 0);
            }

            if ((num & 1) != 0)
            {
                v = v / 100;
            }
            return v;
        }

        /// <summary>
        /// 复制一个浮点型数据的原始值，存储为不超过Float精度的字节
        /// </summary>
        internal static byte[] Pack(double num)
        {
            byte[] v = new byte[4];
            byte[] floatData;
            // When this check is true, the unscaled forms are skipped and only the scaled-by-100
            // forms are tried.
            if (!Config2.FeatureFlags.atbg(13500))
            {
                floatData = System.BitConverter.GetBytes((double)num);
                v = new byte[4];
                if ((floatData[4] & 3) == 0 && floatData[0] == 0 && floatData[1] == 0 && floatData[2] == 0 && floatData[3] == 0)
                {
                    v[0] = floatData[4];
                    v[1] = floatData[5];
                    v[2] = floatData[6];
                    v[3] = floatData[7];
                    return v;
                }

                if (Math.Abs(num - (int)num) < double.Epsilon && Math.Abs((int)num) < 0x1FFFFFFF)
                {
                    int t2 = ((int)num) << 2;
                    v = System.BitConverter.GetBytes(t2);
                    // The shift leaves the two low bits zero, so adding 2 sets the integer flag
                    // without a carry.
                    v[0] = (byte)(v[0] + 2);
                    return v;
                }

                // Above this bound, multiplying by 100 would exceed the range of double.
                if (num > 1.7976931348623156E+306)
                {
                    return null;
                }
            }
            // NaN fails every comparison, so it returns null here, as do values too negative to
            // scale by 100.
            if (!(num >= -1.7976931348623156E+306))
            {
                return null;
            }

            double t = num * 100;
            floatData = System.BitConverter.GetBytes((double)t);
            if ((floatData[4] & 3) == 0 && floatData[0] == 0 && floatData[1] == 0 && floatData[2] == 0 && floatData[3] == 0)
            {
                v[0] = (byte)(floatData[4] + 1);
                v[1] = floatData[5];
                v[2] = floatData[6];
                v[3] = floatData[7];
                return v;
            }

            if (Math.Abs(t - (int)t) < double.Epsilon && Math.Abs((int)t) < 0x1FFFFFFF)
            {
                int t2 = ((int)t) << 2;
                v = System.BitConverter.GetBytes(t2);
                v[0] = (byte)(v[0] + 3);
                return v;
            }

            return null;
        }
    }
}
