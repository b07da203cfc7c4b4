/*
 * Records the algorithm, mode and level an RC4 context was created and keyed with.
 */
namespace CipherInfo
{
    class Rc4Info
    {
        public ccf.CipherAlgorithm Algorithm;
        public hp.CipherMode2 Mode;
        public aw.CipherMode2 Level;
        public Rc4Info() { }
    }
}
