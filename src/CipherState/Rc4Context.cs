/*
 * Pairs an RC4 context's settings with its keystream state; Rc4Operations fills both.
 */
using CipherInfo;
using CipherTables;

namespace CipherState
{
    class Rc4Context
    {
        public Rc4Info Info;
        public Rc4State State;
        public Rc4Context()
        {
            Info = new Rc4Info();
            State = new Rc4State();
        }
    }
}
