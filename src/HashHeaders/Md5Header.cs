/*
 * Names a hash context's algorithm and its digest length in bytes.
 */
using ayh;

namespace HashHeaders
{
    class Md5Header
    {
        public HashAlgorithm Algorithm;
        public uint Length;
        public Md5Header() { }
    }

}
