using System.IO;
using App.Gif.HashTables;
using Streams.Wrappers;

namespace App.Gif.LzwEncoding
{
    /// <summary>
    /// LZW encoder that writes codes most significant bit first, growing from 9 to 12 bits. Code
    /// 256 is written at the start and on each reset, and 257 at the end.
    /// </summary>
    class LzwEncoder : ForwardingStream
    {
        private MemoryStream input;
        private HashEntry[] dictionary;
        private int bitBuffer;
        private byte bitMask;
        private int codeLength;

        public LzwEncoder(Stream stream) : base(stream)
        {
            innerStream = stream;
            // The hash table has more slots than the 3838 codes (258 to 4095) it can hold before a
            // reset, so a probe always reaches a free slot.
            dictionary = new HashEntry[5021];
        }


        public override void Write(byte[] buffer, int offset, int count)
        {
            // Each call encodes its buffer as one self-contained strip, with fresh state, a
            // cleared table and its own start and end codes.
            input = new MemoryStream(buffer, offset, count);

            ResetState();

            ClearDictionary();
            Compress();
        }
        /// <summary>
        /// Set variables to their default values for each strip
        /// </summary>
        private void ResetState()
        {
            bitBuffer = 0;
            bitMask = 128;
            codeLength = 9;
        }
        /// <summary>
        /// Clear the dictionary of all values
        /// </summary>
        private void ClearDictionary()
        {
            for (int i = 0; i < dictionary.Length; i++)
                dictionary[i].SetCode(-1);
        }
        /// <summary>
        /// Flush remaining data at end of strip
        /// </summary>
        private void FlushBits()
        {
            if (bitMask != 128)
                innerStream.WriteByte((byte)bitBuffer);
        }
        /// <summary>
        /// Adds a single bit to the output, writing each completed byte
        /// </summary>
        private void WriteBit(bool bit)
        {
            if (bit)
                bitBuffer |= bitMask;
            bitMask >>= 1;
            if (bitMask == 0)
            {
                innerStream.WriteByte((byte)bitBuffer);
                bitBuffer = 0;
                bitMask = 128;
            }
        }
        /// <summary>
        /// Writes a code using the current code length, most significant bit first
        /// </summary>
        private void WriteBits(int code)
        {
            // The mask starts at the top bit of the current length, so 9 bits start at 256.
            for (int mask = 1 << codeLength - 1; mask != 0; mask >>= 1)
                WriteBit((mask & code) != 0);
        }
        /// <summary>
        /// Compress the strip using the LZW algorithm
        /// </summary>
        private void Compress()
        {
            // Codes 0 to 255 are literal bytes and 256 and 257 are reserved, so new entries start
            // at 258.
            int index = 258;
            int parent = input.ReadByte();
            // On empty input parent becomes 257, so the strip is 256, 257, 257, all at 9 bits.
            if (parent == -1)
                parent = 257;
            WriteBits(256);
            int k;
            while ((k = input.ReadByte()) != -1)
            {
                int tmpIndex = FindDictionary(parent, k);

                // The length grows before the next code is written, so 10-bit codes begin once
                // index reaches 512. At 4096 the table is cleared and the 256 is written at 12
                // bits before dropping back to 9.
                if (index == 1 << codeLength)
                    if (codeLength < 12)
                        codeLength++;
                    else
                    {
                        index = 258;
                        ClearDictionary();
                        WriteBits(256);
                        codeLength = 9;
                    }
                if (dictionary[tmpIndex].GetCode() != -1)
                    parent = dictionary[tmpIndex].GetCode();
                else
                {
                    dictionary[tmpIndex].SetCode(index++);
                    dictionary[tmpIndex].SetPrefix(parent);
                    dictionary[tmpIndex].SetSuffix((byte)k);
                    WriteBits(parent);
                    parent = k;
                }
            }
            WriteBits(parent);
            WriteBits(257);
            FlushBits();
        }
        /// <summary>
        /// Search for the correct index to use in the dictionary
        /// </summary>
        private int FindDictionary(int key, int currChar)
        {
            // Hash of the byte and the prefix. At 9 bits, byte 65 with prefix 65 gives 130 ^ 65 =
            // 195.
            int index = ((currChar << codeLength - 8) ^ key);
            // Index 0 would give a step of 5021, which wraps to the same slot, so step 1 is used
            // instead.
            int offset = (index == 0) ? 1 : 5021 - index;

            // The probe stops at an empty slot or at the slot that already holds this prefix and
            // byte.
            while (dictionary[index].GetCode() != -1)
            {
                if (dictionary[index].GetPrefix() == key && dictionary[index].GetSuffix() == (byte)currChar)
                    break;
                index -= offset;
                if (index < 0) index += 5021;
            }
            return index;
        }



    }
}
