/*
 * Lays out one printed worksheet page as a tree of drawing groups and passes it to a page
 * renderer. Accept drives the work. It sizes a canvas from the export options and adds the header
 * and footer labels from BuildSummary. It adds the repeated-column band from LayoutRows, the
 * repeated-row band from LayoutColumns, optional headings and the body from BuildPage. It then
 * shifts each group by the page margins and by the band and heading sizes. The body path runs
 * RenderRange, RenderRows and RenderRow, where BuildRowCells and BuildCell turn each visible cell
 * into a layout context that may span neighbours, and RenderCell hands it to the shared
 * cellRenderer. Position, size and output state sit on cellRenderer and the origin fields, so each
 * builder resets that state first and the calls must keep the order Accept gives them.
 */
using hn = Codes3;
using bap = Errors2;
using bk = Cells4;
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

namespace ReportLayout
{
	/// <summary>
	/// A layout element whose Accept override builds the whole page. Its own child elements are
	/// re-parented onto the canvas during Accept.
	/// </summary>
	internal class ReportPageRenderer : kz.LayoutElement
	{
		/// <summary>
		/// Static list used as the monitor in RenderDrawing, so drawing and picture rendering is
		/// serialized across all instances.
		/// </summary>
		internal static ArrayList RenderLock;
		/// <summary>
		/// Sheet being printed. BuildRowLayout and BuildColumnLayout replace it with the workbook
		/// sheet at sectionLayout.agkj.
		/// </summary>
		internal Spreadsheet3.Sheet reportSource;
		internal agw.Workbook2 workbook;
		/// <summary>
		/// Page item that supplies the cell range (agkk), the drawn area (aglc), the scale,
		/// centimetre margins, repeat ranges, drawings and merges for this page.
		/// </summary>
		internal cks.PageItem sectionLayout;
		/// <summary>
		/// Holds the constructor's pageNumber argument. It is passed on to the label builder and to
		/// the page-draw callback.
		/// </summary>
		internal int firstPage;
		/// <summary>
		/// Holds the constructor's pageCount argument, not a page number.
		/// </summary>
		internal int pageNumber;
		/// <summary>
		/// Shared drawing state for every builder. Each builder assigns a new OutputGroup and
		/// resets its groups before drawing, so two builders must not run interleaved.
		/// </summary>
		private Charting2.ChartRenderer cellRenderer;
		/// <summary>
		/// Top and left, in points, of the range RenderRange is drawing. RenderRows and
		/// RenderDrawings measure cell and drawing positions from here.
		/// </summary>
		private float originTop;
		private float originLeft;
		/// <summary>
		/// Reset to zero at the start of every RenderRows pass. RenderRow adds it to a cell's left
		/// edge when repeated columns exist and the range starts after them.
		/// </summary>
		private double frozenColumnOffset;
		/// <summary>
		/// Margin values copied from the page item's agkq to agkt by the two body builders. The
		/// mirrored body offset in Accept uses marginLeft times 72.
		/// </summary>
		internal double marginLeft;
		internal double marginTop;
		internal double marginRight;
		internal double marginBottom;
		private Formatting3.CellStyle defaultStyle;
		/// <summary>
		/// Two scale factors: index 0 multiplies horizontal sizes such as column widths, and index
		/// 1 multiplies vertical sizes such as row heights and font sizes.
		/// </summary>
		private double[] scale;
		private Charting10.LabelBuilder labelBuilder;
		/// <summary>
		/// Merge regions of the page. BuildCell uses the first one that contains a cell, and
		/// FindMergeAnchor scans them from last to first.
		/// </summary>
		private ArrayList mergedRegions;
		/// <summary>
		/// Repeated row and column index ranges taken from the page item. A negative start or end
		/// makes LayoutRows or LayoutColumns return an empty band.
		/// </summary>
		public int RepeatRowStart;
		public int RepeatRowEnd;
		public int RepeatColumnStart;
		public int RepeatColumnEnd;
		/// <summary>
		/// Runtime book whose drawing-group list LoadImageStream reads raw picture data from.
		/// </summary>
		private afe.Workbook2 imageBook;
		/// <summary>
		/// Drawings of the page. RenderDrawings sets IsExpanded on each one it draws in the body,
		/// so a later page skips it.
		/// </summary>
		private ArrayList drawingObjects;
		/// <summary>
		/// Maps a picture index to its re-encoded MemoryStream, so each picture is decoded at most
		/// once per renderer. Raw metafiles and empty results are not cached.
		/// </summary>
		private Hashtable imageCache;
		private double reservedRatio;
		private SizeF reservedSize;
		/// <summary>
		/// Taken from the exporter, or a new default when there is none. Its AutoSave flag decides
		/// whether ResolveCellFonts substitutes fonts that cannot render.
		/// </summary>
		private Client.Settings2.ConnectionSettings settings;
		private int reservedIndex;
		private Spreadsheet5.Worksheet2 worksheet;
		/// <summary>
		/// Maps a hyperlink to its target cell. BuildCell checks values to find link targets, and
		/// the image and cell paths check keys to find internal links.
		/// </summary>
		internal Hashtable objectMap;
		/// <summary>
		/// Maps a drawing or cell to the LabeledRect added for its internal link.
		/// </summary>
		internal Hashtable linkTargets;
		/// <summary>
		/// Maps a link-target cell to a string built from its page index and x and y position. The
		/// y value is measured down from the top of the page height.
		/// </summary>
		internal Hashtable cellAnchors;
		/// <summary>
		/// Maps the drawing or cell carrying an internal link to the cell it points at.
		/// </summary>
		internal Hashtable objectSources;
		/// <summary>
		/// Its keys are text annotations. ApplyCellAppearance gives a position to each one that
		/// belongs to the cell being drawn.
		/// </summary>
		internal Hashtable annotations;
		private int sheetIndex;
		internal int startRow;
		internal int endRow;
		internal int startColumn;
		/// <summary>
		/// Upper bound on the columns BuildRowCells may take in while overflowing text to the
		/// right.
		/// </summary>
		internal int maxColumn;
		private int firstRow;
		private int reservedCount;
		/// <summary>
		/// Paper width and height in points, from inches times 72. For example, 8.5 by 11 gives 612
		/// by 792.
		/// </summary>
		internal double[] pageDimensions;
		private ArrayList pageItems;
		/// <summary>
		/// Print region of the page item. LayoutRows and LayoutColumns measure the repeated bands
		/// against its rows and columns.
		/// </summary>
		private Geometry4.Region2 printArea;
		/// <summary>
		/// Properties of the workbook default style, or null when there is no default style.
		/// ResolveCellFonts tries its font second.
		/// </summary>
		internal App.Formatting2.CellFormat fallbackFont;
		internal boh.ExportOptions exportOptions;
		/// <summary>
		/// Renderer passed to Accept. Its Records and Commands lists gather the column and row
		/// indexes the headings label. Its Format sets the image format for exported shapes and
		/// charts.
		/// </summary>
		internal App.Pages.Rendering.PageRenderer pageContext;
		/// <summary>
		/// Formatting options whose measuring provider is installed in Accept. BuildRowCells sets
		/// the available width and font on the provider before it formats a value.
		/// </summary>
		private Options5.PlaceholderOptions formatOptions;
		/// <summary>
		/// False when the page renderer is a DocumentRenderer and true for any other renderer.
		/// </summary>
		private bool rendersToScreen;

		/// <summary>
		/// Labels the page's links resolve to (cell -> text) and the rectangles they were drawn in
		/// (cell -> rectangle); the exporter hands the same tables to every page.
		/// </summary>
		internal Hashtable labelTexts;

		internal Hashtable labelRects;

		/// <summary>
		/// One printed page of owner as item lays it out. pageNumber is the number printed on this
		/// page and pageCount the number of pages (the header and footer fields use both).
		/// </summary>
		internal ReportPageRenderer(Spreadsheet3.Sheet owner, cks.PageItem item, int pageNumber, int pageCount, ArrayList pages, boh.ExportOptions options, PageExport.PageExporter exporter)
		{
			// Only references and layout values are stored here. Cell rendering waits until Accept
			// is called.
			reportSource = owner;
			workbook = owner.BookName();
			worksheet = owner.SheetData();
			imageBook = workbook.GetRuntimeBook();
			sectionLayout = item;
			sheetIndex = item.PageIndex;
			firstPage = pageNumber;
			// The page count goes into the field named pageNumber, and firstPage keeps the printed
			// page number.
			this.pageNumber = pageCount;
			pageItems = pages;
			exportOptions = options;
			printArea = item.Region;
			scale = item.Scale;
			// Here marginLeft and marginTop take the paper width and height. Both body builders
			// overwrite them with agkq and agkr before Accept reads marginLeft.
			marginLeft = item.PaperWidth;
			marginTop = item.PaperHeight;
			pageDimensions = new double[] { item.PaperWidth * 72.0, item.PaperHeight * 72.0 };
			defaultStyle = workbook.GetDefaultStyle();
			// fallbackFont stays null when the workbook has no default style.
			fallbackFont = defaultStyle == null ? null : defaultStyle.Properties();
			settings = exporter == null || exporter.settings == null ? new Client.Settings2.ConnectionSettings() : exporter.settings;
			cellRenderer = new Charting2.ChartRenderer(exporter);
			formatOptions = new Options5.PlaceholderOptions();
			imageCache = new Hashtable();
			objectMap = new Hashtable();
			linkTargets = new Hashtable();
			cellAnchors = new Hashtable();
			objectSources = new Hashtable();
			annotations = new Hashtable();
			labelTexts = new Hashtable();
			labelRects = new Hashtable();
		}

		static ReportPageRenderer()
		{
			RenderLock = new ArrayList();
		}

		/// <summary>
		/// Converts centimetres to points in float arithmetic. For example, 2.54 gives 72 and 1
		/// gives about 28.35.
		/// </summary>
		private static float CentimetersToPoints(double value)
		{
			return (float)value * 72f / 2.54f;
		}

		/// <summary>
		/// Returns without drawing unless the license status, cast to int, is zero. In that case it
		/// adds 10-point red text at (10, 10) built from five parts, one of which is the current
		/// year.
		/// </summary>
		private static void AddEvaluationNotice(Shapes3.SizeElement canvas)
		{
			if ((int)Licensing.LicenseLoader.GetStatus() != 0)
			{
				return;
			}
			wc.FontDescriptor font = new wc.FontDescriptor(Config2.FeatureFlags.atbh(260486), 10f, FontStyle.Regular);
			Color color = Color.Red;
			PointF location = new PointF(10f, 10f);
			object[] parts = new object[5];
			parts[0] = Config2.FeatureFlags.atbh(260500);
			parts[1] = App.Spreadsheet.WorkbookUtilities.GetDefaultValue();
			parts[2] = Config2.FeatureFlags.atbh(260564);
			parts[3] = DateTime.Now.Year;
			parts[4] = Config2.FeatureFlags.atbh(260606);
			bls.TextBlock notice = new bls.TextBlock(font, color, location, string.Concat(parts));
			canvas.AddChild(notice);
		}

		/// <summary>
		/// Adds each non-null entry of page.Objects whose region intersects page.output. Accept
		/// sets page.output before calling this. Every entry is cast to a drawing group, so an
		/// entry of another type throws InvalidCastException.
		/// </summary>
		private static void CollectVisibleObjects(App.Pages.Rendering.PageRenderer page, zw.DrawingGroup target)
		{
			Geometry5.RectRegion clip = page.output;
			for (int i = 0; i < page.Objects.Count; i++)
			{
				if (page.Objects[i] != null)
				{
					zw.DrawingGroup group = (zw.DrawingGroup)page.Objects[i];
					if (group.GetRegion().Intersects(clip))
					{
						target.AddChild(group);
					}
				}
			}
		}

		/// <summary>
		/// Accept clears Records and Commands first, and the two band builders then add the
		/// repeated indexes. As a result the headings list repeated columns and rows before this
		/// page's own. The corner box fixes headingSize, which the caller then uses to push the
		/// bands and body right and down.
		/// </summary>
		private zw.DrawingGroup BuildHeadings(float offsetX, float offsetY, float[] headingSize)
		{
			for (int column = sectionLayout.agkk.Column; column <= sectionLayout.agkk.Height; column++)
			{
				pageContext.Records.Add(column);
			}
			for (int row = sectionLayout.agkk.Line; row <= sectionLayout.agkk.Width; row++)
			{
				pageContext.Commands.Add(row);
			}
			zw.DrawingGroup group = new zw.DrawingGroup();
			SizeF headingBox = Rendering3.DrawingHelpers.MeasureTextBox(sectionLayout.agkk.Width, workbook.Worksheets().GetDefaultFont(), scale);
			float width = headingBox.Width;
			float height = headingBox.Height;
			headingSize[0] = width;
			headingSize[1] = height;
			xe.BoundedShape box = xe.BoundedShape.CreateRectangle(new RectangleF(0f, 0f, width, height));
			box.outlinePen = new Pens.PenSettings(Color.Black, 1f);
			group.AddChild(box);
			float x = width;
			// The default font size is scaled vertically and floored at 2 before it is truncated
			// to int. For example, 11 at scale 0.5 gives 5, and 3 at scale 0.5 gives 2.
			wc.FontDescriptor font = new wc.FontDescriptor(workbook.Worksheets().GetDefaultFont().GetFontName(), (int)Math.Max(workbook.Worksheets().GetDefaultFont().GetFontSizeRounded() * scale[1], 2d), workbook.Worksheets().GetDefaultFont().GetFontStyle());
			for (int index = 0; index < pageContext.Records.Count; index++)
			{
				int column = (int)pageContext.Records[index];
				string label = App.Spreadsheet3.SpreadsheetUtils.ToColumnLetters(column);
				// Column header widths use the same inches times 72 times scale[0] formula as the
				// body, so headers line up with the cells.
				width = (float)(worksheet.GetColumnWidthRatio(column) * 72d * scale[0]);
				// A column of almost zero width gets no header box, and x does not advance, so
				// hidden columns leave no gap.
				if (width <= 0.001f)
				{
					continue;
				}
				box = xe.BoundedShape.CreateRectangle(new RectangleF(x, 0f, width, height));
				box.outlinePen = new Pens.PenSettings(Color.Black, 1f);
				group.AddChild(box);
				float textWidth = Rendering3.DrawingHelpers.MeasureTextWidthPixels(label, workbook.Worksheets().GetDefaultFont(), scale[1], 0);
				// The letter is centred in its box, and its baseline sits on the box bottom minus
				// the scaled font descent.
				bls.TextBlock text = new bls.TextBlock(font, Color.Black, new PointF(x + (width - textWidth) / 2f, (float)(height - font.GetDescent() * scale[1])), label);
				group.AddChild(text);
				x += width;
			}
			width = headingBox.Width;
			float y = height;
			for (int index = 0; index < pageContext.Commands.Count; index++)
			{
				int row = (int)pageContext.Commands[index];
				int rowNumber = row + 1;
				string label = rowNumber.ToString();
				// Row header heights come from GetColumnWidthInInchesOf for the row, times 72 and
				// scale[1], matching the body row advance.
				float rowHeight = (float)(worksheet.GetColumnWidthInInchesOf(row) * 72d * scale[1]);
				if (!(rowHeight <= 0.001f))
				{
					box = xe.BoundedShape.CreateRectangle(new RectangleF(0f, y, width, rowHeight));
					box.outlinePen = new Pens.PenSettings(Color.Black, 1f);
					group.AddChild(box);
					float textWidth = Rendering3.DrawingHelpers.MeasureTextWidthPixels(label, workbook.Worksheets().GetDefaultFont(), scale[1], 0);
					bls.TextBlock text = new bls.TextBlock(font, Color.Black, new PointF((width - textWidth) / 2f, (float)(y + rowHeight - font.GetDescent() * scale[1])), label);
					group.AddChild(text);
					y += rowHeight;
				}
			}
			// Every heading box is built at the origin, so one translation by the margins places
			// the whole group.
			group.SetTransform(new Matrix(1f, 0f, 0f, 1f, offsetX, offsetY));
			return group;
		}

		public override void Accept(App.Pages.Rendering.PageRenderer page)
		{
			// The measuring provider is replaced on each Accept, so formatting in BuildRowCells
			// measures against this workbook's fonts.
			formatOptions.SetProvider(new Text.Measurement.FontScaleMeasure(workbook, true));
			pageContext = page;
			if (pageContext is db.DocumentRenderer)
			{
				rendersToScreen = false;
			}
			else
			{
				rendersToScreen = true;
			}
			Shapes3.SizeElement canvas;
			// Canvas size: under IsPrintAreaOnly it is the print area only, under HasHeadings the area plus all four
			// margins, and otherwise the full page.
			if (exportOptions != null && exportOptions.IsPrintAreaOnly())
			{
				canvas = new Shapes3.SizeElement((float)sectionLayout.aglc.Width, (float)sectionLayout.aglc.Height);
			}
			else if (exportOptions != null && exportOptions.HasHeadings())
			{
				// The agld and aglf margins are added to the width, and agle and aglg to the
				// height. For example, a 500-point area with 1.9 cm on each side gives about 607.7
				// points.
				canvas = new Shapes3.SizeElement((float)sectionLayout.aglc.Width + CentimetersToPoints(sectionLayout.agld) + CentimetersToPoints(sectionLayout.aglf), (float)sectionLayout.aglc.Height + CentimetersToPoints(sectionLayout.agle) + CentimetersToPoints(sectionLayout.aglg));
			}
			else
			{
				canvas = new Shapes3.SizeElement((float)pageDimensions[0], (float)pageDimensions[1]);
			}
			// These lists are emptied before LayoutRows, LayoutColumns and BuildHeadings append
			// column and row indexes to them, so indexes from an earlier page do not carry over.
			page.Records.Clear();
			page.Commands.Clear();
			if (exportOptions == null || !exportOptions.IsPrintAreaOnly())
			{
				// The header and footer labels are left out when only the print area is exported.
				canvas.AddChild(BuildSummary());
			}
			RepeatColumnStart = sectionLayout.agkz;
			RepeatColumnEnd = sectionLayout.agla;
			RepeatRowStart = sectionLayout.agkx;
			RepeatRowEnd = sectionLayout.agky;
			RectangleF rowArea = default(RectangleF);
			RectangleF columnArea = default(RectangleF);
			// From here on, scale holds agkl, not the item.Scale value set in the constructor.
			scale = sectionLayout.agkl;
			// LayoutRows draws the repeated columns as a band on the left, and rowArea receives
			// its width and height.
			zw.DrawingGroup rowGroup = LayoutRows(ref rowArea);
			RectangleF clip = default(RectangleF);
			// The clip is grown by half a point on each side, so content within half a point
			// outside the band stays visible.
			clip.X = rowArea.X - 0.5f;
			clip.Y = rowArea.Y - 0.5f;
			clip.Width = rowArea.Width + 1f;
			clip.Height = rowArea.Height + 1f;
			rowGroup.SetClip(new xe.BoundedShape(clip));
			canvas.AddChild(rowGroup);
			// LayoutColumns draws the repeated rows as a band across the top, and columnArea
			// receives its size.
			zw.DrawingGroup columnGroup = LayoutColumns(ref columnArea);
			clip.X = columnArea.X - 0.5f;
			clip.Y = columnArea.Y - 0.5f;
			clip.Width = columnArea.Width + 1f;
			clip.Height = columnArea.Height + 1f;
			columnGroup.SetClip(new xe.BoundedShape(clip));
			canvas.AddChild(columnGroup);
			float[] headingSize = new float[2];
			zw.DrawingGroup headings = null;
			// Headings are built only when GetCenterHorizontally is true for the active rows.
			if (reportSource.ActiveRows().GetCenterHorizontally())
			{
				headings = BuildHeadings(CentimetersToPoints(sectionLayout.agld), CentimetersToPoints(sectionLayout.agle), headingSize);
			}
			if (rowGroup.GetChildren().Count > 0)
			{
				rowGroup.SetTransform(new Matrix());
				// The left band starts at the left and top margins plus the heading size. The top
				// band, set further on, is also shifted right by the left band's width.
				rowGroup.imethod_0().Translate(CentimetersToPoints(sectionLayout.agld) + headingSize[0], CentimetersToPoints(sectionLayout.agle) + headingSize[1]);
			}
			if (columnGroup.GetChildren().Count > 0)
			{
				columnGroup.SetTransform(new Matrix());
				columnGroup.imethod_0().Translate(CentimetersToPoints(sectionLayout.agld) + rowArea.Width + headingSize[0], CentimetersToPoints(sectionLayout.agle) + headingSize[1]);
			}
			foreach (kz.LayoutElement child in GetChildren())
			{
				child.SetOwner(canvas);
				canvas.AddChild(child);
			}
			// CollectVisibleObjects clips against page.output, so it must be set before that call.
			page.output = GetPageRegion();
			if (exportOptions != null && exportOptions.GetPageDrawCallback() != null)
			{
				exportOptions.GetPageDrawCallback().tlx(firstPage, pageNumber, sheetIndex);
				// The callback receives the page numbers, then the offset that maps print-area
				// coordinates to page coordinates. That offset is the same translation the
				// non-mirrored body gets below.
				exportOptions.GetPageDrawCallback().tlw(-sectionLayout.aglc.X + CentimetersToPoints(sectionLayout.agld) + rowArea.Width + headingSize[0], -sectionLayout.aglc.Y + CentimetersToPoints(sectionLayout.agle) + columnArea.Height + headingSize[1]);
			}
			// BuildPage runs the row or column builder. Page objects that overlap the page region
			// are then added to the same body group.
			zw.DrawingGroup body = BuildPage();
			CollectVisibleObjects(pageContext, body);
			// The clip is the print area, with its width capped at agks. Width and height are
			// rounded up and padded by half a point on each side.
			body.SetClip(new xe.BoundedShape(new RectangleF(sectionLayout.aglc.X - 0.5f, sectionLayout.aglc.Y - 0.5f, (float)Math.Ceiling(Math.Min((double)sectionLayout.aglc.Width, sectionLayout.agks)) + 1f, (float)Math.Ceiling((double)(sectionLayout.aglc.Height + 1f)))));
			body.SetTransform(new Matrix());
			canvas.AddChild(body);
			// When Bit6Set is true, the body is mirrored horizontally: aglc.Right and the aglf
			// margin are subtracted and marginLeft times 72 is added. RenderRow mirrors each
			// cell's BoxLeft in the same case.
			if (reportSource.Bit6Set())
			{
				body.imethod_0().Translate(-sectionLayout.aglc.Right - CentimetersToPoints(sectionLayout.aglf) + (float)marginLeft * 72f + rowArea.Width + headingSize[0], -sectionLayout.aglc.Y + CentimetersToPoints(sectionLayout.agle) + columnArea.Height + headingSize[1]);
			}
			else
			{
				body.imethod_0().Translate(-sectionLayout.aglc.X + CentimetersToPoints(sectionLayout.agld) + rowArea.Width + headingSize[0], -sectionLayout.aglc.Y + CentimetersToPoints(sectionLayout.agle) + columnArea.Height + headingSize[1]);
			}
			if (headings != null)
			{
				// The heading clip and frame cover the left band, the headings and the body width
				// capped at agks, and the top band, headings and body height.
				headings.SetClip(new xe.BoundedShape(new RectangleF(-0.5f, -0.5f, rowArea.Width + headingSize[0] + (float)Math.Ceiling(Math.Min((double)sectionLayout.aglc.Width, sectionLayout.agks)) + 1f, columnArea.Height + (float)Math.Ceiling((double)(sectionLayout.aglc.Height + 1f)) + headingSize[1])));
				xe.BoundedShape frame = xe.BoundedShape.CreateRectangle(new RectangleF(0f, 0f, rowArea.Width + headingSize[0] + (float)Math.Ceiling(Math.Min((double)sectionLayout.aglc.Width, sectionLayout.agks)), columnArea.Height + (float)Math.Ceiling((double)sectionLayout.aglc.Height) + headingSize[1]));
				frame.outlinePen = new Pens.PenSettings(Color.Black);
				headings.AddChild(frame);
				canvas.AddChild(headings);
			}
			AddEvaluationNotice(canvas);
			canvas.Accept(pageContext);
			// After drawing, the body's clip and owner are cleared, which detaches it from this
			// canvas.
			body.SetClip(null);
			body.SetOwner(null);
		}

		/// <summary>
		/// Each call starts a fresh OutputGroup, so the result holds only this range.
		/// </summary>
		private void RenderRange(Geometry4.Region2 range, float left, float top)
		{
			originLeft = left;
			originTop = top;
			cellRenderer.OutputGroup = new zw.DrawingGroup();
			RenderRows(range);
		}

		private void RenderRows(Geometry4.Region2 range)
		{
			// Line and Width are the first and last rows, and Column and Height the first and last
			// columns, inclusive.
			int rangeFirstRow = range.Line;
			int rangeLastRow = range.Width;
			int rangeFirstColumn = range.Column;
			int rangeLastColumn = range.Height;
			frozenColumnOffset = 0d;
			cellRenderer.FirstRow = rangeFirstRow;
			cellRenderer.FirstColumn = rangeFirstColumn;
			cellRenderer.LastRow = rangeLastRow;
			cellRenderer.LastColumn = rangeLastColumn;
			cellRenderer.DataSource = reportSource.SheetData();
			cellRenderer.ResetForegroundGroup();
			cellRenderer.ResetBackgroundGroup();
			cellRenderer.ResetGroups();
			cellRenderer.InitializeOverlay();
			cellRenderer.NoClip = false;
			cellRenderer.BoxTop = originTop;
			cellRenderer.BoxLeft = originLeft;
			cellRenderer.Scales = scale;
			// Only the first zero-height row of a run is passed to RenderRow, and it adds nothing
			// to BoxTop. For example, if rows 4, 5 and 6 have zero height, row 4 is rendered and
			// rows 5 and 6 are skipped.
			int hiddenRun = 0;
			for (int row = rangeFirstRow; row <= rangeLastRow; row++)
			{
				// Row height here is GetColumnWidth for the row times scale[1], with no 72 factor.
				float rowHeight = (float)scale[1] * (float)worksheet.GetColumnWidth(row);
				if (rowHeight == 0f)
				{
					hiddenRun++;
					if (hiddenRun > 1)
					{
						continue;
					}
				}
				else
				{
					hiddenRun = 0;
				}
				RenderRow(row, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn);
				cellRenderer.BoxTop += rowHeight;
			}
			// Drawings come after all cells, so their overlay items are added after the cell
			// content. The foreground, render, background and flush calls then run in that fixed
			// order.
			range = RenderDrawings(range, false);
			cellRenderer.EmitForeground();
			cellRenderer.Render(originLeft, originTop);
			cellRenderer.EmitBackground();
			cellRenderer.FlushPendingShapes();
		}

		/// <summary>
		/// Places each printable drawing that intersects the range, then each data-connection cell
		/// on this sheet. The range is returned unchanged.
		/// </summary>
		private Geometry4.Region2 RenderDrawings(Geometry4.Region2 range, bool repeated)
		{
			double left = 0d;
			double top = 0d;
			if (drawingObjects != null)
			{
				foreach (PageLayout.PageMetrics drawing in drawingObjects)
				{
					if (!Rendering3.DrawingHelpers.RangeIntersectsClip(drawing, range, sheetIndex))
					{
						continue;
					}
					cellRenderer.SegmentStyles = null;
					if (!drawing.GetPageObject().IsPrintable())
					{
						continue;
					}
					left = originLeft;
					top = originTop;
					// The drawing's top is originTop plus the heights of the rows between the
					// range start and the drawing's anchor row from GetPageNumber. An anchor above
					// the range gives a negative offset. For example, with the range starting at
					// row 10, an anchor at row 8 and 15-point rows, top is originTop minus 30.
					for (int row = range.Line; row < drawing.GetPageNumber(); row++)
					{
						top += worksheet.GetColumnWidthInInchesOf(row) * 72d * scale[1];
					}
					if (drawing.GetPageNumber() < range.Line)
					{
						for (int row = range.Line - 1; row >= drawing.GetPageNumber(); row--)
						{
							top -= worksheet.GetColumnWidthInInchesOf(row) * 72d * scale[1];
						}
					}
					cellRenderer.BoxTop = (float)top;
					// Horizontal placement works the same way, using the anchor column from
					// GetLevel and the scaled column widths.
					for (int column = range.Column; column < drawing.GetLevel(); column++)
					{
						left += worksheet.GetColumnWidthRatio(column) * 72d * scale[0];
					}
					if (drawing.GetLevel() < range.Column)
					{
						for (int column = range.Column - 1; column >= drawing.GetLevel(); column--)
						{
							left -= worksheet.GetColumnWidthRatio(column) * 72d * scale[0];
						}
					}
					cellRenderer.BoxLeft = (float)left;
					// Repeated bands draw a drawing every time. The body draws it once and sets
					// IsExpanded, so a drawing that spans several pages appears only on the first
					// body page that reaches it.
					if (repeated)
					{
						RenderDrawing(drawing, repeated);
					}
					else if (!drawing.IsExpanded)
					{
						// Both rectangles use columns as x and rows as y, with an inclusive count
						// as the size. For example, columns 2 to 4 give x 2 and width 3.
						Rectangle drawingBounds = new Rectangle(drawing.GetLevel(), drawing.GetPageNumber(), drawing.GetIndex() - drawing.GetLevel() + 1, drawing.GetFirstIndex() - drawing.GetPageNumber() + 1);
						Rectangle rangeBounds = new Rectangle(range.Column, range.Line, range.Height - range.Column + 1, range.Width - range.Line + 1);
						if (rangeBounds.IntersectsWith(drawingBounds))
						{
							RenderDrawing(drawing, repeated);
							drawing.IsExpanded = true;
						}
					}
				}
			}
			var connections = reportSource.EnsureDataConnections();
			if (connections != null && connections.Count > 0)
			{
				for (int index = 0; index < connections.Count; index++)
				{
					Worksheets.Worksheet2 connection = connections.GetSheet(index);
					CellLists.CellCollection cells = connection.GetCells();
					// Only connection cells whose workbook sheet index equals this sheet's index
					// are drawn.
					if (cells.GetWorkbook().SheetIndex() != reportSource.SheetIndex())
					{
						continue;
					}
					for (int i = 0; i < cells.Count; i++)
					{
						CellEntries.Cell cell = cells.GetCell(i);
						if (cell.GetRow() >= range.Line && cell.GetRow() <= range.Width && cell.GetColumn() >= range.Column && cell.GetColumn() <= range.Height)
						{
							left = originLeft;
							top = originTop;
							for (int row = range.Line; row < cell.GetRow(); row++)
							{
								top += worksheet.GetColumnWidthInInchesOf(row) * 72d * scale[1];
							}
							for (int column = range.Column; column < cell.GetColumn(); column++)
							{
								left += worksheet.GetColumnWidthRatio(column) * 72d * scale[0];
							}
							// Each such cell is written as an EMF image into a memory stream, then
							// added as an overlay item sized exactly to its cell.
							float width = (float)(worksheet.GetColumnWidthRatio(cell.GetColumn()) * 72d * scale[0]);
							float height = (float)(worksheet.GetColumnWidthInInchesOf(cell.GetRow()) * 72d * scale[1]);
							boh.ExportOptions options = new boh.ExportOptions();
							options.SetImageFormat(ImageFormat.Emf);
							MemoryStream stream = new MemoryStream();
							cell.WriteImage(stream, options);
							Images.ImageElement image = Images.ImageElement.FromStream(new PointF((float)left, (float)top), new SizeF(width, height), stream);
							cellRenderer.AddOverlayItem(image);
						}
					}
				}
			}
			return range;
		}

		private void RenderRow(int row, int rangeFirstRow, int rangeFirstColumn, int rangeLastRow, int rangeLastColumn)
		{
			cellRenderer.Canvas = this;
			// BuildRowCells has already decided spans, covered cells and overflow, so this loop
			// only computes positions and box widths.
			ArrayList cells = BuildRowCells(row, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn);
			foreach (cgd.LayoutContext cell in cells)
			{
				float left = originLeft;
				float offset = 0f;
				int spanStart = cell.GetColumn();
				// A negative SpanDirection means the span runs leftwards from method_24, so the span starts
				// method_27 - 1 columns earlier, never before column 0. Example: column 5 with a
				// span of 3 starts at column 3.
				if (cell.SpanDirection < 0)
				{
					spanStart = cell.GetColumn() - (cell.GetColumnSpan() - 1);
					if (spanStart < 0)
					{
						spanStart = 0;
					}
				}
				// offset is the sum of the scaled widths of the columns from the range start to
				// the span start.
				for (int column = rangeFirstColumn; column < spanStart; column++)
				{
					offset += (float)worksheet.GetColumnWidthRatio(column) * 72f * (float)scale[0];
				}
				cellRenderer.BoxWidth = 0f;
				cellRenderer.StartIndex = 0;
				if (cell.SpanDirection > 0)
				{
					int hidden = 0;
					// For a rightward span, the loop end moves one further for each hidden column
					// it meets, so the span covers GetColumnSpan visible columns. For example,
					// column 3 with span 2 and column 4 hidden covers columns 3, 4 and 5.
					for (int column = spanStart; column < cell.GetColumn() + cell.GetColumnSpan() + hidden; column++)
					{
						// Column indexes above 16383 stop the loop.
						if (column > 16383)
						{
							break;
						}
						if (worksheet.GetColumnInnerWidthPixels(column) == 0)
						{
							hidden++;
						}
						float width = (float)worksheet.GetColumnWidthRatio(column) * 72f * (float)scale[0];
						cellRenderer.BoxWidth += width;
						// StartIndex collects the unscaled pixel widths of the spanned columns,
						// and BoxWidth collects the scaled point widths.
						cellRenderer.StartIndex += worksheet.GetColumnInnerWidthPixels(column);
					}
				}
				else
				{
					for (int column = spanStart; column <= cell.GetColumn(); column++)
					{
						if (column > 16383)
						{
							break;
						}
						float width = (float)worksheet.GetColumnWidthRatio(column) * 72f * (float)scale[0];
						cellRenderer.BoxWidth += width;
						cellRenderer.StartIndex += worksheet.GetColumnInnerWidthPixels(column);
					}
				}
				left += offset;
				if (RepeatColumnStart > 0 && rangeFirstColumn > RepeatColumnStart)
				{
					left += (float)frozenColumnOffset;
				}
				if (reportSource.Bit6Set())
				{
					// The mirrored left edge reflects the cell inside aglc. For example, with Left
					// 0, Right 500, left 100 and width 50, BoxLeft is 351.
					cellRenderer.BoxLeft = sectionLayout.aglc.Right - (left - sectionLayout.aglc.Left) - cellRenderer.BoxWidth + 1f;
				}
				else
				{
					cellRenderer.BoxLeft = left;
				}
				// Covered cells and spans with no visible pixel width are not drawn, but their
				// positions have already been computed.
				if (HasVisibleWidth(worksheet, cell))
				{
					RenderCell(cell);
				}
			}
		}

		/// <summary>
		/// Sums the pixel widths of the spanned columns, stepping by SpanDirection from the cell's
		/// column. A null cell, a covered cell or a zero total returns false.
		/// </summary>
		private static bool HasVisibleWidth(Spreadsheet5.Worksheet2 sheet, cgd.LayoutContext cell)
		{
			if (cell == null)
			{
				return false;
			}
			if (cell.IsCovered())
			{
				return false;
			}
			double total = 0d;
			for (int i = 0, column = cell.GetColumn(); i < cell.GetColumnSpan(); i++, column += cell.SpanDirection)
			{
				total += sheet.GetColumnInnerWidthPixels(column);
			}
			return total > 0d;
		}

		/// <summary>
		/// Gives each entry a format if it has none. When the entry's font cannot render the entry
		/// text in its style, the entry gets a copy of its format with the first font that can: the
		/// default style font, then fallbackFontName, then DocumentDefaults.DefaultLabel. The
		/// replacement is a copy, so the original format object is not changed.
		/// </summary>
		public static void ResolveFonts(ArrayList entries, agw.Workbook2 book, string fallbackFontName)
		{
			foreach (aya.EntryItem entry in entries)
			{
				if (entry.pqh == null)
				{
					entry.pqh = new App.Formatting2.CellFormat(book.Worksheets(), (object)null);
				}
				if (!Fonts2.FontManager.CanRender(entry.pqh.GetFontName(), entry.pqh.GetFontStyle(), entry.pqg))
				{
					App.Formatting2.CellFormat defaultFormat = book.GetDefaultStyle().GetPropertiesRaw();
					App.Formatting2.CellFormat replacement = new App.Formatting2.CellFormat(book.Worksheets(), (object)null);
					replacement.CopyFrom(entry.pqh);
					if (Fonts2.FontManager.CanRender(defaultFormat.GetFontName(), entry.pqh.GetFontStyle(), entry.pqg))
					{
						replacement.SetFontName(defaultFormat.GetFontName());
					}
					else if (Fonts2.FontManager.CanRender(fallbackFontName, entry.pqh.GetFontStyle(), entry.pqg))
					{
						replacement.SetFontName(fallbackFontName);
					}
					else
					{
						replacement.SetFontName(Metadata6.DocumentDefaults.DefaultLabel);
					}
					entry.pqh = replacement;
				}
			}
		}

		/// <summary>
		/// Works like ResolveFonts, but it also builds the cell text from the runs. It substitutes
		/// fonts only when settings.AutoSave is set, and it uses the fallbackFont field as the
		/// second choice.
		/// </summary>
		private void ResolveCellFonts(cgd.LayoutContext cell)
		{
			foreach (aya.EntryItem entry in cell.GetRuns())
			{
				// Run texts are appended to Text, so a second call on the same cell would repeat
				// the text.
				cell.Text += entry.pqg;
				if (entry.pqh == null)
				{
					entry.pqh = new App.Formatting2.CellFormat(workbook.Worksheets(), (object)null);
				}
				if (settings.AutoSave && !Fonts2.FontManager.CanRender(entry.pqh.GetFontName(), entry.pqh.GetFontStyle(), entry.pqg))
				{
					App.Formatting2.CellFormat defaultFormat = workbook.GetDefaultStyle().GetPropertiesRaw();
					App.Formatting2.CellFormat replacement = new App.Formatting2.CellFormat(workbook.Worksheets(), (object)null);
					replacement.CopyFrom(entry.pqh);
					if (Fonts2.FontManager.CanRender(defaultFormat.GetFontName(), entry.pqh.GetFontStyle(), entry.pqg))
					{
						replacement.SetFontName(defaultFormat.GetFontName());
					}
					else if (Fonts2.FontManager.CanRender(fallbackFont.GetFontName(), entry.pqh.GetFontStyle(), entry.pqg))
					{
						replacement.SetFontName(fallbackFont.GetFontName());
					}
					else
					{
						replacement.SetFontName(Metadata6.DocumentDefaults.DefaultLabel);
					}
					entry.pqh = replacement;
				}
			}
		}

		/// <summary>
		/// Builds the layout context for one cell position. A null cell from FindCell still gets a
		/// style, merge state and hyperlink. Covered positions in a merge return early with only
		/// merge data set.
		/// </summary>
		private cgd.LayoutContext BuildCell(int row, int column, int rangeFirstRow, int rangeFirstColumn, int rangeLastRow, int rangeLastColumn)
		{
			cgd.LayoutContext layout = new cgd.LayoutContext(row, column);
			Evaluation2.Cell cell = worksheet.FindCell(row, column);
			if (cell != null)
			{
				if (cell.IsRichText())
				{
					layout.SetRichText(1);
				}
				// Cell kinds 4 and 5 mark the context as text, which turns on the alignment
				// mapping further on.
				layout.SetIsText(cell.GetKind() == (atb.CellType)4 || cell.GetKind() == (atb.CellType)5);
				layout.SetValueKind(cell.GetValueKind());
			}
			layout.SetShowZero(reportSource.Bit4Set());
			layout.SetCell(cell);
			// objectMap values are link targets, so a cell found among them gets an anchor name
			// and an entry in cellAnchors.
			if (objectMap != null && objectMap.ContainsValue(cell))
			{
				layout.SetAnchorName(string.Concat(new object[]
				{
					Config2.FeatureFlags.atbh(260642),
					reportSource.SheetIndex(),
					Config2.FeatureFlags.atbh(260656),
					row,
					Config2.FeatureFlags.atbh(260662),
					column
				}));
				if (layout.GetAnchorName() != null && layout.GetAnchorName().Length > 0)
				{
					int pageIndex = FindPageIndex(pageItems, layout);
					float marginX = (float)(sectionLayout.agld / 2.54f * 72d);
					float marginY = (float)(sectionLayout.agle / 2.54f * 72d);
					// The anchor x is the left margin plus the current cellRenderer.BoxLeft minus
					// the target page's area x. The y is the page height minus (BoxTop plus the
					// top margin minus the area y). For example, with height 792, BoxTop 100,
					// margin 54 and area y 0, y is 638.
					cellAnchors[layout.GetCell()] = string.Concat(new object[]
					{
						"",
						pageIndex,
						Config2.FeatureFlags.atbh(260668),
						marginX + cellRenderer.BoxLeft - ((cks.PageItem)pageItems[pageIndex]).aglc.X,
						Config2.FeatureFlags.atbh(260674),
						(float)(pageDimensions[1] - (cellRenderer.BoxTop + marginY - ((cks.PageItem)pageItems[pageIndex]).aglc.Y))
					});
				}
			}
			// Only the first merge that contains the position is used.
			foreach (Geometry4.Region2 merge in mergedRegions)
			{
				if (row < merge.Line || row > merge.Width || column < merge.Column || column > merge.Height)
				{
					continue;
				}
				layout.SetMergeRegion(merge);
				layout.SetMerged(true);
				// Only the merge's top-left cell, or the range's first row or column when the
				// merge starts before the range, owns the merge. All other positions are covered
				// and skipped by the callers.
				if (!((row == merge.Line || row == rangeFirstRow) && (column == merge.Column || column == rangeFirstColumn)))
				{
					layout.SetCovered(true);
					return layout;
				}
				// A merge that lies fully within the range's rows takes its style from the range.
				// Otherwise the style is built from the merge's rows clipped to the repeated rows.
				if (merge.Line <= rangeLastRow && merge.Line >= rangeFirstRow && merge.Width <= rangeLastRow && merge.Width >= rangeFirstRow)
				{
					layout.SetStyle(Rendering3.DrawingHelpers.CreateMergedStyle(worksheet, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn, merge));
				}
				else
				{
					int top = Math.Max(RepeatRowStart, merge.Line);
					int bottom = Math.Min(RepeatRowEnd, merge.Width);
					layout.SetStyle(Rendering3.DrawingHelpers.CreateMergedStyle(worksheet, top, merge.Column, bottom, merge.Height, merge));
				}
				// The spans count only visible columns and rows from this cell to the merge's end.
				// For example, merge columns 2 to 5 with column 4 hidden give a column span of 3.
				layout.SetColumnSpan(0);
				for (int c = column; c <= merge.Height; c++)
				{
					if (worksheet.GetColumnInnerWidthPixels(c) != 0)
					{
						layout.SetColumnSpan(layout.GetColumnSpan() + 1);
					}
				}
				layout.SetRowSpan(0);
				for (int r = row; r <= merge.Width; r++)
				{
					if (worksheet.GetColumnWidthInChars(r) != 0)
					{
						layout.SetRowSpan(layout.GetRowSpan() + 1);
					}
				}
				break;
			}
			// The first PageBreakSource range whose extent contains the cell becomes its
			// hyperlink.
			for (int i = 0; i < reportSource.PageBreakSource().Count; i++)
			{
				Geometry3.Extent extent = reportSource.PageBreakSource().GetRangeAt(i).GetExtent();
				if (row >= extent.RowStart && row <= extent.RowEnd && column >= extent.ColumnStart && column <= extent.ColumnEnd)
				{
					layout.SetHyperlink(reportSource.PageBreakSource().GetRangeAt(i));
					break;
				}
			}
			if (layout.GetStyle() == null)
			{
				layout.SetStyle(Rendering3.DrawingHelpers.ResolveCellStyle(worksheet, cell, row, column, defaultStyle, printArea));
			}
			// A conditional style is merged into a copy, so the shared style object is not
			// modified. Any exception is swallowed, and the unconditional style is kept.
			if (reportSource.EnsureOutline() != null && reportSource.EnsureOutline().Count > 0)
			{
				try
				{
					Formatting3.CellStyle conditional = reportSource.EnsureOutline().GetTableStyle(row, column);
					if (conditional != null)
					{
						Formatting3.CellStyle merged = new Formatting3.CellStyle(workbook.Worksheets());
						merged.CopyFrom(layout.GetStyle());
						layout.SetStyle(merged);
						ant.PropertyMerger.ApplyGuardedProperties(layout.GetStyle(), conditional, workbook.Worksheets().GetDefaultStyle());
					}
				}
				catch
				{
				}
			}
			if (cell != null)
			{
				// A non-empty colour from the formatted value replaces the font colour of the
				// style properties.
				Masking.MaskBuffer formatted = cell.FormatWith(formatOptions);
				if (!Drawing.ColorHelper.IsEmpty(formatted.Color()))
				{
					layout.GetStyle().Properties().SetColor(formatted.Color());
				}
			}
			if (cell != null && reportSource.charts != null && reportSource.charts.Count > 0)
			{
				// When the sheet has charts, ResolveMerge replaces the style and sets the custom
				// renderers that RenderCell draws.
				xi.MergeResult result = ant.PropertyMerger.ResolveMerge(reportSource, cell, layout.GetStyle(), true);
				layout.SetStyle(result.knq);
				layout.Renderers = result.knr;
			}
			if (layout.IsText())
			{
				bk.CellKind kind = cell.GetValueKind();
				// Style alignment 2 maps to 1 with SpreadRight set, and 1 and 3 map to 1.
				// Alignment 5 depends on the value kind. Alignments 7 and 8 keep their value and
				// may add an indent. BuildRowCells acts on the mapped values 1, 7 and 8.
				switch (layout.GetStyle().HorizontalAlignment())
				{
				case (rv.LineStyle)2:
					layout.SetHorizontalAlignment((rv.LineStyle)1);
					layout.SetSpreadRight(true);
					break;
				case (rv.LineStyle)1:
				case (rv.LineStyle)3:
					layout.SetHorizontalAlignment((rv.LineStyle)1);
					break;
				case (rv.LineStyle)5:
					switch (kind)
					{
					case (bk.CellKind)0:
						layout.SetHorizontalAlignment((rv.LineStyle)1);
						break;
					case (bk.CellKind)1:
						layout.SetHorizontalAlignment((rv.LineStyle)8);
						break;
					case (bk.CellKind)4:
						// A number format index equal to SheetDefaults.defaultLimit maps straight
						// to alignment 7 with no fill item.
						if (layout.GetStyle().NumberFormatIndex() == Config.SheetDefaults.defaultLimit)
						{
							layout.SetHorizontalAlignment((rv.LineStyle)7);
							break;
						}
						bool signedMasked = false;
						// The mask parser returns a fill item for the column width and reports
						// whether the value was masked. A masked value maps to 7 and an unmasked
						// one to 8.
						layout.SetFillItem(Rendering3.DrawingHelpers.ParseSignedWildcardMask(cell.GetDoubleValue(), worksheet.GetColumnInnerWidthPixels(cell.GetColumn()), layout.GetStyle(), layout.GetStyle().Properties(), out signedMasked));
						if (signedMasked)
						{
							layout.SetHorizontalAlignment((rv.LineStyle)7);
						}
						else
						{
							layout.SetHorizontalAlignment((rv.LineStyle)8);
						}
						break;
					case (bk.CellKind)5:
						// Kind 5 maps to 8 when the text contains Arabic or the rotation angle is
						// negative, and to 7 otherwise.
						if (cell != null && crf.ArabicShaper.HasArabic(cell.GetFormattedText()) || layout.GetStyle().RotationAngle() < 0)
						{
							layout.SetHorizontalAlignment((rv.LineStyle)8);
						}
						else
						{
							layout.SetHorizontalAlignment((rv.LineStyle)7);
						}
						break;
					default:
						layout.SetHorizontalAlignment((rv.LineStyle)1);
						break;
					}
					break;
				case (rv.LineStyle)6:
					layout.SetHorizontalAlignment((rv.LineStyle)6);
					break;
				case (rv.LineStyle)7:
					if (layout.GetStyle().IndentLevel() != 0)
					{
						layout.SetSuffix(Config2.FeatureFlags.atbh(260680));
						// The indent is the default font's line spacing for the indent level at
						// vertical scale, converted from 96-dpi pixels to points. Content width
						// grows by the unscaled pixel value. For example, 24 pixels gives an
						// 18-point indent.
						layout.SetIndent(72f * (float)Rendering3.DrawingHelpers.GetLineSpacing(layout.GetStyle().IndentLevel(), defaultStyle.Properties(), scale[1]) / 96f);
						layout.SetContentWidth(layout.GetContentWidth() + (int)Rendering3.DrawingHelpers.GetLineSpacing(layout.GetStyle().IndentLevel(), defaultStyle.Properties(), 1d));
					}
					layout.SetHorizontalAlignment((rv.LineStyle)7);
					break;
				case (rv.LineStyle)8:
					if (layout.GetStyle().IndentLevel() != 0)
					{
						layout.SetSuffix(Config2.FeatureFlags.atbh(260706));
						layout.SetIndent(72f * (float)Rendering3.DrawingHelpers.GetLineSpacing(layout.GetStyle().IndentLevel(), defaultStyle.Properties(), scale[1]) / 96f);
						layout.SetContentWidth(layout.GetContentWidth() + (int)Rendering3.DrawingHelpers.GetLineSpacing(layout.GetStyle().IndentLevel(), defaultStyle.Properties(), 1d));
					}
					else if (kind == (bk.CellKind)4)
					{
						bool masked = false;
						layout.SetFillItem(Rendering3.DrawingHelpers.ParseSignedWildcardMask(cell.GetDoubleValue(), worksheet.GetColumnInnerWidthPixels(cell.GetColumn()), layout.GetStyle(), layout.GetStyle().Properties(), out masked));
						if (masked)
						{
							layout.SetHorizontalAlignment((rv.LineStyle)7);
						}
						else
						{
							layout.SetHorizontalAlignment((rv.LineStyle)8);
						}
					}
					else if (kind == (bk.CellKind)5)
					{
						bool masked = false;
						layout.SetFillItem(Rendering3.DrawingHelpers.ParseWildcardMask(worksheet.GetColumnInnerWidthPixels(cell.GetColumn()), layout.GetStyle(), layout.GetStyle().Properties(), out masked));
						if (masked)
						{
							layout.SetHorizontalAlignment((rv.LineStyle)7);
						}
						else
						{
							layout.SetHorizontalAlignment((rv.LineStyle)8);
						}
					}
					layout.SetHorizontalAlignment((rv.LineStyle)8);
					break;
				}
			}
			layout.DiagonalUpBorder = layout.GetStyle().GetBordersIfPresent() == null ? null : layout.GetStyle().Borders().GetSlot((atl.BorderEdge)32);
			layout.DiagonalDownBorder = layout.GetStyle().GetBordersIfPresent() == null ? null : layout.GetStyle().Borders().GetSlot((atl.BorderEdge)16);
			// Wrapped text cells have shrink-to-fit switched off on their style.
			if (layout.GetStyle().WrapText() && layout.IsText())
			{
				layout.GetStyle().SetShrinkToFit(false);
			}
			if (layout.GetCell() != null)
			{
				// A value of kind 1 below zero is replaced by one run of '#' characters that fills
				// the column width, and that text becomes the cell text.
				if (layout.GetCell().GetValueKind() == (bk.CellKind)1 && layout.GetCell().GetDoubleValue() < 0d)
				{
					layout.SetRuns(new ArrayList());
					aya.EntryItem entry = new aya.EntryItem();
					entry.pqh = layout.GetStyle().Properties();
					entry.pqg = Rendering3.DrawingHelpers.RepeatCharacter(worksheet.GetColumnInnerWidthPixels(layout.GetColumn()), '#', layout.GetStyle().Properties());
					layout.GetRuns().Add(entry);
					layout.Text = entry.pqg;
				}
				else if (layout.GetCell().GetFormattedText().Length != 0)
				{
					// Otherwise the cell's own runs are used, and their fonts are checked by
					// ResolveCellFonts, which also builds Text.
					layout.SetRuns(layout.GetCell().GetRuns());
					if (layout.GetRuns().Count > 0)
					{
						ResolveCellFonts(layout);
					}
				}
			}
			if (layout.GetRuns() != null)
			{
				if (layout.GetFillItem() != null && layout.GetStyle() != null)
				{
					// The fill item is placed before the runs when the mapped alignment is 7 and
					// after them otherwise. This happens only for style alignment 5, or 8 without
					// wrapping.
					if (layout.GetStyle().HorizontalAlignment() == (rv.LineStyle)5 || layout.GetStyle().HorizontalAlignment() == (rv.LineStyle)8 && !layout.GetStyle().WrapText())
					{
						if (layout.GetHorizontalAlignment() == (rv.LineStyle)7)
						{
							layout.GetRuns().Insert(0, layout.GetFillItem());
						}
						else
						{
							layout.GetRuns().Add(layout.GetFillItem());
						}
					}
				}
				// A single run with rich-text flag -1 takes the full style properties and the cell
				// colour but keeps its own font name, so a substituted font survives.
				if (layout.GetRichText() == -1 && layout.GetRuns().Count == 1)
				{
					aya.EntryItem only = (aya.EntryItem)layout.GetRuns()[0];
					string fontName = only.pqh.GetFontName();
					only.pqh.CopyFrom(layout.GetStyle().Properties());
					only.pqh.SetColor(Rendering3.DrawingHelpers.GetCellColor(layout.GetStyle(), layout.GetStyle().Properties(), cell));
					only.pqh.SetFontName(fontName);
				}
				foreach (aya.EntryItem entry in layout.GetRuns())
				{
					if (layout.GetCell() != null && layout.GetCell().GetValueKind() == (bk.CellKind)4)
					{
						entry.pqh.SetColor(layout.GetStyle().Properties().GetColor());
					}
					// Each run is measured at scale 1, and the widths add up to the content width
					// that overflow and spreading compare against the span width.
					entry.pqi = Rendering3.DrawingHelpers.MeasureTextWidth(entry.pqg, entry.pqh, 1d);
					layout.SetContentWidth(layout.GetContentWidth() + entry.pqi);
				}
			}
			// A suffix adds the indent width to the content width again.
			if (!string.IsNullOrEmpty(layout.GetSuffix()))
			{
				layout.SetContentWidth(layout.GetContentWidth() + (int)Rendering3.DrawingHelpers.GetLineSpacing(layout.GetStyle().IndentLevel(), defaultStyle.Properties(), 1d));
			}
			return layout;
		}

		/// <summary>
		/// Scans the merges from last to first. It returns the first one containing the position
		/// that has at least one visible column and one visible row, packed as its first row
		/// shifted left by 20 bits plus its first column. For example, row 3 and column 2 give
		/// 3145730. The result is -1 when there is no such merge.
		/// </summary>
		private long FindMergeAnchor(int row, int column)
		{
			if (mergedRegions == null || mergedRegions.Count <= 0)
			{
				return -1L;
			}
			for (int i = mergedRegions.Count - 1; i >= 0; i--)
			{
				Geometry4.Region2 merge = (Geometry4.Region2)mergedRegions[i];
				if (merge.Line > row || merge.Width < row || merge.Column > column || merge.Height < column)
				{
					continue;
				}
				for (int c = merge.Column; c <= merge.Height; c++)
				{
					if (worksheet.GetColumnInnerWidthPixels(c) <= 0)
					{
						continue;
					}
					for (int r = merge.Line; r <= merge.Width; r++)
					{
						if (worksheet.GetColumnWidthInChars(r) > 0)
						{
							return ((long)merge.Line << 20) + merge.Column;
						}
					}
				}
			}
			return -1L;
		}

		/// <summary>
		/// The unit is one tenth of the measured width of a fixed sample string. The result repeats
		/// another fixed string (width minus 2) divided by the unit times. For example, a width of
		/// 50 with a unit of 7 gives 6 repeats. A null format gives an empty string.
		/// </summary>
		private static string BuildMaskText(int width, App.Formatting2.CellFormat format)
		{
			string text = "";
			if (format == null)
			{
				return text;
			}
			int unit = (int)(Rendering3.DrawingHelpers.MeasureTextWidth(Config2.FeatureFlags.atbh(260734), format, 1d) / 10d);
			int count = (width - 2) / unit;
			for (int i = 0; i < count; i++)
			{
				text += Config2.FeatureFlags.atbh(260758);
			}
			return text;
		}

		private ArrayList BuildRowCells(int row, int rangeFirstRow, int rangeFirstColumn, int rangeLastRow, int rangeLastColumn)
		{
			ArrayList cells = new ArrayList();
			for (int column = rangeFirstColumn; column <= rangeLastColumn; column++)
			{
				// A zero-width column is skipped unless it lies in a merge with a visible part,
				// because such a merge still needs its owning cell.
				if (worksheet.GetColumnInnerWidthPixels(column) == 0 && FindMergeAnchor(row, column) < 0L)
				{
					continue;
				}
				cgd.LayoutContext cell = BuildCell(row, column, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn);
				if (cell.IsCovered())
				{
					// Jumping to the merge's last column makes the loop increment land on the
					// first column after the merge.
					column = cell.GetMergeRegion().Height;
					continue;
				}
				cells.Add(cell);
				if (cell.GetHorizontalAlignment() == (rv.LineStyle)7 && column <= rangeLastColumn && cell.GetStyle().TextAlignment() != (rv.LineStyle)6)
				{
					// Content width is in 96-dpi pixels and is converted to points here.
					float width = cell.GetContentWidth() / 96f * 72f;
					cgd.LayoutContext next = BuildCell(row, column + 1, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn);
					cgd.LayoutContext previous = cell;
					if (!cell.GetStyle().WrapText() && cell.GetValueKind() == (bk.CellKind)5 && !cell.GetStyle().ShrinkToFit())
					{
						// Only unwrapped, non-shrinking values of kind 5 overflow to the right.
						// TryMergeCell advances column for each cell it takes in, and the loop
						// also stops once column reaches maxColumn.
						while (!TryMergeCell(cell, previous, next, ref width, ref column, cells))
						{
							if (column >= maxColumn)
							{
								break;
							}
							next = BuildCell(row, column + 1, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn);
						}
					}
				}
				else if (cell.GetHorizontalAlignment() == (rv.LineStyle)1)
				{
					if (cell.GetSpreadRight())
					{
						cgd.LayoutContext previous = cell;
						// A cell with SpreadRight takes in each following cell that is not text
						// and has style alignment 2. The shared borders are removed, and the first
						// non-matching column is handed back to the outer loop.
						while (column <= rangeLastColumn)
						{
							column++;
							cgd.LayoutContext next = BuildCell(row, column, rangeFirstRow, rangeFirstColumn, rangeLastRow, rangeLastColumn);
							if (next.IsText() || next.GetStyle() == null || next.GetStyle().HorizontalAlignment() != (rv.LineStyle)2)
							{
								column--;
								break;
							}
							cell.SetColumnSpan(cell.GetColumnSpan() + 1);
							previous.SetRightBorder(null);
							next.SetLeftBorder(null);
							previous = next;
						}
					}
				}
				else if (cell.GetHorizontalAlignment() == (rv.LineStyle)8 && cell.IsText() && !cell.IsMerged())
				{
					// Right-side alignment 8 on unmerged, unwrapped text of kind 5 overflows to
					// the left through SpreadLeft.
					if (!cell.GetStyle().WrapText() && cell.GetValueKind() == (bk.CellKind)5 && !cell.GetStyle().ShrinkToFit())
					{
						SpreadLeft(cells, cell);
					}
				}
				if (cell.GetRuns() == null || cell.GetRuns().Count == 0 || cell.GetCell() == null)
				{
					continue;
				}
				aya.EntryItem first = (aya.EntryItem)cell.GetRuns()[0];
				// The available width is the span width in pixels minus the indent width times
				// 1.3333. The provider gets that width less 2 and the cell's style font before the
				// value is formatted again.
				int available = cell.GetSpanWidth(worksheet) - (int)(Rendering3.DrawingHelpers.GetLineSpacing(cell.GetStyle().IndentLevel(), defaultStyle.Properties(), 1d) * 1.3333);
				((Text.Measurement.FontScaleMeasure)formatOptions.Provider()).SetCurrentSize(available - 2);
				((Text.Measurement.FontScaleMeasure)formatOptions.Provider()).SelectFont(cell.GetCell().ComputeStyleIndex());
				switch (cell.GetValueKind())
				{
				case (bk.CellKind)1:
				{
					// A zero value of kind 1 prints as empty unless the sheet shows zeros, and the
					// same applies to kind 4 below. A masked result is replaced by BuildMaskText
					// for the available width.
					if (Math.Abs(cell.GetCell().GetDoubleValue()) == 0d && !cell.GetShowZero())
					{
						first.pqg = "";
						break;
					}
					Masking.MaskBuffer formatted = cell.GetCell().FormatWith(formatOptions);
					if (formatted.IsMasked())
					{
						first.pqg = BuildMaskText(available, first.pqh);
					}
					else
					{
						first.pqg = formatted.Text();
					}
					break;
				}
				case (bk.CellKind)0:
				case (bk.CellKind)2:
				case (bk.CellKind)4:
					if (cell.GetValueKind() == (bk.CellKind)4 && Math.Abs(cell.GetCell().GetDoubleValue()) == 0d && !cell.GetShowZero())
					{
						first.pqg = "";
					}
					else
					{
						Masking.MaskBuffer formatted = cell.GetCell().FormatWith(formatOptions);
						if (formatted.IsMasked())
						{
							first.pqg = BuildMaskText(available, first.pqh);
						}
						else
						{
							first.pqg = formatted.Text();
						}
					}
					break;
				}
			}
			return cells;
		}

		/// <summary>
		/// Returns true to stop growing the span and false after taking in one more column. It
		/// stops when the next visible column holds content, or when the accumulated width has
		/// reached GetTextWidth. A hidden next column is stepped over without adding to the span.
		/// </summary>
		internal bool TryMergeCell(cgd.LayoutContext cell, cgd.LayoutContext previous, cgd.LayoutContext next, ref float width, ref int column, ArrayList cells)
		{
			// A visible next cell that holds text, is merged, or has runs with a value kind other
			// than 3 stops the span.
			if (worksheet.GetColumnInnerWidthPixels(next.GetColumn()) != 0)
			{
				if (next.IsText() || next.IsMerged() || next.GetValueKind() != (bk.CellKind)3 && next.GetRuns() != null)
				{
					return true;
				}
			}
			// The code returns true when width is below GetTextWidth and continues only when width
			// is at least that value. NaN also returns true. width itself is not changed here.
			if (!(width >= cell.GetTextWidth(worksheet)))
			{
				return true;
			}
			next.SetLeftBorder(null);
			previous.SetRightBorder(null);
			if (worksheet.GetColumnInnerWidthPixels(next.GetColumn()) != 0)
			{
				cell.SetColumnSpan(cell.GetColumnSpan() + 1);
			}
			// column advances even for a hidden next cell, so the caller builds the following
			// column on its next call.
			column = column + 1;
			return false;
		}

		private void SpreadLeft(ArrayList cells, cgd.LayoutContext cell)
		{
			cgd.LayoutContext current = cell;
			// The method returns without spreading when there are no cells, when the cell kind is
			// 3 or 8, or when the content already fits. When it does continue, the span is always
			// set, to at least 1.
			if (cells.Count == 0)
			{
				return;
			}
			if (cell.GetCell() != null)
			{
				if (cell.GetCell().GetKind() == (atb.CellType)3)
				{
					return;
				}
				if (cell.GetCell().GetKind() == (atb.CellType)8)
				{
					return;
				}
			}
			int overflow = cell.GetContentWidth() - cell.GetSpanWidth(worksheet);
			if (overflow <= 0)
			{
				return;
			}
			int span = 1;
			// The walk starts at the element before the last, because BuildRowCells adds this cell
			// to the list just before calling. The list holds only built cells, so skipped hidden
			// columns are not counted.
			for (int i = cells.Count - 2; i >= 0; i--)
			{
				if (overflow <= 0)
				{
					break;
				}
				cgd.LayoutContext left = (cgd.LayoutContext)cells[i];
				// Overflow into the left stops at the first neighbour that has text runs or lies
				// inside a drawable merge. Each cell it passes through loses its shared border and
				// adds one to the span, and SpanDirection becomes -1 so the span grows leftwards. Example:
				// an overflow of 30 px with an empty 64 px neighbour gives span 2.
				if (left != null && (left.GetRuns() != null || FindMergeAnchor(cell.GetRow(), left.GetColumn()) >= 0L))
				{
					break;
				}
				overflow -= worksheet.GetColumnInnerWidthPixels(left.GetColumn());
				cell.SpanDirection = -1;
				span++;
				left.SetRightBorder(null);
				current.SetLeftBorder(null);
				current = left;
			}
			cell.SetColumnSpan(span);
		}

		/// <summary>
		/// Appearance is applied first because it sets the box height, colours and links the draw
		/// calls use. Text is drawn only for text cells with runs, after the callback has seen the
		/// renderer.
		/// </summary>
		private void RenderCell(cgd.LayoutContext cell)
		{
			cellRenderer.TextStyle = pageContext;
			ApplyCellAppearance(cell);
			cellRenderer.Series = cell;
			cellRenderer.DrawDataCells();
			cellRenderer.DrawBackground();
			cellRenderer.DrawCustomRenderers();
			if (cell.IsText() && cell.GetRuns() != null)
			{
				cellRenderer.Entries = cell.GetRuns();
				cellRenderer.Series = cell;
				if (exportOptions != null && exportOptions.GetPageDrawCallback() != null)
				{
					exportOptions.GetPageDrawCallback().tly(cellRenderer);
				}
				cellRenderer.Refresh();
			}
			cellRenderer.SegmentStyles = null;
		}

		private void RenderDrawing(PageLayout.PageMetrics drawing, bool repeated)
		{
			// Kinds 5 and 8 take the picture path and any other kind the shape path. Every
			// exception is replaced by a FormulaException with error code 0 or 13, so the original
			// exception is not passed on.
			lock (RenderLock)
			{
				bwq.ItemKind kind = drawing.GetContent();
				if (kind == (bwq.ItemKind)5 || kind == (bwq.ItemKind)8)
				{
					try
					{
						RenderEmbeddedImage(drawing, repeated);
					}
					catch (Exception)
					{
						throw new bap.FormulaException((hn.ErrorCode)0, Config2.FeatureFlags.atbh(260838));
					}
					return;
				}
				try
				{
					RenderShape(drawing, repeated);
				}
				catch (Exception)
				{
					throw new bap.FormulaException((hn.ErrorCode)13, Config2.FeatureFlags.atbh(260792));
				}
			}
		}

		private void RenderShape(PageLayout.PageMetrics drawing, bool repeated)
		{
			var shape = drawing.GetPageObject();
			// The shape rectangle is in 96-dpi pixels. It is scaled and converted to points, with
			// each size floored at one pixel first. For example, 192 pixels at scale 1 gives 144
			// points.
			cellRenderer.OffsetX = (float)(shape.GetRectangle().Left * scale[0]) * 72f / 96f;
			cellRenderer.OffsetY = (float)(shape.GetRectangle().Top * scale[1]) * 72f / 96f;
			cellRenderer.BoxWidth = Math.Max((float)(shape.GetRectangle().Width * scale[0]), 1f) * 72f / 96f;
			cellRenderer.BoxHeight = Math.Max((float)(shape.GetRectangle().Height * scale[1]), 1f) * 72f / 96f;
			boh.ExportOptions options = new boh.ExportOptions();
			options.SetImageFormat(pageContext.Format);
			int originalWidth = shape.GetWidth();
			int originalHeight = shape.GetHeight();
			if (cellRenderer.BoxHeight * cellRenderer.BoxWidth != 0f)
			{
				MemoryStream stream = new MemoryStream();
				// When ConnectionSettings.IsEnabled is true, both branches export JPEG. Otherwise
				// kind 24 exports EMF and every other kind uses the page renderer's format.
				if (Client.Settings2.ConnectionSettings.IsEnabled())
				{
					options.SetImageFormat(ImageFormat.Jpeg);
					if (drawing.GetContent() == (bwq.ItemKind)1)
					{
						shape.ToImage(stream, options);
					}
					else
					{
						shape.ToImage(stream, options);
					}
				}
				else if (drawing.GetContent() == (bwq.ItemKind)24)
				{
					options.SetImageFormat(ImageFormat.Emf);
					shape.ToImage(stream, options);
				}
				else
				{
					shape.ToImage(stream, options);
				}
				stream.Seek(0L, SeekOrigin.Begin);
				if (shape.GetRectangle().Height * shape.GetRectangle().Width > 0f)
				{
					RectangleF bounds = new RectangleF(cellRenderer.BoxLeft + cellRenderer.OffsetX, cellRenderer.BoxTop + cellRenderer.OffsetY, (float)(shape.GetRectangle().Width * scale[0] * 72d / 96d), (float)(shape.GetRectangle().Height * scale[1] * 72d / 96d));
					zw.DrawingGroup group = null;
					// Shape type 20 with line style 0 and cap style 0 is rebuilt as vector content
					// placed at the box and scaled. Every other shape becomes an image fitted to
					// bounds.
					if (shape.GetShapeType() == (xm.ControlSize)20 && (int)shape.GetLineFormat().GetLineStyle() == 0 && (int)shape.GetLineFormat().GetCapStyle() == 0)
					{
						group = new zw.DrawingGroup();
						zw.DrawingGroup image = ImageExport2.ImageBuilder.BuildImage(shape);
						group.AddChild(image);
						group.SetTransform(new Matrix());
						group.imethod_0().Translate(cellRenderer.BoxLeft, cellRenderer.BoxTop);
						group.imethod_0().Scale((float)scale[0], (float)scale[1]);
					}
					else
					{
						group = CreateImageGroup(drawing, stream, bounds);
					}
					if (!repeated)
					{
						// Only body drawings get a region, padded by half a point. Repeated-band
						// drawings have none.
						group.SetRegion(new Geometry5.RectRegion(bounds.X - 0.5f, bounds.Y - 0.5f, bounds.Width + 1f, bounds.Height + 1f));
					}
					if (exportOptions != null && exportOptions.GetPageDrawCallback() != null)
					{
						stream.Seek(0L, SeekOrigin.Begin);
						exportOptions.GetPageDrawCallback().tlz(stream, bounds);
					}
					cellRenderer.AddOverlayItem(group);
				}
				stream.Seek(0L, SeekOrigin.Begin);
			}
			// The shape's width and height are read before export and written back afterwards.
			shape.SetWidth(originalWidth);
			shape.SetHeight(originalHeight);
		}

		private MemoryStream LoadImageStream(PageLayout.PageMetrics drawing, int index)
		{
			MemoryStream stream = new MemoryStream();
			// A cache hit returns the same stream object every time, rewound to the start, so a
			// caller must not dispose it.
			if (imageCache[index] != null)
			{
				stream = (MemoryStream)imageCache[index];
				stream.Seek(0L, SeekOrigin.Begin);
				return stream;
			}
			// An index outside the list, or an item with no data, gives an empty stream that is
			// not cached.
			if (index < 0 || index >= imageBook.DrawingGroup().GetList().Count)
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return stream;
			}
			Imaging5.ImageFile file = imageBook.DrawingGroup().GetList().GetAt(index);
			aji.ImageItem item = bgx.ItemList.WrapPicture(file);
			if (item.GetData() == null)
			{
				stream.Seek(0L, SeekOrigin.Begin);
				return stream;
			}
			stream.Write(item.GetData(), 0, item.GetData().Length);
			stream.Seek(0L, SeekOrigin.Begin);
			xa.ImageKind kind = ImageIO.ImageFormats2.DetectFormatFromStream(stream);
			// Image kinds 1 and 2 are returned as raw bytes only when the output format is EMF.
			// All other data is decoded and re-encoded.
			if (kind == (xa.ImageKind)1 || kind == (xa.ImageKind)2)
			{
				if (ReferenceEquals(pageContext.Format, ImageFormat.Emf))
				{
					return stream;
				}
			}
			Image image = Image.FromStream(stream);
			stream = new MemoryStream();
			// Images under 8 pixels on either side are saved as BMP. 32-bit RGB images are saved
			// as JPEG at quality 90, and all others as PNG.
			if (image.Width < 8 || image.Height < 8)
			{
				ImageIO.ImageFormats2.SaveAsBmp(image, stream);
			}
			else if (image.PixelFormat == PixelFormat.Format32bppRgb)
			{
				ImageIO.ImageFormats2.SaveAsJpeg(image, stream, 90L);
			}
			else
			{
				ImageIO.ImageFormats2.SaveAsPng(image, stream);
			}
			stream.Seek(0L, SeekOrigin.Begin);
			imageCache[index] = stream;
			return stream;
		}

		private MemoryStream RenderDrawingToStream(PageLayout.PageMetrics drawing)
		{
			switch (drawing.GetPageObject().GetKind())
			{
			case (bwq.ItemKind)24:
				// Media and picture objects use 1-based indexes, so one is subtracted before the
				// lookup.
				return LoadImageStream(drawing, ((Media.MediaItem)drawing.GetPageObject()).GetCurrentIndex() - 1);
			case (bwq.ItemKind)8:
				return LoadImageStream(drawing, ((Imaging.PictureElement)drawing.GetPageObject()).GetImageIndex() - 1);
			case (bwq.ItemKind)5:
				break;
			default:
				return null;
			}
			bpr.ChartModel2 chart = ((br.ChartSeries)drawing.GetPageObject()).GetChart();
			float zoom;
			// The sheet zoom percentage is used as the zoom only when it lies strictly between
			// scale[1] and scale[0]. Otherwise the mean of the two scales is used. For example,
			// scale 1.0 and 0.6 with 80 percent gives 0.8, so the chart width is multiplied by
			// 1.25 and its height by 0.75 while exporting.
			float pageZoom = reportSource.ActiveRows().GetScale() / 100f;
			if (pageZoom > scale[1] && pageZoom < scale[0])
			{
				zoom = pageZoom;
			}
			else
			{
				zoom = (float)(scale[0] + scale[1]) / 2f;
			}
			int originalWidth = chart.GetChartObject().GetWidth();
			int originalHeight = chart.GetChartObject().GetHeight();
			chart.GetChartObject().SetWidth((int)(chart.GetChartObject().GetWidth() * (scale[0] / zoom)));
			chart.GetChartObject().SetHeight((int)(chart.GetChartObject().GetHeight() * (scale[1] / zoom)));
			MemoryStream stream = new MemoryStream();
			if (Client.Settings2.ConnectionSettings.IsEnabled())
			{
				chart.ConvertToInstanceOfExcelBmpApp(stream, 90L);
			}
			else
			{
				chart.ConvertToInstanceOfExcelBmpApp(stream, pageContext.Format);
			}
			stream.Seek(0L, SeekOrigin.Begin);
			// The chart size is restored after export, so the model keeps its own dimensions.
			chart.GetChartObject().SetWidth(originalWidth);
			chart.GetChartObject().SetHeight(originalHeight);
			return stream;
		}

		private zw.DrawingGroup CreateImageGroup(PageLayout.PageMetrics drawing, Stream data, RectangleF bounds)
		{
			var shape = drawing.GetPageObject();
			// The image is parsed once at the shape size only to learn its natural scaled size.
			// The stream is then rewound and parsed again at that size, so data must be seekable.
			Images.ImageElement image = Images.ImageElement.FromStream(new PointF(0f, 0f), new SizeF((float)shape.GetWidthInPoints(), (float)shape.GetHeightInPoints()), data);
			SizeF naturalSize = new SizeF((float)image.GetParsed().ScaledWidth(), (float)image.GetParsed().ScaledHeight());
			data.Position = 0L;
			image = Images.ImageElement.FromStream(new PointF(0f, 0f), naturalSize, data);
			zw.DrawingGroup group = new zw.DrawingGroup();
			// An image of almost zero area returns an empty group.
			if (image.GetParsed().ScaledWidth() * image.GetParsed().ScaledHeight() < 0.0001)
			{
				return group;
			}
			group.AddChild(image);
			float originX = 0f;
			float originY = 0f;
			float width = image.Size().Width;
			float height = image.Size().Height;
			RectangleF frame = new RectangleF(originX - 0.5f, originY - 0.5f, width + 1f, height + 1f);
			group.SetTransform(new Matrix());
			// The transform stretches the whole image onto bounds. For example, a 200 by 100 image
			// in a 100 by 100 box scales by 0.5 horizontally and 1 vertically.
			float scaleX = bounds.Width / width;
			float scaleY = bounds.Height / height;
			group.imethod_0().Translate(-originX * scaleX + bounds.X, -originY * scaleY + bounds.Y);
			group.imethod_0().Scale(scaleX, scaleY);
			if (shape.GetHyperlink() != null)
			{
				// An internal link adds a named LabeledRect over bounds and records the drawing in
				// objectSources and linkTargets. Any other link is attached as a mapping with its
				// address over the image frame.
				if (objectMap != null && objectMap.ContainsKey(shape.GetHyperlink()))
				{
					Evaluation2.Cell source = (Evaluation2.Cell)objectMap[shape.GetHyperlink()];
					objectSources[drawing] = source;
					Labels2.LabeledRect link = new Labels2.LabeledRect(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), string.Concat(Config2.FeatureFlags.atbh(260884), drawing.GetHashCode()));
					linkTargets[drawing] = link;
					cellRenderer.OutputGroup.AddChild(link);
				}
				else
				{
					image.SetMapping(new Labels2.LabeledRect(frame, shape.GetHyperlink().GetAddress()));
				}
			}
			return group;
		}

		private zw.DrawingGroup CreateCroppedImageGroup(PageLayout.PageMetrics drawing, Stream data, RectangleF bounds)
		{
			var shape = drawing.GetPageObject();
			Images.ImageElement image = Images.ImageElement.FromStream(new PointF(0f, 0f), new SizeF((float)shape.GetWidthInPoints(), (float)shape.GetHeightInPoints()), data);
			SizeF naturalSize = new SizeF((float)image.GetParsed().ScaledWidth(), (float)image.GetParsed().ScaledHeight());
			data.Position = 0L;
			image = Images.ImageElement.FromStream(new PointF(0f, 0f), naturalSize, data);
			zw.DrawingGroup group = new zw.DrawingGroup();
			if (image.GetParsed().ScaledWidth() * image.GetParsed().ScaledHeight() < 0.0001)
			{
				return group;
			}
			group.AddChild(image);
			ShapeInterop.ShapeAdjustmentHost crop = shape.GetAdjustmentHost();
			// Adjustment3 and Adjustment4 crop the left and right, and Adjustment1 and Adjustment2
			// crop the top and bottom, as fractions of the image size. For example, width 400 with
			// 0.1 and 0.2 gives originX 40 and a visible width of 280.
			double cropLeft = crop.Adjustment3;
			double cropRight = crop.Adjustment4;
			double cropTop = crop.Adjustment1;
			double cropBottom = crop.Adjustment2;
			float originX = (float)(image.Size().Width * cropLeft);
			float originY = (float)(image.Size().Height * cropTop);
			float width = (float)(image.Size().Width * (1d - cropLeft - cropRight));
			float height = (float)(image.Size().Height * (1d - cropTop - cropBottom));
			RectangleF frame = new RectangleF(originX - 0.5f, originY - 0.5f, width + 1f, height + 1f);
			// The clip keeps only the uncropped part, and the scaling makes that part fill bounds.
			group.SetClip(new xe.BoundedShape(frame));
			group.SetTransform(new Matrix());
			float scaleX = bounds.Width / width;
			float scaleY = bounds.Height / height;
			group.imethod_0().Translate(-originX * scaleX + bounds.X, -originY * scaleY + bounds.Y);
			group.imethod_0().Scale(scaleX, scaleY);
			if (shape.GetHyperlink() != null)
			{
				if (objectMap != null && objectMap.ContainsKey(shape.GetHyperlink()))
				{
					Evaluation2.Cell source = (Evaluation2.Cell)objectMap[shape.GetHyperlink()];
					objectSources[drawing] = source;
					Labels2.LabeledRect link = new Labels2.LabeledRect(new RectangleF(bounds.X, bounds.Y, bounds.Width, bounds.Height), string.Concat(Config2.FeatureFlags.atbh(260902), drawing.GetHashCode()));
					linkTargets[drawing] = link;
					cellRenderer.OutputGroup.AddChild(link);
				}
				else
				{
					image.SetMapping(new Labels2.LabeledRect(frame, shape.GetHyperlink().GetAddress()));
				}
			}
			return group;
		}

		private void RenderEmbeddedImage(PageLayout.PageMetrics drawing, bool repeated)
		{
			// Offsets and box size come from the drawing's Top, Left, Bottom and Right values
			// times the page scale. Unlike RenderShape, there is no 72/96 conversion.
			cellRenderer.OffsetX = (float)drawing.Top * (float)scale[0];
			cellRenderer.OffsetY = (float)drawing.Left * (float)scale[1];
			cellRenderer.BoxHeight = (float)drawing.Bottom * (float)scale[1];
			cellRenderer.BoxWidth = (float)drawing.Right * (float)scale[0];
			try
			{
				MemoryStream stream = RenderDrawingToStream(drawing);
				stream.Seek(0L, SeekOrigin.Begin);
				// An empty stream or a zero-area box adds nothing. Content kind 5 is drawn whole,
				// and other kinds are cropped.
				if (stream.Length > 0L && cellRenderer.BoxHeight * cellRenderer.BoxWidth != 0f)
				{
					RectangleF bounds = new RectangleF(cellRenderer.BoxLeft + cellRenderer.OffsetX, cellRenderer.BoxTop + cellRenderer.OffsetY, cellRenderer.BoxWidth, cellRenderer.BoxHeight);
					zw.DrawingGroup group = null;
					if (drawing.GetContent() == (bwq.ItemKind)5)
					{
						group = CreateImageGroup(drawing, stream, bounds);
					}
					else
					{
						group = CreateCroppedImageGroup(drawing, stream, bounds);
					}
					// A region is set only when clipping is on and the drawing is not repeated.
					// The bands set NoClip, so their drawings get a null region.
					if (!cellRenderer.NoClip && !repeated)
					{
						group.SetRegion(new Geometry5.RectRegion(new RectangleF(cellRenderer.BoxLeft + cellRenderer.OffsetX, cellRenderer.BoxTop + cellRenderer.OffsetY, cellRenderer.BoxWidth, cellRenderer.BoxHeight)));
					}
					else
					{
						group.SetRegion(null);
					}
					if (exportOptions != null && exportOptions.GetPageDrawCallback() != null)
					{
						stream.Seek(0L, SeekOrigin.Begin);
						exportOptions.GetPageDrawCallback().tlz(stream, bounds);
						stream.Seek(0L, SeekOrigin.Begin);
					}
					cellRenderer.AddOverlayItem(group);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the position of the first page item whose sheet matches the cell's sheet and
		/// whose agkk range contains the cell. It returns 0, not -1, when none matches. The cell
		/// must have a non-null GetCell.
		/// </summary>
		private static int FindPageIndex(ArrayList pages, cgd.LayoutContext cell)
		{
			int index = -1;
			foreach (cks.PageItem page in pages)
			{
				index++;
				if (page.agkj == cell.GetCell().GetSheet().Sheet().Position() && cell.GetRow() >= page.agkk.Line && cell.GetRow() <= page.agkk.Width && cell.GetColumn() >= page.agkk.Column && cell.GetColumn() <= page.agkk.Height)
				{
					return index;
				}
			}
			return 0;
		}

		private void ApplyCellAppearance(cgd.LayoutContext cell)
		{
			// Box height covers the cell's row span on this page and is scaled vertically.
			// EndIndex is the last row of the span on this page.
			cellRenderer.BoxHeight = (float)cell.GetHeightOnPage(reportSource, cell.GetRow(), sectionLayout.agkn, cell.GetRowSpan()) * (float)scale[1];
			cellRenderer.EndIndex = cell.GetLastRowOnPage(reportSource, cell.GetRow(), sectionLayout.agkn, cell.GetRowSpan());
			cellRenderer.HorizontalAlignment = cell.GetHorizontalAlignment();
			cellRenderer.VerticalAlignment = cell.GetStyle().TextAlignment();
			// Gridlines are drawn when the sheet prints them or the export options' ywr flag is
			// set.
			cellRenderer.tmp = reportSource.ActiveRows().GetPrintGridlines() || exportOptions != null && exportOptions.ywr;
			Formatting3.CellStyle style = cell.GetStyle();
			if (style == null)
			{
				return;
			}
			Color background = Rendering3.DrawingHelpers.GetBackgroundColor(style);
			if (cell.GetCell() != null && annotations != null)
			{
				foreach (Spreadsheet.Annotations.TextAnnotation note in annotations.Keys)
				{
					if (!ReferenceEquals(note.GetKind(), cell.GetCell()))
					{
						continue;
					}
					int pageIndex = FindPageIndex(pageItems, cell);
					float marginX = (float)(sectionLayout.agld / 2.54f * 72d);
					float marginY = (float)(sectionLayout.agle / 2.54f * 72d);
					// Only annotations without a segment are placed, using the same flipped y
					// measure as the anchors in BuildCell.
					if (!note.HasSegment())
					{
						note.SetPosition(pageIndex, new PointF(cellRenderer.BoxLeft + marginX - ((cks.PageItem)pageItems[pageIndex]).aglc.X, (float)pageDimensions[1] - (cellRenderer.BoxTop + marginY - ((cks.PageItem)pageItems[pageIndex]).aglc.Y)));
					}
				}
			}
			if (cell.GetHyperlink() != null)
			{
				if (objectMap != null && objectMap.ContainsKey(cell.GetHyperlink()))
				{
					Evaluation2.Cell source = (Evaluation2.Cell)objectMap[cell.GetHyperlink()];
					// A link on an empty position creates its cell through ResolveCell, so the
					// cell can serve as a key in objectSources and linkTargets.
					if (cell.GetCell() == null)
					{
						cell.SetCell(worksheet.ResolveCell(cell.GetRow(), cell.GetColumn(), false));
					}
					objectSources[cell.GetCell()] = source;
					RectangleF area = new RectangleF(cellRenderer.BoxLeft, cellRenderer.BoxTop, cellRenderer.BoxWidth, cellRenderer.BoxHeight);
					Labels2.LabeledRect link = new Labels2.LabeledRect(area, string.Concat(new object[]
					{
						Config2.FeatureFlags.atbh(260920),
						cell.GetCell().GetSheet().Sheet().SheetIndex(),
						Config2.FeatureFlags.atbh(260926),
						cell.GetCell().GetRow(),
						Config2.FeatureFlags.atbh(260932),
						cell.GetCell().GetColumn()
					}));
					linkTargets[cell.GetCell()] = link;
					cellRenderer.OutputGroup.AddChild(link);
				}
				else
				{
					// External links classified as 0 or 1 leave their address as a pending label
					// on the renderer. Other classes add nothing.
					switch (cell.GetHyperlink().Classify(workbook.Worksheets()))
					{
					case 0:
					case 1:
						cellRenderer.HasPendingLabel = true;
						cellRenderer.pendingLabelText = cell.GetHyperlink().GetAddress();
						break;
					}
				}
			}
			cellRenderer.FillColor = background;
			// A rotation angle of 255 leaves the renderer's rotation as it was.
			if (style.RotationAngle() != 255)
			{
				cellRenderer.Rotation = style.RotationAngle();
			}
		}

		/// <summary>
		/// Draws the single chart of a chart sheet, scaled to fit inside the page less the setup
		/// margins. For example, 612 by 792 with 0.75-inch margins leaves 504 by 648, so a 600 by
		/// 400 chart fits at 0.84 and becomes 504 by 336.
		/// </summary>
		private void RenderChartSheet(Spreadsheet3.Sheet sheet)
		{
			cellRenderer.OutputGroup = new zw.DrawingGroup();
			bpr.ChartModel2 chart = reportSource.Windows().GetWindowAt(0);
			App.Printing.PageSetup setup = reportSource.Windows().GetWindowAt(0).GetPageSetup();
			cellRenderer.DataSource = reportSource.SheetData();
			cellRenderer.ResetGroups();
			cellRenderer.InitializeOverlay();
			cellRenderer.SegmentStyles = null;
			cellRenderer.OffsetX = 0f;
			cellRenderer.OffsetY = 0f;
			cellRenderer.Scales = scale;
			float width = (float)(chart.GetChartObject().GetWidthInPoints() * scale[0]);
			float height = (float)(chart.GetChartObject().GetHeightInPoints() * scale[1]);
			float fit = (float)Math.Min((pageDimensions[0] - (setup.GetLeftMarginInches() + setup.GetRightMarginInches()) * 72d) / width, (pageDimensions[1] - (setup.GetTopMarginInches() + setup.GetBottomMarginInches()) * 72d) / height);
			cellRenderer.BoxWidth = width * fit;
			cellRenderer.BoxHeight = height * fit;
			// The page item's agks and agkt are overwritten with the page size. Accept then uses
			// agks to cap the body clip width.
			sectionLayout.agks = pageDimensions[0];
			sectionLayout.agkt = pageDimensions[1];
			if (cellRenderer.BoxHeight * cellRenderer.BoxWidth != 0f)
			{
				MemoryStream stream = new MemoryStream();
				chart.ConvertToInstanceOfExcelBmpApp(stream, pageContext.Format);
				stream.Seek(0L, SeekOrigin.Begin);
				if (stream.Length > 0L)
				{
					cellRenderer.LoadImage(stream);
				}
			}
			cellRenderer.FlushPendingShapes();
			cellRenderer.Render(0f, 0f);
		}

		public zw.DrawingGroup BuildRowLayout()
		{
			// worksheet is read from reportSource before reportSource is replaced with the sheet
			// at agkj.
			worksheet = reportSource.SheetData();
			cks.PageItem layout = sectionLayout;
			sheetIndex = layout.agkj;
			reportSource = workbook.Worksheets().GetSheet(sheetIndex);
			scale = layout.agkl;
			startRow = layout.agkk.Line;
			endRow = layout.agkk.Width;
			startColumn = layout.agkk.Column;
			firstRow = layout.agkk.Line;
			marginLeft = layout.agkq;
			marginTop = layout.agkr;
			marginRight = layout.agks;
			marginBottom = layout.agkt;
			RepeatRowStart = layout.agkx;
			RepeatRowEnd = layout.agky;
			RepeatColumnStart = layout.agkz;
			RepeatColumnEnd = layout.agla;
			drawingObjects = layout.aglb;
			mergedRegions = layout.agkw;
			float top = layout.aglc.Y;
			float left = layout.aglc.X;
			// Chart sheets take the chart path. If that throws, rendering falls back to the cell
			// range.
			if (reportSource.Kind() == (agc.ChunkKind)2)
			{
				try
				{
					RenderChartSheet(reportSource);
					return cellRenderer.OutputGroup;
				}
				catch
				{
				}
			}
			Geometry4.Region2 range = new Geometry4.Region2(startRow, startColumn, endRow, layout.agkk.Height);
			RenderRange(range, left, top);
			return cellRenderer.OutputGroup;
		}

		public zw.DrawingGroup BuildColumnLayout()
		{
			worksheet = reportSource.SheetData();
			cks.PageItem layout = sectionLayout;
			sheetIndex = layout.agkj;
			reportSource = workbook.Worksheets().GetSheet(sheetIndex);
			scale = layout.agkl;
			startRow = layout.agkk.Line;
			endRow = layout.agkk.Width;
			// startColumn and firstRow keep the smaller of the item's value and their current
			// value, while the range below uses the item's column directly.
			startColumn = Math.Min(layout.agkk.Column, startColumn);
			firstRow = Math.Min(layout.agkk.Line, firstRow);
			marginLeft = layout.agkq;
			marginTop = layout.agkr;
			marginRight = layout.agks;
			marginBottom = layout.agkt;
			RepeatRowStart = layout.agkx;
			RepeatRowEnd = layout.agky;
			RepeatColumnStart = layout.agkz;
			RepeatColumnEnd = layout.agla;
			drawingObjects = layout.aglb;
			mergedRegions = layout.agkw;
			float top = layout.aglc.Y;
			float left = layout.aglc.X;
			if (reportSource.Kind() == (agc.ChunkKind)2)
			{
				try
				{
					RenderChartSheet(reportSource);
					return cellRenderer.OutputGroup;
				}
				catch
				{
				}
			}
			Geometry4.Region2 range = new Geometry4.Region2(startRow, layout.agkk.Column, endRow, layout.agkk.Height);
			RenderRange(range, left, top);
			return cellRenderer.OutputGroup;
		}

		public zw.DrawingGroup BuildPage()
		{
			// A non-empty print area selects the row builder, and otherwise the column builder is
			// used. The two differ only in how startColumn and firstRow are updated.
			if (reportSource.ActiveRows().GetPrintArea() != null && reportSource.ActiveRows().GetPrintArea().Length > 0)
			{
				return BuildRowLayout();
			}
			return BuildColumnLayout();
		}

		public zw.DrawingGroup BuildSummary()
		{
			cellRenderer.OutputGroup = new zw.DrawingGroup();
			cellRenderer.ResetForegroundGroup();
			cellRenderer.ResetBackgroundGroup();
			cellRenderer.ResetGroups();
			cellRenderer.InitializeOverlay();
			// A new label builder is made for every summary and fills the fresh OutputGroup using
			// the page numbers and the page item.
			labelBuilder = new Charting10.LabelBuilder(workbook, cellRenderer);
			labelBuilder.BuildLabels(reportSource, firstPage, pageNumber, sectionLayout);
			cellRenderer.EmitForeground();
			cellRenderer.EmitBackground();
			cellRenderer.FlushPendingShapes();
			return cellRenderer.OutputGroup;
		}

		/// <summary>
		/// Builds the band of repeated columns shown to the left of the body. It returns an empty
		/// group and a zero area when there are no repeated columns, or when they start at or after
		/// the print area's first column.
		/// </summary>
		public zw.DrawingGroup LayoutRows(ref RectangleF area)
		{
			float width = 0f;
			float height = 0f;
			zw.DrawingGroup group = new zw.DrawingGroup();
			cellRenderer.OutputGroup = group;
			originTop = 0f;
			originLeft = 0f;
			cellRenderer.BoxLeft = 0f;
			cellRenderer.BoxTop = 0f;
			area.Width = 0f;
			area.Height = 0f;
			if (RepeatColumnStart < 0 || RepeatColumnEnd < 0)
			{
				return group;
			}
			if (RepeatColumnStart >= printArea.Column)
			{
				return group;
			}
			for (int column = RepeatColumnStart; column <= RepeatColumnEnd; column++)
			{
				width += (float)(reportSource.SheetData().GetColumnWidthRatio(column) * 72d * scale[0]);
			}
			// The band height covers the print-area rows from GetColumnWidth times scale[1], plus
			// any repeated rows outside the print area.
			for (int row = printArea.Line; row <= printArea.Width; row++)
			{
				height += (float)(reportSource.SheetData().GetColumnWidth(row) * scale[1]);
			}
			for (int row = RepeatRowStart; row <= RepeatRowEnd; row++)
			{
				if (row < 0)
				{
					break;
				}
				if (row < printArea.Line || row > printArea.Width)
				{
					height += (float)(reportSource.SheetData().GetColumnWidthInInchesOf(row) * 72d * scale[1]);
				}
			}
			cellRenderer.FirstRow = printArea.Line;
			cellRenderer.FirstColumn = Math.Min(printArea.Column, RepeatColumnStart);
			cellRenderer.LastRow = printArea.Width;
			cellRenderer.LastColumn = Math.Max(printArea.Height, RepeatColumnEnd);
			cellRenderer.DataSource = reportSource.SheetData();
			cellRenderer.ResetForegroundGroup();
			cellRenderer.ResetBackgroundGroup();
			cellRenderer.ResetGroups();
			cellRenderer.InitializeOverlay();
			cellRenderer.NoClip = true;
			originLeft = originTop = 0f;
			cellRenderer.Scales = scale;
			// Repeated rows outside the print area are drawn first, then the print-area rows, each
			// across the repeated columns only.
			for (int row = RepeatRowStart; row <= RepeatRowEnd; row++)
			{
				if (row < 0)
				{
					break;
				}
				if (row < printArea.Line || row > printArea.Width)
				{
					double rowHeight = reportSource.SheetData().GetColumnWidthInInchesOf(row);
					RenderRow(row, printArea.Line, RepeatColumnStart, printArea.Width, RepeatColumnEnd);
					cellRenderer.BoxTop += (float)(rowHeight * 72d * scale[1]);
				}
			}
			for (int row = printArea.Line; row <= printArea.Width; row++)
			{
				double rowHeight = reportSource.SheetData().GetColumnWidthInInchesOf(row);
				RenderRow(row, printArea.Line, RepeatColumnStart, printArea.Width, RepeatColumnEnd);
				cellRenderer.BoxTop += (float)(rowHeight * 72d * scale[1]);
			}
			// The repeated columns are added to Records, so BuildHeadings labels them first.
			for (int column = RepeatColumnStart; column <= RepeatColumnEnd; column++)
			{
				pageContext.Records.Add(column);
			}
			area.X = 0f;
			area.Y = 0f;
			area.Width = width;
			area.Height = height;
			Geometry4.Region2 range = new Geometry4.Region2(cellRenderer.FirstRow, cellRenderer.FirstColumn, cellRenderer.LastRow, cellRenderer.LastColumn);
			// Band drawings are rendered as repeated, so they appear on every page and do not set
			// IsExpanded.
			RenderDrawings(range, true);
			cellRenderer.EmitForeground();
			cellRenderer.EmitBackground();
			cellRenderer.Render(0f, 0f);
			cellRenderer.FlushPendingShapes();
			cellRenderer.NoClip = false;
			return group;
		}

		/// <summary>
		/// Builds the band of repeated rows shown above the body, across the print-area columns. It
		/// returns an empty group and a zero area when there are no repeated rows, or when they
		/// start at or after the print area's first row.
		/// </summary>
		public zw.DrawingGroup LayoutColumns(ref RectangleF area)
		{
			float width = 0f;
			float height = 0f;
			zw.DrawingGroup group = new zw.DrawingGroup();
			cellRenderer.OutputGroup = group;
			originTop = 0f;
			originLeft = 0f;
			cellRenderer.BoxLeft = 0f;
			cellRenderer.BoxTop = 0f;
			area.Width = 0f;
			area.Height = 0f;
			if (RepeatRowStart < 0 || RepeatRowEnd < 0)
			{
				return group;
			}
			if (RepeatRowStart >= printArea.Line)
			{
				return group;
			}
			for (int column = printArea.Column; column <= printArea.Height; column++)
			{
				width += (float)(reportSource.SheetData().GetColumnWidthRatio(column) * 72d * scale[0]);
			}
			// Repeated column widths are added to the print-area width, and the loop stops at the
			// first negative index.
			for (int column = RepeatColumnStart; column <= RepeatColumnEnd; column++)
			{
				if (column < 0)
				{
					break;
				}
				width += (float)(reportSource.SheetData().GetColumnWidthRatio(column) * 72d * scale[0]);
			}
			for (int row = RepeatRowStart; row <= RepeatRowEnd; row++)
			{
				if (row < 0)
				{
					break;
				}
				height += (float)(reportSource.SheetData().GetColumnWidthInInchesOf(row) * 72d * scale[1]);
			}
			area.X = 0f;
			area.Y = 0f;
			area.Width = width;
			area.Height = height;
			cellRenderer.FirstRow = Math.Min(RepeatRowStart, printArea.Line);
			cellRenderer.FirstColumn = printArea.Column;
			cellRenderer.LastRow = Math.Max(RepeatRowEnd, printArea.Width);
			cellRenderer.LastColumn = printArea.Height;
			cellRenderer.DataSource = reportSource.SheetData();
			cellRenderer.ResetForegroundGroup();
			cellRenderer.ResetBackgroundGroup();
			cellRenderer.ResetGroups();
			cellRenderer.InitializeOverlay();
			originLeft = 0f;
			originTop = 0f;
			cellRenderer.Scales = scale;
			cellRenderer.NoClip = true;
			for (int row = RepeatRowStart; row <= RepeatRowEnd; row++)
			{
				double rowHeight = reportSource.SheetData().GetColumnWidthInInchesOf(row);
				// Each repeated row is added to Commands, so BuildHeadings labels it before the
				// page's own rows.
				pageContext.Commands.Add(row);
				RenderRow(row, RepeatRowStart, printArea.Column, RepeatRowEnd, printArea.Height);
				cellRenderer.BoxTop += (float)(rowHeight * 72d * scale[1]);
			}
			Geometry4.Region2 range = new Geometry4.Region2(cellRenderer.FirstRow, cellRenderer.FirstColumn, cellRenderer.LastRow, cellRenderer.LastColumn);
			RenderDrawings(range, true);
			cellRenderer.EmitForeground();
			cellRenderer.EmitBackground();
			cellRenderer.Render(0f, 0f);
			cellRenderer.FlushPendingShapes();
			cellRenderer.NoClip = false;
			return group;
		}

		/// <summary>
		/// The region equals the page item's aglc rectangle. Accept assigns it to page.output, and
		/// CollectVisibleObjects clips against it.
		/// </summary>
		public Geometry5.RectRegion GetPageRegion()
		{
			return new Geometry5.RectRegion(sectionLayout.aglc);
		}
	}
}
