/*
 * Provides password-based AES for an encrypted container: a salted, iterated SHA-1 password hash,
 * a key derived from a hash by pad-XOR hashing, a header holding the salt and an encrypted
 * verifier, and ECB encryption of length-prefixed data. Each public method first calls DeriveKey
 * on keyHash, which rebuilds the shared aes cipher from keyHash and algorithmId. CreateHeader
 * stores the verifier and its digest encrypted under that key, and Verify decrypts both and
 * compares them. EncryptStream and DecryptStream are inverses around an 8-byte prefix whose first
 * four bytes hold the plaintext length.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.IO;
using Ciphers;
using Config2;

namespace Archive
{
    /// <summary>
    /// Password-based AES services for encrypted containers
    /// </summary>
    class ContainerCrypter
    {
        public byte[] PasswordHash;
        private byte[] keyHash;
        private uint providerType, headerFlags, keySize, algorithmId;
        private byte[] encryptedVerifier, verifierHash, password, salt, aesKey;
        private AesCipher aes;
        private SHA1 sha1;

        /// <summary>
        /// Zero-pads the given hash to 24 bytes, so it may be at most 24 bytes long, and hashes
        /// that with SHA-1. It XORs the 20-byte digest into the first 20 bytes of a 64-byte 0x36
        /// pad and of a 64-byte 0x5c pad, then hashes each pad. The two digests form 40 bytes of
        /// key material, from which the AES key is cut.
        /// </summary>
        private void DeriveKey(byte[] hash)
        {
            byte[] derived = new byte[20];
            byte[] buffer = new byte[24];
            Array.Copy(hash, 0, buffer, 0, hash.Length);

            SHA1 sha = new SHA1CryptoServiceProvider();
            derived = sha.ComputeHash(buffer);

            //+ Build inner pad
            byte[] inner = new byte[64];
            int index;
            for (index = 0; index < 64; index++)
                inner[index] = 0x36;
            for (index = 0; index < 20; index++)
                inner[index] = (byte)(inner[index] ^ derived[index]);

            //+ Build outer pad
            byte[] outer = new byte[64];
            for (int position = 0; position < 64; position++)
                outer[position] = 0x5c;
            for (int position = 0; position < 20; position++)
                outer[position] = (byte)(outer[position] ^ derived[position]);

            // The inner digest fills bytes 0 to 19 and the outer digest bytes 20 to 39, so a
            // 32-byte key uses all of one and 12 bytes of the other.
            byte[] keyMaterial = new byte[40];
            Array.Copy(sha.ComputeHash(inner), 0, keyMaterial, 0, 20);
            Array.Copy(sha.ComputeHash(outer), 0, keyMaterial, 20, 20);

            //+ Pick up the AES key
            switch ((int)algorithmId)
            {
                // 0x660E selects a 16-byte key, 0x660F 24 bytes and 0x6610 32 bytes, each in ECB
                // mode; any other id leaves aes and aesKey unchanged.
                case 0x660E:
                    aesKey = new byte[16];
                    Array.Copy(keyMaterial, 0, aesKey, 0, 16);
                    aes = new AesCipher(AesCipher.AesKeySize.Aes128, aesKey, CipherMode.ECB);
                    break;

                case 0x660F:
                    aesKey = new byte[24];
                    Array.Copy(keyMaterial, 0, aesKey, 0, 24);
                    aes = new AesCipher(AesCipher.AesKeySize.Aes192, aesKey, CipherMode.ECB);
                    break;

                case 0x6610:
                    aesKey = new byte[32];
                    Array.Copy(keyMaterial, 0, aesKey, 0, 32);
                    aes = new AesCipher(AesCipher.AesKeySize.Aes256, aesKey, CipherMode.ECB);
                    break;
            }

        }

        /// <summary>
        /// Decrypts the 16-byte encryptedVerifier, hashes it with SHA-1, decrypts verifierHash, and
        /// returns true only if the first 14 bytes of the two digests match.
        /// </summary>
        public bool Verify()
        {
            DeriveKey(keyHash);
            byte[] verifier = new byte[16];

            aes.Decrypt(encryptedVerifier, verifier);
            byte[] hash = sha1.ComputeHash(verifier);

            //+ Decrypt and compare with the verifier hash
            aes.Decrypt(verifierHash, verifierHash);
            // verifierHash was decrypted in place just above, so from here on the field holds
            // plaintext.
            for (int index = 0; index < 14; index++)
                if (verifierHash[index] != hash[index])
                    return false;

            return true;
        }

        /// <summary>
        /// Computes H = SHA-1(salt ‖ password), then 50000 times H = SHA-1(counter ‖ H), with the
        /// counter running from 0 to 49999 as 4 bytes in BitConverter order; the final H is stored
        /// in PasswordHash and returned.
        /// </summary>
        private byte[] HashPassword(byte[] passwordData, byte[] saltData)
        {
            byte[] buffer, counter;
            uint iteration;
            buffer = new byte[passwordData.Length + saltData.Length];

            Array.Copy(saltData, 0, buffer, 0, saltData.Length);
            Array.Copy(passwordData, 0, buffer, saltData.Length, passwordData.Length);
            PasswordHash = sha1.ComputeHash(buffer);

            // 4 counter bytes plus the 20-byte digest; on a little-endian machine counter 1 is
            // written as 01 00 00 00.
            buffer = new byte[24];
            counter = new byte[4];
            for (iteration = 0; iteration < 50000; iteration++)
            {
                counter = BitConverter.GetBytes(iteration);
                Array.Copy(counter, 0, buffer, 0, 4);
                Array.Copy(PasswordHash, 0, buffer, 4, 20);
                PasswordHash = sha1.ComputeHash(buffer);
            }
            return PasswordHash;
        }

        /// <summary>
        /// Reads the plaintext length from the first four bytes, skips to offset 8, decrypts every
        /// 16-byte block and trims the result to that length. Example: a 56-byte input holds (56 -
        /// 8 + 15) / 16 = 3 blocks, and the 48 decrypted bytes are cut to a stored size of 40.
        /// </summary>
        public MemoryStream DecryptStream(MemoryStream input)
        {
            DeriveKey(keyHash);
            BinaryReader reader = new BinaryReader(input);
            MemoryStream output = new MemoryStream(
                (int)((input.Length + 15) / 16) * 16);
            BinaryWriter writer = new BinaryWriter(output);
            reader.BaseStream.Seek(0, SeekOrigin.Begin);
            long storedSize = reader.ReadUInt32();
            reader.BaseStream.Seek(8, SeekOrigin.Begin);
            byte[] block = new byte[16];
            for (int index = 0; index < (input.Length - 8 + 15) / 16; index++)
            {
                reader.Read(block, 0, 16);
                aes.Decrypt(block, block);
                writer.Write(block);
            }
            writer.Flush();
            // Trimming only shortens the output, and closing the reader below also closes the
            // input stream.
            if (storedSize < output.Length)
                output.SetLength(storedSize);
            reader.Close();
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }

        /// <summary>
        /// Writes three fixed-layout blocks (the second carrying algorithmId's low two bytes, the
        /// third carrying providerType's low byte and only 12 bytes long) and a Unicode string from
        /// FeatureFlags.atbh. Then it writes a size of 16 with the salt, the encrypted verifier,
        /// and a size of 20 with the 32-byte encrypted verifier digest. It also runs HashPassword,
        /// which refreshes PasswordHash, and returns the stream at position 0.
        /// </summary>
        public MemoryStream CreateHeader()
        {
            //+ Build starting stream
            MemoryStream header = new MemoryStream(248);
            BinaryWriter writer = new BinaryWriter(header);
            byte[] block = new byte[16];
            block[0] = 3; block[2] = 2; block[4] = 36; block[8] = 0xa4; block[12] = 36;
            writer.Write(block);

            block = new byte[16];
            block[4] = (byte)(algorithmId & 0xFF); //AES Mode
            block[5] = (byte)((algorithmId & 0xFF00) >> 8);
            block[8] = 4; block[9] = 0x80; block[12] = 0x80;
            writer.Write(block);
            block = new byte[16];
            block[0] = (byte)(providerType & 0xFF);
            writer.Write(block, 0, 12);
            block = new byte[16];
            writer.Write(Encoding.Unicode.GetBytes(FeatureFlags.atbh(710824)));
            HashPassword(password, salt);
            byte[] verifier = new byte[0x10] {
                    0x00, 0x11, 0x11, 0x22, 0x22, 0x32, 0x33, 0x43, 0x44, 0x54,
                    0x55, 0x45, 0x24, 0x3c, 0x44, 0x04 };

            byte[] size = new byte[4];
            size[0] = 16;
            writer.Write(size, 0, 4);

            writer.Write(salt);

            // The 20-byte digest of the plain verifier is zero-padded to 32 bytes, two whole AES
            // blocks, and is taken before the verifier is encrypted in place.
            verifierHash = new byte[32];
            Array.Copy(sha1.ComputeHash(verifier), verifierHash, 20);

            DeriveKey(keyHash);
            aes.Encrypt(verifier, verifier);
            writer.Write(verifier);

            size = new byte[4];
            size[0] = 20;
            writer.Write(size, 0, 4);

            // Encrypting the two halves separately gives the same bytes as encrypting all 32 at
            // once, because the cipher runs in ECB.
            byte[] part = new byte[16];
            Array.Copy(verifierHash, part, 16);
            aes.Encrypt(part, part);
            Array.Copy(part, verifierHash, 16);

            Array.Copy(verifierHash, 16, part, 0, 16);
            aes.Encrypt(part, part);

            Array.Copy(part, 0, verifierHash, 16, 16);
            writer.Write(verifierHash);
            writer.Seek(0, SeekOrigin.Begin);
            return header;
        }

        /// <summary>
        /// Writes an 8-byte prefix holding the input length's low 32 bits, low byte first, followed
        /// by four zero bytes. It then encrypts from the input's current position in 16-byte
        /// blocks, zero-filling the last one. Example: 40 bytes give the prefix 28 00 00 00 00 00
        /// 00 00 and 3 blocks, 56 bytes in total. The input is not rewound first and is closed
        /// together with the reader.
        /// </summary>
        public MemoryStream EncryptStream(MemoryStream input)
        {
            DeriveKey(keyHash);
            BinaryReader reader = new BinaryReader(input);
            MemoryStream output = new MemoryStream(
                (int)(input.Length / 16) * 16 + 8);
            BinaryWriter writer = new BinaryWriter(output); byte[] prefix = new byte[8];
            prefix[0] = (byte)((input.Length & 0x000000FF));
            prefix[1] = (byte)((input.Length & 0x0000FF00) >> 8);
            prefix[2] = (byte)((input.Length & 0x00FF0000) >> 16);
            prefix[3] = (byte)((input.Length & 0xFF000000) >> 24);
            writer.Write(prefix);
            for (int index = 0; index < (input.Length + 15) / 16; index++)
            {
                byte[] block = new byte[16];
                reader.Read(block, 0, 16);
                aes.Encrypt(block, block);
                writer.Write(block);
            }
            reader.Close();
            output.Seek(0, SeekOrigin.Begin);
            return output;
        }
    }
}
