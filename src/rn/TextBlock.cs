using System.Collections;
using System.Text;
using ArabicShaping;

namespace rn
{
	/// <summary>
	/// Puts text that holds Arabic into drawing order: the Arabic letters are shaped, the text is
	/// split into runs of one direction, and the runs and the characters of right-to-left runs
	/// are reversed as the reading direction asks, so that the runs can be drawn from left to
	/// right.
	/// </summary>
	internal class TextBlock
	{
		internal TextBlock()
		{
		}

		/// <summary>
		/// The runs of one entry in drawing order, each a copy of the entry with its part of the
		/// text. The reading direction is the one of the first letter.
		/// </summary>
		internal ArrayList GetRuns(aya.EntryItem entry)
		{
			ArrayList result = new ArrayList();
			string text = entry.pqg ?? "";
			bool rightToLeft = FirstStrongIsArabic(text);
			ArrayList runs = SplitRuns(ArabicShaper.Shape(text), rightToLeft);
			if (rightToLeft)
				runs.Reverse();
			foreach (string run in runs)
			{
				aya.EntryItem part = new aya.EntryItem();
				part.pqg = run;
				part.pqh = entry.pqh;
				part.pqj = entry.pqj;
				result.Add(part);
			}
			return result;
		}

		/// <summary>
		/// Replaces the entries, in place, by their runs in drawing order. When the first letter
		/// of all the text is Arabic, the entries themselves are drawn last to first.
		/// </summary>
		internal void ReorderRuns(ArrayList entries)
		{
			StringBuilder all = new StringBuilder();
			foreach (aya.EntryItem entry in entries)
				all.Append(entry.pqg);
			bool rightToLeft = FirstStrongIsArabic(all.ToString());
			ArrayList result = new ArrayList();
			foreach (aya.EntryItem entry in entries)
			{
				string text = entry.pqg ?? "";
				ArrayList runs = SplitRuns(ArabicShaper.Shape(text), rightToLeft);
				if (rightToLeft)
					runs.Reverse();
				ArrayList parts = new ArrayList();
				foreach (string run in runs)
				{
					aya.EntryItem part = new aya.EntryItem();
					part.pqg = run;
					part.pqh = entry.pqh;
					part.pqj = entry.pqj;
					parts.Add(part);
				}
				if (rightToLeft)
					result.InsertRange(0, parts);
				else
					result.AddRange(parts);
			}
			entries.Clear();
			entries.AddRange(result);
		}

		private static bool FirstStrongIsArabic(string text)
		{
			foreach (char c in text)
			{
				if (ArabicShaper.IsArabic(c))
					return true;
				if (char.IsLetter(c))
					return false;
			}
			return false;
		}

		/// <summary>
		/// Splits shaped text into runs of one direction. Spaces and punctuation go with the
		/// letters before them (with the reading direction at the start). The characters of an
		/// Arabic run are reversed.
		/// </summary>
		private static ArrayList SplitRuns(string text, bool rightToLeft)
		{
			ArrayList runs = new ArrayList();
			StringBuilder current = new StringBuilder();
			bool currentArabic = rightToLeft;
			foreach (char c in text)
			{
				bool arabic = currentArabic;
				if (ArabicShaper.IsArabic(c))
					arabic = true;
				else if (char.IsLetterOrDigit(c))
					arabic = false;
				if (arabic != currentArabic && current.Length > 0)
				{
					runs.Add(Finish(current.ToString(), currentArabic));
					current.Length = 0;
				}
				currentArabic = arabic;
				current.Append(c);
			}
			if (current.Length > 0)
				runs.Add(Finish(current.ToString(), currentArabic));
			return runs;
		}

		private static string Finish(string run, bool arabic)
		{
			if (!arabic)
				return run;
			char[] chars = run.ToCharArray();
			System.Array.Reverse(chars);
			return new string(chars);
		}
	}
}
