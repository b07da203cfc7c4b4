/*
 * Writes a workbook's HTML output: one page per selected sheet, a stylesheet, and a list of the
 * workbook's fonts with duplicates merged. SheetReport.RenderPage opens a named writer through the
 * shared FontSourceContext and writes the head sections in a fixed order: header, workbook
 * settings, flags, parameters. It then writes the body, which hands worksheets to LayoutReporter
 * and turns chart sheets into a JPEG file that the page references. TypeDocumenter writes a
 * default block, one class per entry in context.Resolver.Items, a table block and one block per
 * workbook style, reusing the same per-style writers for each. MemberIndex.FromProgram merges
 * equal fonts into Items and maps each font's source index to its position in Items.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;

namespace Reporting2
{
	/// <summary>
	/// 生成单个工作表页面
	/// </summary>
	internal class SheetReport
	{
		/// <summary>
		/// Taken from the context's fontCollection; RenderPage calls kjb on it before every page,
		/// even when it then returns null.
		/// </summary>
		private Metadata7.Workbook2 workbook;
		private Spreadsheet3.Sheet sheet;
		/// <summary>
		/// A value of -1 means no page is written: RenderPage returns null. Otherwise it sets the
		/// page file number (sheetIndex + 1) and is written as is into the workbook settings block.
		/// </summary>
		private int sheetIndex;
		private FontSources.FontSourceContext context;
		/// <summary>
		/// Set by the constructor, then replaced by the prefix argument at the start of RenderPage;
		/// WriteContent passes this value on to LayoutReporter.
		/// </summary>
		private string sourcePath;

		internal SheetReport( FontSources.FontSourceContext source, int index, string path )
		{
			context = source;
			sheetIndex = index;
			workbook = source.fontCollection;

			// With index -1 the sheet is still read from entry 0 of selectedFaces, so the field is
			// set; RenderPage writes nothing for that case.
			if ( index != -1 )
				sheet = (Spreadsheet3.Sheet)source.selectedFaces[index];
			else
				sheet = (Spreadsheet3.Sheet)source.selectedFaces[0];
			sourcePath = path;
		}

		/// <summary>
		/// Every literal fragment in this class is looked up by its numeric id through atbh, so
		/// output order equals call order.
		/// </summary>
		private static string Text( int id )
		{
			return Config2.FeatureFlags.atbh( id );
		}

		internal string RenderPage( bnk.ReportWriter writer, string pageName, string prefix, string folder, string suffix, Options3.HtmlSaveOptions options )
		{
			// The prefix overrides the constructor's path before any output, so LayoutReporter
			// gets the prefix rather than the constructor argument.
			sourcePath = prefix;

			workbook.kjb();

			if ( sheetIndex == -1 )
				return null;

			// The name is a fixed fragment, then sheetIndex + 1 padded by PadNumber to width 3,
			// then a closing fragment; for sheetIndex 4 the number part is built from 5.
			string pageFileName = Text( 597588 ) + TextFormatting.MarkupHelpers.PadNumber( sheetIndex + 1, 3 ) + Text( 597602 );
			bnk.ReportWriter w = null;

			try
			{
				// If OpenNamed throws, w stays null and the finally block closes nothing.
				w = context.OpenNamed( pageFileName, writer, pageName, prefix, folder, suffix );

				// The head must be opened and closed around the section writers and flushed before
				// the finally block closes streams; reordering these calls changes the document's
				// structure.
				w.WriteHtmlStart( true, sheet.Bit6Set() );
				w.WriteNewLine();
				w.BeginHead();
				w.WriteMetaTags( false );

				WriteHeader( w );
				WriteWorkbookSettings( w );
				w.WriteLine( Text( 597614 ) );
				WriteFlags( w );
				WriteParameters( w );
				w.WriteLine( Text( 597666 ) );
				w.EndHead();
				w.WriteNewLine();

				WriteContent( w, pageName, prefix, folder, suffix, options );

				w.WriteNewLine();
				w.WriteHtmlEnd();
				w.WriteNewLine();
				w.Flush();
			}
			finally
			{
				// Streams are closed only when the caller passed no writer; a caller-supplied
				// writer leaves context.openedStreams open for the caller.
				if ( w != null && writer == null )
				{
					// 断开与Stream的联系，以便可以关闭
					for ( int i = 0; i < context.openedStreams.Count; i++ )
					{
						Stream st = (Stream)context.openedStreams[i];
						context.streamManager.Close( null, st );
					}
				}
			}

			// Returns the bare page file name; null is returned only for sheetIndex -1.
			return pageFileName;
		}

		/// <summary>
		/// Skipped when atbg(23044) is true. For each region from EnsureCharts it writes an opening
		/// line, an optional range line, one block per item, and a closing line.
		/// </summary>
		internal void WriteParameters( bnk.ReportWriter writer )
		{
			if ( Config2.FeatureFlags.atbg( 23044 ) )
				return;

			App.Grid2.RowCollection regions = sheet.EnsureCharts();
			for ( int i = 0; i < regions.Count; i++ )
			{
				Clipping.ClipRegion region = regions.GetEntry( i );
				// A region with no items produces no output at all, not even its opening and
				// closing lines.
				if ( region.ItemCount() == 0 )
					continue;

				writer.WriteLine( Text( 597706 ) );
				// The range line appears only when Rects has entries, and FormatRangeListA1
				// formats all of them, from 0 to Count.
				if ( region.Rects != null && region.Rects.Count > 0 )
				{
					string range = Converters2.EnumTextMapper.FormatRangeListA1( region.Rects, 0, region.Rects.Count );
					writer.WriteLine( Text( 597766 ) + range + Text( 597796 ) );
				}

				for ( int k = 0; k < region.ItemCount(); k++ )
				{
					App.Spreadsheet2.CellValue value = region.GetItem( k );
					writer.WriteLine( Text( 597820 ) );

					// The type label is written only for rule kind 0 with a ValueKind other than
					// Custom, and only if GetTypeLabel returns non-null.
					if ( value.GetRuleKind() == 0 && value.ValueKind != mt.DataType.Custom )
					{
						string label = TextFormatting.MarkupHelpers.GetTypeLabel( value );
						if ( label != null )
							writer.WriteLine( Text( 597858 ) + label + Text( 597898 ) );
					}

					writer.WriteLine( Text( 597930 ) + TextFormatting.MarkupHelpers.FormatFilterValue( value.GetFormulaText() ) + Text( 597964 ) );
					// The value text is written only for ValueKind 0 or List; the formula text
					// above is written for every item.
					if ( value.ValueKind == 0 || value.ValueKind == mt.DataType.List )
						writer.WriteLine( Text( 597990 ) + TextFormatting.MarkupHelpers.FormatFilterValue( value.GetValueText() ) + Text( 598024 ) );

					string description = TextFormatting.MarkupHelpers.BuildItemDescription( value );
					string line = Text( 598050 ) + description + Text( 598068 );
					writer.WriteLine( Text( 598078 ) + line );
					writer.WriteLine( Text( 598112 ) );
				}

				writer.WriteLine( Text( 598152 ) );
			}
		}

		/// <summary>
		/// Runs only when atbg(23048) is true; note the opposite test from WriteParameters.
		/// </summary>
		internal void WriteContent( bnk.ReportWriter writer, string pageName, string prefix, string folder, string suffix, Options3.HtmlSaveOptions options )
		{
			if ( !Config2.FeatureFlags.atbg( 23048 ) )
				return;

			writer.WriteLine( Text( 598214 ) );
			writer.WriteNewLine();

			// A non-null fontName opens a wrapper here that the line after the sheet content
			// closes; both checks read the same field, so they stay paired.
			if ( context.fontName != null )
			{
				writer.WriteLine( Text( 598276 ) );
				if ( context.label != null )
				{
					string line = Text( 598316 ) + context.label + Text( 598506 );
					writer.WriteLine( line );
				}
			}

			// Worksheets go to LayoutReporter. Chart sheets are handled only when baseDirectory is
			// set. Any other sheet kind writes no body content between the wrapper lines.
			if ( sheet.Kind() == agc.ChunkKind.Worksheet )
			{
				LayoutReport.LayoutReporter reporter = new LayoutReport.LayoutReporter( context, sheet, writer, pageName, sourcePath, folder, suffix, options );
				reporter.SetPrefix( sourcePath );
				reporter.WriteReport();
			}
			else if ( sheet.Kind() == agc.ChunkKind.Chart && context.baseDirectory != null )
			{
				WriteChartImage( writer );
			}

			if ( context.fontName != null )
				writer.WriteLine( Text( 598520 ) );

			writer.WriteNewLine();
			writer.WriteLine( Text( 598536 ) );
		}

		private void WriteChartImage( bnk.ReportWriter writer )
		{
			if ( !Config2.FeatureFlags.atbg( 23052 ) )
				return;

			// Only the first window's chart is rendered; a sheet with no windows or a null chart
			// writes nothing.
			if ( sheet.Windows().Count == 0 )
				return;

			bpr.ChartModel2 chart = sheet.Windows().GetWindowAt( 0 );
			if ( chart == null )
				return;

			Bitmap image;
			try
			{
				bool restoreFill = false;
				// A chart area with no fill is given a solid white fill for rendering, so the JPEG
				// gets a white background, and then set back to no fill.
				if ( chart.GetChartArea().GetArea().GetFillMode() == bzr.FillMode2.None )
				{
					chart.GetChartArea().GetArea().SetFillMode( bzr.FillMode2.Solid );
					chart.GetChartArea().GetArea().SetForegroundColor( Color.White );
					restoreFill = true;
				}

				image = chart.ConvertToInstanceOfExcelBmpApp();

				if ( restoreFill )
					chart.GetChartArea().GetArea().SetFillMode( bzr.FillMode2.None );

				if ( image == null )
					return;
			}
			catch
			{
				// Any failure while rendering ends the method silently, so the page has no image
				// line.
				return;
			}

			// The sheet name sits between two fragments and the result is FormEncoded; the encoded
			// name is used both for the file on disk and in the reference.
			string fileName = Text( 598554 ) + sheet.Name() + Text( 598568 );
			fileName = TextFormatting.MarkupHelpers.FormEncode( fileName );

			// The directory and name are joined without a separator, so baseDirectory has to end
			// with one for the file to land inside it.
			string imagePath = context.baseDirectory + fileName;
			Directory.CreateDirectory( context.baseDirectory );
			image.Save( imagePath, ImageFormat.Jpeg );

			// The reference differs from the saved path. With an input stream it is preferredPath
			// + name, or baseDirectory + name when preferredPath is null. Without one, a
			// non-collection context gives tempDirectory, a separator and the name. A collection
			// keeps the bare name.
			if ( context.HasInputStream() )
			{
				if ( context.preferredPath != null )
					fileName = context.preferredPath + fileName;
				else
					fileName = context.baseDirectory + fileName;
			}
			else if ( !context.IsCollection )
			{
				fileName = string.Concat( context.tempDirectory, Path.DirectorySeparatorChar, fileName );
			}

			string imageLine = Text( 598580 ) + fileName + Text( 598604 );
			writer.WriteLine( imageLine );
		}

		private void WriteHeader( bnk.ReportWriter writer )
		{
			writer.WriteLine( Text( 598624 ) + context.title + Text( 598712 ) );
			writer.WriteLine( Text( 598720 ) );
			writer.WriteLine( Text( 598800 ) );
		}

		/// <summary>
		/// Skipped when atbg(23056) is true. It writes a fixed run of fragments with WriteSignature
		/// in the middle, and later inserts the zero-based sheetIndex and the context title at set
		/// points.
		/// </summary>
		private void WriteWorkbookSettings( bnk.ReportWriter writer )
		{
			if ( Config2.FeatureFlags.atbg( 23056 ) )
				return;

			writer.WriteLine( Text( 598890 ) );
			writer.WriteLine( Text( 598922 ) );
			writer.WriteLine( Text( 598940 ) );
			writer.WriteLine( Text( 599014 ) );
			writer.WriteLine( Text( 599088 ) );
			writer.WriteLine( Text( 599162 ) );
			writer.WriteLine( Text( 599238 ) );
			writer.WriteLine( Text( 599258 ) );
			writer.WriteLine( Text( 599286 ) );
			writer.WriteLine( Text( 599372 ) );
			writer.WriteLine( Text( 599390 ) );
			writer.WriteLine( Text( 599412 ) );
			writer.WriteLine( Text( 599494 ) );

			WriteSignature( writer );

			writer.WriteLine( Text( 599578 ) );
			writer.WriteLine( Text( 599588 ) );
			writer.WriteLine( Text( 599608 ) );
			writer.WriteLine( Text( 599720 ) );
			writer.WriteLine( Text( 599732 ) );
			writer.WriteLine( Text( 599782 ) );
			writer.WriteLine( Text( 599790 ) );
			writer.WriteLine( Text( 599862 ) );
			writer.WriteLine( Text( 599956 ) );
			// sheetIndex is written zero-based here, while the page file name uses sheetIndex + 1.
			writer.WriteLine( Text( 600086 ) + Converters2.EnumTextMapper.FormatInt( sheetIndex ) + Text( 600144 ) );
			writer.WriteLine( Text( 600152 ) );
			writer.WriteLine( Text( 600168 ) );
			writer.WriteLine( Text( 600260 ) );
			writer.WriteLine( Text( 600268 ) );
			writer.WriteLine( "" );
			writer.WriteLine( Text( 600274 ) );
			writer.WriteLine( Text( 600332 ) + context.title + Text( 600394 ) );
			writer.WriteLine( Text( 600404 ) );
			writer.WriteLine( Text( 600416 ) );
			writer.WriteLine( Text( 600452 ) );
			writer.WriteLine( Text( 600466 ) );
			writer.WriteLine( Text( 600488 ) );
		}

		/// <summary>
		/// Skipped when atbg(23060) is true; all values come from the page setup returned by
		/// ActiveRows.
		/// </summary>
		internal void WriteSignature( bnk.ReportWriter writer )
		{
			if ( Config2.FeatureFlags.atbg( 23060 ) )
				return;

			App.Printing.PageSetup setup = sheet.ActiveRows();
			writer.WriteLine( Text( 600512 ) );
			writer.WriteLine( Text( 600526 ) );

			// The three header sections and the three footer sections are each concatenated and
			// trimmed; if the result is empty or only whitespace, its line is omitted.
			string header = setup.GetHeaderSection( 0 ) + setup.GetHeaderSection( 1 ) + setup.GetHeaderSection( 2 );
			string footer = setup.GetFooterSection( 0 ) + setup.GetFooterSection( 1 ) + setup.GetFooterSection( 2 );
			header = header.Trim();
			footer = footer.Trim();

			if ( header.Length > 0 )
				writer.WriteLine( Text( 600534 ) + header + Text( 600572 ) );
			if ( footer.Length > 0 )
				writer.WriteLine( Text( 600578 ) + footer + Text( 600616 ) );

			// Margins are written in the order top, right, bottom, left, each value followed by
			// its own fragment.
			string margins = Converters2.EnumTextMapper.FormatDouble( setup.GetTopMarginInches() ) + Text( 600622 )
				+ Converters2.EnumTextMapper.FormatDouble( setup.GetRightMarginInches() ) + Text( 600632 )
				+ Converters2.EnumTextMapper.FormatDouble( setup.GetBottomMarginInches() ) + Text( 600642 )
				+ Converters2.EnumTextMapper.FormatDouble( setup.GetLeftMarginInches() ) + Text( 600652 );
			writer.WriteLine( Text( 600662 ) + margins );

			writer.WriteLine( Text( 600682 ) + Converters2.EnumTextMapper.FormatDouble( setup.GetHeaderMarginInches() ) + Text( 600724 ) );
			writer.WriteLine( Text( 600734 ) + Converters2.EnumTextMapper.FormatDouble( setup.GetFooterMarginInches() ) + Text( 600776 ) );

			// The first page number is written only when GetUseFirstPageNumber returns false.
			if ( !setup.GetUseFirstPageNumber() )
				writer.WriteLine( Text( 600786 ) + Converters2.EnumTextMapper.FormatInt( setup.GetFirstPageNumber() ) + Text( 600838 ) );

			// A color mode of 0 selects one fragment; any other value selects the other.
			string colorMode = setup.GetColorMode() == 0 ? Text( 600864 ) : Text( 600844 );
			writer.WriteLine( Text( 600886 ) + colorMode + Text( 600934 ) );

			if ( setup.GetPrintBlackAndWhite() )
				writer.WriteLine( Text( 600940 ) );
			if ( setup.GetPrintRowColHeadings() )
				writer.WriteLine( Text( 601012 ) );

			writer.WriteLine( Text( 601080 ) );
		}

		/// <summary>
		/// Skipped when atbg(23064) is true. The print options, zoom, sheet bits, offsets and
		/// protection lines all go between the opening line below and the closing line at the end.
		/// </summary>
		internal void WriteFlags( bnk.ReportWriter writer )
		{
			if ( Config2.FeatureFlags.atbg( 23064 ) )
				return;

			long offset = TextFormatting.MarkupHelpers.GetByteOffset( sheet.SheetData().GetSheetIndex() );
			writer.WriteLine( Text( 601088 ) );
			writer.WriteLine( Text( 601132 ) + offset + Text( 601172 ) );

			// This line is added only when the page setup does not use scaling.
			if ( !sheet.ActiveRows().GetUsesScale() )
				writer.WriteLine( Text( 601212 ) );

			WritePrintOptions( writer );
			WriteZoom( writer );

			if ( sheet.Bit9Set() )
				writer.WriteLine( Text( 601246 ) );
			if ( !sheet.IsVisible() )
				writer.WriteLine( Text( 601278 ) );
			if ( !sheet.Bit1Set() )
				writer.WriteLine( Text( 601352 ) );
			if ( !sheet.Bit2Set() )
				writer.WriteLine( Text( 601410 ) );

			// Each offset is written only when non-zero, Y before X.
			if ( sheet.OffsetYValue() != 0 )
				writer.WriteLine( Text( 601466 ) + Converters2.EnumTextMapper.FormatInt( sheet.OffsetYValue() ) + Text( 601514 ) );
			if ( sheet.OffsetXValue() != 0 )
				writer.WriteLine( Text( 601562 ) + Converters2.EnumTextMapper.FormatInt( sheet.OffsetXValue() ) + Text( 601602 ) );

			WriteAdditionalOptions( writer );

			// WriteProtection fetches the settings again without a null check, so it relies on
			// this test.
			if ( sheet.ProtectionOrNull() != null )
				WriteProtection( writer );

			writer.WriteLine( Text( 601642 ) );
		}

		/// <summary>
		/// Skipped when atbg(23068) is true. The first three permissions always write one of two
		/// lines, and the later permissions write a line only when allowed.
		/// </summary>
		private void WriteProtection( bnk.ReportWriter writer )
		{
			if ( Config2.FeatureFlags.atbg( 23068 ) )
				return;

			qd.ClassSettings settings = sheet.ProtectionOrNull();

			if ( !settings.AllowEditingContent() )
				writer.WriteLine( Text( 601688 ) );
			else
				writer.WriteLine( Text( 601780 ) );

			if ( !settings.AllowEditingObjects() )
				writer.WriteLine( Text( 601874 ) );
			else
				writer.WriteLine( Text( 601962 ) );

			if ( !settings.AllowEditingScenarios() )
				writer.WriteLine( Text( 602052 ) );
			else
				writer.WriteLine( Text( 602148 ) );

			// Both selection kinds disallowed writes one line and exactly one disallowed writes
			// another; when both are allowed nothing is written.
			if ( !settings.AllowSelectingLockedCells() || !settings.AllowSelectingUnlockedCells() )
			{
				if ( !settings.AllowSelectingLockedCells() && !settings.AllowSelectingUnlockedCells() )
					writer.WriteLine( Text( 602246 ) );
				else
					writer.WriteLine( Text( 602352 ) );
			}

			if ( settings.AllowFormattingCells() )
				writer.WriteLine( Text( 602462 ) );
			if ( settings.AllowFormattingColumns() )
				writer.WriteLine( Text( 602510 ) );
			if ( settings.AllowFormattingRows() )
				writer.WriteLine( Text( 602552 ) );
			if ( settings.AllowInsertingColumns() )
				writer.WriteLine( Text( 602594 ) );
			if ( settings.AllowInsertingRows() )
				writer.WriteLine( Text( 602640 ) );
			if ( settings.AllowInsertingHyperlinks() )
				writer.WriteLine( Text( 602686 ) );
			if ( settings.AllowDeletingColumns() )
				writer.WriteLine( Text( 602744 ) );
			if ( settings.AllowDeletingRows() )
				writer.WriteLine( Text( 602790 ) );
			if ( settings.AllowSorting() )
				writer.WriteLine( Text( 602836 ) );
			if ( settings.AllowFiltering() )
				writer.WriteLine( Text( 602870 ) );
			if ( settings.AllowUsingPivotTables() )
				writer.WriteLine( Text( 602908 ) );
		}

		private void WriteAdditionalOptions( bnk.ReportWriter writer )
		{
		}

		/// <summary>
		/// Skipped when atbg(23072) is true. Fit-to-page counts appear only when not 1 and scale
		/// only when not 100, while paper size is always written as its integer value.
		/// </summary>
		private void WritePrintOptions( bnk.ReportWriter writer )
		{
			if ( Config2.FeatureFlags.atbg( 23072 ) )
				return;

			writer.WriteLine( Text( 602962 ) );
			App.Printing.PageSetup setup = sheet.ActiveRows();

			if ( setup.GetFitToPagesWide() != 1 )
				writer.WriteLine( Text( 602986 ) + Converters2.EnumTextMapper.FormatInt( setup.GetFitToPagesWide() ) + Text( 603018 ) );
			if ( setup.GetFitToPagesTall() != 1 )
				writer.WriteLine( Text( 603048 ) + Converters2.EnumTextMapper.FormatInt( setup.GetFitToPagesTall() ) + Text( 603082 ) );
			if ( setup.GetOrientation() == cpu.AccessLevel.Landscape )
				writer.WriteLine( Text( 603114 ) );
			if ( setup.GetPrintGridlines() )
				writer.WriteLine( Text( 603154 ) );
			if ( setup.GetPrintDraft() )
				writer.WriteLine( Text( 603198 ) );

			writer.WriteLine( Text( 603240 ) + Converters2.EnumTextMapper.FormatInt( (int)setup.GetPaperSize() ) + Text( 603284 ) );

			if ( setup.GetScale() != 100 )
				writer.WriteLine( Text( 603326 ) + Converters2.EnumTextMapper.FormatInt( setup.GetScale() ) + Text( 603352 ) );

			writer.WriteLine( Text( 603376 ) + Converters2.EnumTextMapper.FormatInt( setup.GetHorizontalDpi() ) + Text( 603432 ) );
			writer.WriteLine( Text( 603486 ) + Converters2.EnumTextMapper.FormatInt( setup.GetHorizontalDpi() ) + Text( 603538 ) );

			if ( setup.GetCenterHorizontally() )
				writer.WriteLine( Text( 603588 ) );

			// Comments printed AtEnd and the value 0 each get their own line; any other setting
			// writes nothing.
			if ( setup.GetPrintComments() == qg.FontStyleKind.AtEnd )
				writer.WriteLine( Text( 603634 ) );
			else if ( setup.GetPrintComments() == 0 )
				writer.WriteLine( Text( 603732 ) );

			// Page order has three cases, Dashed, Thin and 0; any other value adds no line.
			if ( setup.GetPageOrder() == rv.LineStyle.Dashed )
				writer.WriteLine( Text( 603828 ) );
			else if ( setup.GetPageOrder() == rv.LineStyle.Thin )
				writer.WriteLine( Text( 603902 ) );
			else if ( setup.GetPageOrder() == 0 )
				writer.WriteLine( Text( 603980 ) );

			if ( setup.GetCenterVertically() )
				writer.WriteLine( Text( 604060 ) );

			writer.WriteLine( Text( 604096 ) );
		}

		/// <summary>
		/// Unlike the other sections this has no feature flag check. The zoom value from
		/// ReferenceSize is written only when it is not 100.
		/// </summary>
		private void WriteZoom( bnk.ReportWriter writer )
		{
			int zoom = sheet.ReferenceSize();

			if ( sheet.IsLandscape() )
				writer.WriteLine( Text( 604122 ) );
			if ( zoom != 100 )
				writer.WriteLine( Text( 604172 ) + Converters2.EnumTextMapper.FormatInt( zoom ) + Text( 604194 ) );
		}
	}
}

namespace Documentation2
{
	/// <summary>
	/// 生成页面的样式表
	/// </summary>
	internal class TypeDocumenter
	{
		private FontSources.FontSourceContext context;
		/// <summary>
		/// The context's Catalog style is the source for both the default block and the table
		/// block.
		/// </summary>
		private Formatting3.CellStyle defaultStyle;

		internal TypeDocumenter( FontSources.FontSourceContext source )
		{
			context = source;
			defaultStyle = context.Catalog;
		}

		private static string Text( int id )
		{
			return Config2.FeatureFlags.atbh( id );
		}

		/// <summary>
		/// Runs only when atbg(23076) is true. The first fragment uses Write without a line break.
		/// Then come the default style, font classes, table style and workbook styles, in that
		/// order, followed by a flush.
		/// </summary>
		internal void WriteDocument( bnk.ReportWriter writer )
		{
			if ( !Config2.FeatureFlags.atbg( 23076 ) )
				return;

			writer.Write( Text( 604296 ) );
			writer.WriteLine( Text( 604304 ) );
			writer.WriteLine( Text( 604358 ) );
			writer.WriteLine( Text( 604416 ) );
			writer.WriteLine( Text( 604426 ) );
			writer.WriteLine( Text( 604478 ) );
			writer.WriteLine( Text( 604536 ) );
			writer.WriteLine( Text( 604544 ) );
			writer.WriteLine( Text( 604612 ) );
			writer.WriteLine( Text( 604624 ) );

			WriteDefaultStyle( writer );
			WriteFontClasses( writer );
			WriteTableStyle( writer );
			WriteCellStyles( writer );

			writer.Flush();
		}

		/// <summary>
		/// Passes true for both writeDefault and writeColor, so the default block always has a
		/// number format line and a font color line.
		/// </summary>
		private void WriteDefaultStyle( bnk.ReportWriter writer )
		{
			Formatting3.CellStyle style = defaultStyle;
			writer.WriteLine( Text( 604666 ) );
			writer.WriteLine( Text( 604684 ) );

			WriteNumberFormat( writer, style, true );
			WriteAlignment( writer, style );
			WriteTypeInfo( writer, style );
			WriteFont( writer, style.Properties(), true );
			WriteBorders( writer, style );
			WriteProtectionInfo( writer, style );

			writer.WriteLine( Text( 604692 ) );
			writer.WriteLine( Text( 604742 ) );
		}

		/// <summary>
		/// Each class name is a fragment followed by the loop index i, so a font's position in
		/// Items is its class number; the closing fragment uses Write, without a line break.
		/// </summary>
		private void WriteFontClasses( bnk.ReportWriter writer )
		{
			ArrayList fonts = context.Resolver.Items;
			for ( int i = 0; i < fonts.Count; i++ )
			{
				App.Formatting2.CellFormat font = (App.Formatting2.CellFormat)fonts[i];
				writer.WriteLine( Text( 604780 ) + Converters2.EnumTextMapper.FormatInt( i ) );
				writer.WriteLine( Text( 604794 ) );
				WriteFont( writer, font, true );
				writer.Write( Text( 604802 ) );
			}
		}

		/// <summary>
		/// Same content as the default block, built from the same style, wrapped in different
		/// fragments.
		/// </summary>
		private void WriteTableStyle( bnk.ReportWriter writer )
		{
			Formatting3.CellStyle style = defaultStyle;
			writer.WriteLine( Text( 604810 ) );
			writer.WriteLine( Text( 604818 ) );

			WriteNumberFormat( writer, style, true );
			WriteAlignment( writer, style );
			WriteTypeInfo( writer, style );
			WriteFont( writer, style.Properties(), true );
			WriteBorders( writer, style );
			WriteProtectionInfo( writer, style );

			writer.WriteLine( Text( 604874 ) );
		}

		private void WriteCellStyles( bnk.ReportWriter writer )
		{
			Workbook.CellList styles = context.fontCollection.Worksheets().Styles();
			for ( int i = 0; i < styles.Count; i++ )
			{
				Formatting3.CellStyle style = styles.GetStyle( i );
				WriteCellStyle( writer, style, i );
			}
		}

		/// <summary>
		/// Runs only when atbg(23080) is true. HasSheetIndex chooses the name prefix, the parent
		/// line, and whether a default number format is written. Font and borders are written only
		/// when the style has them, and the style name only for styles without a sheet index.
		/// </summary>
		private void WriteCellStyle( bnk.ReportWriter writer, Formatting3.CellStyle style, int index )
		{
			if ( !Config2.FeatureFlags.atbg( 23080 ) )
				return;

			if ( !style.HasSheetIndex() )
				writer.WriteLine( Text( 604920 ) + Converters2.EnumTextMapper.FormatInt( index ) );
			else
				writer.WriteLine( Text( 604936 ) + Converters2.EnumTextMapper.FormatInt( index ) );

			writer.WriteLine( Text( 604944 ) );

			if ( style.HasSheetIndex() )
			{
				string parent = Text( 604952 );
				// A ParentIndex of 0 or below keeps the fixed parent fragment; for example, 3
				// gives a line that embeds the number 3.
				if ( style.ParentIndex() > 0 )
					parent = Text( 605006 ) + Converters2.EnumTextMapper.FormatInt( style.ParentIndex() ) + Text( 605056 );
				writer.WriteLine( parent );
			}

			WriteNumberFormat( writer, style, style.HasSheetIndex() );
			WriteAlignment( writer, style );
			WriteTypeInfo( writer, style );

			if ( style.GetPropertiesRaw() != null )
				WriteFont( writer, style.Properties(), false );
			if ( style.GetBordersIfPresent() != null )
				WriteBorders( writer, style );

			WriteProtectionInfo( writer, style );

			if ( !style.HasSheetIndex() )
			{
				string name = style.StyleName();
				if ( name != null && name.Length > 0 )
					writer.WriteLine( Text( 605062 ) + name + Text( 605098 ) );
			}

			writer.WriteLine( Text( 605104 ) );
		}

		/// <summary>
		/// Locked and hidden each pick one of two fragments, giving four possible lines joined into
		/// one.
		/// </summary>
		private void WriteProtectionInfo( bnk.ReportWriter writer, Formatting3.CellStyle style )
		{
			writer.WriteLine( Text( 605112 )
				+ ( style.IsLocked() ? Text( 605170 ) : Text( 605148 ) )
				+ ( style.IsHidden() ? Text( 605206 ) : Text( 605188 ) )
				+ Text( 605222 ) );
		}

		/// <summary>
		/// An explicit format string wins. If it is empty and the index is above 0, the string is
		/// looked up in the workbook's number format table. If both give nothing, the default line
		/// is written only when writeDefault is true.
		/// </summary>
		private void WriteNumberFormat( bnk.ReportWriter writer, Formatting3.CellStyle style, bool writeDefault )
		{
			string format = style.NumberFormat();
			if ( ( format == null || format.Length == 0 ) && style.NumberFormatIndex() > 0 )
				format = style.OwnerSheet().GetWorkbook().GetSettings().GetNumberFormats().GetFormatString( style.NumberFormatIndex() );

			if ( format != null && format.Length > 0 )
			{
				format = TextFormatting.MarkupHelpers.EscapeSearchTerm( format );
				writer.WriteLine( Text( 605228 ) + format + Text( 605272 ) );
				return;
			}

			if ( writeDefault )
				writer.WriteLine( Text( 605280 ) );
		}

		/// <summary>
		/// Runs only when atbg(23084) is true; horizontal and vertical alignment and the wrap line
		/// are always written.
		/// </summary>
		private void WriteAlignment( bnk.ReportWriter writer, Formatting3.CellStyle style )
		{
			if ( !Config2.FeatureFlags.atbg( 23084 ) )
				return;

			writer.WriteLine( Text( 605338 ) + TextFormatting.MarkupHelpers.GetCategoryName( style.HorizontalAlignment() ) + Text( 605344 ) );
			writer.WriteLine( Text( 605350 ) + TextFormatting.MarkupHelpers.GetExtendedCategoryName( style.TextAlignment() ) + Text( 605356 ) );

			if ( style.WrapText() )
				writer.WriteLine( Text( 605362 ) );
			else
				writer.WriteLine( Text( 605406 ) );

			if ( style.IndentLevel() > 0 )
			{
				writer.WriteLine( Text( 605450 ) + Converters2.EnumTextMapper.FormatInt( style.IndentLevel() ) + Text( 605500 ) );

				// The width is the measured width of one fixed text run times the indent level; a
				// unit of 7 at level 2 gives 14.
				int width = GetIndentWidth( style );
				// The character at index 11 of the alignment name picks the side: 'l' or 'r' gets
				// a width line, and any other character gets none. The name must be at least 12
				// characters long.
				char side = TextFormatting.MarkupHelpers.GetCategoryName( style.HorizontalAlignment() )[11];
				if ( side == 'l' )
					writer.WriteLine( Text( 605506 ) + Converters2.EnumTextMapper.FormatInt( width ) + Text( 605538 ) );
				else if ( side == 'r' )
					writer.WriteLine( Text( 605548 ) + Converters2.EnumTextMapper.FormatInt( width ) + Text( 605582 ) );
			}

			// A rotation of 255 writes its own line and returns early; other non-zero angles are
			// written as the number.
			if ( style.RotationAngle() == 255 )
			{
				writer.WriteLine( Text( 605592 ) );
				return;
			}

			if ( style.RotationAngle() != 0 )
				writer.WriteLine( Text( 605640 ) + Converters2.EnumTextMapper.FormatInt( style.RotationAngle() ) + Text( 605668 ) );
		}

		private int GetIndentWidth( Formatting3.CellStyle style )
		{
			int unit = context.Options.MeasureRunWidth( style, Text( 605674 ) );
			return unit * style.IndentLevel();
		}

		/// <summary>
		/// Runs only when atbg(23088) is true. No fill keeps the default foreground and background
		/// fragments. Solid builds the foreground text from the background color and uses a fixed
		/// pattern. Other patterns use both colors and a pattern description.
		/// </summary>
		public void WriteTypeInfo( bnk.ReportWriter writer, Formatting3.CellStyle style )
		{
			if ( !Config2.FeatureFlags.atbg( 23088 ) )
				return;

			string foreground = Text( 605680 );
			string background = Text( 605692 );
			string pattern = "";

			switch ( style.FillPattern() )
			{
			case bty.BorderStyle2.None:
				break;
			case bty.BorderStyle2.Solid:
				if ( !style.BackgroundValue.IsAutomatic() )
					foreground = Text( 605722 ) + Converters2.EnumTextMapper.FormatHexColor( style.BackgroundColor() );
				pattern = Text( 605728 );
				break;
			default:
				if ( !style.ForegroundValue.IsAutomatic() )
					foreground = Text( 605704 ) + Converters2.EnumTextMapper.FormatHexColor( style.ForegroundColor() );
				if ( !style.BackgroundValue.IsAutomatic() )
					background = Text( 605710 ) + Converters2.EnumTextMapper.FormatHexColor( style.BackgroundColor() );
				pattern = Text( 605716 ) + Spreadsheet.Labels.EnumDescriptions.DescribePatternType( style.FillPattern() );
				break;
			}

			writer.WriteLine( Text( 605742 ) + foreground + Text( 605770 ) );
			writer.WriteLine( Text( 605776 ) + background + pattern + Text( 605806 ) );
		}

		/// <summary>
		/// Runs only when atbg(23092) is true. The color is written when the font's appearance is
		/// not automatic or writeColor is true. If GetPatternKind is non-zero, the name line
		/// carries that value and the method returns before the plain name line.
		/// </summary>
		private void WriteFont( bnk.ReportWriter writer, App.Formatting2.CellFormat font, bool writeColor )
		{
			if ( !Config2.FeatureFlags.atbg( 23092 ) )
				return;

			if ( !font.Appearance.IsAutomatic() || writeColor )
				writer.WriteLine( Text( 605812 ) + Converters2.EnumTextMapper.FormatHexColor( font.GetColor() ) + Text( 605832 ) );

			writer.WriteLine( Text( 605838 ) + Converters2.EnumTextMapper.FormatInt( font.GetFontSizeRounded() ) + Text( 605864 ) );
			writer.WriteLine( Text( 605874 ) + Converters2.EnumTextMapper.FormatInt( font.GetFontWeight() ) + Text( 605904 ) );

			if ( font.IsItalic() )
				writer.WriteLine( Text( 605910 ) );
			else
				writer.WriteLine( Text( 605952 ) );

			if ( font.IsDefaultWrap() )
				writer.WriteLine( Text( 605994 ) );

			if ( font.GetNumberFormat() != 0 )
				writer.WriteLine( Text( 606058 ) + TextFormatting.MarkupHelpers.GetKindName( font.GetNumberFormat() ) );

			if ( font.GetPatternKind() != 0 )
			{
				writer.WriteLine( Text( 606064 ) + font.GetFontName() + Text( 606096 ) + Convert.ToString( font.GetPatternKind() ) + Text( 606104 ) );
				return;
			}

			writer.WriteLine( Text( 606110 ) + font.GetFontName() + Text( 606142 ) );
		}

		/// <summary>
		/// Skipped when atbg(23096) is true. A style without borders gets a single line. Otherwise
		/// the four edges are always written and the diagonals only when their slots exist.
		/// </summary>
		private void WriteBorders( bnk.ReportWriter writer, Formatting3.CellStyle style )
		{
			if ( Config2.FeatureFlags.atbg( 23096 ) )
				return;

			if ( !style.HasBorders() )
			{
				writer.WriteLine( Text( 606390 ) );
				return;
			}

			writer.WriteLine( Text( 606150 ) + FormatBorder( style, atl.BorderEdge.Top ) + Text( 606178 ) );
			writer.WriteLine( Text( 606184 ) + FormatBorder( style, atl.BorderEdge.Right ) + Text( 606216 ) );
			writer.WriteLine( Text( 606222 ) + FormatBorder( style, atl.BorderEdge.Bottom ) + Text( 606256 ) );
			writer.WriteLine( Text( 606262 ) + FormatBorder( style, atl.BorderEdge.Left ) + Text( 606292 ) );

			if ( style.Borders().GetSlot( atl.BorderEdge.DiagonalDown ) != null )
				writer.WriteLine( Text( 606298 ) + FormatBorder( style, atl.BorderEdge.DiagonalDown ) + Text( 606340 ) );
			if ( style.Borders().GetSlot( atl.BorderEdge.DiagonalUp ) != null )
				writer.WriteLine( Text( 606346 ) + FormatBorder( style, atl.BorderEdge.DiagonalUp ) + Text( 606384 ) );
		}

		private string FormatBorder( Formatting3.CellStyle style, atl.BorderEdge edge )
		{
			// The four main edges are read without a null check, so GetSlot must return a border
			// for each of them.
			global::Borders.BorderEdge border = style.Borders().GetSlot( edge );
			ajs.BorderLineStyle line = border.LineStyle;
			// Line style 0 returns a fixed fragment. Otherwise the style description is followed
			// by either a hex color or the automatic fragment.
			if ( line == 0 )
				return Text( 606420 );

			StringBuilder text = new StringBuilder( Spreadsheet.Labels.EnumDescriptions.DescribeErrorKind( line ) );
			if ( !border.borderModel.IsAutomatic() )
				text.Append( Text( 606432 ) + Converters2.EnumTextMapper.FormatHexColor( border.Color ) );
			else
				text.Append( Text( 606440 ) );

			return text.ToString();
		}
	}
}

namespace Indexing
{
	/// <summary>
	/// 工作簿中不重复的字体列表
	/// </summary>
	internal class MemberIndex
	{
		/// <summary>
		/// Distinct fonts in first-seen order; a font's position in this list is its number.
		/// </summary>
		internal ArrayList Items;

		/// <summary>
		/// Maps a font's source index to its position in Items; the first mapping recorded for a
		/// source index is kept.
		/// </summary>
		internal Hashtable KeyIndex;

		/// <summary>
		/// The same map, by the name the cell writer reads it with.
		/// </summary>
		internal Hashtable FaceIndexes => KeyIndex;

		internal MemberIndex()
		{
			Items = new ArrayList();
			KeyIndex = new Hashtable();
		}

		/// <summary>
		/// Each font is compared with every entry already kept. Two fonts match when EqualsWithTint
		/// holds and their underline kinds are equal. For fonts A, B and A2, where A2 matches A,
		/// Items is [A, B] and the source indexes map to 0, 1 and 0.
		/// </summary>
		internal static MemberIndex FromProgram( Metadata7.Workbook2 workbook )
		{
			MemberIndex index = new MemberIndex();
			ArrayList fonts = workbook.Worksheets().Fonts();

			foreach ( App.Formatting2.CellFormat font in fonts )
			{
				bool found = false;
				for ( int i = 0; i < index.Items.Count; i++ )
				{
					App.Formatting2.CellFormat existing = (App.Formatting2.CellFormat)index.Items[i];
					if ( font.EqualsWithTint( existing ) && font.GetUnderlineKind() == existing.GetUnderlineKind() )
					{
						found = true;
						// Hashtable.Add throws on a duplicate key, so this check lets a repeated
						// source index keep its first position.
						if ( !index.KeyIndex.Contains( font.GetSourceIndex() ) )
							index.KeyIndex.Add( font.GetSourceIndex(), i );
						break;
					}
				}

				if ( !found )
				{
					int position = index.Items.Add( font );
					if ( !index.KeyIndex.Contains( font.GetSourceIndex() ) )
						index.KeyIndex.Add( font.GetSourceIndex(), position );
				}
			}

			return index;
		}
	}
}
