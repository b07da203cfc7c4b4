/*
 * Computes MD5 through a context object. CreateContext builds a context whose state starts at the
 * MD5 initial values. HashUpdate feeds bytes in any split, buffering them into 64-byte blocks and
 * running Transform on each full block. HashFinal writes the four chaining words as 16 bytes and
 * resets the state for reuse. Outcomes come back as HashResult codes: RAW_ILLEGAL for null
 * arguments, WCRYPT_BADALGORITHM for a non-MD5 context and WCRYPT_BUFTOOSMALL for a short output.
 * Transform and the FF, GG, HH and II step helpers carry out the 64-step compression.
 */
using System;
using ayh;
using Hashing;
using Cryptography;
using HashModels;
using HashHeaders;
using bdm;

namespace Md5
{
    class Md5Hasher
    {
        /// <summary>
        /// Left-rotation amounts: each round uses its four shifts in turn for its four step
        /// positions, repeating four times.
        /// </summary>
        private const int S11 = 7, S12 = 12, S13 = 17, S14 = 22;
        private const int S21 = 5, S22 = 9, S23 = 14, S24 = 20;
        private const int S31 = 4, S32 = 11, S33 = 16, S34 = 23;
        private const int S41 = 6, S42 = 10, S43 = 15, S44 = 21;

        private Md5Hasher() { }
        /// <summary>
        /// Returns a fresh MD5 context, or null for any other algorithm.
        /// </summary>
        public static Md5Context CreateContext(
            HashAlgorithm algorithm)
        {
            Md5Context context = null;
            HashAlgorithm selected = algorithm;

            if (selected == HashAlgorithm.Md5)
                context = CreateMd5Context();
            return context;
        }

        /// <summary>
        /// Absorbs length bytes of data starting at offset into the running hash; a zero length
        /// returns OK at once and leaves the state untouched.
        /// </summary>
        public static HashResult HashUpdate(
        Md5Context context,
        byte[] data, uint offset, uint length)
        {
            uint position = offset;
            if (context != null && data != null)
            {
                if (context.Header.Algorithm == HashAlgorithm.Md5)
                {
                    if (length == 0)
                        return HashResult.OK;

                    Md5State state = context.State;
                    // The 64-bit bit count is kept in two uints. length << 3 is added to the low
                    // word, a wrap (a sum smaller than the old low word) carries one into the high
                    // word, and length >> 29 adds the bits shifted out. Example: length 0x20000000
                    // gives length << 3 = 0 and adds 1 to BitCountHigh.
                    uint bitCount = state.BitCountLow + (length << 3);
                    if (bitCount < state.BitCountLow)
                        state.BitCountHigh++;
                    state.BitCountHigh += (length >> 29);
                    state.BitCountLow = bitCount;
                    // Count bytes are already buffered. If the new data cannot complete the
                    // 64-byte block, it is appended and the call ends; otherwise free bytes top up
                    // the block, which is transformed before the rest is handled. Example: Count
                    // 60 and length 10 use 4 bytes to finish the block, then leave 6 bytes
                    // buffered with Count 6.
                    if (state.Count != 0)
                    {
                        uint used = state.Count;
                        uint free = 64 - state.Count;
                        if (length < free)
                        {
                            ByteArrayUtil.PackBytesIntoWords(state.Buffer, used, data, position, length);
                            state.Count += length;
                            return HashResult.OK;
                        }
                        ByteArrayUtil.PackBytesIntoWords(state.Buffer, used, data, position, free);
                        position += free;
                        length -= free;
                        Transform(state);
                        state.Count = 0;
                    }
                    // Whole 64-byte blocks pass straight through the buffer into Transform.
                    while (length >= 64)
                    {
                        ByteArrayUtil.PackBytesIntoWords(state.Buffer, 0, data, position, 64);
                        position += 64;
                        length -= 64;
                        Transform(state);
                    }
                    // Fewer than 64 bytes remain, possibly none, and they start the next block.
                    ByteArrayUtil.PackBytesIntoWords(state.Buffer, 0, data, position, length);
                    state.Count = length;
                    return HashResult.OK;
                }
                else
                    return HashResult.WCRYPT_BADALGORITHM;

            }
            return HashResult.RAW_ILLEGAL;
        }

        /// <summary>
        /// Writes StateA through StateD into output from index 0, four bytes each with the low byte
        /// first, then resets the state so the context can be reused. outputLength, as given by the
        /// caller, must be at least Header.Length (16); otherwise WCRYPT_BUFTOOSMALL is returned
        /// and nothing is written.
        /// </summary>
        public static HashResult HashFinal(
            Md5Context context,
            byte[] output, uint outputLength)
        {
            Md5Context current = context;
            uint position = 0;
            if (current != null && output != null)
            {
                if (current.Header.Algorithm == HashAlgorithm.Md5)
                {
                    if (current.Header.Length <= outputLength)
                    {
                        Md5State state = current.State;
                        Encode(state.StateA, output, ref position);
                        Encode(state.StateB, output, ref position);
                        Encode(state.StateC, output, ref position);
                        Encode(state.StateD, output, ref position);
                        ResetState(state);
                        return HashResult.OK;
                    }
                    return HashResult.WCRYPT_BUFTOOSMALL;
                }
                else
                    return HashResult.WCRYPT_BADALGORITHM;
            }
            return HashResult.RAW_ILLEGAL;
        }

        /// <summary>
        /// Runs the compression on the 16 buffered words: four rounds of 16 steps, each step
        /// updating one working copy with the roles rotating A, D, C, B. The results are then added
        /// back into the state.
        /// </summary>
        private static void Transform(Md5State state)
        {
            uint hashA = state.StateA, hashB = state.StateB, hashC = state.StateC, hashD = state.StateD;
            // For step k, round 1 reads word k, round 2 word (1 + 5k) mod 16, round 3 word (5 +
            // 3k) mod 16 and round 4 word 7k mod 16; round 2, for example, starts 1, 6, 11, 0. The
            // words are passed by ref but only read.
            uint[] words = state.Buffer;

            /* Round 1 */
            FF(ref hashA, ref hashB, ref hashC, ref hashD, ref words[0], S11, 3614090360L);
            FF(ref hashD, ref hashA, ref hashB, ref hashC, ref words[1], S12, 3905402710L);
            FF(ref hashC, ref hashD, ref hashA, ref hashB, ref words[2], S13, 606105819L);
            FF(ref hashB, ref hashC, ref hashD, ref hashA, ref words[3], S14, 3250441966L);
            FF(ref hashA, ref hashB, ref hashC, ref hashD, ref words[4], S11, 4118548399L);
            FF(ref hashD, ref hashA, ref hashB, ref hashC, ref words[5], S12, 1200080426L);
            FF(ref hashC, ref hashD, ref hashA, ref hashB, ref words[6], S13, 2821735955L);
            FF(ref hashB, ref hashC, ref hashD, ref hashA, ref words[7], S14, 4249261313L);
            FF(ref hashA, ref hashB, ref hashC, ref hashD, ref words[8], S11, 1770035416L);
            FF(ref hashD, ref hashA, ref hashB, ref hashC, ref words[9], S12, 2336552879L);
            FF(ref hashC, ref hashD, ref hashA, ref hashB, ref words[10], S13, 4294925233L);
            FF(ref hashB, ref hashC, ref hashD, ref hashA, ref words[11], S14, 2304563134L);
            FF(ref hashA, ref hashB, ref hashC, ref hashD, ref words[12], S11, 1804603682L);
            FF(ref hashD, ref hashA, ref hashB, ref hashC, ref words[13], S12, 4254626195L);
            FF(ref hashC, ref hashD, ref hashA, ref hashB, ref words[14], S13, 2792965006L);
            FF(ref hashB, ref hashC, ref hashD, ref hashA, ref words[15], S14, 1236535329L);
            /* Round 2 */
            GG(ref hashA, ref hashB, ref hashC, ref hashD, ref words[1], S21, 4129170786L);
            GG(ref hashD, ref hashA, ref hashB, ref hashC, ref words[6], S22, 3225465664L);
            GG(ref hashC, ref hashD, ref hashA, ref hashB, ref words[11], S23, 643717713L);
            GG(ref hashB, ref hashC, ref hashD, ref hashA, ref words[0], S24, 3921069994L);
            GG(ref hashA, ref hashB, ref hashC, ref hashD, ref words[5], S21, 3593408605L);
            GG(ref hashD, ref hashA, ref hashB, ref hashC, ref words[10], S22, 38016083L);
            GG(ref hashC, ref hashD, ref hashA, ref hashB, ref words[15], S23, 3634488961L);
            GG(ref hashB, ref hashC, ref hashD, ref hashA, ref words[4], S24, 3889429448L);
            GG(ref hashA, ref hashB, ref hashC, ref hashD, ref words[9], S21, 568446438L);
            GG(ref hashD, ref hashA, ref hashB, ref hashC, ref words[14], S22, 3275163606L);
            GG(ref hashC, ref hashD, ref hashA, ref hashB, ref words[3], S23, 4107603335L);
            GG(ref hashB, ref hashC, ref hashD, ref hashA, ref words[8], S24, 1163531501L);
            GG(ref hashA, ref hashB, ref hashC, ref hashD, ref words[13], S21, 2850285829L);
            GG(ref hashD, ref hashA, ref hashB, ref hashC, ref words[2], S22, 4243563512L);
            GG(ref hashC, ref hashD, ref hashA, ref hashB, ref words[7], S23, 1735328473L);
            GG(ref hashB, ref hashC, ref hashD, ref hashA, ref words[12], S24, 2368359562L);
            /* Round 3 */
            HH(ref hashA, ref hashB, ref hashC, ref hashD, ref words[5], S31, 4294588738L);
            HH(ref hashD, ref hashA, ref hashB, ref hashC, ref words[8], S32, 2272392833L);
            HH(ref hashC, ref hashD, ref hashA, ref hashB, ref words[11], S33, 1839030562L);
            HH(ref hashB, ref hashC, ref hashD, ref hashA, ref words[14], S34, 4259657740L);
            HH(ref hashA, ref hashB, ref hashC, ref hashD, ref words[1], S31, 2763975236L);
            HH(ref hashD, ref hashA, ref hashB, ref hashC, ref words[4], S32, 1272893353L);
            HH(ref hashC, ref hashD, ref hashA, ref hashB, ref words[7], S33, 4139469664L);
            HH(ref hashB, ref hashC, ref hashD, ref hashA, ref words[10], S34, 3200236656L);
            HH(ref hashA, ref hashB, ref hashC, ref hashD, ref words[13], S31, 681279174L);
            HH(ref hashD, ref hashA, ref hashB, ref hashC, ref words[0], S32, 3936430074L);
            HH(ref hashC, ref hashD, ref hashA, ref hashB, ref words[3], S33, 3572445317L);
            HH(ref hashB, ref hashC, ref hashD, ref hashA, ref words[6], S34, 76029189L);
            HH(ref hashA, ref hashB, ref hashC, ref hashD, ref words[9], S31, 3654602809L);
            HH(ref hashD, ref hashA, ref hashB, ref hashC, ref words[12], S32, 3873151461L);
            HH(ref hashC, ref hashD, ref hashA, ref hashB, ref words[15], S33, 530742520L);
            HH(ref hashB, ref hashC, ref hashD, ref hashA, ref words[2], S34, 3299628645L);
            /* Round 4 */
            II(ref hashA, ref hashB, ref hashC, ref hashD, ref words[0], S41, 4096336452L);
            II(ref hashD, ref hashA, ref hashB, ref hashC, ref words[7], S42, 1126891415L);
            II(ref hashC, ref hashD, ref hashA, ref hashB, ref words[14], S43, 2878612391L);
            II(ref hashB, ref hashC, ref hashD, ref hashA, ref words[5], S44, 4237533241L);
            II(ref hashA, ref hashB, ref hashC, ref hashD, ref words[12], S41, 1700485571L);
            II(ref hashD, ref hashA, ref hashB, ref hashC, ref words[3], S42, 2399980690L);
            II(ref hashC, ref hashD, ref hashA, ref hashB, ref words[10], S43, 4293915773L);
            II(ref hashB, ref hashC, ref hashD, ref hashA, ref words[1], S44, 2240044497L);
            II(ref hashA, ref hashB, ref hashC, ref hashD, ref words[8], S41, 1873313359L);
            II(ref hashD, ref hashA, ref hashB, ref hashC, ref words[15], S42, 4264355552L);
            II(ref hashC, ref hashD, ref hashA, ref hashB, ref words[6], S43, 2734768916L);
            II(ref hashB, ref hashC, ref hashD, ref hashA, ref words[13], S44, 1309151649L);
            II(ref hashA, ref hashB, ref hashC, ref hashD, ref words[4], S41, 4149444226L);
            II(ref hashD, ref hashA, ref hashB, ref hashC, ref words[11], S42, 3174756917L);
            II(ref hashC, ref hashD, ref hashA, ref hashB, ref words[2], S43, 718787259L);
            II(ref hashB, ref hashC, ref hashD, ref hashA, ref words[9], S44, 3951481745L);
            // Adding the working values to the previous state, modulo 2^32, chains this block to
            // the earlier ones.
            state.StateA += hashA;
            state.StateB += hashB;
            state.StateC += hashC;
            state.StateD += hashD;
        }
        /// <summary>
        /// Sets the MD5 tag and the 16-byte digest length that HashFinal checks against its output
        /// size.
        /// </summary>
        private static Md5Context CreateMd5Context()
        {
            Md5Context context = new Md5Context();
            context.Header.Algorithm = HashAlgorithm.Md5;
            context.Header.Length = (uint)16;
            ResetState(context.State);
            return context;
        }

        /// <summary>
        /// Loads the MD5 initial chaining values and zeroes the counts; Buffer is left as it is,
        /// since Count 0 marks it empty.
        /// </summary>
        private static void ResetState(Md5State state)
        {
            state.StateA = 0x67452301;
            state.StateB = 0xefcdab89;
            state.StateC = 0x98badcfe;
            state.StateD = 0x10325476;
            state.Count = 0;
            state.BitCountLow = 0;
            state.BitCountHigh = 0;
        }



        /// <summary>
        /// Bitwise select: where a bit of first is 1 take second's bit, else third's. Example:
        /// first 1, second 0, third 1 gives ((0 ^ 1) &amp; 1) ^ 1 = 0.
        /// </summary>
        private static uint F(uint first, uint second, uint third) { return ((second ^ third) & first) ^ third; }
        /// <summary>
        /// Bitwise select by third: where third has a 1 take first's bit, else second's.
        /// </summary>
        private static uint G(uint first, uint second, uint third) { return ((first ^ second) & third) ^ second; }
        /// <summary>
        /// Bitwise parity of the three inputs.
        /// </summary>
        private static uint H(uint first, uint second, uint third) { return first ^ second ^ third; }
        /// <summary>
        /// second XOR (first OR NOT third).
        /// </summary>
        private static uint I(uint first, uint second, uint third) { return (first | ~third) ^ second; }
        /// <summary>
        /// 32-bit left rotation; the shifts used here range from 4 to 23.
        /// </summary>
        private static uint RotateLeft(uint value, int shift) { return ((value << shift) | (value >> (32 - shift))); }

        /// <summary>
        /// Round-1 step: first = second + RotateLeft(first + F(second, third, fourth) + word +
        /// constant, shift). The long sum is cast to uint, so it stays modulo 2^32 like the
        /// wrapping uint additions in the default unchecked context.
        /// </summary>
        private static void FF(ref uint first, ref uint second, ref uint third, ref uint fourth, //FF
            ref uint word, int shift, long constant)
        {
            first += (uint)(word + constant) + F(second, third, fourth);
            first = RotateLeft(first, shift);
            first += second;
        }

        /// <summary>
        /// Same step shape as FF, using G and casting the constant to uint first; HH and II differ
        /// only in the mixing function.
        /// </summary>
        private static void GG(ref uint first, ref uint second, ref uint third, ref uint fourth, //GG
                ref uint word, int shift, long constant)
        {
            first += word + (uint)constant + G(second, third, fourth);
            first = RotateLeft(first, shift);
            first += second;
        }

        private static void HH(ref uint first, ref uint second, ref uint third, ref uint fourth, //HH
                ref uint word, int shift, long constant)
        {
            first += word + (uint)constant + H(second, third, fourth);
            first = RotateLeft(first, shift);
            first += second;
        }

        private static void II(ref uint first, ref uint second, ref uint third, ref uint fourth, //II
                ref uint word, int shift, long constant)
        {
            first += word + (uint)constant + I(second, third, fourth);
            first = RotateLeft(first, shift);
            first += second;
        }

        /// <summary>
        /// Stores value low byte first at position and advances position by four; 0x67452301
        /// becomes 01 23 45 67.
        /// </summary>
        private static void Encode(uint value, byte[] output, ref uint position)
        {
            output[position++] = (byte)(value & 0xff);
            output[position++] = (byte)((value >> 8) & 0xff);
            output[position++] = (byte)((value >> 16) & 0xff);
            output[position++] = (byte)((value >> 24) & 0xff);
        }

    }
}
