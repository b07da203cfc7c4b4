namespace CipherTables
{
    class Rc4State
    {
        public uint[] S;
        public uint I, J;
        public Rc4State()
        {
            S = new uint[256];
        }
    }
}
