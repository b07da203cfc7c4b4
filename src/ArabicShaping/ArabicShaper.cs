global using crf = ArabicShaping;
global using bfk = Layout9;

using System.Collections;
using System.Text;

namespace ArabicShaping
{
	/// <summary>
	/// Finds Arabic text and shapes it for drawing: each letter takes the presentation form
	/// (isolated, final, initial or medial) its neighbours call for, and lam followed by alef
	/// becomes one ligature.
	/// </summary>
	internal static class ArabicShaper
	{
		/// <summary>
		/// Isolated presentation form of the letters U+0621 to U+064A (0 for the codes that are no
		/// letter), and whether the letter joins on both sides (true) or only to the letter before
		/// it (false). The final, initial and medial forms follow the isolated one.
		/// </summary>
		private static readonly int[] IsolatedForms = new int[]
		{
			0xFE80, 0xFE81, 0xFE83, 0xFE85, 0xFE87, 0xFE89, 0xFE8D, 0xFE8F, 0xFE93, 0xFE95,
			0xFE99, 0xFE9D, 0xFEA1, 0xFEA5, 0xFEA9, 0xFEAB, 0xFEAD, 0xFEAF, 0xFEB1, 0xFEB5,
			0xFEB9, 0xFEBD, 0xFEC1, 0xFEC5, 0xFEC9, 0xFECD, 0, 0, 0, 0,
			0, 0, 0xFED1, 0xFED5, 0xFED9, 0xFEDD, 0xFEE1, 0xFEE5, 0xFEE9, 0xFEED,
			0xFEEF, 0xFEF1
		};

		private static readonly bool[] DualJoining = new bool[]
		{
			false, false, false, false, false, true, false, true, false, true,
			true, true, true, true, false, false, false, false, true, true,
			true, true, true, true, true, true, false, false, false, false,
			true, true, true, true, true, true, true, true, true, false,
			false, true
		};

		/// <summary>
		/// True when the text holds a character of the Arabic blocks.
		/// </summary>
		internal static bool HasArabic(string text)
		{
			if (text == null)
				return false;
			foreach (char c in text)
			{
				if (IsArabic(c))
					return true;
			}
			return false;
		}

		/// <summary>
		/// True when any of the runs (aya.EntryItem) holds Arabic text.
		/// </summary>
		internal static bool HasArabicRuns(ArrayList entries)
		{
			if (entries == null)
				return false;
			foreach (aya.EntryItem entry in entries)
			{
				if (entry != null && HasArabic(entry.pqg))
					return true;
			}
			return false;
		}

		/// <summary>
		/// Characters of the Arabic, Arabic Supplement and Arabic presentation form blocks.
		/// </summary>
		internal static bool IsArabic(char c)
		{
			return (c >= '\u0600' && c <= '\u06FF') || (c >= '\u0750' && c <= '\u077F') || (c >= '\uFB50' && c <= '\uFDFF') || (c >= '\uFE70' && c <= '\uFEFF');
		}

		/// <summary>
		/// Marks that sit on a letter and leave the joining of the letters around them alone.
		/// </summary>
		private static bool IsTransparent(char c)
		{
			return (c >= '\u064B' && c <= '\u065F') || c == '\u0670';
		}

		/// <summary>
		/// Whether c joins to the letter after it (dual-joining letters and the tatweel).
		/// </summary>
		private static bool JoinsForward(char c)
		{
			if (c == '\u0640')
				return true;
			int index = c - 0x0621;
			return index >= 0 && index < DualJoining.Length && IsolatedForms[index] != 0 && DualJoining[index];
		}

		/// <summary>
		/// Whether c joins to the letter before it (every joining letter and the tatweel).
		/// </summary>
		private static bool JoinsBackward(char c)
		{
			if (c == '\u0640')
				return true;
			int index = c - 0x0621;
			return index > 0 && index < IsolatedForms.Length && IsolatedForms[index] != 0;
		}

		/// <summary>
		/// The text in logical order with every Arabic letter replaced by its contextual
		/// presentation form; other characters stay as they are.
		/// </summary>
		internal static string Shape(string text)
		{
			StringBuilder result = new StringBuilder(text.Length);
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				int index = c - 0x0621;
				if (index < 0 || index >= IsolatedForms.Length || IsolatedForms[index] == 0)
				{
					result.Append(c);
					continue;
				}
				char before = Neighbour(text, i, -1);
				char after = Neighbour(text, i, 1);
				bool joinBefore = JoinsForward(before);
				// Lam followed by alef (with or without hamza or madda) becomes one ligature.
				if (c == '\u0644' && i + 1 < text.Length)
				{
					int ligature = 0;
					switch (text[i + 1])
					{
						case '\u0622':
							ligature = 0xFEF5;
							break;
						case '\u0623':
							ligature = 0xFEF7;
							break;
						case '\u0625':
							ligature = 0xFEF9;
							break;
						case '\u0627':
							ligature = 0xFEFB;
							break;
					}
					if (ligature != 0)
					{
						result.Append((char)(ligature + (joinBefore ? 1 : 0)));
						i++;
						continue;
					}
				}
				bool joinAfter = DualJoining[index] && JoinsBackward(after);
				int form = IsolatedForms[index];
				if (joinBefore && joinAfter)
					form += 3;
				else if (joinAfter)
					form += 2;
				else if (joinBefore)
					form += 1;
				result.Append((char)form);
			}
			return result.ToString();
		}

		/// <summary>
		/// The nearest character before (step -1) or after (step 1) position that is not a mark;
		/// a space when there is none.
		/// </summary>
		private static char Neighbour(string text, int position, int step)
		{
			for (int i = position + step; i >= 0 && i < text.Length; i += step)
			{
				if (!IsTransparent(text[i]))
					return text[i];
			}
			return ' ';
		}
	}
}
