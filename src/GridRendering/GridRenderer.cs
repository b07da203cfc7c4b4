/*
 * Auto-fits column widths for a row and column range of a worksheet. RenderCells sets the workbook
 * setting qog to true, runs AutoFitColumns, then sets it back to false. AutoFitColumns walks the
 * sheet's row runs and keeps a per-column maximum pixel width. Filter-button and rotated cells are
 * measured at once with MeasureCellWidth; other texts go through AddTextEntry into per-font
 * groups, which MeasureEntryWidth measures afterwards. Each column with a nonzero result gets its
 * width set and its best-fit flag raised; cells in multi-column merges and in skipped columns
 * never count.
 */
using System;
using System.Collections;
using System.Drawing;

namespace GridRendering
{
	using Graphics = System.Drawing.Graphics;
	internal class GridRenderer
	{
		private static Graphics CreateMeasuringGraphics()
		{
			using (Bitmap bitmap=new Bitmap(100,2000))
			{
				return Graphics.FromImage(bitmap);
			}
		}

		internal static void RenderCells(Spreadsheet5.Worksheet2 sheet,int startRow,int endRow,int startColumn,int endColumn,RenderOptions.RenderFlags flags)
		{
			using (Graphics graphics=GridRenderer.CreateMeasuringGraphics())
			{
				sheet.GetPageSetup().GetWorkbook().GetSettings().qog=true;
				GridRenderer.AutoFitColumns(graphics,sheet,startRow,endRow,startColumn,endColumn,flags);
				sheet.GetPageSetup().GetWorkbook().GetSettings().qog=false;
				return;
			}
		}

		/// <summary>
		/// Font defaults to regular Arial at size 10 when the style has no raw properties;
		/// otherwise the style bits and size come from the format, and the name is resolved through
		/// the workbook.
		/// </summary>
		private static int MeasureCellWidth(Graphics graphics,Formatting3.CellStyle style,string text,int lineSpacing,RectangleF bounds)
		{
			FontStyle fontStyle=FontStyle.Regular;
			int fontSize=10;
			string fontName="Arial";
			if (style.GetPropertiesRaw() != null)
			{
				App.Formatting2.CellFormat format=style.GetPropertiesRaw();
				if (format.IsBold())
				{
					fontStyle |= FontStyle.Bold;
				}
				if (format.IsItalic())
				{
					fontStyle |= FontStyle.Italic;
				}
				if (format.IsDefaultWrap())
				{
					fontStyle |= FontStyle.Strikeout;
				}
				if (format.GetNumberFormat() != k.UnderlineStyle.None)
				{
					fontStyle |= FontStyle.Underline;
				}
				fontName=style.OwnerSheet().GetWorkbook().GetFontNameOrDefault(format.GetFontName());
				fontSize=format.GetFontSizeRounded();
			}
			FontMetrics.TextMetrics2 metrics=Fonts2.FontManager.GetFont(fontName,fontStyle,false);
			int lineHeight=chh.LayoutLine.GetPaddingQuarter(fontName,fontSize,fontStyle);
			int width=0;
			// Angles 0 and 255 count as unrotated; the sign is dropped, so -90 takes the 90 branch
			// below.
			if (style.RotationAngle() != 0 && style.RotationAngle() != 255)
			{
				int angle=Math.Abs(style.RotationAngle());
				if (angle == 90)
				{
					width=FontMetrics.TextMetrics2.MeasureTextSize(fontName,fontSize,Config2.FeatureFlags.atbh(373580),fontStyle).Height;
					return width;
				}
				// horizontal takes width, still 0 here, so only the height term counts: at 45
				// degrees with a height of 20 the result is (int)(20*0.707+6.5)=20, plus the
				// padding.
				int horizontal=width;
				Size size=FontMetrics.TextMetrics2.MeasureTextSize(fontName,fontSize,"qp/",fontStyle);
				int vertical=size.Height;
				double radians=3.1415926535897931*(double)Math.Abs(style.RotationAngle())/180.0;
				width=(int)((double)horizontal*Math.Cos(radians)+(double)vertical*Math.Sin(radians)+6.5);
				return width+lineHeight*4+1;
			}
			// Unrotated width is the sum of glyph advances plus four times the GetPaddingQuarter
			// value plus 1: three glyphs of 7 with a value of 2 give 21+8+1=30.
			int i=0;
			while (i<text.Length)
			{
				width+=(int)metrics.GetGlyphAdvance(text[i],fontSize);
				i++;
			}
			return width+lineHeight*4+1;
		}

		/// <summary>
		/// Returns the widest of the group's stored strings, each measured as in the unrotated case
		/// of MeasureCellWidth but with the group's font; an empty list gives 0.
		/// </summary>
		private static int MeasureEntryWidth(agm.CellTextEntry entry,int lineSpacing,RectangleF bounds)
		{
			int maxWidth=0;
			for (int i=0; i<entry.gxl.Count; i++)
			{
				string text=(string)entry.gxl[i];
				FontMetrics.TextMetrics2 metrics=Fonts2.FontManager.GetFont(entry.gxi,entry.gxk,false);
				int lineHeight=chh.LayoutLine.GetPaddingQuarter(entry.gxi,entry.gxj,entry.gxk);
				int j=lineHeight*4+1;
				for (int k=0; k<text.Length; k++)
				{
					j+=(int)metrics.GetGlyphAdvance(text[k],entry.gxj);
				}
				if (maxWidth<j)
				{
					maxWidth=j;
				}
			}
			return maxWidth;
		}

		/// <summary>
		/// True for a cell on the first row of the grouping address within its column span, or for
		/// one the outline reports as a header cell; the caller adds 20 pixels for such cells.
		/// </summary>
		private static bool HasFilterButton(Spreadsheet5.Worksheet2 sheet,int row,int column)
		{
			if (sheet.Sheet().GroupingCount()>0)
			{
				Geometry3.Extent extent=sheet.Sheet().EnsureGrouping().GetAddress();
				if (row == extent.RowStart && column>=extent.ColumnStart && column<=extent.ColumnEnd)
				{
					return true;
				}
			}
			return sheet.Sheet().EnsureOutline().Count>0 && sheet.Sheet().EnsureOutline().IsHeaderCell(row,column);
		}

		private static void AutoFitColumns(Graphics graphics,Spreadsheet5.Worksheet2 sheet,int startRow,int endRow,int startColumn,int endColumn,RenderOptions.RenderFlags flags)
		{
			int lineSpacing=sheet.GetPageSetup().CellPadding()+sheet.GetPageSetup().GetCharWidth()+2;
			Formatting3.CellStyle defaultStyle=sheet.GetPageSetup().GetDefaultStyle();
			Hashtable skippedColumns=new Hashtable();
			if (flags != null)
			{
				// With WrapText set, columns whose format reports IsHidden() are left out. Null flags
				// skip none.
				for (int i=0; i<sheet.GetCellStore().Count; i++)
				{
					buu.CellFormatBuilder columnFormat=sheet.GetCellStore().GetAt(i);
					if (columnFormat.Index()>=startColumn && columnFormat.Index()<=endColumn && flags.WrapText && columnFormat.IsHidden())
					{
						skippedColumns[columnFormat.Index()]=true;
					}
				}
			}
			Hashtable textEntries=new Hashtable();
			Hashtable widths=new Hashtable();
			RectangleF bounds=new RectangleF(0f,0f,1800f,100f);
			CellRuns.RunCollection runs=sheet.CellStore();
			// Runs are read in stored order and the loop stops at the first run past endRow, so
			// rows must be stored in ascending order; the same holds for columns within a run.
			for (int j=0; j<runs.Count; j++)
			{
				App.Sequencing.EventList run=runs.RunAt(j);
				if (run.trackIndex>=startRow)
				{
					if (run.trackIndex>endRow)
					{
						break;
					}
					ArrayList cells=run.GetEvents();
					for (int k=0; k<cells.Count; k++)
					{
						Evaluation2.Cell cell=(Evaluation2.Cell)cells[k];
						if (cell.GetColumn()>=startColumn)
						{
							if (cell.GetColumn()>endColumn)
							{
								break;
							}
							if (skippedColumns[cell.GetColumn()] == null)
							{
								if (!GridRenderer.IsInMultiColumnMerge(sheet,cell.GetRow(),cell.GetColumn()))
								{
									// Every scanned column gets a 0 entry even when its text is
									// empty; columns still at 0 at the end are not resized.
									if (widths[cell.GetColumn()] == null)
									{
										widths[cell.GetColumn()]=0;
									}
									string text=cell.GetFormattedPart(1,false);
									if (text != null && !(text == ""))
									{
										Formatting3.CellStyle style=cell.ResolveStyle(defaultStyle);
										if (GridRenderer.HasFilterButton(sheet,cell.GetRow(),cell.GetColumn()))
										{
											int width=GridRenderer.MeasureCellWidth(graphics,style,text,lineSpacing,bounds);
											width+=20;
											int current=(int)widths[cell.GetColumn()];
											if (current<width)
											{
												widths[cell.GetColumn()]=width;
											}
										}
										else
										{
											// Rotated text is measured at once and competes
											// directly with the stored maximum instead of going
											// through the font groups.
											if (style.RotationAngle() != 0 && style.RotationAngle() != 255)
											{
												int rotatedWidth=GridRenderer.MeasureCellWidth(graphics,style,text,lineSpacing,bounds);
												int currentWidth=(int)widths[cell.GetColumn()];
												if (currentWidth>=rotatedWidth)
												{
													continue;
												}
												widths[cell.GetColumn()]=rotatedWidth;
												continue;
											}
											ArrayList entries=(ArrayList)textEntries[cell.GetColumn()];
											if (entries == null)
											{
												entries=new ArrayList();
												textEntries[cell.GetColumn()]=entries;
											}
											// A centered cell whose right neighbour is also
											// centered adds nothing. The neighbour's style comes
											// from the next cell if that cell is adjacent and
											// blank. Otherwise it comes from the run's Channel
											// index, falling back to the next column's format when
											// that index is negative or 15, and to the default
											// style if it still is. An adjacent non-blank cell
											// leaves nextStyle null, so the text is added.
											if (style.HorizontalAlignment() == rv.LineStyle.Center && k != run.EventCount()-1)
											{
												Evaluation2.Cell nextCell=run.GetEventAt(k+1);
												Formatting3.CellStyle nextStyle=null;
												if (nextCell.GetColumn() == cell.GetColumn()+1)
												{
													if (nextCell.IsBlank())
													{
														nextStyle=nextCell.ResolveStyle(defaultStyle);
													}
												}
												else
												{
													int styleIndex=run.Channel();
													if (styleIndex<0 || styleIndex == 15)
													{
														buu.CellFormatBuilder nextColumnFormat=sheet.GetCellStore().Find(cell.GetColumn()+1);
														if (nextColumnFormat != null)
														{
															styleIndex=nextColumnFormat.StyleIndex();
														}
													}
													if (styleIndex>=0 && styleIndex != 15)
													{
														nextStyle=sheet.GetPageSetup().Styles().GetStyle(styleIndex);
													}
													else
													{
														nextStyle=defaultStyle;
													}
												}
												if (nextStyle != null && nextStyle.HorizontalAlignment() == rv.LineStyle.Center)
												{
													continue;
												}
											}
											GridRenderer.AddTextEntry(entries,style,text);
										}
									}
								}
							}
						}
					}
				}
			}
			// Second pass: a group's widest string raises the column's stored maximum;
			// widths[column] is present because groups are only created after that column's 0
			// entry.
			IDictionaryEnumerator enumerator=textEntries.GetEnumerator();
			while (enumerator.MoveNext())
			{
				ArrayList entries=(ArrayList)enumerator.Value;
				int column=(int)enumerator.Key;
				int maxWidth=0;
				for (int m=0; m<entries.Count; m++)
				{
					agm.CellTextEntry entry=(agm.CellTextEntry)entries[m];
					int entryWidth=GridRenderer.MeasureEntryWidth(entry,lineSpacing,bounds);
					if (maxWidth<entryWidth)
					{
						maxWidth=entryWidth;
					}
				}
				int storedWidth=(int)widths[column];
				if (maxWidth>storedWidth)
				{
					widths[column]=maxWidth;
				}
			}
			IDictionaryEnumerator enumerator2=widths.GetEnumerator();
			while (enumerator2.MoveNext())
			{
				int columnWidth=(int)enumerator2.Value;
				// Zero means no measured text, so the column keeps its current width and best-fit
				// flag.
				if (columnWidth != 0)
				{
					sheet.SetColumnWidthFromPixelsClamped((int)enumerator2.Key,columnWidth);
					sheet.GetCellStore().GetOrCreate((int)enumerator2.Key).SetBestFit(true);
				}
			}
			return;
		}

		/// <summary>
		/// Adds text to the group whose font name, size and style match those derived here as in
		/// MeasureCellWidth, creating the group when none matches.
		/// </summary>
		private static void AddTextEntry(ArrayList entries,Formatting3.CellStyle style,string text)
		{
			FontStyle fontStyle=FontStyle.Regular;
			int fontSize=10;
			string fontName="Arial";
			if (style.GetPropertiesRaw() != null)
			{
				App.Formatting2.CellFormat format=style.GetPropertiesRaw();
				if (format.IsBold())
				{
					fontStyle |= FontStyle.Bold;
				}
				if (format.IsItalic())
				{
					fontStyle |= FontStyle.Italic;
				}
				if (format.IsDefaultWrap())
				{
					fontStyle |= FontStyle.Strikeout;
				}
				if (format.GetNumberFormat() != k.UnderlineStyle.None)
				{
					fontStyle |= FontStyle.Underline;
				}
				fontName=style.OwnerSheet().GetWorkbook().GetFontNameOrDefault(format.GetFontName());
				fontSize=format.GetFontSizeRounded();
			}
			// For wrapped text only the line with the most characters is kept, the first one
			// winning ties: lines ab, cdef and gh keep cdef.
			if (style.WrapText())
			{
				string[] lines=text.Split(new char[] { '\n' });
				if (lines.Length>1)
				{
					text=((lines[0] == null) ? "" : lines[0]);
					for (int i=1; i<lines.Length; i++)
					{
						if (lines[i] != null && lines[i].Length>text.Length)
						{
							text=lines[i];
						}
					}
				}
			}
			for (int j=0; j<entries.Count; j++)
			{
				agm.CellTextEntry entry=(agm.CellTextEntry)entries[j];
				if (entry.gxi == fontName && entry.gxj == fontSize && entry.gxk == fontStyle)
				{
					// Each group's list stays ordered by descending length, with no duplicates and
					// at most 10 items. The text goes before the first shorter string and after
					// any of equal length, and an 11th item is dropped. Character count only
					// approximates pixel width, so several candidates are kept for
					// MeasureEntryWidth.
					int position=0;
					while (position<entry.gxl.Count)
					{
						string existing=(string)entry.gxl[position];
						if (existing == text)
						{
							return;
						}
						if (existing.Length<text.Length)
						{
							entry.gxl.Insert(position,text);
							if (entry.gxl.Count>10)
							{
								entry.gxl.RemoveAt(10);
								return;
							}
							return;
						}
						else
						{
							position++;
						}
					}
					// Text no longer than any of 10 stored strings is discarded.
					if (entry.gxl.Count<10)
					{
						entry.gxl.Add(text);
						return;
					}
					return;
				}
			}
			agm.CellTextEntry newEntry=new agm.CellTextEntry();
			newEntry.gxi=fontName;
			newEntry.gxj=fontSize;
			newEntry.gxk=fontStyle;
			newEntry.gxl.Add(text);
			entries.Add(newEntry);
		}

		/// <summary>
		/// The first merged region containing the cell decides; a region one column wide, even
		/// across several rows, returns false.
		/// </summary>
		private static bool IsInMultiColumnMerge(Spreadsheet5.Worksheet2 sheet,int row,int column)
		{
			for (int i=0; i<sheet.GetMergedRegions().Count; i++)
			{
				Geometry3.Extent extent=sheet.GetMergedRegions().GetRegion(i);
				if (extent.RowStart <= row && extent.RowEnd>=row && extent.ColumnStart <= column && extent.ColumnEnd>=column)
				{
					return extent.ColumnStart != extent.ColumnEnd;
				}
			}
			return false;
		}
	}
}
