using Config2;
using Packaging3;
using aqh;

namespace Obfuscation
{
	/// <summary>
	/// Writes a GlyphMap's font with header into memory and XORs its first 32 bytes with a 16-byte
	/// key taken from the GUID in the file name. The result is wrapped in a PackageEntry under that
	/// name.
	/// </summary>
	internal class FontObfuscator
	{
		public static PackageEntry CreateObfuscatedEntry(GlyphMap glyphs, string name)
		{
			byte[] array;
			using (System.IO.MemoryStream memoryStream = new System.IO.MemoryStream())
			{
				glyphs.Write(memoryStream, true, false);
				array = StreamHelper.ReadAllBytes(memoryStream, false);
			}
			return FontObfuscator.CreateEntry(array, name);
		}

		private static PackageEntry CreateEntry(byte[] data, string name)
		{
			byte[] array = FontObfuscator.Obfuscate(data, name);
			PackageEntry entry = new PackageEntry(name, FeatureFlags.atbh(286662));
			entry.Buffer().Write(array, 0, array.Length);
			return entry;
		}

		private static byte[] Obfuscate(byte[] data, string name)
		{
			byte[] array = FontObfuscator.GetKey(name);
			for (int i = 0; i < 32; i++)
			{
				// Key bytes are used last to first: with 16 key bytes, i=0 takes byte 15, i=15
				// takes byte 0, and i=16 takes byte 15 again. The data is changed in place.
				int num = array.Length - i % array.Length - 1;
				data[i] ^= array[num];
			}
			return data;
		}

		private static byte[] GetKey(string name)
		{
			string s = System.IO.Path.GetFileNameWithoutExtension(name);
			// The file name without its extension must parse as a Guid, or this constructor
			// throws.
			System.Guid guid = new System.Guid(s);
			string s2 = guid.ToString(FeatureFlags.atbh(286758));
			byte[] array = new byte[16];
			for (int i = 0; i < array.Length; i++)
			{
				array[i] = (byte)Formatting2.InvariantFormat.ParseHexInt(s2.Substring(i * 2, 2));
			}
			return array;
		}

		public FontObfuscator()
		{
		}
	}
}
