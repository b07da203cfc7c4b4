/*
 * Builds the encryption dictionary (/O, /U, /P and the rest) and encrypts strings and streams with
 * an RC4 cipher. ComputeEncryption must run first. It derives the permissions value, pads both
 * passwords and computes the owner entry, then the document key and the user entry from the
 * document id. For each object, PrepareObjectKey hashes that key with the object number.
 * EncryptStream, EncodeAsciiString and EncodeUnicodeString reset the cipher from that object key
 * before they encrypt. One digest and one 256-byte cipher state are shared by all of these steps,
 * so the calls must not interleave.
 */
using System;
using System.IO;
using System.Text;
using aqw;
using awn;
using cfz;
using cjr;
using Config2;
using Markup2;
using Preferences;
using uf;

#pragma warning disable 1591

namespace Pdf.Security
{
	internal class EncryptionDictionary : NodeBase
	{
		private ClientOptions options;

		/// <summary>
		/// Supplies the document id used by both the key and the user entry computations.
		/// </summary>
		internal PdfDocumentWriter hasher;

		private static byte[] padding;

		/// <summary>
		/// Document key: 16 bytes in 128-bit mode, 5 otherwise. ComputeEncryption sets it, and
		/// PrepareObjectKey hashes it for each object.
		/// </summary>
		private byte[] encryptionKey;

		private HashCipher digest;

		/// <summary>
		/// The cipher permutation. InitState rebuilds it, and each Crypt call advances it.
		/// </summary>
		private byte[] state;

		private byte[] ownerKey;

		/// <summary>
		/// Always 32 bytes. In 128-bit mode only the first 16 hold cipher output, and the rest are
		/// zero.
		/// </summary>
		private byte[] userKey;

		private byte[] objectKey;

		/// <summary>
		/// How many objectKey bytes form the cipher key: the document key length plus five, at most
		/// 16.
		/// </summary>
		private int objectKeyLength;

		internal int permissions;

		internal EncryptionDictionary(PdfDocumentWriter document, ClientOptions options)
			: base(document.Objects())
		{
			hasher = document;
			this.options = options;
			digest = new HashCipher();
			state = new byte[256];
			userKey = new byte[32];
		}

		/// <summary>
		/// The user password is kept in options.DisplayName, and the owner password in
		/// options.EmailAddress.
		/// </summary>
		internal string GetUserPassword()
		{
			return options.DisplayName;
		}

		internal void SetUserPassword(string value)
		{
			options.DisplayName = value;
		}

		internal string GetOwnerPassword()
		{
			return options.EmailAddress;
		}

		internal void SetOwnerPassword(string value)
		{
			options.EmailAddress = value;
		}

		private PermissionFlags GetPermissionFlags()
		{
			PermissionFlags flags = 0;
            // The first four options count only when FeatureFlags.atbg(13312) returns false.
            // IsMarked and IsArchived both grant Copy.
            if (!FeatureFlags.atbg(13312))
            {
				if (options.IsPinned)
				{
					flags |= PermissionFlags.Annotate;
				}
				if (options.IsLocked)
				{
					flags |= PermissionFlags.Assemble;
				}
				if (options.IsMarked)
				{
					flags |= PermissionFlags.Copy;
				}
				if (options.IsArchived)
				{
					flags |= PermissionFlags.Copy;
				}
            }
			if (options.IsShared)
			{
				flags |= PermissionFlags.FillForms;
			}
			if (options.IsFavorite)
			{
				flags |= PermissionFlags.PrintHighQuality;
			}
			if (options.IsEditable)
			{
				flags |= PermissionFlags.Modify;
			}
			if (options.IsVisible)
			{
				flags |= PermissionFlags.Print;
			}
			return flags;
		}

		public override void WriteObject(ContentWriter writer)
		{
			if (FeatureFlags.atbg(13316))
			{
				return;
			}
			// Relies on ComputeEncryption having filled ownerKey, userKey and permissions.
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteNameValue("/Filter", FeatureFlags.atbh(262540));
			writer.WriteNameValue("/Encrypt", FeatureFlags.atbh(262580));
			writer.WriteRaw("/O ");
			// The keys are written through WriteRawBytes, as one formatted value per byte.
			writer.WriteRawBytes(ownerKey);
			writer.WriteRaw("\r\n");
			writer.WriteRaw("/U ");
			writer.WriteRawBytes(userKey);
			writer.WriteRaw("\r\n");
			writer.WriteNameInteger("/P", permissions);
			writer.WriteNameValue("/R", FeatureFlags.atbh(262642));
			writer.WriteNameValue("/V", FeatureFlags.atbh(262656));
			writer.EndDictionary();
			writer.EndObject();
		}

		internal void EncryptStream(MemoryStream stream)
		{
			// Null or empty streams are left alone. Otherwise the first Length bytes of the
			// underlying buffer are encrypted in place, so the stream's size and position do not
			// change.
			if (stream != null && stream.Length != 0L)
			{
				ResetWithObjectKey();
				byte[] buffer = stream.GetBuffer();
				CryptInPlace(buffer, 0, (int)stream.Length);
			}
		}

		[Flag(true)]
		internal byte[] EncodeUnicodeString(string text)
		{
			byte[] bytes = Encoding.BigEndianUnicode.GetBytes(text);
			byte[] array = bytes;
			// The marker bytes 254 and 255 come before the big-endian UTF-16 text and are
			// encrypted with it. Empty text returns just the two marker bytes, unencrypted.
			byte[] array2 = new byte[2 + array.Length];
			Array.Copy(array, 0, array2, 2, array.Length);
			array2[0] = 254;
			array2[1] = byte.MaxValue;
			if (array != null && array.Length != 0)
			{
				ResetWithObjectKey();
				CryptInPlace(array2, 0, array2.Length);
			}
			return array2;
		}

		[Flag(true)]
		internal byte[] EncodeAsciiString(string text)
		{
			byte[] bytes = Encoding.ASCII.GetBytes(text);
			if (bytes != null && bytes.Length != 0)
			{
				ResetWithObjectKey();
				CryptInPlace(bytes, 0, bytes.Length);
			}
			return bytes;
		}

		public void ComputeEncryption()
		{
            if (FeatureFlags.atbg(13320))
            {
                permissions = (int)GetPermissionFlags();
                bool use128Bit = true;
                // A null or empty user password becomes empty. A missing owner password falls back
                // to the user password.
                if (GetUserPassword() == null || GetUserPassword().Length == 0)
                {
                    SetUserPassword("");
                }
                if (GetOwnerPassword() == null || GetOwnerPassword().Length == 0)
                {
                    SetOwnerPassword(GetUserPassword());
                }
                // Sets the fixed high bits and clears the two lowest. With no options set, 0 |
                // -3904 gives -3904, and & -4 leaves it at -3904.
                permissions |= use128Bit ? (-3904) : (-64);
                permissions &= -4;
                byte[] userPadded = PadPassword(GetUserPassword());
                byte[] ownerPadded = PadPassword(GetOwnerPassword());
                digest.Initialize();
                // The owner entry is computed before the key, because the key hash includes it.
                ownerKey = ComputeOwnerKey(userPadded, ownerPadded, use128Bit);
                byte[] documentId = hasher.DocumentId();
                ComputeKeys(documentId, GetUserPassword(), ownerKey, permissions, use128Bit);
            }
		}

		private byte[] ComputeOwnerKey(byte[] userPadded, byte[] ownerPadded, bool use128Bit)
		{
            if (FeatureFlags.atbg(13324))
            {
            }
            else
            {
                byte[] array = new byte[32];
                // The hash of the padded owner password supplies the cipher key. In 128-bit mode
                // it is hashed 50 more times and its first 16 bytes are used; otherwise its first
                // 5 bytes are used.
                byte[] array2 = digest.ComputeHash(ownerPadded);
                if (use128Bit)
                {
                    byte[] array3 = new byte[16];
                    for (int i = 0; i < 50; i++)
                    {
                        array2 = digest.ComputeHash(array2);
                    }
                    // The padded user password is encrypted twenty times. Each pass is keyed by
                    // the hash bytes XORed with the pass number, 0 to 19.
                    Array.Copy(userPadded, 0, array, 0, 32);
                    int num = 0;
                    while (num < 20)
                    {
                        for (int j = 0; j < array3.Length; j++)
                        {
                            array3[j] = (byte)(array2[j] ^ num);
                        }
                        InitState(array3);
                        CryptInPlace(array);
                        num++;
                    }
                }
                else
                {
                    InitState(array2, 0, 5);
                    Crypt(userPadded, array);
                }
                return array;
            }
            return null;
		}

		internal void PrepareObjectKey(NodeBase node)
		{
            if (FeatureFlags.atbg(13328))
            {
                return;
            }
            // The salt is the low three bytes of the object number, least significant first, plus
            // two zero bytes. Object 0x012345 gives 45 23 01 00 00.
            byte[] array = new byte[5]
			{
				0,
				0,
				0,
				0,
				0
			};
            digest.Initialize();
            array[0] = (byte)node.GetObjectNumber();
            array[1] = (byte)(node.GetObjectNumber() >> 8);
            array[2] = (byte)(node.GetObjectNumber() >> 16);
            array[3] = 0;
            array[4] = 0;
            digest.TransformBlock(encryptionKey, 0, encryptionKey.Length, encryptionKey, 0);
            digest.TransformFinalBlock(array, 0, array.Length);
            objectKey = digest.GetHash();
            digest.Initialize();
            // A 16-byte document key gives 21, capped to 16. A 5-byte key gives 10.
            objectKeyLength = encryptionKey.Length + 5;
            if (objectKeyLength > 16)
            {
                objectKeyLength = 16;
            }
		}

		private void ComputeKeys(byte[] documentId, string userPassword, byte[] ownerValue, int permissionValue, bool use128Bit)
		{
			ComputeEncryptionKey(documentId, PadPassword(userPassword), ownerValue, permissionValue, use128Bit);
			ComputeUserKey(documentId);
		}

		private void ComputeEncryptionKey(byte[] documentId, byte[] userPadded, byte[] ownerValue, int permissionValue, bool use128Bit)
		{
            if (FeatureFlags.atbg(13332))
            {
                return;
            }
            ownerKey = ownerValue;
            encryptionKey = new byte[use128Bit ? 16 : 5];
            digest.Initialize();
            digest.TransformBlock(userPadded, 0, userPadded.Length, userPadded, 0);
            digest.TransformBlock(ownerValue, 0, ownerValue.Length, ownerValue, 0);
            // Permissions are hashed as four little-endian bytes: -3904 gives C0 F0 FF FF.
            byte[] array = new byte[4]
			{
				(byte)permissionValue,
				(byte)(permissionValue >> 8),
				(byte)(permissionValue >> 16),
				(byte)(permissionValue >> 24)
			};
            digest.TransformBlock(array, 0, 4, array, 0);
            digest.TransformBlock(documentId, 0, documentId.Length, documentId, 0);
            // The empty final block closes the hash after the document id.
            digest.TransformFinalBlock(array, 0, 0);
            byte[] array2 = digest.GetHash();
            digest.Initialize();
            if (encryptionKey.Length == 16)
            {
                // In 128-bit mode the result is hashed 50 more times, and then its leading bytes
                // become the key.
                for (int i = 0; i < 50; i++)
                {
                    array2 = digest.ComputeHash(array2);
                    digest.Initialize();
                }
            }
            Array.Copy(array2, 0, encryptionKey, 0, encryptionKey.Length);
		}

		private void ComputeUserKey(byte[] documentId)
		{
            if (FeatureFlags.atbg(13336))
            {
                return;
            }
            if (encryptionKey.Length == 16)
            {
                // In 128-bit mode the padding table and the document id are hashed, and the
                // 16-byte result goes into userKey. It is then encrypted twenty times, each pass
                // keyed by the document key XORed with the pass number.
                digest.TransformBlock(padding, 0, padding.Length, padding, 0);
                digest.TransformFinalBlock(documentId, 0, documentId.Length);
                byte[] array = digest.GetHash();
                digest.Initialize();
                Array.Copy(array, 0, userKey, 0, 16);
                for (int i = 16; i < 32; i++)
                {
                    userKey[i] = 0;
                }
                for (int j = 0; j < 20; j++)
                {
                    for (int k = 0; k < encryptionKey.Length; k++)
                    {
                        array[k] = (byte)(encryptionKey[k] ^ j);
                    }
                    InitState(array, 0, encryptionKey.Length);
                    CryptInPlace(userKey, 0, 16);
                }
            }
            else
            {
                // The 5-byte key encrypts the whole 32-byte padding table into userKey.
                InitState(encryptionKey);
                Crypt(padding, userKey);
            }
		}

		[Flag(true)]
		private byte[] PadPassword(string password)
		{
			// The result is always 32 bytes. A null password yields the padding table. Otherwise
			// it is the password's ASCII bytes (at most 32, with non-ASCII characters turned into
			// ?), followed by the start of the table. For abc that is its 3 bytes, then the first
			// 29 table bytes.
			byte[] array = new byte[32];
			if (password == null)
			{
				Array.Copy(padding, 0, array, 0, 32);
			}
			else
			{
				int num = password.Length;
				Array.Copy(Encoding.ASCII.GetBytes(password), 0, array, 0, Math.Min(num, 32));
				if (num < 32)
				{
					Array.Copy(padding, 0, array, num, 32 - num);
				}
			}
			return array;
		}

		private void ResetWithObjectKey()
		{
			// Every encryption of object data starts here, so PrepareObjectKey must already have
			// set objectKey for the current object.
			InitState(objectKey, 0, objectKeyLength);
		}

		private void InitState(byte[] key)
		{
			InitState(key, 0, key.Length);
		}

		private void InitState(byte[] key, int offset, int length)
		{
            if (FeatureFlags.atbg(13340))
            {
                // RC4 key schedule, run only when FeatureFlags.atbg(13340) returns true. The state
                // starts as the identity permutation and is shuffled with the key bytes, cycling
                // through length bytes from offset.
                int num = 0;
                int num2 = 0;
                for (int num3 = 0; num3 < 256; num3++)
                {
                    state[num3] = (byte)num3;
                }
                for (int i = 0; i < 256; i++)
                {
                    num2 = (key[num + offset] + state[i] + num2) & 0xFF;
                    byte b = state[i];
                    state[i] = state[num2];
                    state[num2] = b;
                    num = (num + 1) % length;
                }
            }
		}

		private void CryptInPlace(byte[] data)
		{
			Crypt(data, 0, data.Length, data);
		}

		private void CryptInPlace(byte[] data, int offset, int count)
		{
			Crypt(data, offset, count, data);
		}

		private void Crypt(byte[] source, byte[] destination)
		{
			Crypt(source, 0, source.Length, destination);
		}

		private void Crypt(byte[] source, int offset, int count, byte[] destination)
		{
            if (FeatureFlags.atbg(13344))
            {
                // count becomes the end index. The keystream indices restart at zero on each call
                // while the state keeps its permutation, which is why each caller resets the state
                // first. Each byte is read before it is written, so source and destination may be
                // the same array.
                count += offset;
                int num = 0;
                int num2 = 0;
                for (int i = offset; i < count; i++)
                {
                    num = (num + 1) & 0xFF;
                    num2 = (state[num] + num2) & 0xFF;
                    byte b = state[num];
                    state[num] = state[num2];
                    state[num2] = b;
                    destination[i] = (byte)(source[i] ^ state[(state[num] + state[num2]) & 0xFF]);
                }
            }
		}

		static EncryptionDictionary()
		{
				// A fixed 32-byte table. It fills short passwords and is hashed into the 128-bit
				// user entry.
				padding = new byte[32]
				{
					40,
					191,
					78,
					94,
					78,
					117,
					138,
					65,
					100,
					0,
					78,
					86,
					255,
					250,
					1,
					8,
					46,
					46,
					0,
					182,
					208,
					104,
					62,
					128,
					47,
					12,
					169,
					254,
					100,
					83,
					105,
					122
				};
		}
	}
}
