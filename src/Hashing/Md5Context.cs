/*
 * Bundles an MD5 header and state; Md5Hasher sets the algorithm, length and starting values.
 */
using HashHeaders;
using HashModels;

namespace Hashing
{
    class Md5Context
    {
        public Md5Header Header;
        public Md5State State;

        public Md5Context()
        {
            Header = new Md5Header();
            State = new Md5State();
        }
    }
}
