/*
 * Value type for one dictionary slot: an int code, an int prefix and a byte suffix behind getters
 * and setters. As a struct, setters called directly on an array element change that element in
 * place, while a local copy leaves the array unchanged.
 */
namespace App.Gif.HashTables
{
    struct HashEntry
    {
        private int code;

        private int prefix;
        private byte suffix;
        public int GetCode()
        {
            return code;
        }

        public void SetCode(int value)
        {
            this.code = value;
        }

        public int GetPrefix()
        {
            return prefix;
        }

        public void SetPrefix(int value)
        {
            this.prefix = value;
        }

        public byte GetSuffix()
        {
            return suffix;
        }

        public void SetSuffix(byte value)
        {
            this.suffix = value;
        }
    }


}
