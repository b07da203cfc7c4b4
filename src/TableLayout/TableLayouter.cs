/*
 * Splits one visible sheet into printable pages and appends one page record per kept block to the
 * public pages list. The used range comes from cells that have a value or a border, merged regions
 * with content, and printable drawings. Render stores the options and the default style, and
 * LayoutPage picks the sheet. A chart sheet gets one full-paper page. Any other sheet goes through
 * InitializeSheet and then LayoutArea, once per print area or once for the whole used range.
 * LayoutArea calls ComputeBounds, which may set scale and the title ranges, before the break and
 * offset helpers that read them, so that order has to stay.
 */
using bk = Cells4;
using System;
using System.Collections;
using System.Drawing;

using App.Ranges2;
using App.Sequencing;
using Rendering3;
using Grouping;
using Spreadsheet3;
using App.Printing;
using Evaluation2;
using Formatting3;
using Geometry3;
using Limits;
using Spreadsheet5;
using App.Formatting2;
using CellRuns;
using Geometry4;
using PageLayout;

namespace TableLayout
{
	using PageItem = cks.PageItem;
	internal class TableLayouter
	{
		/// <summary>
		/// Source of the sheets and the default style, and is told through OnPageAdded about every
		/// page that is added.
		/// </summary>
		private agw.Workbook2 workbook;
		private afe.Workbook2 runtimeWorkbook;
		private Sheet sheet;
		private Worksheet2 worksheet;
		/// <summary>
		/// Position of the sheet being laid out; each page record gets a copy of it.
		/// </summary>
		private int pageIndex;
		private double baseOffset;
		private Hashtable cache;
		/// <summary>
		/// Two factors, horizontal in [0] and vertical in [1]. They are set by ComputeBounds or by
		/// the fit-to-width loop and are multiplied into every column width and row height.
		/// </summary>
		private double[] scale;

		/// <summary>
		/// Used range as inclusive indices. -1 means nothing was found, and LayoutPage then
		/// produces no pages.
		/// </summary>
		internal int firstRow;
		internal int lastRow;
		internal int firstColumn;
		internal int lastColumn;

		/// <summary>
		/// Paper size is in inches (margins multiply it by 2.54), and content size is in points
		/// (inch sums times 72).
		/// </summary>
		private double paperWidth;
		private double paperHeight;
		private double contentWidth;
		private double contentHeight;

		/// <summary>
		/// Header and footer margins in cm, copied onto every page.
		/// </summary>
		private double headerMargin;
		private double footerMargin;

		/// <summary>
		/// Workbook default style, set by Render. Border checks compare cell styles against it.
		/// </summary>
		private CellStyle defaultStyle = null;

		/// <summary>
		/// Merged regions of the current sheet, sorted. InitializeSheet rebuilds them for every
		/// sheet.
		/// </summary>
		private ArrayList regions = null;

		/// <summary>
		/// Title ranges start at -1, meaning there are no titles. ComputeBounds fills them through
		/// the two parse helpers. The vertical pair is summed with row heights and the horizontal
		/// pair with column widths.
		/// </summary>
		private int verticalTitleStart = -1;

		private int verticalTitleEnd = -1;

		private int horizontalTitleStart = -1;

		private int horizontalTitleEnd = -1;

		/// <summary>
		/// Drawings of the current sheet. FindLastRow loads this list and NeedsPageBreak reads it.
		/// </summary>
		private ArrayList drawingItems = null;

		private int breakIndex = -1;

		private SizeF paperSizePixels;// paper size in pixels
		/// <summary>
		/// Margins in cm, read from the page setup in InitializeSheet.
		/// </summary>
		private double leftMargin;
		private double topMargin;
		private double rightMargin;
		private double bottomMargin;

		/// <summary>
		/// Output: page records appended in layout order, kept across Render calls.
		/// </summary>
		public ArrayList pages = new ArrayList();

		internal ArrayList extraItems = null;

		// drawings of each sheet
		private Hashtable drawingsBySheet;

		/// <summary>
		/// Options given to Render. Several checks treat null as the paginated,
		/// not-sized-to-content case.
		/// </summary>
		internal boh.ExportOptions renderOptions = null;

		/// <summary>
		/// Set to true by CollectDrawings when a drawing's content kind is Header.
		/// </summary>
		private bool hasHeaderItem = false;

		/// <summary>
		/// Extents to lay out. It stays null when there is no print area, and it is a single extent
		/// in non-paginated mode.
		/// </summary>
		private ArrayList printAreas;

		/// <summary>
		/// Builds a PageMetrics for each drawing that is neither deleted nor a note, and stores the
		/// list in drawingsBySheet under the sheet, replacing any earlier list. The used-range code
		/// later reads that list.
		/// </summary>
		private void CollectDrawings(Sheet targetSheet)
		{
			gl.ItemList items=targetSheet.LinksOrNull();
			ArrayList drawings=new ArrayList();
			if(items!=null)
			{
				for ( int i=0;i< items.Count;i++ )
				{
					bwf.DrawingObject drawing=items.ItemAt(i);
					if(!drawing.IsDeleted() && drawing.GetKind() != bwq.ItemKind.Note)
					{
						PageMetrics metrics=new PageMetrics(drawing,i,null);

						if (metrics.GetContent()==bwq.ItemKind.Header)
							hasHeaderItem = true;

						// Child metrics are attached to the group before the group is added, so a
						// page sees the whole tree through the parent.
						if(metrics.GetContent()==bwq.ItemKind.Group)
						{
							// a group holds further drawings
							CollectGroupChildren(metrics,(ShapeGroup)(object)drawing,0.0,0.0,metrics.Right,metrics.Bottom);
						}
						if(!drawing.IsDeleted())
							drawings.Add(metrics);
					}
				}
			}
			drawingsBySheet[targetSheet]=drawings;
		}

		/// <summary>
		/// Gives each child bounds by scaling its anchor coordinates by extent/4000. For example,
		/// anchor left 1000, horizontalExtent 200 and baseLeft 10 give Left = 10 + 1000*200/4000 =
		/// 60. Only Top and Left get the base offset. A nested group recurses with the child's
		/// Top/Left as base and its Right/Bottom as extents.
		/// </summary>
		private void CollectGroupChildren(PageMetrics parent,ShapeGroup group,double baseTop,double baseLeft,double horizontalExtent,double verticalExtent)
		{
			for( int i=0;i<group.GetChildren().Count;i++ )
			{
				bwf.DrawingObject child =(bwf.DrawingObject) group.GetChildren()[i];
				PageMetrics childMetrics = new PageMetrics(child,i,null);

				if( childMetrics!=null )
				{
					childMetrics.Top = baseTop+child.GetAnchor().GetBounds().GetTop()*verticalExtent/4000;
					childMetrics.Left = baseLeft+child.GetAnchor().GetBounds().GetLeft()*horizontalExtent/4000;
					childMetrics.Right = child.GetAnchor().GetBounds().GetRight()*horizontalExtent/4000;
					childMetrics.Bottom = child.GetAnchor().GetBounds().GetBottom()*verticalExtent/4000;
					parent.Children.Add(childMetrics);
					// Recursion
					if(child.GetKind()==bwq.ItemKind.Group)
						CollectGroupChildren(childMetrics,(ShapeGroup)(object)child,childMetrics.Top,childMetrics.Left,childMetrics.Right,childMetrics.Bottom);
				}
			}
		}

		/// <summary>
		/// Fills the used-range fields. firstColumn comes from a helper, lastRow from FindLastRow
		/// over the whole grid (regions and drawings included), and lastColumn from
		/// ComputeLastColumn. If either end is negative it returns before setting firstRow, which
		/// InitializeSheet left at -1, so LayoutPage skips the sheet.
		/// </summary>
		private void ComputeUsedRange(Sheet targetSheet)
		{
			firstColumn=DrawingHelpers.GetMinimumHeight(targetSheet,regions);
			lastRow=FindLastRow(true,0,0,65535,255);
			ComputeLastColumn();
			if(lastRow<0)
				return;
			if(lastColumn<0)
				return;

			// A modified print area supplies the starting row through the helper; otherwise the
			// scan starts at row 0.
			if(sheet.ActiveRows().GetPrintAreaModified())
				firstRow=DrawingHelpers.GetMinimumWidth(sheet,regions);
			else
				firstRow=0;

			int index=0;
			index=firstRow;
			// Each leading zero-size row pushes firstRow down by one. For example, rows 0-2 of
			// size zero and row 3 nonzero give firstRow 3. The next loop trims trailing zero-size
			// rows from lastRow the same way.
			for(;index<=lastRow;index++)
			{
				if(sheet.SheetData().GetColumnWidth(index)!=0.00)
				{
					break;
				}
				firstRow=index+1;
			}

			index=lastRow;
			for(;index>=firstRow;index--)
			{
				if(sheet.SheetData().GetColumnWidth(index)!=0.00)
				{
					break;
				}
				lastRow=index-1;
			}

			if(lastColumn==-1)
			{
				return;
			}

			index=firstColumn;
			for(;index<=lastColumn;index++)
			{
				// Negative indices are skipped, so a negative firstColumn only moves once the loop
				// reaches column 0. If column 0 has zero width, firstColumn becomes 1.
				if(index>=0)
				{
					if(sheet.SheetData().GetColumnRawWidth(index)!=0.00)
					{
						break;
					}
					firstColumn=index+1;
				}
			}

			index=lastColumn;
			for(;index>=firstColumn;index--)
			{
				if(index>=0)
				{
					if(sheet.SheetData().GetColumnRawWidth(index)!=0.00)
					{
						break;
					}
					lastColumn=index-1;
				}
			}
		}

		/// <summary>
		/// Resets the sheet, the print areas and the vertical titles, and reads the paper size. For
		/// chart kinds it uses the page setup of the first window. Regions, scale, margins and
		/// horizontal titles keep whatever an earlier call left.
		/// </summary>
		private void InitializeChartSheet(Sheet targetSheet)
		{
			sheet=targetSheet;
			printAreas = null;
			worksheet=sheet.SheetData();
			verticalTitleStart=-1;
			verticalTitleEnd=-1;

			PageSetup setup=sheet.ActiveRows();

			if(sheet.Kind() == agc.ChunkKind.Chart )
			{
				setup=sheet.Windows().GetAt(0).GetPageSetup();
			}

			DrawingHelpers.GetPaperSize(setup,out paperWidth,out paperHeight);
		}

		/// <summary>
		/// Order matters here. Drawings and sorted regions must exist before ComputeUsedRange,
		/// because FindLastRow and ComputeLastColumn read both. The used-range fields are reset to
		/// -1 just before the scan.
		/// </summary>
		private void InitializeSheet(Sheet targetSheet)
		{
			sheet=targetSheet;
			printAreas = null;
			worksheet=targetSheet.SheetData();
			verticalTitleStart=-1;
			verticalTitleEnd=-1;

			PageSetup setup=targetSheet.ActiveRows();

			DrawingHelpers.GetPaperSize(setup,out paperWidth,out paperHeight);
			// When the sheet has charts, every formula cell gets flag value 2 before layout.
			if(targetSheet.charts!=null)
			{
				for(int row=0;row<worksheet.CellStore().Count;row++)
				{
					EventList cells = worksheet.CellStore().RunAt(row);
					for(int i=0;i<cells.EventCount();i++)
					{
						Cell cell = cells.GetEventAt(i);
						if(cell.IsFormula())
							cell.SetFlags(2);
					}
				}
			}

			CollectDrawings(targetSheet);
			RegionList shapes=targetSheet.SheetData().GetMergedRegions();
			regions = new ArrayList( shapes.Count );
			int i2;
			for ( i2=0;i2<shapes.Count;i2++)
				regions.Add( new Region2(shapes.GetRegion(i2)) );
			regions.Sort();

			// Content area is derived from the paper size, so GetPaperSize has to run first.
			DrawingHelpers.GetContentArea(targetSheet,out contentWidth,out contentHeight,paperWidth,paperHeight);

			headerMargin=setup.GetHeaderMarginCm();
			footerMargin=setup.GetFooterMarginCm();
			leftMargin=setup.GetLeftMarginCm();
			rightMargin=setup.GetRightMarginCm();
			topMargin=setup.GetTopMarginCm();
			bottomMargin=setup.GetBottomMarginCm();

			firstRow=-1;lastRow=-1;
			firstColumn=-1;lastColumn=-1;
			string printArea=setup.GetPrintArea();

			ComputeUsedRange(targetSheet);
			// In non-paginated mode one extent spans the used cells, and the paper grows to fit
			// it. For example, column ratios summing to 5 and margins of 2 cm + 2 cm give
			// contentWidth 360 pt and paperWidth 5 + 4/2.54 ≈ 6.57 in. The early return skips the
			// print-area parse.
			if(renderOptions!=null && !renderOptions.IsPaginated())
			{
				Extent extent=new Extent();
				extent.RowStart = worksheet.GetFirstUsedRow();
				extent.ColumnStart = worksheet.GetMinColumnIndex();
				extent.RowEnd = worksheet.GetLastRowIndexBefore(0);
				extent.ColumnEnd = worksheet.GetLastColumnIndexOrDefault(0);
				printAreas=new ArrayList();
				printAreas.Add(extent);
				// real w and h
				double size =0;
				for(int i=extent.ColumnStart;i<=extent.ColumnEnd;i++)
					size+=worksheet.GetColumnWidthRatio(i);
				contentWidth = size*72;
				size+= (leftMargin+rightMargin)/2.54;
				paperWidth=size;

				size =0;
				for(int i=extent.RowStart;i<=extent.RowEnd;i++)
					size+=worksheet.GetColumnWidthInInchesOf(i);
				contentHeight=size*72;
				size+= (topMargin+bottomMargin)/2.54;
				paperHeight=size;
				return;
			}
			// A print area is parsed into extents only when the string is non-empty; otherwise
			// printAreas stays null.
			if (printArea != null && printArea != "")
				printAreas = DrawingHelpers.ParseCellList(printArea, targetSheet);
		}

		/// <summary>
		/// A cell counts as visible when it is not blank, or when HasAnyBorder finds a border
		/// against baseStyle. A null cell is not visible.
		/// </summary>
		private static bool IsVisibleCell(Cell cell,CellStyle baseStyle)
		{
			if(cell==null)
				return false;
			if(cell.GetValueKind()!=bk.CellKind.Blank)
				return true;
			CellStyle style=cell.GetStyle();
			if(style!=null && DrawingHelpers.HasAnyBorder(style,baseStyle))
				return true;
			return false;
		}

		/// <summary>
		/// Scans rows Line..Width that have nonzero size, crossed with columns Column..Height that
		/// have nonzero raw width. It returns true at the first visible cell.
		/// </summary>
		private bool RegionHasContent(Sheet targetSheet,Region2 region,CellStyle baseStyle)
		{
			for(int i=region.Line;i<=region.Width;i++)
				if(targetSheet.SheetData().GetColumnWidth(i)!=0.00)
					for(int j=region.Column;j<=region.Height;j++)
						if(targetSheet.SheetData().GetColumnRawWidth(j)!=0.00 && IsVisibleCell(targetSheet.SheetData().FindCell(i,j),baseStyle))
							return true;
			return false;
		}

		/// <summary>
		/// Scans cell runs from the last to the first; each run's trackIndex is its row. The scan
		/// stops below startRow. It only considers rows up to maxRow with nonzero size, and the
		/// first row with a visible cell ends the scan. Regions and then printable drawings may
		/// push the result further down. As a side effect it loads drawingItems for the sheet.
		/// </summary>
		private int FindLastRow(bool includeRegions,int startRow,int startColumn,int maxRow,int maxColumn)
		{
			int result=-1;
			Worksheet2 data=sheet.SheetData();
			RunCollection rows=data.CellStore();
			for( int i=rows.Count-1;i>=0;i--)
			{
				EventList cells = rows.RunAt(i);

				if(cells.trackIndex < startRow)
					break;

				if(cells.trackIndex <= maxRow && sheet.SheetData().GetColumnWidth(cells.trackIndex)!=0.0d)
				{
					for(int j=0;j<cells.EventCount();j++)
					{
						Cell cell=cells.GetEventAt(j);
						if(cell.GetColumn() >= startColumn)
						{
							// Breaking at a column past maxColumn treats any later cells in the
							// run as lying further right.
							if(cell.GetColumn() > maxColumn)
							{
								break;
							}

							if(data.GetColumnRawWidth(cell.GetColumn())!=0.0)
							{
								if(cell.GetValueKind()!=bk.CellKind.Blank)
								{
									result=cell.GetRow();
									break;
								}
								CellStyle style=cell.GetStyle();
								if(style!=null && DrawingHelpers.HasAnyBorder(style,defaultStyle))
								{
									result=cell.GetRow();
									break;
								}
							}
						}
					}
					if(result!=-1)
					{
						break;
					}
				}
			}

			// Without regions, nothing can raise a result that already equals maxRow. This return
			// also leaves drawingItems as it was.
			if( !includeRegions && result == maxRow)
				return result;
			if( regions!=null && regions.Count >0)
			{
				// Takes only the first region, in reverse sorted order, that has content and ends
				// below the current result.
				if( includeRegions )
				{
					for( int i=regions.Count-1;i>=0;i--)
					{
						Region2 region = (Region2)regions[i];
						if(RegionHasContent(sheet, region, defaultStyle) && result< region.Width )
						{
							result = region.Width;
							break;
						}
					}
				}
				else
				{
					// Raises the result to the largest end row among the regions that overlap the
					// startRow..maxRow by startColumn..maxColumn window.
					for( int i=regions.Count-1;i>=0;i--)
					{
						Region2 region = (Region2)regions[i];
						if(region.Line<=maxRow && region.Width>=startRow && region.Column<=maxColumn && region.Height>=startColumn &&
							region.Width > result )
							result = region.Width;
					}
				}
			}
			drawingItems = (ArrayList)drawingsBySheet[sheet];
			if(drawingItems!=null && drawingItems.Count >0)
			{
				int bottom=0;
				for(int i=0;i<drawingItems.Count;i++)
				{
					PageMetrics item = (PageMetrics)drawingItems[i];
					if(!item.GetPageObject().IsHidden() && item.GetPageObject().IsPrintable() && !item.GetPageObject().IsDeleted())
					{
						// GetFirstIndex serves as the drawing's bottom row. In windowed mode a
						// drawing reaching maxRow caps the answer at maxRow right away.
						bottom = item.GetFirstIndex();
						if(bottom>result)
						{
							if( includeRegions )
								result = bottom;
							else if(item.GetPageNumber()<=maxRow && item.GetFirstIndex()>=startRow && item.GetLevel()<=maxColumn && item.GetIndex()>=startColumn)
							{
								if(bottom>=maxRow)
									return maxRow;
								result = bottom;
							}
						}
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns true when the block holds anything worth a page. That means an overlapping
		/// merged region, a drawing inside it, a cell in it with a value or a border, or unwrapped
		/// text from a cell beside it that is wider than the space up to the block. Cells are
		/// scanned backwards, and the scan stops at the first row above startRow.
		/// </summary>
		private bool NeedsPageBreak(int startRow,int startColumn,int endRow,int endColumn)
		{
			Worksheet2 data=sheet.SheetData();

			if( regions.Count> 0)
			{
				for( int i=regions.Count-1;i>=0;i--)
				{
					Region2 region = (Region2)regions[i];
					if(region.Line<=endRow && region.Width>=startRow && region.Column<=endColumn && region.Height>=startColumn)
						return true;
				}
			}

			if( drawingItems!=null && drawingItems.Count >0)
			{
				for(int i=0;i<drawingItems.Count;i++)
				{
					PageMetrics item=(PageMetrics)drawingItems[i];
					if(item.GetPageNumber()<=endRow && item.GetFirstIndex()>=startRow && item.GetLevel()<=endColumn && item.GetIndex()>=startColumn)
					{
						return true;
					}
				}
			}

			Cell rightCell = null;
			Cell leftCell = null;
			for(int i=data.Count()-1;i>=0;i--)
			{
				Cell cell = data.GetCellAt(i);
				if(cell.GetRow()<startRow)
					break;
				if(cell.GetRow()>endRow)
					continue;

				CellStyle style = null;
				if(cell.GetColumn()>endColumn)
				{
					if(cell.GetValueKind()!=bk.CellKind.Blank)
						rightCell =cell;
				}
				else if(cell.GetColumn()<startColumn)
				{
					if(cell.GetValueKind()!=bk.CellKind.Blank)
						leftCell =cell;
				}
				else
				{
					if(cell.GetValueKind()!=bk.CellKind.Blank)
						return true;
					CellStyle border = cell.GetStyle();
					if(border!=null && DrawingHelpers.HasAnyBorder(border,defaultStyle))
						return true;
				}

				// text flowing in from the left
				if( leftCell!=null && leftCell.GetValueKind()==bk.CellKind.Text && leftCell.GetStyle().HorizontalAlignment()!= rv.LineStyle.Right)
				{
					style=leftCell.GetStyle();
					if(!style.WrapText())
					{
						double textWidth = DrawingHelpers.MeasureTextWidthPixels(leftCell.GetFormattedPart(0,false),style.Properties(),1.0,style.RotationAngle());
						int space =0;
						for( int k=leftCell.GetColumn();k<startColumn;k++)
							space+=worksheet.GetColumnInnerWidthPixels(k);

						if(!(space >= textWidth+2))
						{
							return true;
						}
					}
				}
				// text flowing in from the right
				if( rightCell!=null && rightCell.GetValueKind()==bk.CellKind.Text && rightCell.CreateStyle().HorizontalAlignment()==rv.LineStyle.Right )
				{
					style=rightCell.GetStyle();
					if(cell.GetValueKind()==bk.CellKind.Text && !style.WrapText())
					{
						double textWidth = DrawingHelpers.MeasureTextWidthPixels(rightCell.GetFormattedPart(0,false),style.Properties(),1.0,style.RotationAngle());
						int space =0;
						for( int k=rightCell.GetColumn();k>endColumn;k--)
							space+=worksheet.GetColumnInnerWidthPixels(k);

						if(!(space >= textWidth+2))
						{
							return true;
						}
					}
				}
				// Both candidates are cleared after every cell, so the overflow checks only ever
				// look at the current cell.
				rightCell = null;
				leftCell = null;
			}

			return false;
		}

		/// <summary>
		/// Finds the rightmost printed column over cells that have nonzero row and column size.
		/// Regions with content and printable drawings can extend it. lastRowSeen makes only the
		/// first qualifying cell met in a row count, and later cells of that row are skipped.
		/// </summary>
		private void ComputeLastColumn()
		{
			lastColumn=-1;
			int lastRowSeen=-1;
			for(int i=worksheet.Count()-1;i>=0;i--)
			{
				Cell cell =worksheet.GetCellAt(i);

				if(lastRowSeen!=cell.GetRow() && worksheet.GetColumnInnerWidthPixels(cell.GetColumn())!=0 && worksheet.GetColumnWidth(cell.GetRow())!=0)
				{
					CellStyle style = cell.GetStyle();
					if(cell.GetValueKind()==bk.CellKind.Blank)
					{
						if(style!=null && DrawingHelpers.HasAnyBorder(style,defaultStyle))
						{
							lastRowSeen = cell.GetRow();
							if(lastColumn < cell.GetColumn())
								lastColumn= cell.GetColumn();
						}
					}
					else
					{
						lastRowSeen = cell.GetRow();
						int column = cell.GetColumn();

						// unwrapped text may run over into the columns to its right
						if(cell.GetValueKind()==bk.CellKind.Text && !style.WrapText() && !style.ShrinkToFit())
							if(style.HorizontalAlignment()==rv.LineStyle.General || style.HorizontalAlignment()==rv.LineStyle.Left)
							{
								string text;
								CellFormat format;
								text = cell.GetFormattedPart(0,false);
								// The measure uses the cell's raw font properties when it has
								// them; otherwise it uses the default style's.
								format = defaultStyle.Properties();
								if(style!=null && style.GetPropertiesRaw()!=null)
									format = style.GetPropertiesRaw();

								int textWidth = DrawingHelpers.MeasureTextWidthPixels(text,format,1.0,style.RotationAngle());

								column = DrawingHelpers.FindColumnBoundary(worksheet,cell.GetColumn(),textWidth,false);
							}
						if(lastColumn < column)
							lastColumn= column;
					}
				}
			}

			// A region that has content raises lastColumn to its end column, unless that end
			// column is 16383.
			for(int i=0;i<regions.Count;i++)
			{
				Region2 region=(Region2)regions[i];
				if(lastColumn<region.Height && region.Height!=16383 && RegionHasContent(sheet,region,defaultStyle))
					lastColumn=region.Height;
			}

			ArrayList drawings=(ArrayList)drawingsBySheet[sheet];
			if(drawings!=null && drawings.Count > 0)
			{
				int right=0;
				for(int i=0;i<drawings.Count;i++)
				{
					bwf.DrawingObject drawing = ((PageMetrics)drawings[i]).GetPageObject();
					if(!drawing.IsHidden() && drawing.IsPrintable() && !drawing.IsDeleted())
					{
						right = drawing.GetRightColumn();
						if(right> lastColumn)
							lastColumn=right;
					}
				}
			}
		}

		/// <summary>
		/// Pages from every sheet rendered by this instance build up in pages, and the per-sheet
		/// drawing lists build up in drawingsBySheet.
		/// </summary>
		internal TableLayouter(agw.Workbook2 workbook)
		{
			this.workbook = workbook;
			this.runtimeWorkbook = workbook.GetRuntimeBook();
			this.cache = new Hashtable();
			this.drawingsBySheet = new Hashtable();
		}

		/// <summary>
		/// Options and defaultStyle must be set before layout, because the border tests compare
		/// against defaultStyle and several steps read renderOptions.
		/// </summary>
		public void Render(Sheet targetSheet,boh.ExportOptions options)
		{
			renderOptions = options;
			defaultStyle=workbook.GetDefaultStyle();
			LayoutPage( targetSheet.Position() );
		}

		/// <summary>
		/// In print-area mode a -1 bound falls back to the used range. The rectangle then has X =
		/// column and Y = row, with inclusive counts, so columns 2..5 give width 4. This step also
		/// parses the title ranges and, unless scale is kept, computes the auto scale.
		/// </summary>
		private Rectangle ComputeBounds(Extent area,bool columnsDefined)
		{
			int row,maxRow,column,maxColumn;
			if(columnsDefined)
			{
				row=area.RowStart==-1?firstRow:area.RowStart;
				column=area.ColumnStart==-1?firstColumn:area.ColumnStart;
				maxRow=area.RowEnd==-1?lastRow:area.RowEnd;
				maxColumn=area.ColumnEnd==-1?lastColumn:area.ColumnEnd;
			}
			else
			{
				row=firstRow;
				maxRow=lastRow;
				column=firstColumn;
				maxColumn=lastColumn;
			}

			DrawingHelpers.ParseColumnRange(sheet,regions,ref verticalTitleStart,ref verticalTitleEnd);

			DrawingHelpers.ParseRowRange(sheet,regions,ref horizontalTitleStart,ref horizontalTitleEnd);

			Rectangle bounds = new Rectangle(column, row, ((maxColumn - column) + 1), ((maxRow - row) + 1));
			// Reduces the content size by a heading box measured for maxRow. Because this changes
			// the fields, LayoutPage restores the content size before each print area.
			if(sheet.ActiveRows().GetCenterHorizontally())
			{
				CellFormat format = workbook.GetDefaultStyle().Properties();
				double[] factors = new double[2];
				factors[0]=1;
				factors[1]=1;
				SizeF headingSize = DrawingHelpers.MeasureTextBox(maxRow,format,factors);
				contentWidth -=headingSize.Width;
				contentHeight -=headingSize.Height;
			}

			if(!renderOptions.KeepsScale())
				scale = DrawingHelpers.ComputeAutoScale(sheet,contentWidth,contentHeight,column,maxColumn,row,maxRow,verticalTitleStart,verticalTitleEnd,horizontalTitleStart,horizontalTitleEnd);
			return bounds;
		}

		/// <summary>
		/// Filter None keeps every block. Formatted counts a cell with formatted text or a style;
		/// TextOnly counts only formatted text. In both cases a printable drawing whose row/column
		/// rectangle intersects the block also keeps it.
		/// </summary>
		private bool HasPrintableContent(Region2 region)
		{
			if(renderOptions!=null && renderOptions.GetEmptyPageFilter()!=apz.ImageSource.None)
			{
				if(renderOptions.GetEmptyPageFilter()==apz.ImageSource.Formatted)
				{
					for(int row=region.Line;row<=region.Width;row++)
						if(worksheet.GetColumnWidthInChars(row)>0)
							for(int column=region.Column;column<=region.Height;column++)
								if(worksheet.GetColumnInnerWidthPixels(column)>0)
								{
									Cell cell=worksheet.FindCell(row,column);
									if(cell!=null)
									{
										if(cell.GetFormattedText()!=null && cell.GetFormattedText().Length>0)
											return true;
										if(cell.CreateStyle()!=null)
											return true;
									}
								}
				}
				else if(renderOptions.GetEmptyPageFilter()==apz.ImageSource.TextOnly)
				{
					for(int row=region.Line;row<=region.Width;row++)
						if(worksheet.GetColumnWidthInChars(row)>0)
							for(int column=region.Column;column<=region.Height;column++)
							{
								Cell cell = worksheet.FindCell(row,column);
								if(cell!=null && cell.GetFormattedText()!=null && cell.GetFormattedText().Length>0)
									return true;
							}
				}

				gl.ItemList drawings =sheet.LinksOrNull();
				if(drawings!=null && drawings.Count >0)
				{
					foreach(bwf.DrawingObject drawing in drawings)
					{
						if(!drawing.IsHidden() && drawing.IsPrintable() && !drawing.IsDeleted())
						{
							Rectangle drawingRect = new Rectangle( drawing.GetLeftColumn(), drawing.GetTopRow(), drawing.GetRightColumn() - drawing.GetLeftColumn(), drawing.GetBottomRow() - drawing.GetTopRow() );
							Rectangle areaRect = new Rectangle( region.Column, region.Line, region.Height - region.Column, region.Width - region.Line );
							if(drawingRect.IntersectsWith(areaRect))
								return true;
						}
					}
				}

				return false;
			}

			return true;
		}

		/// <summary>
		/// Builds the break lists, then the matching point offsets, and emits one page per block
		/// between consecutive breaks. In non-paginated mode a single page covers everything, sized
		/// by the last offsets.
		/// </summary>
		private void LayoutArea(Extent area,bool columnsDefined)
		{
			Rectangle bounds = ComputeBounds(area, columnsDefined);

			PageSetup setup = sheet.ActiveRows();
			ArrayList rowBreaks = new ArrayList();
			ArrayList rowOffsets = new ArrayList();
			ArrayList columnBreaks = new ArrayList();
			ArrayList columnOffsets = new ArrayList();

			ComputeRowBreaks(contentHeight,rowBreaks,bounds);
			ComputeColumnBreaks(contentWidth,columnBreaks,bounds);
			ComputeRowOffsets(rowBreaks,rowOffsets);
			ComputeColumnOffsets(columnBreaks,columnOffsets);

			RectangleF pageRect;
			if(renderOptions!=null && !renderOptions.IsPaginated())
			{
				pageRect = new RectangleF(0, 0, (float)columnOffsets[columnOffsets.Count-1], (float)rowOffsets[rowOffsets.Count-1]);
				if(!HasPrintableContent(new Region2(area)))
					return;
				AddPage(new Region2(area),pageRect);
				return;
			}

			Region2 cellRange = new Region2();
			if ( rowBreaks.Count >0 && columnBreaks.Count >0 )
			{
				// OverThenDown walks the column blocks inside each row band. In the last row band,
				// a block is only kept when NeedsPageBreak finds content, unless a print area
				// defines the range. For example, row breaks [0,10,20] give bands 0-9 and 10-19.
				if(setup.GetOrientation()==cpu.AccessLevel.OverThenDown)
				{
					for(int r=1;r<rowBreaks.Count;r++)
					{
						cellRange.Width = (int)rowBreaks[r]-1;
						cellRange.Line = (int)rowBreaks[r-1];
						for(int c=1;c<columnBreaks.Count;c++)
						{
							cellRange.Height = (int)columnBreaks[c]-1;
							cellRange.Column = (int)columnBreaks[c-1];
							if(r != rowBreaks.Count-1 || columnsDefined || NeedsPageBreak(cellRange.Line,cellRange.Column,cellRange.Width,cellRange.Height))
							{
								pageRect = new RectangleF((float)columnOffsets[c-1],(float)rowOffsets[r-1],(float)columnOffsets[c]-(float)columnOffsets[c-1],(float)rowOffsets[r]-(float)rowOffsets[r-1]);
								// AddPage copies the region's fields, so reusing cellRange for the
								// next block leaves earlier pages unchanged.
								if(columnsDefined || HasPrintableContent(cellRange))
									AddPage(cellRange,pageRect);
							}
						}
					}
					return;
				}

				// The other order walks the row blocks inside each column band, skips bands whose
				// start column is past their end column, and applies the content test to the last
				// column band.
				for(int c=1;c<columnBreaks.Count;c++)
				{
					cellRange.Height = (int)columnBreaks[c]-1;
					cellRange.Column = (int)columnBreaks[c-1];
					if(cellRange.Column <= cellRange.Height)
					{
						for(int r=1;r<rowBreaks.Count;r++)
						{
							cellRange.Width = (int)rowBreaks[r]-1;
							cellRange.Line = (int)rowBreaks[r-1];
							if(c != columnBreaks.Count-1 || columnsDefined || NeedsPageBreak(cellRange.Line,cellRange.Column,cellRange.Width,cellRange.Height))
							{
								pageRect = new RectangleF((float)columnOffsets[c-1],(float)rowOffsets[r-1],(float)columnOffsets[c]-(float)columnOffsets[c-1],(float)rowOffsets[r]-(float)rowOffsets[r-1]);
								if(columnsDefined || HasPrintableContent(cellRange))
									AddPage(cellRange,pageRect);
							}
						}
					}
				}
				return;
			}
			AddPage(cellRange,new RectangleF());
		}

		/// <summary>
		/// Hidden sheets add no pages. For other sheets, all four used-range bounds must be
		/// nonnegative before any layout happens.
		/// </summary>
		private void LayoutPage(int position)
		{
			Sheet pageSheet;
			pageSheet = workbook.GetSheets().GetSheet(position);
			if(!pageSheet.IsVisible())
				return;
			pageIndex = position;

			if(pageSheet.Kind()==agc.ChunkKind.Chart)
			{
				LayoutChartSheet(pageSheet);
				return;
			}

			InitializeSheet(pageSheet);

			if(lastColumn>=0 && firstColumn>=0 && firstRow>=0 && lastRow>=0)
			{
				if(printAreas!=null && printAreas.Count!= 0)
				{
					double baseContentWidth=contentWidth;
					double baseContentHeight=contentHeight;
					for(int i=0;i<printAreas.Count;i++)
					{
						Extent area = (Extent)printAreas[i];
						contentWidth=baseContentWidth;
						contentHeight=baseContentHeight;
						// An area spanning whole rows (0 to 65535, 0 to 1048575, or -1 to -1)
						// takes its rows from the used range and its columns from the area where
						// given. An area without columns takes the used columns. Any other area
						// overwrites the used-range fields, so later areas with -1 bounds inherit
						// those values.
						if((area.RowStart==0 && area.RowEnd==65535)||(area.RowStart==-1 && area.RowEnd==-1)||(area.RowStart==0 && area.RowEnd==1048575))
						{
							area.RowEnd=lastRow;
							area.RowStart = firstRow;
							firstColumn = area.ColumnStart==-1?firstColumn:area.ColumnStart;
							lastColumn = area.ColumnEnd==-1?lastColumn:area.ColumnEnd;
						}
						else if(area.ColumnStart==-1 && area.ColumnEnd==-1)
						{
							area.ColumnStart=firstColumn;
							area.ColumnEnd=lastColumn;
						}
						else
						{
							firstRow=area.RowStart;
							lastRow=area.RowEnd;
							firstColumn=area.ColumnStart;
							lastColumn=area.ColumnEnd;
						}
						LayoutArea(area,true);
					}
					return;
				}
				LayoutArea(new Extent(),false);
			}
		}

		/// <summary>
		/// A chart sheet becomes one page whose region is all zeros and whose bounds cover the
		/// whole paper in points. For example, 8.5 by 11 in gives 612 by 792.
		/// </summary>
		private void LayoutChartSheet(Sheet chartSheet)
		{
			InitializeChartSheet(chartSheet);
			PageItem page=new PageItem();
			Region2 region = new Region2();

			page.PageIndex = pageIndex;
			page.Region = region;
			page.Scale = scale;
			page.FirstRow = 0;
			page.LastRow = 0;
			page.FirstColumn = 0;
			page.LastColumn = 0;
			page.PaperWidth = paperWidth;
			page.PaperHeight = paperHeight;
			page.ContentWidth = contentWidth;
			page.ContentHeight = contentHeight;
			page.HeaderMargin = headerMargin;
			page.FooterMargin = footerMargin;
			page.Regions = regions;
			page.VerticalTitleStart = verticalTitleStart;
			page.VerticalTitleEnd = verticalTitleEnd;
			page.HorizontalTitleStart = horizontalTitleStart;
			page.HorizontalTitleEnd = horizontalTitleEnd;
			page.Drawings = (ArrayList)drawingsBySheet[sheet];

			double[] margins=new double[2];

			ComputeHorizontalMargins(region.Column,region.Height,page.PaperWidth,margins);
			page.LeftMargin=margins[0];
			page.RightMargin=margins[1];

			ComputeVerticalMargins(region.Line,region.Width,page.PaperHeight,margins);
			page.TopMargin=margins[0];
			page.BottomMargin=margins[1];

			page.Bounds = new RectangleF(0, 0, (float)paperWidth * 72, (float)paperHeight * 72);
			pages.Add(page);
		}

		/// <summary>
		/// Sums the page's column widths in points, adding the horizontal title columns when the
		/// page lacks them. It scales the sum and converts it to cm as total*scale/72*2.54. When
		/// GetPrintBlackAndWhite is true it splits the leftover evenly, rounded to two decimals;
		/// otherwise it uses the setup margins. Negatives become 0.
		/// </summary>
		private void ComputeHorizontalMargins(int firstIndex,int lastIndex,double width,double[] margins)
		{
			double left = 0.0;
			double right = 0.0;

			PageSetup setup =sheet.ActiveRows();

			double total = 0.0;

			width*=2.54;// inch to cm
			bool titleIncluded=false;

			for(int i=firstIndex;i<=lastIndex;i++)
			{
				if ( i>=horizontalTitleStart && i<=horizontalTitleEnd ) titleIncluded= true;
				total += worksheet.GetColumnWidthRatio(i)*72;
			}

			if( !titleIncluded && horizontalTitleStart>=0 && horizontalTitleEnd>=0 )
			{
				for(int i=horizontalTitleStart;i<=horizontalTitleEnd;i++)
					total += worksheet.GetColumnWidthRatio(i)*72;
			}
			total = total * scale[0]/72*2.54;

			// Worked case: paper 10 in = 25.4 cm and columns 576 pt at scale 1 = 20.32 cm give
			// left = right = (25.4 - 20.32)/2 = 2.54 cm.
			if( setup.GetPrintBlackAndWhite() )
			{
				left = (width - total)/2;
				left = Math.Round(left,2);
			}
			else
				left = setup.GetLeftMarginCm();

			right=0;
			if(setup.GetPrintBlackAndWhite())
			{
				right = (width - total)/2;
				right = Math.Round(right,2);
			}
			else right = setup.GetRightMarginCm();

			if(left<0) left=0;
			if(right<0) right=0;
			margins[0]=left;
			margins[1]=right;
		}

		/// <summary>
		/// Works like the horizontal version, but with row heights in inches and the vertical
		/// titles: total*scale[1]*2.54 cm. When GetPrintRowColHeadings is true, top is the centered
		/// leftover, rounded only when positive. Bottom copies top only when top is positive and is
		/// otherwise 0.
		/// </summary>
		private void ComputeVerticalMargins(int firstIndex,int lastIndex,double height,double[] margins)
		{
			double top = 0.0;
			double bottom = 0.0;

			PageSetup setup =sheet.ActiveRows();

			double total = 0.0;

			height*=2.54;// inch to cm
			bool titleIncluded=false;

			for(int i=firstIndex;i<=lastIndex;i++)
			{
				if ( i>=verticalTitleStart && i<=verticalTitleEnd ) titleIncluded=true;
				total+=sheet.SheetData().GetColumnWidthInInchesOf(i);
			}

			if( !titleIncluded && verticalTitleStart>=0 && verticalTitleEnd>=0 )
			{
				for(int i=verticalTitleStart;i<=verticalTitleEnd;i++)
					total+=sheet.SheetData().GetColumnWidthInInchesOf(i);
			}

			total = total * scale[1] *2.54;

			if ( setup.GetPrintRowColHeadings() )
			{
				top = (height - total)/2;
				if(top>0) top = Math.Round(top,2);
			}
			else  top = setup.GetTopMarginCm();

			bottom = 0;

			if( setup.GetPrintRowColHeadings() )
			{
				if(top>0) bottom = top;
			}
			else bottom= setup.GetBottomMarginCm();

			if(top<0) top=0;
			if(bottom<0) bottom=0;

			margins[0]=top;
			margins[1]=bottom;
		}

		/// <summary>
		/// The scale values are copied into a new array so that later changes to the scale field do
		/// not alter this page. When scale is kept, the page margins are not set here.
		/// </summary>
		private void AddPage(Region2 region,RectangleF bounds)
		{
			PageItem page=new PageItem();
			page.PageIndex = pageIndex;
			page.Region = new Region2(region.Line, region.Column, region.Width, region.Height);

			double[] pageScale = new double[2];
			pageScale[0]=scale[0];
			pageScale[1]=scale[1];
			page.Scale=pageScale;
			page.FirstRow=firstRow;
			page.LastRow=lastRow;
			page.FirstColumn=firstColumn;
			page.LastColumn=lastColumn;

			if(renderOptions!=null && renderOptions.IsSizedToContent())
			{
				// When sized to content, the paper is the block size plus the margins. For
				// example, 360 by 720 pt with 2 cm margins on every side gives 5 + 4/2.54 ≈ 6.57
				// by 10 + 1.57 ≈ 11.57 in.
				page.PaperWidth = bounds.Width / 72f + (leftMargin + rightMargin)/2.54f;
				page.PaperHeight = bounds.Height / 72f + (topMargin + bottomMargin)/2.54f;
				page.ContentWidth = bounds.Width;
				page.ContentHeight = bounds.Height;
			}
			else
			{
				page.PaperWidth = paperWidth;
				page.PaperHeight = paperHeight;
				page.ContentWidth = contentWidth;
				page.ContentHeight = contentHeight;
			}

			page.HeaderMargin = headerMargin;
			page.FooterMargin = footerMargin;
			page.Regions = regions;
			page.VerticalTitleStart = verticalTitleStart;
			page.VerticalTitleEnd = verticalTitleEnd;
			page.HorizontalTitleStart = horizontalTitleStart;
			page.HorizontalTitleEnd = horizontalTitleEnd;
			page.Drawings = (ArrayList)drawingsBySheet[sheet];

			double[] margins = new double[2];
			if(!renderOptions.KeepsScale())
			{
				ComputeHorizontalMargins(region.Column,region.Height,page.PaperWidth,margins);
				page.LeftMargin=margins[0];
				page.RightMargin=margins[1];
				ComputeVerticalMargins(region.Line,region.Width,page.PaperHeight,margins);
				page.TopMargin=margins[0];
				page.BottomMargin=margins[1];
			}
			page.Bounds = bounds;

			pages.Add(page);
			workbook.OnPageAdded();
		}

		/// <summary>
		/// Inclusive on both ends. With the -1/-1 "no titles" bounds only -1 matches, so every real
		/// row or column is out of range.
		/// </summary>
		private bool IsInRange(int value,int low,int high)
		{
			if(low<=value && high>=value)
				return true;
			else
				return false;
		}

		/// <summary>
		/// Adds a break at each row where the running scaled height of non-title rows reaches
		/// contentHeight minus the scaled title height. The break row's own height starts the next
		/// total. For example, with 30 pt rows and 700 pt available, rows 0-22 use 690 pt, row 23
		/// reaches 720, the break goes at 23 and the total restarts at 30.
		/// </summary>
		private ArrayList SplitRows(int startRow,int endRow,PageSetup setup,double pageHeight)
		{
			ArrayList breaks= new ArrayList();
			double titleHeight=0;
			if(verticalTitleStart!=-1)
			{
				for(int i=verticalTitleStart;i<=verticalTitleEnd;i++)
					titleHeight+=worksheet.GetColumnWidthInInchesOf(i)*72;
				titleHeight*=scale[1];
			}
			double used=0;
			double available=contentHeight-titleHeight;

			for(int i=startRow;i<endRow;i++)
			{
				if(!IsInRange(i,verticalTitleStart,verticalTitleEnd))
				{
					used+=worksheet.GetColumnWidthInInchesOf(i)*72*scale[1];
					if(used >= available)
					{
						breaks.Add(i);
						used = worksheet.GetColumnWidthInInchesOf(i)*72*scale[1];
					}
				}
			}
			return breaks;
		}

		/// <summary>
		/// The list starts with the top row and one past the bottom row; when sized to content,
		/// nothing else is added. Otherwise the rows get manual breaks that fall inside the bounds
		/// plus SplitRows splits, or, for a set fit-to-pages-tall count, greedy breaks against
		/// pageHeight with a 0.001 tolerance.
		/// </summary>
		private void ComputeRowBreaks(double pageHeight,ArrayList breaks,Rectangle bounds)
		{
			PageSetup setup=sheet.ActiveRows();
			breaks.Add(bounds.Y);
			breaks.Add(bounds.Y+bounds.Height);

			double titleHeight=0;
			if(renderOptions==null || !renderOptions.IsSizedToContent())
			{
				if(verticalTitleStart!=-1)
				{
					for(int i=verticalTitleStart;i<=verticalTitleEnd;i++)
						titleHeight+=worksheet.GetColumnWidthInInchesOf(i)*72;
					titleHeight*=scale[1];
				}

				if(setup.GetUsesScale() || setup.GetFitToPagesTall()==0)
				{
					// manual page breaks
					for(int i=0;i<sheet.HorizontalPageBreaks().Count;i++)
					{
						RangeLimit pageBreak=sheet.HorizontalPageBreaks().BreakAt(i);
						Rectangle line=new Rectangle(pageBreak.UpperValue(),pageBreak.BaseValue(),pageBreak.MaxValue()-pageBreak.UpperValue(),0);
						if(bounds.IntersectsWith(line) && !breaks.Contains(pageBreak.BaseValue()))
							breaks.Add(pageBreak.BaseValue());
					}
					// Sorting has to happen before splitting, because SplitRows works on each
					// consecutive pair.
					breaks.Sort();

					ArrayList extra=new ArrayList();
					for(int i=0;i<breaks.Count-1;i++)
					{
						int start=(int)breaks[i];
						int end=(int)breaks[i+1];
						extra.AddRange(SplitRows(start,end,setup,pageHeight));
					}
					foreach(int row in extra)
						if(!breaks.Contains(row))
							breaks.Add(row);
					breaks.Sort();
				}
				else
				{
					double height=0;
					for(int row=bounds.Y;row<bounds.Y+bounds.Height;row++)
					{
						height+=worksheet.GetColumnWidthInInchesOf(row)*72;
						double available=pageHeight;
						// Title rows take space only when the title start is outside the stretch
						// from the current page start up to this row.
						if(verticalTitleStart>=0 && !IsInRange(verticalTitleStart,GetBreakStart(breaks,row),row))
							available-=titleHeight;
						if(height*scale[1]-0.001f > available)
						{
							if(!breaks.Contains(row))
								breaks.Add(row);
							height=worksheet.GetColumnWidthInInchesOf(row)*72;
						}
					}
					breaks.Sort();
				}
			}
		}

		/// <summary>
		/// With only the two bound entries it returns the first, which is the start of the bounds.
		/// Otherwise it returns the last entry, which before sorting is the most recently added
		/// break. index is not read.
		/// </summary>
		private int GetBreakStart(ArrayList breaks,int index)
		{
			if(breaks.Count==2)
				return (int)breaks[0];
			return (int)breaks[breaks.Count-1];
		}

		/// <summary>
		/// Produces one offset per break. The first is the scaled height of rows 0..breaks[0]-1,
		/// and each later one adds the rows up to the next break. For example, breaks [0,10,20]
		/// with 15 pt rows at scale 1 give [0,150,300].
		/// </summary>
		private void ComputeRowOffsets(ArrayList breaks,ArrayList offsets)
		{
			sheet.ActiveRows();
			float offset=0;

			int row=(int)breaks[0];
			for(int i=0;i<(int)breaks[0];i++)
				offset+=(float)sheet.SheetData().GetColumnWidthInInchesOf(i)*(float)scale[1]*72f;
			offsets.Add(offset);
			for(int i=1;i<breaks.Count;i++)
			{
				for(int end=(int)breaks[i];row<end;row++)
					offset+=(float)sheet.SheetData().GetColumnWidthInInchesOf(row)*(float)scale[1]*72f;
				offsets.Add((float)offset);
			}
		}

		/// <summary>
		/// The list starts with the left column and one past the right column. Manual or unfitted
		/// layout walks the columns up to lastColumn, adding manual breaks, which are checked in
		/// list order one at a time, and greedy breaks past pageWidth plus 0.01. A set
		/// fit-to-pages-wide count instead shrinks the scale until the columns fit.
		/// </summary>
		private void ComputeColumnBreaks(double pageWidth,ArrayList breaks,Rectangle bounds)
		{
			breaks.Add(bounds.X);
			breaks.Add(bounds.X+bounds.Width);
			PageSetup setup = sheet.ActiveRows();
			Worksheet2 data=sheet.SheetData();
			double used = 0;
			double titleWidth = 0;

			if(renderOptions==null || !renderOptions.IsSizedToContent())
			{
				if(horizontalTitleStart != -1)
				{
					for(int i=horizontalTitleStart;i<=horizontalTitleEnd;i++)
						titleWidth+=worksheet.GetColumnWidthRatio(i)*72;
					titleWidth *=scale[0];
				}

				if(setup.GetUsesScale() || setup.GetFitToPagesWide()==0)
				{
					int column=bounds.X;
					int nextBreak=0;
					for(;column<bounds.X+bounds.Width;column++)
					{
						if(column>lastColumn) break;
						if(nextBreak < sheet.VerticalPageBreaks().Count && sheet.VerticalPageBreaks().BreakAt(nextBreak).GetPosition()==column && setup.GetUsesScale())
						{
							breaks.Add(column);
							used=titleWidth;
							nextBreak++;
						}
						else
						{
							double width = data.GetColumnWidthRatio(column) * 72 * scale[0];
							used+=width;
							if((used-0.01f)>pageWidth && column > 0)
							{
								if(column < bounds.X+bounds.Width)
									breaks.Add(column);
								// The column that overflowed starts the new page. Its width, plus
								// the title width when the title start lies left of it, becomes
								// the new running total.
								used=width;
								if(horizontalTitleStart != -1 && horizontalTitleStart < column)
									used+=titleWidth;
							}
						}
					}
				}

				int pagesWide = setup.GetFitToPagesWide();
				if(!setup.GetUsesScale() && pagesWide!=0)
				{
					// shrink the scale until the columns fit on the requested number of pages
					double[] trialScale = (double[])scale.Clone();
					while(true)
					{
						ArrayList candidate=(ArrayList)breaks.Clone();
						double width = 0;
						for(int column=bounds.X;column<bounds.X + bounds.Width;column++)
						{
							width+=worksheet.GetColumnWidthRatio(column)*72;
							double available=pageWidth;
							if(horizontalTitleStart >= 0 && !IsInRange(horizontalTitleStart,GetBreakStart(candidate,column),column))
							{
								// When the page cannot even hold the titles, the scale becomes
								// pageWidth divided by the titles plus all columns. The method
								// then returns with only the two bound breaks.
								if(!(available >= titleWidth))
								{
									double total=0;
									for(int i=horizontalTitleStart;i<=horizontalTitleEnd;i++)
										total+=worksheet.GetColumnWidthRatio(i)*72;

									for(int i=bounds.X;i<bounds.X + bounds.Width;i++)
										total+=worksheet.GetColumnWidthRatio(i)*72;

									scale[0]=pageWidth/total;
									scale[1]=scale[0];
									return;
								}
								available-=titleWidth;
							}
							if(width * trialScale[0] > available)
							{
								if(!candidate.Contains(column))
									candidate.Add(column);
								width=worksheet.GetColumnWidthRatio(column) * 72;
							}
						}
						if(candidate.Count-1 > pagesWide)
						{
							trialScale[0]=trialScale[0]*0.95;
							trialScale[1]=trialScale[1]*0.95;
						}
						else if(!(trialScale[0]<0.1) || (renderOptions!=null && renderOptions.IsSizedToContent()))
						{
							scale=trialScale;
							breaks.Clear();
							breaks.AddRange(candidate);
							breaks.Sort();
							return;
						}
						else
						{
							trialScale=(double[])scale.Clone();
							pagesWide++;
						}
					}
				}
			}
			breaks.Sort();
		}

		/// <summary>
		/// Same as the row offsets, but using column width ratios and scale[0]. The first offset
		/// covers columns 0..breaks[0]-1, and each later one adds the columns up to the next break.
		/// </summary>
		private void ComputeColumnOffsets(ArrayList breaks,ArrayList offsets)
		{
			sheet.ActiveRows();
			float offset=0;
			int column;
			for(column=0;column<(int)breaks[0];column++)
				offset+=(float)sheet.SheetData().GetColumnWidthRatio(column)*(float)scale[0]*72f;
			offsets.Add(offset);
			int current=(int)breaks[0];
			for(int i=1;i<breaks.Count;i++)
			{
				for(int end=(int)breaks[i];current<end;current++)
					offset+=(float)sheet.SheetData().GetColumnWidthRatio(current)*(float)scale[0]*72f;
				offsets.Add((float)offset);
			}
		}
	}
}
