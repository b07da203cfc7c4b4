/*
 * Flows a list of text labels into a rectangle, aligns them and draws them with a render context.
 * Layout first has SplitLabels rewrite the shared list in place into LineBreak, Word and Text
 * labels and measure each one. PlaceLabels then wraps them line by line from the area's top-left
 * corner into each label's actr rectangle. Horizontal and vertical alignment shift only Text
 * labels, AlignBaselines lowers smaller fonts on mixed-size lines, and the last loop draws only
 * Text labels.
 */
using System;
using System.Collections;

namespace Rendering.Text
{
	internal class TextLayout4
	{
		/// <summary>
		/// Set at the start of each Layout call; Measure and GetFontHeight read it, so they only
		/// work once Layout has run that far.
		/// </summary>
		private Graphics2.RenderContext context;
		private System.Drawing.RectangleF area;
		private App.Text.TextLayoutOptions options;
		private System.Drawing.Font font;
		/// <summary>
		/// Line advance used when the current line has no measured Text height yet.
		/// </summary>
		private float lineHeight;
		private float scaleX;
		private float scaleY;
		/// <summary>
		/// This is the caller's own list, not a copy: SplitLabels and PlaceLabels insert and remove
		/// items in it, so the caller sees the split labels afterwards.
		/// </summary>
		private System.Collections.ArrayList labels;

		public TextLayout4(System.Drawing.RectangleF rect, App.Text.TextLayoutOptions format, System.Collections.ArrayList rows, System.Drawing.Font font) : this(rect, format, rows, font, 1.0f, 1.0f)
		{
		}

		public TextLayout4(System.Drawing.RectangleF rect, App.Text.TextLayoutOptions format, System.Collections.ArrayList rows, System.Drawing.Font font, float x_coeff, float y_coeff)
		{
			area = rect;
			options = format;
			labels = rows;
			this.font = font;
			scaleX = x_coeff;
			scaleY = y_coeff;
		}

		public void Layout(Graphics2.RenderContext dc)
		{
			// A zero or negative width or height stops here, before context is set and without
			// drawing anything.
			if (!HasArea())
			{
				return;
			}
			context = dc;
			// Example: if "X" measures 14 high and scaleY is 1.5, lines with no Text label advance
			// by 21.
			lineHeight = context.MeasureString("X", font).Height * this.scaleY;
			if (this.labels != null && this.labels.Count > 0)
			{
				SplitLabels(this.labels);
				// The order is always: place, then a horizontal shift for Center or Far, then a
				// vertical shift for Far (bottom) or any other value (centre), then baselines.
				// AlignHorizontally and AlignBaselines detect a new line by a rise in Y. The
				// baseline shift moves smaller fonts down, so it has to come last, or it would
				// split one line into several.
				if (this.options.GetVerticalAlignment() == System.Drawing.StringAlignment.Near)
				{
					if (this.options.GetHorizontalAlignment() == System.Drawing.StringAlignment.Near)
					{
						PlaceLabels(labels);
						AlignBaselines(labels);
					}
					else if (this.options.GetHorizontalAlignment() == System.Drawing.StringAlignment.Center)
					{
						PlaceLabels(labels);
						AlignHorizontally(labels, true);
						AlignBaselines(labels);
					}
					else
					{
						PlaceLabels(labels);
						AlignHorizontally(labels, false);
						AlignBaselines(labels);
					}
				}
				else if (this.options.GetVerticalAlignment() == System.Drawing.StringAlignment.Far)
				{
					if (this.options.GetHorizontalAlignment() == System.Drawing.StringAlignment.Near)
					{
						PlaceLabels(labels);
						AlignVertically(labels, false);
						AlignBaselines(labels);
					}
					else if (this.options.GetHorizontalAlignment() == System.Drawing.StringAlignment.Center)
					{
						PlaceLabels(labels);
						AlignHorizontally(labels, true);
						AlignVertically(labels, false);
						AlignBaselines(labels);
					}
					else
					{
						PlaceLabels(labels);
						AlignHorizontally(labels, false);
						AlignVertically(labels, false);
						AlignBaselines(labels);
					}
				}
				else if (this.options.GetHorizontalAlignment() == System.Drawing.StringAlignment.Near)
				{
					PlaceLabels(labels);
					AlignVertically(labels, true);
					AlignBaselines(labels);
				}
				else if (this.options.GetHorizontalAlignment() == System.Drawing.StringAlignment.Center)
				{
					PlaceLabels(labels);
					AlignHorizontally(labels, true);
					AlignVertically(labels, true);
					AlignBaselines(labels);
				}
				else
				{
					PlaceLabels(labels);
					AlignHorizontally(labels, false);
					AlignVertically(labels, true);
					AlignBaselines(labels);
				}
				// Only Text labels are drawn; LineBreak and Word labels keep their rectangles but
				// are skipped.
				foreach (App.Labels.TextLabel row in this.labels)
				{
					if (row.acts != cfd.LabelKind.Text)
					{
						continue;
					}
					System.Drawing.Font labelFont = row.GetFont();
					// Font metrics are in design units, so each one is scaled by font height over
					// em height. Example: height 16, em 2048, ascent 1800, descent 400 and line
					// spacing 2400 give 14.06, 3.13 and 18.75, so X moves left by the 1.56 gap.
					float cellAscent = (this.GetFontHeight(labelFont) * labelFont.FontFamily.GetCellAscent(labelFont.Style)) / labelFont.FontFamily.GetEmHeight(labelFont.Style);
					float cellDescent = (this.GetFontHeight(labelFont) * labelFont.FontFamily.GetCellDescent(labelFont.Style)) / labelFont.FontFamily.GetEmHeight(labelFont.Style);
					float lineSpacing = (this.GetFontHeight(labelFont) * labelFont.FontFamily.GetLineSpacing(labelFont.Style)) / labelFont.FontFamily.GetEmHeight(labelFont.Style);
					row.actr.X -= lineSpacing - cellAscent - cellDescent;
					System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat(System.Drawing.StringFormat.GenericTypographic);
					context.DrawString(row.GetText(), row.GetFont(), new System.Drawing.SolidBrush(row.GetTextColor()), row.actr.Location, stringFormat);
				}
			}
		}

		private bool HasArea()
		{
			if (this.area.Width <= 0f || this.area.Height <= 0f)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Makes three passes over the same list: it breaks text at line-break characters, cuts out
		/// ASCII runs as Word labels, then measures every label into actt with the scale factors
		/// applied.
		/// </summary>
		private void SplitLabels(System.Collections.ArrayList rows)
		{
			// Pass one. Each run of CR, LF and tab counts as one break. Example: ab, newline, cd
			// becomes Text ab, a LineBreak and Text cd. A trailing newline leaves Text ab and a
			// LineBreak, because an empty last part stops the loop. A label without these
			// characters keeps its text and its kind.
			System.Text.RegularExpressions.Regex lineBreaks = new System.Text.RegularExpressions.Regex("[\\r\\n\\t]+");
			for (int i = 0; i < rows.Count; i++)
			{
				App.Labels.TextLabel item = (App.Labels.TextLabel)rows[i];
				string[] parts = lineBreaks.Split(item.GetText());
				if (parts.Length > 1)
				{
					for (int j = 0; j < parts.Length; j++)
					{
						if (parts[j] != "")
						{
							App.Labels.TextLabel piece = new App.Labels.TextLabel(parts[j], item.GetFont(), item.GetTextColor(), cfd.LabelKind.Text);
							// Pieces go in before the original, and i steps past each one, so
							// after the inner loop rows[i] is the original, which is then removed;
							// i-- makes the outer i++ land on the label that followed it.
							rows.Insert(i, piece);
							i++;
						}
						else if (parts[j] == "" && j == parts.Length - 1)
						{
							break;
						}
						if (j != parts.Length - 1)
						{
							App.Labels.TextLabel lineBreak = new App.Labels.TextLabel("", item.GetFont(), item.GetTextColor(), cfd.LabelKind.LineBreak);
							rows.Insert(i, lineBreak);
							i++;
						}
					}
					rows.RemoveAt(i);
					i--;
				}
			}
			// Pass two. Any run of two or more printable ASCII characters, space and tab included,
			// becomes a Word label, and the text before, between and after the runs stays Text.
			// Example: "éab" becomes Text "é" and Word "ab". A single ASCII character between
			// other characters stays Text.
			System.Text.RegularExpressions.Regex words = new System.Text.RegularExpressions.Regex("[ \t!\\\"#$%&'()*+,-./0123456789:;<=>?@ABCDEFGHIJKLMNOPQRSTUVWXYZ[\\]^_`abcdefghijklmnopqrstuvwxyz{|}~]{2,}");
			for (int k = 0; k < rows.Count; k++)
			{
				App.Labels.TextLabel item = (App.Labels.TextLabel)rows[k];
				System.Text.RegularExpressions.MatchCollection matches = words.Matches(item.GetText());
				if (matches.Count > 0)
				{
					int position = 0;
					int m = 0;
					while (m < matches.Count)
					{
						if (matches[m].Index > position)
						{
							string before = item.GetText().Substring(position, matches[m].Index - position);
							App.Labels.TextLabel beforePiece = new App.Labels.TextLabel(before, item.GetFont(), item.GetTextColor(), cfd.LabelKind.Text);
							rows.Insert(k, beforePiece);
							k++;
						}
						App.Labels.TextLabel word = new App.Labels.TextLabel(matches[m].Value, item.GetFont(), item.GetTextColor(), cfd.LabelKind.Word);
						rows.Insert(k, word);
						k++;
						position = matches[m].Index + matches[m].Value.Length;
						if (m == matches.Count - 1 && position <= item.GetText().Length - 1)
						{
							string after = item.GetText().Substring(position, item.GetText().Length - position);
							App.Labels.TextLabel afterPiece = new App.Labels.TextLabel(after, item.GetFont(), item.GetTextColor(), cfd.LabelKind.Text);
							rows.Insert(k, afterPiece);
							k++;
						}
						m++;
					}
					rows.RemoveAt(k);
					k--;
				}
			}
			System.Drawing.StringFormat stringFormat = new System.Drawing.StringFormat();
			stringFormat.FormatFlags = System.Drawing.StringFormatFlags.MeasureTrailingSpaces;
			// Pass three. A LineBreak label is sized as one space, so it still carries a height
			// that PlaceLabels can use as a line advance.
			for (int l = 0; l < rows.Count; l++)
			{
				App.Labels.TextLabel item = (App.Labels.TextLabel)rows[l];
				if (item.acts == cfd.LabelKind.LineBreak)
				{
					System.Drawing.SizeF sizeF = Measure(" ", item.GetFont());
					sizeF.Width *= this.scaleX;
					sizeF.Height *= this.scaleY;
					item.actt = sizeF;
				}
				else
				{
					System.Drawing.SizeF sizeF1 = Measure(item.GetText(), item.GetFont());
					sizeF1.Width *= this.scaleX;
					sizeF1.Height *= this.scaleY;
					item.actt = sizeF1;
				}
			}
		}

		/// <summary>
		/// Returns the longest prefix that measures no wider than fWidth, plus the remainder,
		/// growing the prefix one character at a time. Example: with "a" 5, "ab" 11 and "abc" 17
		/// wide and fWidth 12, "abc" is the first to exceed, so the result is "ab" and "c". If the
		/// first character alone is too wide, the result is "" and the whole string.
		/// </summary>
		private string[] SplitToWidth(string str, float fWidth, System.Drawing.Font textFont)
		{
			string[] strs = null;
			int length = 0;
			string head = null;
			// Null or empty input gives two empty strings, and a single character is returned
			// whole without being measured.
			if (str != null && str.Length >= 1)
			{
				strs = new string[2];
				if (str.Length == 1)
				{
					string[] single = new string[2];
					single[0] = str;
					single[1] = "";
					return single;
				}
				length = 1;
				// If the whole string fits, the loop ends without a split and both entries of strs
				// stay null.
				while (length <= str.Length)
				{
					head = str.Substring(0, length);
					if (Measure(head, textFont).Width > fWidth)
					{
						strs[0] = str.Substring(0, length - 1);
						strs[1] = str.Substring(length - 1);
						break;
					}
					length++;
				}
			}
			else
			{
				string[] empty = new string[2];
				empty[0] = "";
				empty[1] = "";
				return empty;
			}
			return strs;
		}

		/// <summary>
		/// Passes Int32.MaxValue on both axes as the size limit. The result is unscaled:
		/// SplitLabels and PlaceLabels multiply it by scaleX and scaleY where they store it, while
		/// SplitToWidth compares it as is.
		/// </summary>
		private System.Drawing.SizeF Measure(string tag, System.Drawing.Font textFont)
		{
			return Diagram.Rendering2.ShapeRenderer.MeasureText(this.context, tag, textFont, new System.Drawing.SizeF((float)System.Int32.MaxValue, (float)System.Int32.MaxValue));
		}

		/// <summary>
		/// Walks the labels with a pen point that starts at the area's top-left corner, writing
		/// each label's rectangle into actr. maxHeight holds the tallest Text height on the current
		/// line, with Single.MinValue meaning none yet. A line advance uses that height, or
		/// lineHeight when there is none. A Text label that overflows may be split, which inserts a
		/// new label into the list.
		/// </summary>
		private void PlaceLabels(System.Collections.ArrayList rows)
		{
			System.Drawing.PointF point = area.Location;
			float maxHeight = Single.MinValue;
			for (int i = 0; i < rows.Count; i++)
			{
				App.Labels.TextLabel item = (App.Labels.TextLabel)rows[i];
				float width = area.Right - point.X;
				if (item.acts == cfd.LabelKind.LineBreak)
				{
					// A LineBreak spans the full area width. A line with no Text height advances
					// by the break's own measured height rather than by lineHeight.
					item.actr = new System.Drawing.RectangleF(area.X, point.Y, area.Width, item.actt.Height);
					point.X = area.Location.X;
					point.Y = point.Y + (maxHeight == Single.MinValue ? item.actt.Height : maxHeight);
					maxHeight = Single.MinValue;
				}
				else if (item.acts == cfd.LabelKind.Word)
				{
					// A Word that fills or overflows the rest of the line is clipped to that room,
					// and the line ends after it; Words never raise maxHeight.
					if (item.actt.Width >= width)
					{
						item.actt.Width = width;
						item.actr.Location = point;
						item.actr.Size = item.actt;
						point.X = area.X;
						point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
						maxHeight = Single.MinValue;
					}
					else
					{
						item.actr.Location = point;
						item.actr.Size = item.actt;
						point.X += item.actt.Width;
					}
				}
				else if (item.acts == cfd.LabelKind.Text)
				{
					App.Labels.TextLabel previous = null;
					App.Labels.TextLabel next = null;
					if (i > 0)
					{
						previous = (App.Labels.TextLabel)rows[i - 1];
					}
					if (i + 1 < rows.Count)
					{
						next = (App.Labels.TextLabel)rows[i + 1];
					}
					// After a Word, a Text label that fits is joined with the Text labels right
					// after it. The run stops at another kind or at a label whose first character
					// passes IsCjk, and it stays on one line if its total width fits.
					if (previous != null && previous.acts == cfd.LabelKind.Word)
					{
						if (item.actt.Width <= width)
						{
							float runWidth = item.actt.Width;
							int end = i + 1;
							for (; end < rows.Count; end++)
							{
								if (next.acts != cfd.LabelKind.Text)
								{
									break;
								}
								next = (App.Labels.TextLabel)rows[end];
								if (next.acts != cfd.LabelKind.Text || IsCjk(next.GetText()))
								{
									break;
								}
								runWidth += next.actt.Width;
								if (runWidth > width)
								{
									break;
								}
							}
							// The whole run fits, so every label in it is placed on this line; i--
							// makes the loop's i++ resume at end.
							if (runWidth <= width)
							{
								for (; i < end; i++)
								{
									App.Labels.TextLabel label = (App.Labels.TextLabel)rows[i];
									label.actr.Location = point;
									label.actr.Size = label.actt;
									if (maxHeight < label.actt.Height)
									{
										maxHeight = label.actt.Height;
									}
									point.X += label.actt.Width;
								}
								i--;
								continue;
							}
							// The run is too wide but the line is empty, so labels are placed one
							// by one. The first one that overflows either wraps and is retried, if
							// the line already has content, or is split at the full area width:
							// its head is inserted before it, and its tail is remeasured and
							// placed on the next line.
							if (point.X == area.X)
							{
								for (; i < end; i++)
								{
									App.Labels.TextLabel label = (App.Labels.TextLabel)rows[i];
									width -= label.actt.Width;
									if (width < 0f)
									{
										if (point.X != area.X)
										{
											point.X = area.X;
											point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
											maxHeight = Single.MinValue;
											break;
										}
										string[] parts = SplitToWidth(label.GetText(), area.Width, label.GetFont());
										App.Labels.TextLabel head = new App.Labels.TextLabel(parts[0], label.GetFont(), label.GetTextColor(), cfd.LabelKind.Text)
										{
											actr = new System.Drawing.RectangleF(point, new System.Drawing.SizeF(width, label.actt.Height))
										};
										head.actt = head.actr.Size;
										rows.Insert(i, head);
										label.SetText(parts[1]);
										label.actt = Measure(label.GetText(), label.GetFont());
										label.actt.Width *= this.scaleX;
										label.actt.Height *= this.scaleY;
										if (maxHeight < label.actt.Height)
										{
											maxHeight = label.actt.Height;
										}
										point.X = area.X;
										point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
										maxHeight = Single.MinValue;
									}
									label.actr.Location = point;
									label.actr.Size = label.actt;
									if (maxHeight < label.actt.Height)
									{
										maxHeight = label.actt.Height;
									}
									point.X += label.actt.Width;
								}
								i--;
								continue;
							}
							// The run is too wide on a line that already has content, so a new
							// line starts and the same label is processed again.
							point.X = area.X;
							point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
							maxHeight = Single.MinValue;
							i--;
							continue;
						}
						// The label alone is wider than the room left. It starts a new line
						// without being split, and if it fills that line too, the line ends after
						// it.
						point.X = area.X;
						point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
						maxHeight = item.actt.Height;
						width = area.Right - point.X;
						item.actr.Location = point;
						item.actr.Size = item.actt;
						if (item.actt.Width < width)
						{
							point.X += item.actt.Width;
						}
						else
						{
							point.X = area.X;
							point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
							maxHeight = Single.MinValue;
						}
						continue;
					}
					// Not after a Word: a label narrower than the room is placed, one exactly as
					// wide ends the line, and a wider one is split.
					if (item.actt.Width < width)
					{
						item.actr.Location = point;
						item.actr.Size = item.actt;
						if (maxHeight < item.actt.Height)
						{
							maxHeight = item.actt.Height;
						}
						point.X = point.X + item.actt.Width;
					}
					else if (item.actt.Width == width)
					{
						item.actr.Location = point;
						item.actr.Size = item.actt;
						if (maxHeight < item.actt.Height)
						{
							maxHeight = item.actt.Height;
						}
						point.X = point.X + item.actt.Width;
						point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
						maxHeight = Single.MinValue;
					}
					else
					{
						// Example: 40 units left and a label 100 wide. The head keeps the prefix
						// that fits and takes the remaining room as its width. The original keeps
						// the tail and is remeasured; it now sits at i + 1, so the loop's i++
						// visits it again on the next line, where it is split again if needed.
						string[] strs = SplitToWidth(item.GetText(), width, item.GetFont());
						App.Labels.TextLabel head = new App.Labels.TextLabel(strs[0], item.GetFont(), item.GetTextColor(), cfd.LabelKind.Text)
						{
							actr = new System.Drawing.RectangleF(point, new System.Drawing.SizeF(width, item.actt.Height))
						};
						head.actt = head.actr.Size;
						rows.Insert(i, head);
						item.SetText(strs[1]);
						item.actt = Measure(item.GetText(), item.GetFont());
						item.actt.Width *= this.scaleX;
						item.actt.Height *= this.scaleY;
						if (maxHeight < item.actt.Height)
						{
							maxHeight = item.actt.Height;
						}
						point.X = area.X;
						point.Y = point.Y + (maxHeight == Single.MinValue ? this.lineHeight : maxHeight);
						maxHeight = Single.MinValue;
					}
				}
			}
		}

		/// <summary>
		/// True only when the first character's code is strictly between 19968 and 40869. Only the
		/// first character is checked, and an empty string throws.
		/// </summary>
		private bool IsCjk(string str)
		{
			if (str[0] <= 19968 || str[0] >= 40869)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Moves each line's Text labels right by the free width (Far) or by half of it (centring).
		/// A line is found by a rise in Y among non-LineBreak labels, and its width excludes Words
		/// that trail its last Text label. Example: in an area 200 wide, Text 60 and 40 plus a
		/// trailing Word 30 give width 100, so the offset is 100 for Far or 50 centred.
		/// </summary>
		private void AlignHorizontally(System.Collections.ArrayList rows, bool centring)
		{
			int lineStart = 0;
			float lastY = Single.MaxValue;
			float lineWidth = 0f;
			for (int i = 0; i < rows.Count; i++)
			{
				App.Labels.TextLabel item = (App.Labels.TextLabel)rows[i];
				if (item.acts != cfd.LabelKind.LineBreak)
				{
					if (item.actr.Y > lastY)
					{
						for (int j = i - 1; j > lineStart; j--)
						{
							App.Labels.TextLabel tail = (App.Labels.TextLabel)rows[j];
							if (tail.acts == cfd.LabelKind.Text)
							{
								break;
							}
							if (tail.acts == cfd.LabelKind.Word)
							{
								lineWidth = lineWidth - tail.actt.Width;
							}
						}
						float offset = 0f;
						if (!centring)
						{
							offset = this.area.Width - lineWidth;
						}
						else
						{
							offset = (this.area.Width - lineWidth) / 2f;
						}
						for (int k = lineStart; k < i; k++)
						{
							App.Labels.TextLabel label = (App.Labels.TextLabel)rows[k];
							if (label.acts == cfd.LabelKind.Text)
							{
								label.actr.X = label.actr.X + offset;
							}
						}
						lineWidth = 0f;
						lineStart = i;
					}
					lineWidth = lineWidth + item.actt.Width;
					lastY = item.actr.Y;
				}
			}
			// The last line has no following label to close it, so it is measured and shifted
			// after the loop.
			for (int l = rows.Count - 1; l > lineStart; l--)
			{
				App.Labels.TextLabel tail = (App.Labels.TextLabel)rows[l];
				if (tail.acts == cfd.LabelKind.Text)
				{
					break;
				}
				if (tail.acts == cfd.LabelKind.Word)
				{
					lineWidth = lineWidth - tail.actt.Width;
				}
			}
			float width = 0f;
			if (!centring)
			{
				width = this.area.Width - lineWidth;
			}
			else
			{
				width = (this.area.Width - lineWidth) / 2f;
			}
			for (int m = lineStart; m < rows.Count; m++)
			{
				App.Labels.TextLabel label = (App.Labels.TextLabel)rows[m];
				if (label.acts == cfd.LabelKind.Text)
				{
					label.actr.X = label.actr.X + width;
				}
			}
		}

		/// <summary>
		/// On each line whose Text labels differ in height, every Text label except the tallest
		/// moves down. The shift is the tallest font's ascent, minus the label's own ascent, minus
		/// the tallest font's gap, times scaleY. Example: ascents 20 and 12, gap 2 and scaleY 1
		/// give a shift of 6. Lines whose heights are all equal stay as they are.
		/// </summary>
		private void AlignBaselines(System.Collections.ArrayList rows)
		{
			int lineStart = 0;
			float minHeight = Single.MaxValue;
			float maxHeight = Single.MinValue;
			float lastY = Single.MaxValue;
			App.Labels.TextLabel tallest = null;
			for (int i = 0; i < rows.Count; i++)
			{
				App.Labels.TextLabel label = (App.Labels.TextLabel)rows[i];
				if (label.acts == cfd.LabelKind.Text)
				{
					if (label.actr.Y > lastY)
					{
						if (minHeight != maxHeight)
						{
							System.Drawing.Font tallFont = tallest.GetFont();
							float tallHeight = this.GetFontHeight(tallFont);
							float cellAscent = (tallHeight * tallFont.FontFamily.GetCellAscent(tallFont.Style)) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
							float cellDescent = (tallHeight * tallFont.FontFamily.GetCellDescent(tallFont.Style)) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
							float lineSpacing = (tallHeight * tallFont.FontFamily.GetLineSpacing(tallFont.Style)) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
							float gap = lineSpacing - cellAscent - cellDescent;
							for (int j = lineStart; j < i; j++)
							{
								App.Labels.TextLabel other = (App.Labels.TextLabel)rows[j];
								if (other.acts == cfd.LabelKind.Text && other != tallest)
								{
									System.Drawing.Font otherFont = other.GetFont();
									float otherHeight = this.GetFontHeight(otherFont);
									float cellDescent1 = (otherHeight * otherFont.FontFamily.GetCellDescent(otherFont.Style)) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
									float cellAscent1 = (otherHeight * otherFont.FontFamily.GetCellAscent(otherFont.Style)) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
									float lineSpacing1 = (otherHeight * otherFont.FontFamily.GetLineSpacing(otherFont.Style)) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
									other.actr.Y = other.actr.Y + (cellAscent - cellAscent1 - gap) * this.scaleY;
								}
							}
						}
						lineStart = i;
						minHeight = Single.MaxValue;
						maxHeight = Single.MinValue;
					}
					lastY = label.actr.Y;
					if (label.actt.Height < minHeight)
					{
						minHeight = label.actt.Height;
					}
					if (label.actt.Height > maxHeight)
					{
						maxHeight = label.actt.Height;
						tallest = label;
					}
				}
			}
			// The MaxValue and MinValue checks ensure that at least one Text label was seen on the
			// last line.
			if (minHeight != maxHeight && minHeight != Single.MaxValue && maxHeight != Single.MinValue && tallest != null)
			{
				System.Drawing.Font tallFont = tallest.GetFont();
				float tallHeight = this.GetFontHeight(tallFont);
				float cellAscent2 = (tallHeight * tallFont.FontFamily.GetCellAscent(tallFont.Style)) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
				float cellDescent2 = (tallHeight * tallFont.FontFamily.GetCellDescent(tallFont.Style)) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
				float lineSpacing3 = (tallHeight * tallFont.FontFamily.GetLineSpacing(tallFont.Style)) / tallFont.FontFamily.GetEmHeight(tallFont.Style);
				float gap2 = lineSpacing3 - cellAscent2 - cellDescent2;
				for (int k = lineStart; k < rows.Count; k++)
				{
					App.Labels.TextLabel other = (App.Labels.TextLabel)rows[k];
					if (other.acts == cfd.LabelKind.Text && other != tallest)
					{
						System.Drawing.Font otherFont = other.GetFont();
						float otherHeight = this.GetFontHeight(otherFont);
						float cellDescent3 = (otherHeight * otherFont.FontFamily.GetCellDescent(otherFont.Style)) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
						float cellAscent3 = (otherHeight * otherFont.FontFamily.GetCellAscent(otherFont.Style)) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
						float lineSpacing2 = (otherHeight * otherFont.FontFamily.GetLineSpacing(otherFont.Style)) / otherFont.FontFamily.GetEmHeight(otherFont.Style);
						other.actr.Y = other.actr.Y + (cellAscent2 - cellAscent3 - gap2) * this.scaleY;
					}
				}
			}
		}

		/// <summary>
		/// Sums all line heights, walking from the last label back, then shifts every Text label
		/// down by the free height (Far) or by half of it (centre). A line's height is its tallest
		/// Text label. At a LineBreak, lineHeight is used instead when the next label is not Text.
		/// Example: an area 100 high with two lines of 20 gives 40, so the offset is 60 at Far or
		/// 30 centred.
		/// </summary>
		private void AlignVertically(System.Collections.ArrayList rows, bool center)
		{
			float lineMax = Single.MinValue;
			float lastY = Single.MinValue;
			float totalHeight = 0f;
			for (int i = rows.Count - 1; i >= 0; i--)
			{
				App.Labels.TextLabel item = (App.Labels.TextLabel)rows[i];
				if (item.acts == cfd.LabelKind.LineBreak)
				{
					if (i < rows.Count - 1)
					{
						if (((App.Labels.TextLabel)rows[i + 1]).acts == cfd.LabelKind.Text)
						{
							totalHeight = totalHeight + lineMax;
						}
						else
						{
							totalHeight = totalHeight + this.lineHeight;
						}
					}
					lineMax = Single.MinValue;
					lastY = Single.MinValue;
				}
				else if (item.acts == cfd.LabelKind.Text)
				{
					if (item.actr.Y < lastY)
					{
						totalHeight = totalHeight + lineMax;
						lineMax = Single.MinValue;
					}
					lastY = item.actr.Y;
					if (item.actt.Height > lineMax)
					{
						lineMax = item.actt.Height;
					}
				}
			}
			if (lineMax != Single.MinValue)
			{
				totalHeight = totalHeight + lineMax;
			}
			float offset = 0f;
			if (center)
			{
				offset = (this.area.Height - totalHeight) / 2f;
			}
			else
			{
				offset = this.area.Height - totalHeight;
			}
			for (int j = rows.Count - 1; j >= 0; j--)
			{
				App.Labels.TextLabel label = (App.Labels.TextLabel)rows[j];
				if (label.acts == cfd.LabelKind.Text)
				{
					label.actr.Y = label.actr.Y + offset;
				}
			}
		}

		/// <summary>
		/// Gives the height that the metric formulas scale design units by. It is read through the
		/// context set by Layout and passed through ShapeRenderer.CeilToInt.
		/// </summary>
		private float GetFontHeight(System.Drawing.Font textFont)
		{
			float height = this.context.imethod_0().imethod_2(textFont);
			return Diagram.Rendering2.ShapeRenderer.CeilToInt(height);
		}
	}
}
