using System;

namespace aon
{
	/// <summary>
	/// Text in binary records. A string is stored compressed, one byte per character, when every
	/// character is below U+0100, and otherwise as UTF-16LE; a flag byte (0 or 1) before the
	/// characters tells which.
	/// </summary>
	internal static class StringEncoder
	{
		/// <summary>
		/// The characters of the text, compressed when possible.
		/// </summary>
		internal static byte[] EncodeCharacters(string text)
		{
			if (StringEncoder.IsCompressible(text))
			{
				byte[] bytes = new byte[text.Length];
				for (int i = 0; i < text.Length; i++)
				{
					bytes[i] = (byte)text[i];
				}
				return bytes;
			}
			return System.Text.Encoding.Unicode.GetBytes(text);
		}

		/// <summary>
		/// Reads count compressed characters, one byte each.
		/// </summary>
		internal static string ReadCompressedString(byte[] data, int offset, int count)
		{
			char[] chars = new char[count];
			for (int i = 0; i < count; i++)
			{
				chars[i] = (char)data[offset + i];
			}
			return new string(chars);
		}

		internal static string GetString(byte[] data, int offset, int count)
		{
			return StringEncoder.ReadCompressedString(data, offset, count);
		}

		/// <summary>
		/// Writes the flag byte and the characters at offset; returns the number of bytes
		/// written.
		/// </summary>
		internal static int WriteFlaggedString(byte[] data, int offset, string text)
		{
			byte[] bytes = StringEncoder.EncodeCharacters(text);
			data[offset] = (byte)(bytes.Length == text.Length ? 0 : 1);
			Array.Copy(bytes, 0, data, offset + 1, bytes.Length);
			return bytes.Length + 1;
		}

		internal static int WriteString(byte[] data, int offset, string text)
		{
			return StringEncoder.WriteFlaggedString(data, offset, text);
		}

		/// <summary>
		/// Writes the character count (2 bytes), the flag byte and the characters at offset and
		/// moves offset past them; returns the number of bytes written.
		/// </summary>
		internal static int WriteCountedString(byte[] data, ref int offset, string text)
		{
			Array.Copy(BitConverter.GetBytes((ushort)text.Length), 0, data, offset, 2);
			int written = 2 + StringEncoder.WriteFlaggedString(data, offset + 2, text);
			offset += written;
			return written;
		}

		/// <summary>
		/// Reads a string written as a 2-byte character count, the flag byte and the
		/// characters.
		/// </summary>
		internal static object ReadString(byte[] data, int offset)
		{
			int count = BitConverter.ToUInt16(data, offset);
			if (data[offset + 2] == 0)
			{
				return StringEncoder.ReadCompressedString(data, offset + 3, count);
			}
			return System.Text.Encoding.Unicode.GetString(data, offset + 3, count * 2);
		}

		private static bool IsCompressible(string text)
		{
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] > '\u00ff')
				{
					return false;
				}
			}
			return true;
		}
	}
}
