/*
 * Breaks one cell's formatted text into lines, measures them and turns them into positioned text
 * blocks. The constructor does all the measuring: it splits entries into per-line pieces,
 * FinishLine turns those into runs with a scaled width and height, and PositionLines sets each
 * line's left offset, bottom edge and run gap from the alignment. LayoutRuns must be called
 * afterwards with a drawing group; it reads those stored values and the renderer field to build
 * fonts and add text blocks. scales[0] scales widths and scales[1] heights throughout.
 */
using System.Collections;

namespace App.Pages.Layout
{
	internal class LineLayout
	{
		internal float pageWidth;

		/// <summary>
		/// Height of the cell's rows on the page in pixels; it stays 0 when the context has no
		/// cell.
		/// </summary>
		internal float pageHeight;

		/// <summary>
		/// Widest scaled line, plus the indent added in PositionLines; Distributed alignment
		/// replaces it with the scaled cell width.
		/// </summary>
		internal float lineWidth;

		/// <summary>
		/// Sum of all lines' scaled heights, which is the height of the whole text block.
		/// </summary>
		internal float margin;

		internal rv.LineStyle horizontalAlignment;

		/// <summary>
		/// Decides where lines sit across the cell (Left, Right, Center, CenterContinuous,
		/// Distributed) in PositionLines and LayoutRuns.
		/// </summary>
		internal rv.LineStyle verticalAlignment;

		internal ArrayList Lines;

		/// <summary>
		/// Private copy of the caller's scales, so swapping them for rotated text leaves the
		/// caller's array unchanged.
		/// </summary>
		private double[] scales;

		internal bool IsVertical;

		internal App.Pages.Rendering.PageRenderer renderer;

		private static System.Text.RegularExpressions.Regex firstPattern;

		private static System.Text.RegularExpressions.Regex secondPattern;

		/// <summary>
		/// Breaks the runs of one cell into lines and places them. width is the inner width of
		/// the cell's columns in pixels and lastRow the last of its rows on the page, which give
		/// the space the text has. Rotated text swaps that space and the two scales. Line breaks
		/// in the text always start a new line; wrapped (and distributed) text also breaks
		/// between words, and a word wider than the cell between characters. Stacked text puts
		/// every character on a line of its own. Right-to-left text of general alignment goes to
		/// the right.
		/// </summary>
		internal LineLayout(ArrayList entries, cgd.LayoutContext context, int width, int lastRow, double[] scales, bool rightToLeft)
		{
			this.scales = new double[] { scales[0], scales[1] };
			Lines = new ArrayList();
			ApplyHorizontalAlignment(context);
			ApplyVerticalAlignment(context);
			Formatting3.CellStyle style = context.GetStyle();
			int angle = style != null ? style.RotationAngle() : 0;
			IsVertical = angle == 255;
			pageWidth = width;
			Evaluation2.Cell cell = context.GetCell();
			if (cell != null)
			{
				// GetHeightOnPage is in points, and 96/72 converts it to pixels: 15 pt becomes 20
				// px.
				pageHeight = (float)(context.GetHeightOnPage(cell.GetSheet().Sheet(), context.GetRow(), lastRow, context.GetRowSpan()) * 96.0 / 72.0);
			}
			// Any other nonzero angle runs the text across the rows, so width and height trade
			// places, and so do their scales.
			if (angle != 0 && !IsVertical)
			{
				float size = pageWidth;
				pageWidth = pageHeight;
				pageHeight = size;
				double scale = this.scales[0];
				this.scales[0] = this.scales[1];
				this.scales[1] = scale;
			}
			// Comes after ApplyVerticalAlignment, so it overrides whatever that method chose.
			if (rightToLeft && style != null && style.HorizontalAlignment() == rv.LineStyle.General)
			{
				verticalAlignment = rv.LineStyle.Right;
			}
			bool wrap = style != null && (style.WrapText() || verticalAlignment == rv.LineStyle.Distributed);
			// Wrap limit in points: pixels times 72/96, less 2 and the indent. For example, 100 px
			// with indent 0 gives 73.
			float limit = pageWidth / 96f * 72f - 2f - context.GetIndent();
			ArrayList pieces = new ArrayList();
			float x = 0f;
			App.Formatting2.CellFormat format = null;
			// x carries over between entries, so a new entry continues the width of the line the
			// previous entry left open.
			foreach (aya.EntryItem entry in entries)
			{
				if (entry == null || entry.pqg == null || entry.pqh == null)
				{
					continue;
				}
				format = entry.pqh;
				string text = entry.pqg;
				int start = 0;
				// Running to text.Length inclusive treats the end of the text as one more break
				// point, so the last segment is handled without closing the line.
				for (int i = 0; i <= text.Length; i++)
				{
					if (i < text.Length && text[i] != '\n')
					{
						continue;
					}
					string part = text.Substring(start, i - start);
					// A \r is stripped only before a \n; a \r at the very end is kept, and
					// LayoutRuns later turns it into a space.
					if (i < text.Length && part.EndsWith("\r"))
					{
						part = part.Substring(0, part.Length - 1);
					}
					if (IsVertical)
					{
						foreach (char c in part)
						{
							AddPiece(pieces, entry, c.ToString());
							FinishLine(pieces, format);
						}
					}
					else if (wrap)
					{
						x = AddWords(pieces, entry, part, x, limit, format);
					}
					else
					{
						AddPiece(pieces, entry, part);
					}
					if (i < text.Length)
					{
						FinishLine(pieces, format);
						x = 0f;
					}
					start = i + 1;
				}
			}
			// Closes the open line and guarantees at least one line: empty input gives a single
			// line of format's height, or of height 0 when no entry had a format.
			if (pieces.Count > 0 || Lines.Count == 0)
			{
				FinishLine(pieces, format);
			}
			lineWidth = 0f;
			margin = 0f;
			foreach (ain.CellTextLine line in Lines)
			{
				lineWidth = System.Math.Max(lineWidth, line.ppt);
				margin += line.ppu;
			}
			// Every line starts with the total height; PositionLines then subtracts the heights of
			// the lines below it.
			foreach (ain.CellTextLine line in Lines)
			{
				line.pps = margin;
			}
			PositionLines(context);
		}

		/// <summary>
		/// Adds a wrapped piece of text word by word: a word (with the spaces after it) that
		/// would pass the limit starts a new line, and a word longer than a whole line is cut
		/// between characters. Returns the width of the current line so far.
		/// </summary>
		private float AddWords(ArrayList pieces, aya.EntryItem entry, string text, float x, float limit, App.Formatting2.CellFormat format)
		{
			int position = 0;
			while (position < text.Length)
			{
				// A word runs to the next space and takes the spaces after it, so "ab  cd" yields
				// "ab  " and "cd".
				int end = position;
				while (end < text.Length && text[end] != ' ')
				{
					end++;
				}
				while (end < text.Length && text[end] == ' ')
				{
					end++;
				}
				string word = text.Substring(position, end - position);
				position = end;
				float visible = mw.LayoutRun.Measure(word.TrimEnd(' '), entry.pqh);
				// A word at the start of a line does not break first, so no empty lines are
				// produced.
				if (x > 0f && x + visible > limit)
				{
					FinishLine(pieces, format);
					x = 0f;
				}
				// When limit is 0 or less, words are placed whole, one per line, instead of one
				// character per line.
				if (visible > limit && limit > 0f)
				{
					foreach (char c in word)
					{
						float advance = mw.LayoutRun.Measure(c.ToString(), entry.pqh);
						// A space does not start a new line, so spaces stay at the end of the line
						// they follow.
						if (x > 0f && x + advance > limit && c != ' ')
						{
							FinishLine(pieces, format);
							x = 0f;
						}
						AddPiece(pieces, entry, c.ToString());
						x += advance;
					}
					continue;
				}
				AddPiece(pieces, entry, word);
				x += mw.LayoutRun.Measure(word, entry.pqh);
			}
			return x;
		}

		/// <summary>
		/// Appends text of an entry to the current line, to the last piece when it comes from
		/// the same entry.
		/// </summary>
		private static void AddPiece(ArrayList pieces, aya.EntryItem entry, string text)
		{
			if (text.Length == 0)
			{
				return;
			}
			if (pieces.Count > 0)
			{
				object[] last = (object[])pieces[pieces.Count - 1];
				if (last[0] == entry)
				{
					((aya.EntryItem)last[1]).pqg += text;
					return;
				}
			}
			// Each piece is a pair of the source entry and a new entry copying its format (pqh)
			// and pqj, so appending text leaves the source entry's text as it was.
			aya.EntryItem piece = new aya.EntryItem();
			piece.pqg = text;
			piece.pqh = entry.pqh;
			piece.pqj = entry.pqj;
			pieces.Add(new object[] { entry, piece });
		}

		/// <summary>
		/// Turns the pieces of the current line into its runs and adds the line: its width is
		/// the sum of the runs, its height the tallest font's ascent and descent (of format for
		/// an empty line), both scaled; the pieces are cleared.
		/// </summary>
		private void FinishLine(ArrayList pieces, App.Formatting2.CellFormat format)
		{
			ain.CellTextLine line = new ain.CellTextLine();
			float offset = 0f;
			float ascent = 0f;
			float descent = 0f;
			foreach (object[] piece in pieces)
			{
				aya.EntryItem item = (aya.EntryItem)piece[1];
				// Each run starts at the sum of the widths (pqe) of the runs before it on the
				// line.
				mw.LayoutRun run = new mw.LayoutRun(item, offset);
				line.ppr.Add(run);
				offset += run.pqe;
				wc.FontDescriptor font = mw.LayoutRun.Font(item.pqh);
				ascent = System.Math.Max(ascent, font.GetAscent());
				descent = System.Math.Max(descent, font.GetDescent());
			}
			if (pieces.Count == 0 && format != null)
			{
				wc.FontDescriptor font = mw.LayoutRun.Font(format);
				ascent = font.GetAscent();
				descent = font.GetDescent();
			}
			pieces.Clear();
			line.ppt = offset * (float)scales[0];
			line.ppu = (ascent + descent) * (float)scales[1];
			// Descent is stored unscaled; LayoutRuns scales it by scales[1] and subtracts it from
			// the line's bottom edge to place the text.
			line.ppw = descent;
			Lines.Add(line);
		}

		static LineLayout()
		{
			firstPattern = new System.Text.RegularExpressions.Regex("PATTERN_1");
			secondPattern = new System.Text.RegularExpressions.Regex("PATTERN_2");
		}

		/// <summary>
		/// Turns every non-empty run into a text block and adds the non-hidden ones to group; as it
		/// goes, it also replaces \r with a space in each run's text.
		/// </summary>
		internal void LayoutRuns(zw.DrawingGroup group)
		{
			for (int i = 0; i < Lines.Count; i++)
			{
				ain.CellTextLine line = (ain.CellTextLine)Lines[i];
				int index = 0;
				float x = line.ppv;
				foreach (mw.LayoutRun run in line.ppr)
				{
					if (run == null)
					{
						continue;
					}
					System.Drawing.Color color = System.Drawing.Color.FromArgb(255, run.pqc.pqh.GetColor());
					// In System.Drawing.FontStyle terms: IsBold sets Bold (1), IsItalic sets
					// Italic (2), a nonzero GetNumberFormat sets Underline (4) and IsDefaultWrap
					// sets Strikeout (8).
					System.Drawing.FontStyle fontStyle = (System.Drawing.FontStyle)((run.pqc.pqh.IsBold() ? 1 : 0) | (run.pqc.pqh.IsItalic() ? 2 : 0) | (run.pqc.pqh.IsDefaultWrap() ? 8 : 0) | (run.pqc.pqh.GetNumberFormat() != 0 ? 4 : 0));
					run.pqc.pqg = run.pqc.pqg.Replace('\r', ' ');
					float left = 0f;
					string text = run.pqc.pqg;
					// Empty runs are skipped before index advances, so they take no gap slot.
					if (text.Length == 0)
					{
						continue;
					}
					float size;
					wc.FontDescriptor font;
					bls.TextBlock block;
					if (IsVertical)
					{
						size = System.Math.Max(0.1f, run.pqc.pqh.GetFontSizeRounded() * (float)scales[1]);
						if (run.pqc.pqh.IsSubscript() || run.pqc.pqh.IsSuperscript())
						{
							size *= 0.6f;
						}
						font = wc.FontDescriptor.GetShared(run.pqc.pqh.GetFontName(), size, fontStyle);
						left = lineWidth - (run.pqd + run.pqe) * (float)scales[1] - (float)index * line.ppy - 2f;
						block = new bls.TextBlock(font, color, new System.Drawing.PointF(left, line.pps - line.ppw * (float)scales[1]), text, run.pqc.pqh.IsSuperscript(), run.pqc.pqh.IsSubscript());
					}
					else
					{
						left = line.ppv + run.pqd;
						// Right and Distributed runs are placed at their own offset plus index
						// gaps of ppy, and their font size uses scales[1] rather than scales[0].
						if (verticalAlignment == rv.LineStyle.Distributed || verticalAlignment == rv.LineStyle.Right)
						{
							size = System.Math.Max(0.1f, run.pqc.pqh.GetFontSizeRounded() * (float)scales[1]);
							if (run.pqc.pqh.IsSubscript() || run.pqc.pqh.IsSuperscript())
							{
								size *= 0.6f;
							}
							font = wc.FontDescriptor.GetShared(run.pqc.pqh.GetFontName(), size, fontStyle);
							block = new bls.TextBlock(font, color, new System.Drawing.PointF(left * (float)scales[0] + (float)index * line.ppy, line.pps - line.ppw * (float)scales[1]), text, run.pqc.pqh.IsSuperscript(), run.pqc.pqh.IsSubscript());
							if (!(renderer is db.DocumentRenderer))
							{
								block.SetCharacterSpacing((float)(run.pqe / run.pqf));
							}
							else
							{
								block.SetCharacterSpacing(run.pqe * (float)(scales[0] - scales[1]) / (text.Length + 1));
							}
						}
						else
						{
							size = System.Math.Max(0.1f, run.pqc.pqh.GetFontSizeRounded() * (float)scales[0]);
							if (run.pqc.pqh.IsSubscript() || run.pqc.pqh.IsSuperscript())
							{
								size *= 0.6f;
							}
							font = wc.FontDescriptor.GetShared(run.pqc.pqh.GetFontName(), size, fontStyle);
							block = new bls.TextBlock(font, color, new System.Drawing.PointF(x, line.pps - line.ppw * (float)scales[1]), text, run.pqc.pqh.IsSuperscript(), run.pqc.pqh.IsSubscript());
							x += run.pqe * (float)scales[0];
							if (run.pqc != null && run.pqc.pqg.Length > 0)
							{
								if (renderer is db.DocumentRenderer)
								{
									// For a DocumentRenderer, the scaled difference pqe − pqf is
									// spread over length+1 slots; for example, (30 − 27) at scale
									// 1 over 5 characters gives 0.5.
									block.SetCharacterSpacing((float)((run.pqe - run.pqf) * scales[0] / ((double)run.pqc.pqg.Length + 1.0)));
								}
								else
								{
									block.SetCharacterSpacing((float)(run.pqe / run.pqf));
								}
							}
						}
					}
					block.Underline = run.pqc.pqh.GetNumberFormat();
					// Hidden runs still advance index, so they keep their gap in distributed
					// spacing.
					if (run.pqc.pqj != civ.RunVisibility.Hidden)
					{
						group.AddChild(block);
					}
					index++;
				}
			}
		}

		private void ApplyHorizontalAlignment(cgd.LayoutContext context)
		{
			horizontalAlignment = context.GetStyle().GetEffectiveHorizontalAlignment();
			if (context.GetStyle().GetEffectiveIndent() <= 0)
			{
				context.GetStyle().GetEffectiveIndent();
			}
			if (context.GetStyle().GetEffectiveIndent() == 0)
			{
				horizontalAlignment = context.GetStyle().GetEffectiveHorizontalAlignment();
			}
		}

		/// <summary>
		/// For positive GetEffectiveIndent, Top maps to Left and Bottom to Right; negative GetEffectiveIndent reverses that. For
		/// zero, Justify folds into Distributed and General into Left.
		/// </summary>
		private void ApplyVerticalAlignment(cgd.LayoutContext context)
		{
			verticalAlignment = context.GetHorizontalAlignment();
			if (context.GetStyle().GetEffectiveIndent() > 0)
			{
				switch (context.GetStyle().GetEffectiveHorizontalAlignment())
				{
				case rv.LineStyle.Top:
					verticalAlignment = rv.LineStyle.Left;
					break;
				case rv.LineStyle.Bottom:
					verticalAlignment = rv.LineStyle.Right;
					break;
				default:
					verticalAlignment = context.GetStyle().GetEffectiveHorizontalAlignment();
					break;
				}
				return;
			}
			if (context.GetStyle().GetEffectiveIndent() < 0)
			{
				switch (context.GetStyle().GetEffectiveHorizontalAlignment())
				{
				case rv.LineStyle.Top:
					verticalAlignment = rv.LineStyle.Right;
					break;
				case rv.LineStyle.Bottom:
					verticalAlignment = rv.LineStyle.Left;
					break;
				default:
					verticalAlignment = context.GetStyle().GetEffectiveHorizontalAlignment();
					break;
				}
				return;
			}
			switch (verticalAlignment)
			{
			case rv.LineStyle.Justify:
			case rv.LineStyle.Distributed:
				verticalAlignment = rv.LineStyle.Distributed;
				break;
			case rv.LineStyle.General:
				verticalAlignment = rv.LineStyle.Left;
				break;
			}
		}

		/// <summary>
		/// Walks the lines from last to first, so offset holds the total height of the lines below
		/// the current one while it sets pps, ppv and, for Distributed, ppy.
		/// </summary>
		private void PositionLines(cgd.LayoutContext context)
		{
			float offset = 0f;
			lineWidth += context.GetIndent();
			for (int i = Lines.Count - 1; i >= 0; i--)
			{
				ain.CellTextLine line = (ain.CellTextLine)Lines[i];
				// With line heights 10 and 12 (total 22), the last line's bottom stays at 22 and
				// the first line's becomes 10.
				line.pps -= offset;
				offset += line.ppu;
				switch (verticalAlignment)
				{
				case rv.LineStyle.Center:
				case rv.LineStyle.CenterContinuous:
					line.ppv = (lineWidth - line.ppt) / 2f;
					continue;
				case rv.LineStyle.Distributed:
					line.ppv = 1f;
					lineWidth = pageWidth / 96f * 72f;
					lineWidth *= (float)scales[0];
					if (line.ppr.Count >= 2)
					{
						// The free width, less 2, is split over the spaces between runs; a line
						// with a single run leaves ppy untouched.
						line.ppy = (lineWidth - 2f - line.ppt) / (float)(line.ppr.Count - 1);
					}
					// The last line, handled first, keeps its runs together unless its gap is
					// negative.
					if (line.ppy >= 0f && i == Lines.Count - 1)
					{
						line.ppy = 0f;
					}
					continue;
				case rv.LineStyle.Left:
					line.ppv = 1f + context.GetIndent();
					continue;
				case rv.LineStyle.Right:
					break;
				default:
					continue;
				}
				line.ppv = lineWidth - line.ppt - 1f - context.GetIndent();
			}
		}
	}
}
