namespace Ciphers
{
    partial class AesCipher
    {
        /// <summary>
        /// AES key length in bits.
        /// </summary>
        public enum AesKeySize
        {
            Aes128 = 128,
            Aes192 = 192,
            Aes256 = 256
        }
    }
}
