using CipherState;
using bfd;
using ccf;
using CipherTables;

namespace Rc4Engine
{
    class Rc4Operations
    {
        private Rc4Operations() { }

        /// <summary>
        /// Returns null unless algorithm is Rc4 and level is Standard.
        /// </summary>
        public static Rc4Context Create(CipherAlgorithm algorithm, aw.CipherMode2 level)
        {
            Rc4Context context = null;
            if (algorithm == CipherAlgorithm.Rc4)
                context = CreateContext(level);
            return context;
        }

        /// <summary>
        /// Keys the context with the standard RC4 schedule, repeating keyLength bytes of key across
        /// 256 entries; a mode of None is refused.
        /// </summary>
        public static CipherResult SetupKeyed(Rc4Context context,
            hp.CipherMode2 mode, byte[] key, uint keyLength,
            byte[] output, uint outputLength)
        {
            if (context == null)
                return CipherResult.RAW_ILLEGAL;
            return SetupKeyedCore(context, mode, key, keyLength, output, outputLength);
        }
        /// <summary>
        /// Keys the context with a schedule that reads key bytes 0 to 15 for every 16-entry group.
        /// keyLength is not consulted, so key must hold at least 16 bytes.
        /// </summary>
        public static CipherResult Setup(Rc4Context context, hp.CipherMode2 mode, byte[] key, uint keyLength, byte[] output, uint outputLength)
        {
            if (context == null)
                return CipherResult.RAW_ILLEGAL;
            return SetupCore(context, mode, key, keyLength, output, outputLength);
        }

        /// <summary>
        /// Transform and TransformCopy apply the same checks and call Crypt alike, so on equal
        /// state they produce equal bytes.
        /// </summary>
        public static CipherResult Transform(Rc4Context context,
                        byte[] input, uint inputOffset, uint length,
                        byte[] output, uint outputOffset, uint outputSize)
        {
            if (context == null)
                return CipherResult.RAW_ILLEGAL;
            return TransformCore(context, input, inputOffset, length, output, outputOffset, outputSize);
        }
        public static CipherResult TransformCopy(Rc4Context context, byte[] input, uint inputOffset, uint length, byte[] output, uint outputOffset, uint outputSize)
        {
            if (context == null)
                return CipherResult.RAW_ILLEGAL;
            return TransformCopyCore(context, input, inputOffset, length, output, outputOffset, outputSize);
        }

        private static Rc4Context CreateContext(aw.CipherMode2 level)
        {
            Rc4Context context = null;
            if (level != aw.CipherMode2.Standard) return null;
            context = new Rc4Context();
            context.Info.Algorithm = CipherAlgorithm.Rc4;
            context.Info.Mode = hp.CipherMode2.None;
            context.Info.Level = aw.CipherMode2.Standard;
            return context;
        }

        private static CipherResult SetupKeyedCore(Rc4Context context,
                hp.CipherMode2 mode, byte[] key, uint keyLength,
                byte[] output, uint outputLength)
        {
            Rc4Context current = context;
            // A null key, or a context that is not RC4, is refused before the mode is checked and
            // stored.
            if (current != null && key != null)
            {
                if (current.Info.Algorithm != CipherAlgorithm.Rc4)
                    return CipherResult.WCRYPT_BADALGORITHM;
                if (mode != hp.CipherMode2.None)
                {
                    current.Info.Mode = mode;
                    return InitState(current.State, key, keyLength, output, outputLength);
                }
                else
                    return CipherResult.WCRYPT_BADMODE;
            }
            return CipherResult.RAW_ILLEGAL;
        }

        private static CipherResult SetupCore(Rc4Context context,
                hp.CipherMode2 mode, byte[] key, uint keyLength,
                byte[] output, uint outputLength)
        {
            Rc4Context current = context;
            if (current != null && key != null)
            {
                if (current.Info.Algorithm != CipherAlgorithm.Rc4)
                    return CipherResult.WCRYPT_BADALGORITHM;
                if (mode != hp.CipherMode2.None)
                {
                    current.Info.Mode = mode;
                    return InitBlockState(current.State, key, keyLength, output, outputLength);
                }
                return CipherResult.WCRYPT_BADMODE;
            }
            return CipherResult.RAW_ILLEGAL;
        }

        /// <summary>
        /// Fills S with 0 to 255, then for each i swaps S[i] with S[j], where j += S[i] + key[i mod
        /// 16] wraps in a byte. This gives the same table as InitState with a 16-byte key.
        /// </summary>
        private static CipherResult InitBlockState(Rc4State state,
                        byte[] key, uint keyLength, byte[] output, uint outputLength)
        {
            uint[] table;
            uint index, offset; byte swapIndex; byte saved;
            table = state.S;
            index = 0;
            for (; index < 256; index++) table[index] = index;
            swapIndex = 0;
            for (index = 0; index < 256; index += 16)
            {
                for (offset = 0; offset < 16; offset++)
                {
                    swapIndex += (byte)((table[index + offset] + key[offset]) % 256);
                    saved = (byte)table[index + offset];
                    table[index + offset] = table[swapIndex];
                    table[swapIndex] = saved;
                }
            }
            state.I = 0;
            state.J = 0;
            return CipherResult.OK;
        }

        /// <summary>
        /// Standard RC4 key schedule: keyTable gets the key repeated to 256 bytes, then each S[i]
        /// is swapped with S[j], where j = (j + S[i] + keyTable[i]) mod 256.
        /// </summary>
        private static CipherResult InitState(Rc4State state,
                        byte[] key, uint keyLength,
                        byte[] output, uint outputLength)
        {
            uint[] keyTable, table;
            uint index, offset, remaining, position;
            keyTable = new uint[256];
            table = state.S;
            index = 0;
            for (; index < 256; index++) table[index] = index;
            offset = 0;
            remaining = 256;
            // Copies whole key repeats while more than keyLength entries remain, then the tail.
            // Example: keyLength 5 copies 51 repeats (255 bytes) and then key[0] into entry 255; a
            // key longer than 256 bytes contributes only its first 256.
            for (; remaining > keyLength; remaining -= keyLength)
            {
                position = 0;
                for (; position < keyLength; position++)
                    keyTable[offset + position] = key[position];
                offset += keyLength;
            }
            for (position = 0; position < remaining; position++)
                keyTable[offset + position] = key[position];
            uint swapIndex = 0;
            for (index = 0; index < 256; index++)
            {
                swapIndex = (swapIndex + table[index] + keyTable[index]) % 256;
                uint saved = table[index];
                table[index] = table[swapIndex];
                table[swapIndex] = saved;
            }
            state.I = 0;
            state.J = 0;
            return CipherResult.OK;
        }

        /// <summary>
        /// Refuses an unkeyed context, since Mode stays None until Setup or SetupKeyed runs.
        /// </summary>
        private static CipherResult TransformCore(Rc4Context context,
                byte[] input, uint inputOffset, uint length,
                byte[] output, uint outputOffset, uint outputSize)
        {
            Rc4Context current = context;
            if (current == null) return CipherResult.RAW_ILLEGAL;
            if (current.Info.Algorithm != CipherAlgorithm.Rc4)
                return CipherResult.WCRYPT_BADALGORITHM;
            if (current.Info.Mode == hp.CipherMode2.None)
                return CipherResult.WCRYPT_BADMODE;
            return Crypt(current.State, input, inputOffset, length, output, outputOffset, outputSize);
        }

        private static CipherResult Crypt(Rc4State state,
                byte[] input, uint inputOffset, uint length,
                byte[] output, uint outputOffset, uint outputSize)
        {
            uint[] table;
            uint position, i, j;
            if (input == null || output == null)
            {
                return CipherResult.RAW_ILLEGAL;
            }
            if (!((0 < length) & (length <= outputSize)))
            {
                return CipherResult.WCRYPT_BUFTOOSMALL;
            }
            table = state.S;
            for (position = 0; position < length; position++)
            {
                i = state.I;
                j = state.J;
                i = (i + 1) % 256;
                j = (j + table[i]) % 256;
                state.I = i;
                state.J = j;
                uint saved = table[i];
                table[i] = table[j];
                table[j] = saved;
                saved = (table[i] + table[j]) % 256;
                output[outputOffset + position] = (byte)(input[inputOffset + position] ^ (byte)(table[saved] & 255));
            }
            return CipherResult.OK;
        }

        private static CipherResult TransformCopyCore(Rc4Context context,
                byte[] input, uint inputOffset, uint length,
                byte[] output, uint outputOffset, uint outputSize)
        {
            Rc4Context current = context;
            if (current == null) return CipherResult.RAW_ILLEGAL;
            if (current.Info.Algorithm != CipherAlgorithm.Rc4)
                return CipherResult.WCRYPT_BADALGORITHM;
            if (current.Info.Mode == hp.CipherMode2.None)
                return CipherResult.WCRYPT_BADMODE;
            return Crypt(current.State, input, inputOffset, length, output, outputOffset, outputSize);
        }
    }
}
