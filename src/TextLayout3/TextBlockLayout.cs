/*
 * Lays out a list of styled text pieces inside a rectangle and draws them through a RenderContext.
 * The pieces are copied into a private list, which LayoutText rewrites in place: pieces are split
 * at newlines and spaces and measured. They are then flowed left to right with wrapping, shifted
 * for horizontal alignment, vertical alignment and a per-line baseline correction, and the union
 * of the text bounds is returned. Draw runs the layout first when it has not happened yet, then
 * draws each text piece at its bounds. _dc is shared by every measuring helper, so it has to be
 * set before any of them run, which LayoutText and Draw both do.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Drawing.Text;
using System.Windows.Forms;
using acl;
using axm;
using Graphics2;
using Legends2;
using Rendering.Text2;

namespace TextLayout3
{
	using Brushes = System.Drawing.Brushes;
	using Graphics = System.Drawing.Graphics;
	/// <summary>
	/// Holds one layout: the region, the alignment, the scale factors and the piece list that the
	/// layout passes rewrite. Piece bounds are in the same coordinates as the region, since flowing
	/// starts at its top-left corner.
	/// </summary>
	class TextBlockLayout
	{
		/// <summary>构造函数
		/// </summary>
		/// <param name="rect">区域位置和大小</param>
		/// <param name="align">文本对齐</param>
		/// <param name="styledText">文本内容</param>
		/// <param name="font">文本字体</param>
		public TextBlockLayout(RectangleF rect, AlignmentSettings align, ILabelCollection styledText, Font font)
			: this(rect, align, styledText, font, 1, 1)
		{
		}
		/// <summary>构造函数
		/// </summary>
		/// <param name="rect">区域位置和大小</param>
		/// <param name="align">文本对齐</param>
		/// <param name="styledText">文本内容</param>
		/// <param name="font">文本字体</param>
		/// <param name="w">文本缩放(水平)</param>
		/// <param name="h">文本缩放(垂直)</param>
		public TextBlockLayout(RectangleF rect, AlignmentSettings align, ILabelCollection styledText, Font font, float w, float h)
		{
			_rect = rect;
			_align = align;

			// The pieces go into a list owned by this object, so the splitting and inserting done
			// during layout change this list and not the caller's collection.
			_styledTextPieces = new ArrayList();
			for (int i = 0; i < styledText.Count; i++)
				_styledTextPieces.Add(styledText[i]);

			// The default font is used only to derive _lineHeight; each piece is measured with its
			// own font.
			_defFont = font;
			// Every measured piece size is multiplied by these factors, horizontally and
			// vertically, before it is placed.
			_w = w;
			_h = h;
		}

		//公共方法
		/// <summary>计算文本输出的粗略实际区域(不包含绘制时的下行内容超出预估的部分)
		/// </summary>
		/// <returns>实际区域</returns>
		public RectangleF LayoutText(RenderContext dc)
		{
			// A region with zero or negative width or height yields an empty result and leaves the
			// pieces untouched.
			if (RectSizeOk() == false) return RectangleF.Empty;
			// Must be assigned before anything is measured, since EvalString and getEmHeight both
			// read _dc.
			_dc = dc;
			// The scaled height of "E" in the default font is the advance used when a line is
			// broken before any text piece has set the line height. The vertical pass also counts
			// it as the height of a blank line.
			_lineHeight = _dc.MeasureString("E", _defFont).Height*_h;      //设置行高
			//1.分配文本内容文本风格属性
			if (_styledTextPieces != null && _styledTextPieces.Count >= 1)
			{
				//1.建立对齐方式对象
				StringFormat strFormat = new StringFormat();
				strFormat.Alignment = _align.Alignment;
				strFormat.LineAlignment = _align.LineAlignment;
				//2.分配文本和段-行属性
				ProcessPieceNewLine(_styledTextPieces);
				// Each alignment case runs the passes in the same order. Flowing sets bounds line
				// by line, and the horizontal and block passes then group lines by comparing
				// bounds.Y. The baseline pass runs last because it moves pieces of one line by
				// different amounts, which the earlier passes could read as line breaks. Near/Near
				// needs no horizontal or block shift.
				if (_align.LineAlignment == StringAlignment.Near)
				{
					if (_align.Alignment == StringAlignment.Near)
					{
						LocatePieceByNewLine(_styledTextPieces);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
					else if (_align.Alignment == StringAlignment.Center)
					{
						LocatePieceByNewLine(_styledTextPieces);
						// true centres each line horizontally.
						AlignPieceByCenterA(_styledTextPieces, true);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
					else
					{
						LocatePieceByNewLine(_styledTextPieces);
						// false right-aligns each line.
						AlignPieceByCenterA(_styledTextPieces, false);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
				}
				else if (_align.LineAlignment == StringAlignment.Far)
				{
					if (_align.Alignment == StringAlignment.Near)
					{
						LocatePieceByNewLine(_styledTextPieces);
						// false selects bottom alignment: the whole block moves down by the height
						// left over in the region.
						LocatePieceByLinePosYD(_styledTextPieces, false);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
					else if (_align.Alignment == StringAlignment.Center)
					{
						LocatePieceByNewLine(_styledTextPieces);
						AlignPieceByCenterA(_styledTextPieces, true);
						LocatePieceByLinePosYD(_styledTextPieces, false);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
					else
					{
						LocatePieceByNewLine(_styledTextPieces);
						AlignPieceByCenterA(_styledTextPieces, false);
						LocatePieceByLinePosYD(_styledTextPieces, false);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
				}
				else
				{
					if (_align.Alignment == StringAlignment.Near)
					{
						LocatePieceByNewLine(_styledTextPieces);
						// true selects vertical centring, moving the block down by half the
						// leftover height.
						LocatePieceByLinePosYD(_styledTextPieces, true);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
					else if (_align.Alignment == StringAlignment.Center)
					{
						LocatePieceByNewLine(_styledTextPieces);
						AlignPieceByCenterA(_styledTextPieces, true);
						LocatePieceByLinePosYD(_styledTextPieces, true);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
					else
					{
						LocatePieceByNewLine(_styledTextPieces);
						AlignPieceByCenterA(_styledTextPieces, false);
						LocatePieceByLinePosYD(_styledTextPieces, true);
						LocatePieceByLinePosYA(_styledTextPieces);
					}
				}
				//3.返回绘图所需的最小范围
				float lfMinX1 = 0;
				float lfMinY1 = 0;
				float lfMinX2 = 0;
				float lfMinY2 = 0;
				// bFirst stays true when there is no text piece, so the result is then a zero
				// rectangle at the origin, the same as Empty.
				bool bFirst = true;
				for (int i = 0; i < _styledTextPieces.Count; i++)
				{
					LegendEntry piece = (LegendEntry)_styledTextPieces[i];
					// Only text pieces count. Space pieces and the full-width newline bounds are
					// skipped, so trailing spaces and line breaks don't widen the result.
					if (piece.GetKind() != LegendEntryKind.kText) continue;
					if (bFirst)
					{
						lfMinX1 = piece.bounds.Left;
						lfMinY1 = piece.bounds.Top;
						lfMinX2 = piece.bounds.Right;
						lfMinY2 = piece.bounds.Bottom;
						bFirst = false;
					}
					else
					{
						if (piece.bounds.Left < lfMinX1) lfMinX1 = piece.bounds.Left;
						if (piece.bounds.Top < lfMinY1) lfMinY1 = piece.bounds.Top;
						if (piece.bounds.Right > lfMinX2) lfMinX2 = piece.bounds.Right;
						if (piece.bounds.Bottom > lfMinY2) lfMinY2 = piece.bounds.Bottom;
					}
				}
				// Marks the pieces as laid out, so Draw doesn't run the passes again over the
				// already split list.
				_locate = true;
				return new RectangleF(lfMinX1, lfMinY1, (lfMinX2 - lfMinX1), (lfMinY2 - lfMinY1));
			}
			return RectangleF.Empty;
		}
		/// <summary>绘制文本
		/// </summary>
		/// <param name="dc">绘图设备</param>
		public void Draw(RenderContext dc)
		{
			// An invalid region draws nothing, matching the early return in LayoutText.
			if (RectSizeOk() == false) return;
			// Drawing goes to dc, which also becomes _dc for the measurements below.
			if (_locate == false) LayoutText(dc);
			_dc = dc;
			foreach (LegendEntry bc in _styledTextPieces)
			{
				if (bc.GetKind() == LegendEntryKind.kText)
				{
					Font font = bc.Font;
					// The cell ascent, cell descent and line spacing of the piece's font are
					// converted from design units to the scale of getEmHeight: metric × em height
					// ÷ design em height.
					float lfDescentGDI = getEmHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
					float lfAscentGDI = getEmHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
					float lfLineSpaceGDI = getEmHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
					// The shift is applied to a local X, so bounds keep their laid-out position.
					float lfDrawX = bc.bounds.X - (lfLineSpaceGDI - lfAscentGDI - lfDescentGDI);

					// The typographic format and a top-left point are used, so bounds.Y serves
					// directly as the top of the drawn text. X is the laid-out left minus the
					// font's leading, which is line spacing minus ascent minus descent.
					StringFormat strFormat = new StringFormat(StringFormat.GenericTypographic);
					// Each piece is drawn in its own font and FontColor; space and newline pieces
					// are never drawn.
					_dc.DrawString(bc.Text, bc.Font, new SolidBrush(bc.FontColor), new PointF(lfDrawX, bc.bounds.Y), strFormat);
				}
			}
		}

		//私有方法
		/// <summary>矩形区域是否有效
		/// </summary>
		private bool RectSizeOk()
		{
			// Both dimensions must be strictly positive; layout and drawing do nothing otherwise.
			if (_rect.Width > 0 && _rect.Height > 0) return true;
			return false;
		}
		/// <summary>段落换行处理
		/// </summary>
		private void ProcessPieceNewLine(ArrayList styledText)
		{
			//若有换行符则分割为多段
			Regex reg = new Regex("\n");   //将字符串按换行符进行分割
			// Each piece whose text holds a newline is replaced by its non-empty segments as kText
			// pieces, with kNewLine pieces between them, all in the original font and colour.
			// Examples: "a", break, "b" gives a, newline, b; text ending in a break gives the text
			// then one newline; a lone break gives one newline; two breaks in a row give two
			// newline pieces.
			for (int i = 0; i < styledText.Count; i++)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				string[] arrString = reg.Split(bc.Text);
				if (arrString.Length > 1)
				{
					for (int j = 0; j < arrString.Length; j++)
					{
						if (arrString[j] != "")
						{
							// Inserting at i pushes the original piece one place right and i
							// follows it, so the original sits at i when it is removed after the
							// loop.
							styledText.Insert(i, new LegendEntry(arrString[j], bc.Font, bc.FontColor, LegendEntryKind.kText));
							i++;
						}
						else if (arrString[j] == "" && j == arrString.Length - 1)
						{
							// A trailing empty segment means the text ended with a newline, which
							// the newline piece already inserted stands for, so nothing more is
							// added.
							break;
						}
						if (j != arrString.Length - 1)
						{
							styledText.Insert(i, new LegendEntry("", bc.Font, bc.FontColor, LegendEntryKind.kNewLine));
							i++;
						}
					}
					// Removing the original and stepping i back makes the loop's increment land on
					// the next original piece, so the inserted pieces are not split again.
					styledText.RemoveAt(i);
					i--;
				}
			}

			//若有上下标格式则分割为多小段
			Regex regSuperSub = new Regex(" ");
			// Each space becomes its own one-character kSuperSubScriptPiece, and the runs between
			// them stay kText. For example, "x2 + y" gives x2, space, +, space, y. Newline pieces
			// have empty text and are left as they are.
			for (int i = 0; i < styledText.Count; i++)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				MatchCollection mc = regSuperSub.Matches(bc.Text);
				if (mc.Count > 0)
				{
					int nPrevIndex = 0;
					for (int j = 0; j < mc.Count; j++)
					{
						// Two spaces in a row, or a space at the start, produce no empty text
						// piece before the space piece.
						if (mc[j].Index > nPrevIndex)
						{
							string sNom = bc.Text.Substring(nPrevIndex, mc[j].Index - nPrevIndex);
							LegendEntry bc1 = new LegendEntry(sNom, bc.Font, bc.FontColor, LegendEntryKind.kText);
							styledText.Insert(i, bc1);
							i++;
						}

						LegendEntry bc2 = new LegendEntry(mc[j].Value, bc.Font, bc.FontColor, LegendEntryKind.kSuperSubScriptPiece);
						styledText.Insert(i, bc2);
						i++;

						nPrevIndex = mc[j].Index + mc[j].Value.Length;
						// A space at the very end leaves nPrevIndex equal to the length, so no
						// empty piece follows it.
						if (j == mc.Count - 1 && nPrevIndex <= bc.Text.Length - 1)
						{
							string sNom = bc.Text.Substring(nPrevIndex, bc.Text.Length - nPrevIndex);
							LegendEntry bc3 = new LegendEntry(sNom, bc.Font, bc.FontColor, LegendEntryKind.kText);
							styledText.Insert(i, bc3);
							i++;
						}
					}
					// The split pieces now sit before the original, which is removed as in the
					// newline pass.
					styledText.RemoveAt(i);
					i--;
				}
			}

			//计算各段的净区域
			StringFormat strFormat = new StringFormat();
			strFormat.FormatFlags = StringFormatFlags.MeasureTrailingSpaces;
			// Every piece gets a size scaled by _w and _h. Text and space pieces get their
			// measured extent, and newline pieces the extent of "E" in their font. A newline's
			// height is the advance used for a line that holds nothing else.
			for (int i = 0; i < styledText.Count; i++)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				if (bc.GetKind() != LegendEntryKind.kNewLine)
				{
					SizeF textSize = EvalString(bc.Text, bc.Font);
					textSize.Width *= _w;
					textSize.Height *= _h;
					bc.size = textSize;
				}
				else
				{
					SizeF textSize = EvalString("E", bc.Font);
					textSize.Width *= _w;
					textSize.Height *= _h;
					bc.size = textSize;
				}
			}
		}
		/// <summary>添换行符
		/// </summary>
		private string[] SplitNewLine(string str, float width, Font font, bool bLineStart)
		{
			// Returns the longest prefix that fits in width, then the rest. If the first character
			// alone is too wide, the result is "" and str, or at a line start that character and
			// the rest. If the whole string fits, the loop never breaks and the result is str and
			// "".
			if (str != null && str.Length >= 1)
			{
				string[] strRet = new string[] { str, "" };

				// A single character is returned whole even when it is wider than width, so a
				// split always makes progress.
				if (str.Length == 1)
				{
					return new string[] { str, "" };
				}
				// Prefixes grow one character at a time, each measured with EvalString without the
				// _w factor, and the first prefix wider than width ends the search. Example: width
				// 50 and ten-unit characters in "abcdef": "abcdef" measures 60, so nFit is 5,
				// giving "abcde" and "f".
				for (int j = 1; j <= str.Length; j++)
				{
					string s = str.Substring(0, j);
					if (EvalString(s, font).Width > width)
					{
						// At a line start, a single too-wide first character is kept on the line.
						// Elsewhere nFit can be 0, so the whole string moves to the next line.
						int nFit = j == 1 && bLineStart ? 1 : j - 1;
						strRet[0] = str.Substring(0, nFit);
						strRet[1] = str.Substring(nFit);
						break;
					}
				}
				return strRet;
			}
			return new string[] { "", "" };
		}
		/// <summary>计算文本区域大小
		/// </summary>
		/// <param name="str">文本</param>
		/// <param name="font">字体</param>
		private SizeF EvalString(string str, Font font)
		{
			// Measures with a layout size of int.MaxValue in both directions, so the available
			// width never wraps the text.
			return EvalString(_dc, str, font, new SizeF(int.MaxValue, int.MaxValue));
		}
		/// <summary>计算文本区域大小
		/// </summary>
		/// <param name="str">文本</param>
		/// <param name="font">字体</param>
		/// <param name="size">最大区域值</param>
		private SizeF EvalString(RenderContext dc, string str, Font font, SizeF size)
		{
			// The font height from the text metrics, rounded up, is the reference for telling
			// one-line from multi-line measurements, below 1.5 times it counting as one line. It
			// is also the height returned for empty input.
			int nMaxHeightByDocument = (int)Math.Ceiling(dc.GetTextMetrics().GetHeight(font));

			//1.以最小高度从右往左扫描,返回实际下笔区域
			if (str != null && str.Length > 0)//根据字符串长度和Style调整矩形
			{
				Regex regexp = new Regex(@"\n\s+$");
				// A one-character string can't match a pattern that needs a newline plus at least
				// one whitespace character, so this branch is taken unless str ends with a newline
				// followed by whitespace.
				if (!regexp.IsMatch(str) && !regexp.IsMatch(str[str.Length - 1].ToString()))
				{
					StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic);
					stringFormat.FormatFlags = stringFormat.FormatFlags | StringFormatFlags.MeasureTrailingSpaces;
					SizeF SizeRectReturn = dc.MeasureString(str, font, size, stringFormat);
					bool bProcess = false;
					// For a measurement shorter than one and a half lines, an ellipsis is appended
					// and the layout width is widened by one font height before measuring again.
					// The width is later derived by the pixel scans in the bProcess branch.
					if (SizeRectReturn.Height < nMaxHeightByDocument * 1.5f)
					{
						str += @"…";
						size.Width += nMaxHeightByDocument;
						SizeRectReturn = dc.MeasureString(str, font, size, stringFormat);
						bProcess = true;
					}
					int nInt = (int)Math.Ceiling(SizeRectReturn.Height);
					if (nInt >= 1 && SizeRectReturn.Width >= 1)
					{
						// The scan bitmap is one tenth of the measured width, at least 10 pixels,
						// and as tall as the measurement. The string is drawn so its measured
						// right edge lands on the bitmap's right edge, so only the last columns of
						// the text are inspected.
						int nMaxWidth = (int)(SizeRectReturn.Width * 0.1);
						if (nMaxWidth < 10) nMaxWidth = 10;
						Bitmap bitmap = new Bitmap(nMaxWidth, nInt);
						Graphics g = Graphics.FromImage(bitmap);
						float lfOldNewWidth = (int)Math.Ceiling(SizeRectReturn.Width);
						if (!bProcess)
						{
							g.Clear(Color.White);
							RectangleF stringRect = new RectangleF(nMaxWidth - lfOldNewWidth, 0, lfOldNewWidth, nInt);
							g.DrawString(str, font, Brushes.Black, stringRect, stringFormat);

							// Columns are scanned from the right, and each blank column takes one
							// unit off the width. The first column with a non-white pixel ends the
							// scan and is counted. Example: measured width 100, bitmap 10 wide,
							// columns 9 and 8 blank and ink in column 7: 100 falls to 97, then
							// goes back to 98.
							for (int m = nMaxWidth - 1; m >= 0; m--)
							{
								lfOldNewWidth--;
								int n;
								for (n = 0; n < nInt; n++)
									if (bitmap.GetPixel(m, n).R != 255) break;
								if (n < nInt)
								{
									lfOldNewWidth++;
									break;
								}
							}
						}
						else
						{
							float lfDrain = lfOldNewWidth;
							g.Clear(Color.White);
							g.DrawString(str, font, Brushes.Black, nMaxWidth - lfDrain, 0, stringFormat);
							// This scan looks only at the middle row of the font height and
							// subtracts one unit per column, including the column where ink is
							// found. lfDrain therefore ends as the measured width minus the number
							// of columns scanned.
							for (int m = nMaxWidth - 1; m >= 0; m--)
							{
								lfDrain--;
								if (bitmap.GetPixel(m, nMaxHeightByDocument / 2).R != 255) break;
							}
							// A second ellipsis is appended, and the same scan on the longer
							// string gives lfTotalWidth.
							str += "…";
							SizeF SizeRectReturnDrain = dc.MeasureString(str, font, size, stringFormat);

							// Computed from the same SizeRectReturn, nMaxWidth1 equals nMaxWidth,
							// so the drawing goes into the same bitmap.
							int nMaxWidth1 = (int)(SizeRectReturn.Width * 0.1);
							if (nMaxWidth1 < 10) nMaxWidth1 = 10;

							float lfTotalWidth = (int)Math.Ceiling(SizeRectReturnDrain.Width);
							g.Clear(Color.White);
							g.DrawString(str, font, Brushes.Black, nMaxWidth1 - lfTotalWidth, 0, stringFormat);
							for (int m = nMaxWidth1 - 1; m >= 0; m--)
							{
								lfTotalWidth--;
								if (bitmap.GetPixel(m, nMaxHeightByDocument / 2).R != 255) break;
							}
							// The result is lfDrain less half the difference between the two
							// scans. Example: lfDrain 60 and lfTotalWidth 72 give 60 − 6 = 54.
							lfOldNewWidth = lfDrain - (lfTotalWidth - lfDrain) / 2;

						}
						if (bitmap != null) bitmap.Dispose();        //释放资源
						if (g != null) g.Dispose();
						// The width comes from the pixel scan, while the height is the measured
						// height rounded up.
						return new SizeF(lfOldNewWidth, nInt);
					}
					// A measurement under one unit in height or width is returned as measured,
					// without a scan.
					return SizeRectReturn;
				}
				else
				{
					// Strings ending with a newline and whitespace are measured by
					// GetTextExtentPointW_Ex with a MeasureTrailingSpaces format. A result taller
					// than one and a half lines is returned unchanged.
					SizeF SizeRectReturn = dc.GetTextExtentPointW_Ex(str, font, new PointF(0, 0), new StringFormat(StringFormatFlags.MeasureTrailingSpaces));//为了得到结尾行高
					if (SizeRectReturn.Height > nMaxHeightByDocument * 1.5f)
					{
						return SizeRectReturn;
					}
					else
					{
						string strSB = @" ";
						// Otherwise str is padded with a space on each side, and its width is the
						// padded measure minus two single-space measures, both taken through this
						// same method. A result of zero or less falls back to a fifth of the font
						// height. Example: padded 40 and space 6 give 28.
						string str1 = strSB + str + strSB;
						SizeF SizeRect = new SizeF(int.MaxValue, int.MaxValue);
						SizeF New1 = EvalString(dc, strSB, font, SizeRect);
						SizeF New2 = EvalString(dc, str1, font, SizeRect);
						float lfInt = New2.Width - 2 * New1.Width > 0 ? New2.Width - 2 * New1.Width : nMaxHeightByDocument / 5f;
						return new SizeF(lfInt, SizeRectReturn.Height);
					}
				}
			}
			// Null or empty text has zero width and one font height.
			return new SizeF(0, nMaxHeightByDocument);
		}
		/// <summary>按"New-line"排放piece(piece换行)
		/// </summary>
		private void LocatePieceByNewLine(ArrayList styledText)
		{
			// Pieces flow from the region's top-left corner. lineHeight holds the tallest piece
			// placed on the current line, and float.MinValue means none yet, in which case a break
			// advances by _lineHeight or by a newline piece's own height.
			PointF currentPosition = _rect.Location;
			float lineHeight = float.MinValue;
			for (int i = 0; i < styledText.Count; i++)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				// maxWidth is the room left on the current line, recomputed for every piece.
				float maxWidth = _rect.Right - currentPosition.X;
				if (bc.GetKind() == LegendEntryKind.kNewLine)
				{
					// A newline piece spans the full region width at the current Y and starts the
					// next line.
					bc.bounds = new RectangleF(_rect.X, currentPosition.Y, _rect.Width, bc.size.Height);
					currentPosition.X = _rect.Location.X;
					currentPosition.Y += lineHeight == float.MinValue ? bc.size.Height : lineHeight;
					lineHeight = float.MinValue;
				}
				else if (bc.GetKind() == LegendEntryKind.kSuperSubScriptPiece)//上下标
				{
					// Space pieces never raise lineHeight. One that does not fit is
					// clamped to the remaining width and ends the line.
					if (bc.size.Width < maxWidth)
					{
						bc.bounds.Location = currentPosition;
						bc.bounds.Size = bc.size;
						currentPosition.X += bc.size.Width;
					}
					else
					{
						bc.size.Width = maxWidth;
						bc.bounds.Location = currentPosition;
						bc.bounds.Size = bc.size;
						currentPosition.X = _rect.X;
						currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
						lineHeight = float.MinValue;
					}
				}
				else if (bc.GetKind() == LegendEntryKind.kText)//文本
				{
					//若测定长度大于最大长度则特殊处理
					LegendEntry prev = null;    //上文
					LegendEntry next = null;    //下文
					if (i > 0) prev = (LegendEntry)styledText[i - 1];
					if (i + 1 < styledText.Count) next = (LegendEntry)styledText[i + 1];
					// Text following a space piece is placed together with the run of
					// text pieces after it. The run stops at the first non-text piece or at the
					// piece that makes it overflow.
					if (prev != null && prev.GetKind() == LegendEntryKind.kSuperSubScriptPiece) //上文为上下标
					{
						// When the piece itself fits, the loop adds the widths of the text pieces
						// after it to lfPreCopareWidth. nIndex ends at the first non-text piece,
						// at the piece whose width pushed the sum past maxWidth, or at the list
						// end.
						if (bc.size.Width <= maxWidth)
						{
							//累计后续连续文本的宽度
							int nIndex = i + 1;
							float lfPreCopareWidth = bc.size.Width;
							for (; nIndex < styledText.Count; nIndex++)
							{
								if (next.GetKind() != LegendEntryKind.kText)
									break;
								next = (LegendEntry)styledText[nIndex];
								if (next.GetKind() != LegendEntryKind.kText)
									break;
								lfPreCopareWidth += next.size.Width;
								if (lfPreCopareWidth > maxWidth)
									break;
							}
							if (lfPreCopareWidth < maxWidth)
							{
								// The whole run fits: its pieces are placed side by side, and i is
								// left on the run's last piece so the outer loop continues after
								// it.
								while (i < nIndex)
								{
									next = (LegendEntry)styledText[i];
									next.bounds.Location = currentPosition;
									next.bounds.Size = next.size;
									if (lineHeight < next.size.Height) lineHeight = next.size.Height;
									currentPosition.X += next.size.Width;
									i++;
								}
								i--;
							}
							else if (lfPreCopareWidth == maxWidth)
							{
								while (i < nIndex)
								{
									next = (LegendEntry)styledText[i];
									next.bounds.Location = currentPosition;
									next.bounds.Size = next.size;
									if (lineHeight < next.size.Height) lineHeight = next.size.Height;
									currentPosition.X += next.size.Width;
									i++;
								}
								i--;
								// An exact fit ends the line, advancing by the tallest piece's
								// height.
								currentPosition.X = _rect.X;
								currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
								lineHeight = float.MinValue;
							}
							else //常态
							{
								if (maxWidth == (_rect.Right - currentPosition.X))
								{
									// When the run overflows, pieces are placed one by one while
									// maxWidth, reduced by each width, stays non-negative. A piece
									// that overflows at the left edge is split against the full
									// region width, with its fitting part inserted before it. One
									// that overflows elsewhere starts a new line and breaks out,
									// and the step back of i makes the outer loop handle that
									// piece again on the new line.
									while (i < nIndex)
									{
										next = (LegendEntry)styledText[i];
										maxWidth -= next.size.Width;
										if (maxWidth < 0)
										{
											if (currentPosition.X == _rect.X)  //左边界
											{
												string[] aftSplitStrings = SplitNewLine(next.Text, _rect.Width, next.Font, true);
												LegendEntry nextnext = new LegendEntry(aftSplitStrings[0], next.Font, next.FontColor, LegendEntryKind.kText);
												nextnext.bounds = new RectangleF(currentPosition, new SizeF(_rect.Width, next.size.Height));
												nextnext.size = nextnext.bounds.Size;
												styledText.Insert(i, nextnext);
												next.Text = aftSplitStrings[1];
												next.size = EvalString(next.Text, next.Font);
												next.size.Width *= _w;
												next.size.Height *= _h;
												if (lineHeight < next.size.Height) lineHeight = next.size.Height;
												currentPosition.X = _rect.X;
												currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
												lineHeight = float.MinValue;
											}
											else //到右边界了
											{
												currentPosition.X = _rect.X;
												currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
												lineHeight = float.MinValue;
												break;
											}
										}
										next.bounds.Location = currentPosition;
										next.bounds.Size = next.size;
										if (lineHeight < next.size.Height) lineHeight = next.size.Height;
										currentPosition.X += next.size.Width;
										i++;
									}
									i--;
								}
								else //折行常态 
								{
									currentPosition.X = _rect.X;
									currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
									lineHeight = float.MinValue;
									i--;
								}
							}
						}
						else //左边界处理
						{
							// The text after a space piece is wider than the room left, so a new
							// line is started first and its height seeded with this piece. The
							// piece is then placed, placed as an exact fit that closes the line,
							// or split against the full line width.
							currentPosition.X = _rect.X;
							currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
							lineHeight = bc.size.Height;
							maxWidth = _rect.Right - currentPosition.X;
							if (bc.size.Width < maxWidth)
							{
								bc.bounds.Location = currentPosition;
								bc.bounds.Size = bc.size;
								currentPosition.X += bc.size.Width;
							}
							else if (bc.size.Width == maxWidth)
							{
								bc.bounds.Location = currentPosition;
								bc.bounds.Size = bc.size;
								currentPosition.X = _rect.X;
								currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
								lineHeight = float.MinValue;
							}
							else
							{
								// The fitting part becomes a new piece inserted at i, with the
								// remaining line width as its width. The original keeps the rest,
								// is re-measured and scaled, and, now one place later, is placed
								// on the next line by the next iteration.
								string[] aftSplitStrings = SplitNewLine(bc.Text, maxWidth, bc.Font, true);
								LegendEntry nextnext = new LegendEntry(aftSplitStrings[0], bc.Font, bc.FontColor, LegendEntryKind.kText);
								nextnext.bounds = new RectangleF(currentPosition, new SizeF(maxWidth, bc.size.Height));
								nextnext.size = nextnext.bounds.Size;
								styledText.Insert(i, nextnext);
								bc.Text = aftSplitStrings[1];
								bc.size = EvalString(bc.Text, bc.Font);
								bc.size.Width *= _w;
								bc.size.Height *= _h;
								if (lineHeight < bc.size.Height) lineHeight = bc.size.Height;
								currentPosition.X = _rect.X;
								currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
								lineHeight = float.MinValue;
							}
						}
					}
					else //常规排放
					{
						// Exactly filling the line ends it, so X returns to the line start and Y
						// advances.
						if (bc.size.Width < maxWidth)
						{
							bc.bounds.Location = currentPosition;
							bc.bounds.Size = bc.size;
							if (lineHeight < bc.size.Height) lineHeight = bc.size.Height;
							currentPosition.X += bc.size.Width;
						}
						else if (bc.size.Width == maxWidth)
						{
							bc.bounds.Location = currentPosition;
							bc.bounds.Size = bc.size;
							if (lineHeight < bc.size.Height) lineHeight = bc.size.Height;
							currentPosition.X = _rect.X;
							currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
							lineHeight = float.MinValue;
						}
						else
						{
							// Text is split against the room left. Away from the line start the
							// first part can be empty when even one character doesn't fit, and the
							// whole text then moves on. The shortened original, now one place
							// later, is laid out by the next iteration.
							string[] aftSplitStrings = SplitNewLine(bc.Text, maxWidth, bc.Font, currentPosition.X == _rect.X);
							LegendEntry nextnext = new LegendEntry(aftSplitStrings[0], bc.Font, bc.FontColor, LegendEntryKind.kText);
							nextnext.bounds = new RectangleF(currentPosition, new SizeF(maxWidth, bc.size.Height));
							// The split piece's size is set to its bounds, so the horizontal pass
							// counts it as filling the rest of the line.
							nextnext.size = nextnext.bounds.Size;
							styledText.Insert(i, nextnext);
							bc.Text = aftSplitStrings[1];
							bc.size = EvalString(bc.Text, bc.Font);
							bc.size.Width *= _w;
							bc.size.Height *= _h;
							if (lineHeight < bc.size.Height) lineHeight = bc.size.Height;
							currentPosition.X = _rect.X;
							currentPosition.Y += lineHeight == float.MinValue ? _lineHeight : lineHeight;
							lineHeight = float.MinValue;
						}
					}
				}
			}
		}
		/// <summary>居中或右对齐Piece排列
		/// </summary>
		/// <param name="bLeftMost">true为居中，false为右对齐</param>
		private void AlignPieceByCenterA(ArrayList styledText, bool bLeftMost)
		{
			// A line ends when a non-newline piece's Y is greater than the previous one. Space
			// pieces after a line's last text piece are left out of its width, and only
			// kText pieces are moved. For example, rect width 200 and line width 120 give an
			// offset of 40 centred or 80 right-aligned.
			int nStartIndex = 0;                          //索引
			// lfY starts at float.MaxValue, so the first piece never closes a line. Newline pieces
			// are skipped entirely and contribute neither width nor a line change.
			float lfY = float.MaxValue;
			float lfAccuWidth = 0;
			for (int i = 0; i < styledText.Count; i++)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				if (bc.GetKind() != LegendEntryKind.kNewLine)
				{
					if (bc.bounds.Y > lfY)
					{
						int j = i - 1;
						// Walks back from the last piece of the finished line, stopping at its
						// last text piece and never reaching nStartIndex itself, and takes
						// trailing space widths off the line width.
						for (; j > nStartIndex; j--)
						{
							LegendEntry bc0 = (LegendEntry)styledText[j];
							if (bc0.GetKind() == LegendEntryKind.kText) break;
							if (bc0.GetKind() == LegendEntryKind.kSuperSubScriptPiece) lfAccuWidth -= bc0.size.Width;
						}
						float OffsetX = 0;
						if (bLeftMost)
						{
							OffsetX = (_rect.Width - lfAccuWidth) / 2.0f;
						}
						else
						{
							OffsetX = _rect.Width - lfAccuWidth;
						}
						// Only kText pieces are shifted; space pieces keep their flowed X, and
						// they are neither drawn nor counted in LayoutText's bounds.
						for (int k = nStartIndex; k < i; k++)
						{
							LegendEntry bc1 = (LegendEntry)styledText[k];
							if (bc1.GetKind() == LegendEntryKind.kText)
								bc1.bounds.X += OffsetX;
						}
						lfAccuWidth = 0;
						nStartIndex = i;
					}
					lfAccuWidth += bc.size.Width;
					lfY = bc.bounds.Y;
				}
			}
			// The last line has no following piece to close it, so it is measured and shifted here
			// the same way.
			int jendedflagX = styledText.Count - 1;
			for (; jendedflagX > nStartIndex; jendedflagX--)
			{
				LegendEntry bc = (LegendEntry)styledText[jendedflagX];
				if (bc.GetKind() == LegendEntryKind.kText) break;
				if (bc.GetKind() == LegendEntryKind.kSuperSubScriptPiece) lfAccuWidth -= bc.size.Width;
			}
			float mendoffsetX = 0;
			if (bLeftMost)
			{
				mendoffsetX = (_rect.Width - lfAccuWidth) / 2.0f;
			}
			else
			{
				mendoffsetX = _rect.Width - lfAccuWidth;
			}
			for (int k = nStartIndex; k < styledText.Count; k++)
			{
				LegendEntry bc1 = (LegendEntry)styledText[k];
				if (bc1.GetKind() == LegendEntryKind.kText) bc1.bounds.X += mendoffsetX;
			}
		}
		/// <summary>按基线校正top调整Piece垂直位置
		/// </summary>
		private void LocatePieceByLinePosYA(ArrayList styledText)
		{
			// Where the text pieces on a line differ in height, every text piece except the
			// tallest ('it', the first to reach the maximum) moves down by (tallest ascent − own
			// ascent − tallest leading) × _h. For example, 18 − 11 − 1 with _h 1 gives +6. Space
			// pieces and newlines are skipped.
			int nStartIndex = 0;						//起始索引
			// lfPrevMinHeight and lfPrevMaxHeight track the shortest and tallest text piece on the
			// current line and are reset when bounds.Y increases. it points at the first piece
			// that reached the maximum.
			float lfPrevMinHeight = float.MaxValue;
			float lfPrevMaxHeight = float.MinValue;
			float lfPrevY = float.MaxValue;
			LegendEntry it = null;						//上下文中高度最大的Piece
			for (int i = 0; i < styledText.Count; i++)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				if (bc.GetKind() == LegendEntryKind.kNewLine) continue;
				else if (bc.GetKind() == LegendEntryKind.kSuperSubScriptPiece) continue;
				else if (bc.GetKind() == LegendEntryKind.kText)
				{
					if (bc.bounds.Y > lfPrevY)	//本文Y值大于上文Y值，说明换行
					{
						// A line whose text pieces all share one height needs no correction.
						if (lfPrevMinHeight != lfPrevMaxHeight)//上下文中不全是一个高度
						{
							Font font = it.Font;      //获得上下文中最大行PIECE的FONT属性
							float lfAscent = getEmHeight(font) * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
							float lfDescent = getEmHeight(font) * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
							float lfLineSpace = getEmHeight(font) * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
							// ApostropheY is the tallest font's leading: line spacing minus cell
							// ascent minus cell descent, all scaled by getEmHeight.
							float ApostropheY = lfLineSpace - lfAscent - lfDescent;
							for (int j = nStartIndex; j < i; j++)
							{
								LegendEntry bc1 = (LegendEntry)styledText[j];
								if (bc1.GetKind() == LegendEntryKind.kText && bc1 != it)//从本次换行起始索引循环到上次文本行尾
								{
									Font Font1 = bc1.Font;
									float lfEm1 = getEmHeight(Font1);
									float lfAscent1 = lfEm1 * Font1.FontFamily.GetCellAscent(Font1.Style) / Font1.FontFamily.GetEmHeight(Font1.Style);
									bc1.bounds.Y += (lfAscent - lfAscent1 - ApostropheY) * _h;
								}
							}
						}
						nStartIndex = i;
						lfPrevMinHeight = float.MaxValue;
						lfPrevMaxHeight = float.MinValue;
					}
					lfPrevY = bc.bounds.Y;
					if (bc.size.Height < lfPrevMinHeight) lfPrevMinHeight = bc.size.Height;
					if (bc.size.Height > lfPrevMaxHeight)
					{
						lfPrevMaxHeight = bc.size.Height;
						it = bc;
					}
				}
			}
			//处理到达PieceList尾部的情况
			if (lfPrevMinHeight != lfPrevMaxHeight && lfPrevMinHeight != float.MaxValue && lfPrevMaxHeight != float.MinValue && it != null)
			{
				Font font = it.Font;
				float lfEm = getEmHeight(font);
				float lfAscent = lfEm * font.FontFamily.GetCellAscent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				float lfDescent = lfEm * font.FontFamily.GetCellDescent(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				float lfLineSpace = lfEm * font.FontFamily.GetLineSpacing(font.Style) / font.FontFamily.GetEmHeight(font.Style);
				float ApostropheY = lfLineSpace - lfAscent - lfDescent;
				for (int j = nStartIndex; j < styledText.Count; j++)
				{
					LegendEntry bc1 = (LegendEntry)styledText[j];
					if (bc1.GetKind() == LegendEntryKind.kText && bc1 != it)
					{
						Font Font1 = bc1.Font;
						float lfEm1 = getEmHeight(Font1);
						float lfAscent1 = lfEm1 * Font1.FontFamily.GetCellAscent(Font1.Style) / Font1.FontFamily.GetEmHeight(Font1.Style);
						bc1.bounds.Y += (lfAscent - lfAscent1 - ApostropheY) * _h;
					}
				}
			}
		}
		/// <summary>按文本上边界调整Piece垂直位置
		/// </summary>
		/// <param name="bLeftAlign">true为垂直居中，false为底部对齐</param>
		private void LocatePieceByLinePosYD(ArrayList styledText, bool bLeftAlign)
		{
			// Pieces are scanned from the end to total the block height. Each text line adds the
			// height of its tallest text piece, and a line is closed when bounds.Y drops while
			// scanning backwards.
			float lfPrevMaxHeight = float.MinValue;
			float lfPreY = float.MinValue;
			float lfAccumHeight = 0;
			for (int i = styledText.Count - 1; i >= 0; i--)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				if (bc.GetKind() == LegendEntryKind.kNewLine)
				{
					// A newline adds the line after it when that line starts with a text piece,
					// otherwise _lineHeight as for a blank line; a newline at the very end adds
					// nothing. The else belongs to the inner if.
					if (i < styledText.Count - 1)
						if (((LegendEntry)styledText[i + 1]).GetKind() == LegendEntryKind.kText)
							lfAccumHeight += lfPrevMaxHeight;
						else lfAccumHeight += _lineHeight;
					lfPrevMaxHeight = float.MinValue;
					lfPreY = float.MinValue;
				}
				else if (bc.GetKind() == LegendEntryKind.kText)
				{
					if (bc.bounds.Y < lfPreY)
					{
						lfAccumHeight += lfPrevMaxHeight;
						lfPrevMaxHeight = float.MinValue;
					}
					lfPreY = bc.bounds.Y;
					if (bc.size.Height > lfPrevMaxHeight)
						lfPrevMaxHeight = bc.size.Height;
				}
			}
			// The first line has no earlier piece to close it, so its height is added after the
			// loop.
			if (lfPrevMaxHeight != float.MinValue) lfAccumHeight += lfPrevMaxHeight;

			// Example: region height 100 and two lines of 20 give a total of 40, so centring
			// shifts by 30 and bottom alignment by 60. A block taller than the region gets a
			// negative shift.
			float offsetY;
			if (bLeftAlign)
			{
				offsetY = (_rect.Height - lfAccumHeight) / 2.0f;
			}
			else
			{
				offsetY = _rect.Height - lfAccumHeight;
			}
			// Only kText pieces move, as in the horizontal pass.
			for (int i = styledText.Count - 1; i >= 0; i--)
			{
				LegendEntry bc = (LegendEntry)styledText[i];
				if (bc.GetKind() == LegendEntryKind.kText)
					bc.bounds.Y += offsetY;
			}
		}
		/// <summary>取得字体的em高(按放大倍数处理)
		/// </summary>
		private float getEmHeight(Font font)
		{
			// Rounds the font height from _dc's text metrics up to a whole number, so every
			// ascent, descent and leading derived from it uses the same integer em height; _dc
			// must already be set.
			return (int)Math.Ceiling(_dc.GetTextMetrics().GetHeight(font));
		}
		/// <summary>
		/// The layout region; pieces flow from its top-left corner, and alignment offsets are
		/// computed against its size.
		/// </summary>
		private RectangleF _rect;
		/// <summary>
		/// Measuring and drawing device, set by LayoutText and by Draw.
		/// </summary>
		private RenderContext _dc;
		private AlignmentSettings _align;
		/// <summary>
		/// The working list of pieces, split, measured and positioned in place by LayoutText.
		/// </summary>
		private ArrayList _styledTextPieces;
		private Font _defFont;
		/// <summary>
		/// Height of "E" in _defFont scaled by _h, set by LayoutText.
		/// </summary>
		private float _lineHeight;
		private float _w;
		private float _h;
		/// <summary>
		/// Set once LayoutText has positioned the pieces; Draw runs the layout only while it is
		/// false.
		/// </summary>
		private bool _locate;

	}

}
