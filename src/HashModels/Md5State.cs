/*
 * MD5 working state: chaining words, a 16-word block buffer, its byte count and a bit count split
 * into two words.
 */
using System;

namespace HashModels
{
    class Md5State
    {
        public uint Count;
        public uint[] Buffer;
        public uint StateA, StateB, StateC, StateD, BitCountLow, BitCountHigh;
        public Md5State()
        {
            Buffer = new uint[16];
        }

    }
}
