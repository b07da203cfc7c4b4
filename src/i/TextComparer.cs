using System;
using System.Globalization;
using System.IO;

namespace i
{
	/// <summary>
	/// Text helpers of the lookup, criteria and search code: matching against a pattern with the
	/// spreadsheet wildcards ('*' any run of characters, '?' one character, '~' before either, or
	/// before itself, for the character itself), splitting, and reading the first characters of a
	/// text file.
	/// </summary>
	internal static class TextComparer
	{
		/// <summary>
		/// 0 when text matches the whole pattern, otherwise the sign of an ordinary comparison of
		/// the two texts (1 where that comparison finds them equal).
		/// </summary>
		internal static int CompareLike(string pattern, string text, bool ignoreCase)
		{
			if (Matches(pattern, 0, text, 0, ignoreCase))
			{
				return 0;
			}
			int order = string.Compare(text, pattern, ignoreCase, CultureInfo.CurrentCulture);
			return order == 0 ? 1 : Math.Sign(order);
		}

		private static bool Matches(string pattern, int p, string text, int t, bool ignoreCase)
		{
			while (p < pattern.Length)
			{
				char c = pattern[p];
				if (c == '*')
				{
					// A run of stars matches like one; each position of the rest is tried.
					while (p < pattern.Length && pattern[p] == '*')
					{
						p++;
					}
					if (p == pattern.Length)
					{
						return true;
					}
					for (int start = t; start <= text.Length; start++)
					{
						if (Matches(pattern, p, text, start, ignoreCase))
						{
							return true;
						}
					}
					return false;
				}
				if (t >= text.Length)
				{
					return false;
				}
				if (c == '?')
				{
					p++;
					t++;
					continue;
				}
				if (c == '~' && p + 1 < pattern.Length && (pattern[p + 1] == '*' || pattern[p + 1] == '?' || pattern[p + 1] == '~'))
				{
					p++;
					c = pattern[p];
				}
				if (!SameChar(c, text[t], ignoreCase))
				{
					return false;
				}
				p++;
				t++;
			}
			return t == text.Length;
		}

		private static bool SameChar(char a, char b, bool ignoreCase)
		{
			if (a == b)
			{
				return true;
			}
			return ignoreCase && char.ToUpper(a, CultureInfo.CurrentCulture) == char.ToUpper(b, CultureInfo.CurrentCulture);
		}

		/// <summary>
		/// The parts of text between the separators.
		/// </summary>
		internal static string[] Split(string text, char separator)
		{
			return text.Split(separator);
		}

		/// <summary>
		/// Reads count characters: through the reader's own encoding when the text is Unicode,
		/// otherwise one byte a character.
		/// </summary>
		internal static string ReadText(BinaryReader reader, int count, bool unicode)
		{
			if (unicode)
			{
				return new string(reader.ReadChars(count));
			}
			byte[] bytes = reader.ReadBytes(count);
			char[] chars = new char[bytes.Length];
			for (int index = 0; index < bytes.Length; index++)
			{
				chars[index] = (char)bytes[index];
			}
			return new string(chars);
		}
	}
}
