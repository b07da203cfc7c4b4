using System.Collections;
using System.Text.RegularExpressions;
using App.Formatting2;
using aya;
using cgd;
using chh;
using Config2;
using rv;

namespace Layout9
{
	internal class LayoutEngine
	{
		internal float sizeA;
		internal float sizeB;
		internal float totalSize;
		internal float sizeC;
		internal LineStyle primaryDirection;
		internal LineStyle secondaryDirection;
		internal ArrayList lines;
		private double[] scales;
		internal bool isWrapped;
		private static Regex tokenPattern;
		private static Regex segmentPattern;

		/// <summary>
		/// Lays the entries out for a box of width by height 96-dpi pixels (sizeA and sizeB):
		/// resolves both directions (which swaps the sizes and scales of rotated text), builds the
		/// lines and positions them. isWrapped is kept as given.
		/// </summary>
		internal LayoutEngine(ArrayList entries, LayoutContext context, float width, float height, double[] scales, bool isWrapped)
		{
			sizeA = width;
			sizeB = height;
			this.scales = scales;
			this.isWrapped = isWrapped;
			lines = new ArrayList();
			ResolvePrimaryDirection(context);
			ResolveSecondaryDirection(context);
			BuildLines(entries, context);
			PositionLines(context);
		}

		/// <summary>
		/// Height of the laid-out text in points (sizeC).
		/// </summary>
		internal float asgl
		{
			get { return sizeC; }
		}

		/// <summary>
		/// Replaces each entry in place with one entry per char, copying pqh and pqj. Entries with
		/// empty text disappear, and surrogate pairs are split into separate halves.
		/// </summary>
		internal static void SplitIntoChars(ArrayList entries)
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < entries.Count; i++)
			{
				EntryItem entry = (EntryItem) entries[i];
				string text = entry.pqg;
				for (int position = 0; position < text.Length; position++)
				{
					char ch = text[position];
					EntryItem part = new EntryItem();
					part.pqg = "" + ch;
					part.pqh = entry.pqh;
					part.pqj = entry.pqj;
					result.Add(part);
				}
			}
			entries.Clear();
			entries.AddRange(result);
		}

		/// <summary>
		/// Each entry becomes the successive matches of segmentPattern, and every part keeps the
		/// entry's format and pqj. The scan for an entry stops at the first failed match.
		/// </summary>
		internal static void SplitIntoSegments(ArrayList entries)
		{
			ArrayList result = new ArrayList();
			for (int i = 0; i < entries.Count; i++)
			{
				EntryItem entry = (EntryItem) entries[i];
				CellFormat format = entry.pqh;
				int length = entry.pqg.Length;
				int position = 0;
				while (position < length)
				{
					Match match = segmentPattern.Match(entry.pqg, position);
					if (!match.Success)
					{
						break;
					}
					EntryItem part = new EntryItem();
					part.pqg = match.Value;
					part.pqh = format;
					part.pqj = entry.pqj;
					result.Add(part);
					position += match.Length;
				}
			}
			entries.Clear();
			entries.AddRange(result);
		}

		/// <summary>
		/// The successive matches of tokenPattern in the text, any text between or after them
		/// being a token of its own. A failed or empty match ends the scan (an empty match would
		/// not move on), and the rest of the text stays one token.
		/// </summary>
		private static ArrayList SplitIntoTokens(string text)
		{
			ArrayList tokens = new ArrayList();
			int position = 0;
			while (position < text.Length)
			{
				Match match = tokenPattern.Match(text, position);
				if (!match.Success || match.Length == 0)
				{
					break;
				}
				if (match.Index > position)
				{
					tokens.Add(text.Substring(position, match.Index - position));
				}
				tokens.Add(match.Value);
				position = match.Index + match.Length;
			}
			if (position < text.Length)
			{
				tokens.Add(text.Substring(position));
			}
			return tokens;
		}

		/// <summary>
		/// Puts the entries into lines, each token of an entry (SplitIntoTokens) becoming an entry
		/// that keeps the format and pqj. A '\n' starts a new line; wrapped text also starts one
		/// before a token that would take the line past sizeA (96 to 72 units per inch, times
		/// scales[0], less the point kept on each side). Widths are scaled by scales[0] and heights
		/// by scales[1]; a line is as high as its tallest font, an empty one as the font of its
		/// run. totalSize becomes the widest line and sizeC the summed heights, and every Top
		/// starts at sizeC, the bottom PositionLines lifts each line from.
		/// </summary>
		private void BuildLines(ArrayList entries, LayoutContext context)
		{
			bool wrap = context.GetStyle().WrapText();
			float maxWidth = sizeA / 96f * 72f * (float) scales[0] - 2f;
			LayoutLine line = new LayoutLine();
			lines.Add(line);
			for (int i = 0; i < entries.Count; i++)
			{
				EntryItem entry = (EntryItem) entries[i];
				float height = Rendering3.DrawingHelpers.MeasureTextSize("", entry.pqh, scales).Height * (float) scales[1];
				string[] parts = entry.pqg.Split('\n');
				for (int p = 0; p < parts.Length; p++)
				{
					if (p > 0)
					{
						line = new LayoutLine();
						lines.Add(line);
					}
					if (line.Height < height)
						line.Height = height;
					foreach (string token in SplitIntoTokens(parts[p]))
					{
						float width = Rendering3.DrawingHelpers.MeasureTextSize(token, entry.pqh, scales).Width * (float) scales[0];
						if (wrap && line.Entries.Count > 0 && line.Width + width > maxWidth)
						{
							line = new LayoutLine();
							line.Height = height;
							lines.Add(line);
						}
						EntryItem part = new EntryItem();
						part.pqg = token;
						part.pqh = entry.pqh;
						part.pqj = entry.pqj;
						line.Entries.Add(part);
						line.Width += width;
					}
				}
			}
			totalSize = 0f;
			sizeC = 0f;
			foreach (LayoutLine built in lines)
			{
				if (totalSize < built.Width)
					totalSize = built.Width;
				sizeC += built.Height;
			}
			foreach (LayoutLine built in lines)
				built.Top = sizeC;
		}

		/// <summary>
		/// Rotated text maps horizontal alignments 7 and 8 to 0 and 9, reversed for negative
		/// angles. It also swaps sizeA with sizeB and scales[0] with scales[1]. Calling this twice
		/// for the same rotated context undoes that swap.
		/// </summary>
		private void ResolvePrimaryDirection(LayoutContext context)
		{
			if (context.GetStyle().RotationAngle() > 0)
			{
				switch ((int) context.GetStyle().HorizontalAlignment())
				{
				default:
					primaryDirection = context.GetStyle().HorizontalAlignment();
					break;
				case 7:
					primaryDirection = (LineStyle) 0;
					break;
				case 8:
					primaryDirection = (LineStyle) 9;
					break;
				}
				float size = sizeB;
				sizeB = sizeA;
				sizeA = size;
				double scale = scales[0];
				scales[0] = scales[1];
				scales[1] = scale;
			}
			else if (context.GetStyle().RotationAngle() < 0)
			{
				switch ((int) context.GetStyle().HorizontalAlignment())
				{
				default:
					primaryDirection = context.GetStyle().HorizontalAlignment();
					break;
				case 7:
					primaryDirection = (LineStyle) 9;
					break;
				case 8:
					primaryDirection = (LineStyle) 0;
					break;
				}
				float size = sizeB;
				sizeB = sizeA;
				sizeA = size;
				double scale = scales[0];
				scales[0] = scales[1];
				scales[1] = scale;
			}
			// Unrotated text takes TextAlignment, and no swap happens.
			if (context.GetStyle().RotationAngle() == 0)
				primaryDirection = context.GetStyle().TextAlignment();
		}

		/// <summary>
		/// Starts from method_15. Rotated text maps TextAlignment 0 and 9 to 7 and 8, reversed for
		/// negative angles. Unrotated text turns 4 into 7 and 3 into 6. Other values stay
		/// unchanged.
		/// </summary>
		private void ResolveSecondaryDirection(LayoutContext context)
		{
			secondaryDirection = context.GetHorizontalAlignment();
			if (context.GetStyle().RotationAngle() > 0)
			{
				switch ((int) context.GetStyle().TextAlignment())
				{
				default:
					secondaryDirection = context.GetStyle().TextAlignment();
					break;
				case 0:
					secondaryDirection = (LineStyle) 7;
					break;
				case 9:
					secondaryDirection = (LineStyle) 8;
					break;
				}
			}
			else
			{
				if (context.GetStyle().RotationAngle() < 0)
				{
					switch ((int) context.GetStyle().TextAlignment())
					{
					default:
						secondaryDirection = context.GetStyle().TextAlignment();
						break;
					case 0:
						secondaryDirection = (LineStyle) 8;
						break;
					case 9:
						secondaryDirection = (LineStyle) 7;
						break;
					}
				}
				else
				{
					switch ((int) secondaryDirection)
					{
					case 4:
						secondaryDirection = (LineStyle) 7;
						break;
					case 3:
					case 6:
						secondaryDirection = (LineStyle) 6;
						break;
					}
				}
			}
		}

		/// <summary>
		/// Walks lines from last to first. Each Top is reduced by the summed Height of the lines
		/// after it. Example: with Height 10 and 12 for lines 0 and 1, line 1 shifts by 0 and line 0
		/// by 12.
		/// </summary>
		private void PositionLines(LayoutContext context)
		{
			float offset = 0f;
			for (int index = lines.Count - 1; index >= 0; index--)
			{
				LayoutLine line = (LayoutLine) lines[index];
				line.Top -= offset;
				offset += line.Height;
				switch ((int) secondaryDirection)
				{
				case 1:
				case 2:
					line.Left = (totalSize - line.Width) / 2f;
					break;
				case 6:
					line.Left = 1f;
					// Recomputes totalSize from sizeA, rescaled from 96 to 72 units per inch and
					// then multiplied by scales[0]. Example: sizeA 96 with scale 1 gives 72.
					totalSize = sizeA / 96f * 72f * (float) scales[0];
					if (line.Entries.Count >= 2)
						line.Spacing = (totalSize - 2f - line.Width) / (line.Entries.Count - 1);
					// The last line in the list gets zero spacing whenever its computed value is
					// not negative.
					if (line.Spacing >= 0f && index == lines.Count - 1)
						line.Spacing = 0f;
					break;
				case 7:
					line.Left = 1f + context.GetIndent();
					break;
				case 8:
					line.Left = totalSize - line.Width - 1f - context.GetIndent();
					break;
				}
			}
			// method_2 is added once, after all lines are placed.
			totalSize += context.GetIndent();
		}

		/// <summary>
		/// Both patterns are built once per type from FeatureFlags.atbh text.
		/// </summary>
		static LayoutEngine()
		{
			tokenPattern = new Regex(FeatureFlags.atbh(698460));
			segmentPattern = new Regex(FeatureFlags.atbh(698608));
		}
	}
}
