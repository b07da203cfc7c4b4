/*
 * Wraps RijndaelManaged for whole-block AES with padding off and a zero-filled IV. The encrypt and
 * decrypt transforms are built once in the constructor and reused by every Encrypt and Decrypt
 * call, each of which streams an array through a CryptoStream.
 */
using System.Security.Cryptography;
using System.IO;


namespace Ciphers
{
    partial class AesCipher
    {
        private ICryptoTransform decryptor;
        private ICryptoTransform encryptor;

        private RijndaelManaged rijndael;
        public AesCipher(AesKeySize keySize, byte[] key, CipherMode mode)
        {
            rijndael = new RijndaelManaged();
            rijndael.Padding = PaddingMode.None;
            rijndael.Mode = mode;
            // Each listed key size gets a 16-byte IV; any other enum value would pass an empty
            // one.
            int ivLength = 0;
            switch (keySize)
            {
                case AesKeySize.Aes128:
                    ivLength = 16;
                    break;
                case AesKeySize.Aes192:
                    ivLength = 16;
                    break;
                case AesKeySize.Aes256:
                    ivLength = 16;
                    break;
            }
            decryptor = rijndael.CreateDecryptor(key, new byte[ivLength]);
            encryptor = rijndael.CreateEncryptor(key, new byte[ivLength]);
        }

        /// <summary>
        /// output must be at least as long as input, since the MemoryStream over it cannot grow,
        /// and input should be whole 16-byte blocks because padding is off.
        /// </summary>
        public void Encrypt(byte[] input, byte[] output)
        {
            MemoryStream target = new MemoryStream(output);
            CryptoStream crypto =
                new CryptoStream(target, encryptor, CryptoStreamMode.Write);
            crypto.Write(input, 0, input.Length);
            crypto.Close();
        }

        public void Decrypt(byte[] input, byte[] output)
        {
            MemoryStream source = new MemoryStream(input);
            CryptoStream crypto =
                new CryptoStream(source, decryptor, CryptoStreamMode.Read);
            crypto.Read(output, 0, input.Length);
            crypto.Close();
        }
    }
}
