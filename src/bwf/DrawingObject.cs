using System;
using System.Drawing;
using System.IO;

namespace bwf {
	/// <summary>
	/// A drawing object on a sheet: a shape, picture, chart, comment box or form control. It
	/// belongs to the sheet's drawing list (GetDocument) and may sit in a group (GetParent). Its place is
	/// kept twice, as a rectangle in pixels and as two cell corners (row, column and an offset in
	/// 1/256 of the row height or 1/1024 of the column width); setting either updates the other
	/// from the sheet's row heights and column widths.
	/// </summary>
	public class DrawingObject {
		private const int RowOffsetUnits = 256;
		private const int ColumnOffsetUnits = 1024;

		private gl.ItemList items;
		private object parent;
		private bwq.ItemKind kind;
		private xm.ControlSize shapeType;
		private yg.Direction placement = yg.Direction.MoveAndSize;

		private int left;
		private int top;
		private int width;
		private int height;
		private int fromRow;
		private int fromRowOffset;
		private int fromColumn;
		private int fromColumnOffset;
		private int toRow;
		private int toRowOffset;
		private int toColumn;
		private int toColumnOffset;
		private double rotation;

		private int objectId;
		private string name = "";
		private string alternativeText = "";
		private string title = "";
		private string description = "";
		private string typeName;
		private string macro;
		private string action;
		private string targetFrame;
		private string toolTip;
		private string linkPath;
		private string imagePath;
		private Links.HyperlinkModel hyperlink;

		private bool hidden;
		private bool printable = true;
		private bool locked = true;
		private bool enabled = true;
		private bool deleted;
		private bool selected;
		private bool placeholder;
		private bool textEmpty;
		private bool tiled;
		private bool useBackgroundFill;
		private bool isButton;
		private double saturation;
		private double fillColor;
		private double lineColor;
		private crl.BorderStyle2 startLevel;
		private crl.BorderStyle2 endLevel;
		private cax.DirtyFlags dirtyFlags;

		private Graphics.Records.GraphicsObject graphicsObject;
		private ObjectRecordData objectRecord;
		private bel.EmbeddedData fillWriter;
		private Formatting.ObjectFormat lineFormat;
		private Formatting11.FontFormat fontFormat;
		private cae.CellValue fillData;
		private Fills3.FillStyle fillStyle;
		private ShapeInterop.ShapeAdjustmentHost adjustments;
		private Handles4.ObjectTable objectTable;
		private FormatSettings.ObjectStyle objectStyle;
		private DocumentPages.PageSet pageSet;
		private App.Outline.OutlineSettings outlineSettings;
		private to.ShapeStyle style;

		/// <summary>
		/// Formula bytes of the linked cell (null when the object is not linked).
		/// </summary>
		internal byte[] kti;

		/// <summary>
		/// Formula bytes of the object's input range.
		/// </summary>
		private byte[] rangeFormula;

		/// <summary>
		/// Text of the object, set by the kinds that hold text.
		/// </summary>
		internal Shapes2.TextContent ktj;

		internal DrawingObject(gl.ItemList items, bwq.ItemKind kind, object parent) {
			this.items = items;
			this.kind = kind;
			this.parent = parent;
			this.shapeType = kind == bwq.ItemKind.Line ? xm.ControlSize.Line : xm.ControlSize.NotPrimitive;
		}

		internal DrawingObject(gl.ItemList items, bwq.ItemKind kind, xm.ControlSize shapeType, object parent) : this(items, kind, parent) {
			this.shapeType = shapeType;
		}

		// ---- identity and owners ----

		internal bwq.ItemKind GetKind() => kind;

		internal bwq.ItemKind GetItemKind() => kind;

		internal xm.ControlSize GetShapeType() => shapeType;

		internal xm.ControlSize GetSizeMode() => shapeType;

		internal xm.ControlSize GetControlSize() => shapeType;

		internal xm.ControlSize GetCode() => shapeType;

		internal xm.ControlSize GetSubKind() => shapeType;

		internal gl.ItemList GetDocument() => items;

		internal gl.ItemList GetOwner() => items;

		/// <summary>
		/// The other objects of the same drawing list.
		/// </summary>
		internal gl.ItemList kst => items;

		internal Runtime2.Workbook2 GetWorkbook() => items.GetBook();

		internal Spreadsheet3.Sheet GetSheet() => items.GetSheet();

		internal Spreadsheet3.Sheet GetWorksheet() => items.GetSheet();

		/// <summary>
		/// The group this object is in, or the drawing list when it is not grouped.
		/// </summary>
		internal object GetParent() => parent;

		internal void SetParent(Grouping.ShapeGroup group) {
			parent = group;
		}

		internal bool HasParent() => parent is DrawingObject;

		internal bool IsInGroup() => parent is DrawingObject;

		internal bool IsGroup() => kind == bwq.ItemKind.Group;

		/// <summary>
		/// True for the cell-value controls, which are written as their cell's formula.
		/// </summary>
		internal bool IsFormulaCell() => this is Cells2.FormulaCell;

		/// <summary>
		/// True when an object record follows the shape container: every object but a group.
		/// </summary>
		internal bool HasObjectRecord() => kind != bwq.ItemKind.Group;

		/// <summary>
		/// The group box whose area holds this control, or null.
		/// </summary>
		internal Filtering.FilterQuery FindGroupBox() {
			if (this is Filtering.FilterQuery)
				return null;
			foreach (DrawingObject other in items) {
				Filtering.FilterQuery box = other as Filtering.FilterQuery;
				if (box != null && box.FindIntersecting().Contains(this))
					return box;
			}
			return null;
		}

		internal int GetObjectId() => objectId;

		internal void SetObjectId(int id) {
			objectId = id;
		}

		internal ushort ObjectId() => (ushort)objectId;

		internal int GetOffset() => items.IndexOf(this);

		internal int GetZIndex() => items.IndexOf(this);

		internal int GetZOrder() => items.IndexOf(this);

		/// <summary>
		/// Size in bytes of the object's shape container.
		/// </summary>
		internal int GetContainerSize() => GetLayout().ComputeSize();

		// ---- parts ----

		/// <summary>
		/// The object record data kept for writing it back, created on first use.
		/// </summary>
		internal ObjectRecordData GetObjectRecord() {
			if (objectRecord == null)
				objectRecord = new ObjectRecordData(this);
			return objectRecord;
		}

		internal void SetObjectRecord(ObjectRecordData value) {
			objectRecord = value;
		}

		internal Graphics.Records.GraphicsObject GetLayout() {
			if (graphicsObject == null)
				graphicsObject = new Graphics.Records.GraphicsObject(this, items.GetObjectBlock());
			return graphicsObject;
		}

		/// <summary>
		/// The shape record container: its flags (flip), its anchor in 4000ths of the parent
		/// (GetExtents) and its property table. The readers and writers reach it by these names too.
		/// </summary>
		internal Graphics.Records.GraphicsObject GetTransform() => GetLayout();

		internal Graphics.Records.GraphicsObject GetPlacement() => GetLayout();

		internal Graphics.Records.GraphicsObject GetAnchor() => GetLayout();

		internal Graphics.Records.GraphicsObject ShapeProperties() => GetLayout();

		internal Formatting.ObjectFormat GetLineFormat() {
			if (lineFormat == null)
				lineFormat = new Formatting.ObjectFormat(this);
			return lineFormat;
		}

		internal Formatting.ObjectFormat GetObjectFormat() => GetLineFormat();

		internal Formatting.ObjectFormat GetFormat() => GetLineFormat();

		internal Formatting11.FontFormat GetFontFormat() {
			if (fontFormat == null)
				fontFormat = new Formatting11.FontFormat(this);
			return fontFormat;
		}

		internal Formatting11.FontFormat GetTextFormat() => GetFontFormat();

		/// <summary>
		/// The object's label text with the font it is drawn in (null when the object holds no
		/// text).
		/// </summary>
		internal ccz.LabelText GetLabelText() {
			if (ktj == null)
				return null;
			App.Formatting2.CellFormat font = ktj.GetFontStyle();
			return new ccz.LabelText(ktj.GetText(), font.GetFontName(), font.GetFontSizeRounded(), font.GetMaxValue(),
				font.IsBold(), font.IsItalic(), font.GetNumberFormat() != k.UnderlineStyle.None, 1d);
		}

		internal Shapes2.TextContent GetTextContent() => ktj;

		internal cae.CellValue GetFill() {
			if (fillData == null)
				fillData = new cae.CellValue(this);
			return fillData;
		}

		internal cae.CellValue GetFillData() => GetFill();

		internal Fills3.FillStyle GetFillInfo() {
			if (fillStyle == null)
				fillStyle = new Fills3.FillStyle(GetFill());
			return fillStyle;
		}

		internal ShapeInterop.ShapeAdjustmentHost GetAdjustmentHost() {
			if (adjustments == null)
				adjustments = new ShapeInterop.ShapeAdjustmentHost(this);
			return adjustments;
		}

		internal ShapeInterop.ShapeAdjustmentHost GetAdjustments() => GetAdjustmentHost();

		internal Handles4.ObjectTable GetObjectTable() {
			if (objectTable == null)
				objectTable = new Handles4.ObjectTable(this, GetLayout().GetPrimaryBlock());
			return objectTable;
		}

		internal Handles4.ObjectTable GetProperties() => GetObjectTable();

		/// <summary>
		/// The guides (named formulas) of the shape, in the object table.
		/// </summary>
		internal Handles4.ObjectTable GetGuideTable() => GetObjectTable();

		internal Handles4.ObjectTable GetEffects() => GetObjectTable();

		/// <summary>
		/// The shape records (shape type and flags, properties, anchor) of the object.
		/// </summary>
		internal Graphics.Records.GraphicsObject GetPictureFormat() => GetLayout();

		/// <summary>
		/// Writes the fill of the object into its property table.
		/// </summary>
		internal bel.EmbeddedData GetFillWriter() {
			if (fillWriter == null)
				fillWriter = new bel.EmbeddedData(this);
			return fillWriter;
		}

		/// <summary>
		/// The place of an object in a chart as fractions of the chart in 4000ths: its left and
		/// top and its right and bottom edges.
		/// </summary>
		internal void GetRelativeBounds(out int relativeLeft, out int relativeTop, out int relativeRight, out int relativeBottom) {
			Layout6.PanelState anchor = GetLayout().GetExtents();
			relativeLeft = anchor.GetLeftMargin();
			relativeTop = anchor.GetTopMargin();
			relativeRight = anchor.GetBottomMargin();
			relativeBottom = anchor.GetRightMargin();
		}

		internal FormatSettings.ObjectStyle GetObjectStyle() {
			if (objectStyle == null)
				objectStyle = new FormatSettings.ObjectStyle(this);
			return objectStyle;
		}

		internal DocumentPages.PageSet GetPageLayout() {
			if (pageSet == null)
				pageSet = new DocumentPages.PageSet(this);
			return pageSet;
		}

		internal DocumentPages.PageSet GetPageSet() => GetPageLayout();

		internal DocumentPages.PageSet GetPathSet() => GetPageLayout();

		internal DocumentPages.PageSet GetTimeline() => GetPageLayout();

		internal App.Outline.OutlineSettings GetOutlineSettings() => outlineSettings;

		internal App.Outline.OutlineSettings GetStyleReferences() => outlineSettings;

		/// <summary>
		/// The theme style references (line, fill, effect, font), or null when the object has none.
		/// </summary>
		internal App.Outline.OutlineSettings GetFillSource() => outlineSettings;

		internal void SetOutlineSettings(App.Outline.OutlineSettings value) {
			outlineSettings = value;
		}

		internal to.ShapeStyle Style {
			get { return style; }
			set { style = value; }
		}

		internal to.ShapeStyle ksr {
			get { return style; }
			set { style = value; }
		}

		/// <summary>
		/// What was kept from the file the object was read from (its raw markup among it).
		/// </summary>
		internal to.ShapeStyle Cache => style;

		/// <summary>
		/// The style the object was read with: its field selection (Overrides) says how the
		/// writers put the object out again.
		/// </summary>
		internal to.ShapeStyle Owner => style;

		internal void MarkDirty(cax.DirtyFlags flags) {
			dirtyFlags |= flags;
		}

		// ---- names, links and texts ----

		internal string GetName() => name;

		internal void SetName(string value) {
			name = value ?? "";
		}

		internal string GetAlternativeText() => alternativeText;

		internal void SetAlternativeText(string value) {
			alternativeText = value ?? "";
		}

		internal string GetTitle() => title;

		internal void SetTitle(string value) {
			title = value ?? "";
		}

		internal string GetDescription() => description;

		internal void SetDescription(string value) {
			description = value ?? "";
		}

		/// <summary>
		/// Name of the shape type this object was created from.
		/// </summary>
		internal string GetTypeName() => typeName ?? name;

		internal string TypeName => typeName;

		internal void PrepareImage() {
			typeName = GetShapeType().ToString();
		}

		internal void SetMacro(string value) {
			macro = value;
		}

		internal string GetMacro() => macro;

		internal byte[] GetInputRangeBytes() => rangeFormula;

		internal void SetInputRangeBytes(byte[] value) {
			rangeFormula = value;
		}

		internal string LinkPath => linkPath;

		internal string ImagePath {
			get { return imagePath; }
			set {
				imagePath = value;
				linkPath = value;
			}
		}

		internal Links.HyperlinkModel GetHyperlink() => hyperlink;

		internal void SetHyperlink(string address) {
			if (address == null) {
				hyperlink = null;
				return;
			}
			if (hyperlink == null)
				hyperlink = new Links.HyperlinkModel();
			hyperlink.Address = address;
		}

		internal void SetAction(string value) {
			action = value;
		}

		internal void SetTargetFrame(string value) {
			targetFrame = value;
		}

		internal void SetToolTip(string value) {
			toolTip = value;
			if (hyperlink != null)
				hyperlink.ScreenTip = value;
		}

		/// <summary>
		/// The linked cell as text ("Sheet1!A1"), decoded from the stored formula bytes.
		/// </summary>
		public virtual string LinkedCell {
			get {
				if (kti == null)
					return null;
				string text = GetWorkbook().GetFormulaDecoder().DecodeBlock(0, kti.Length, kti, 0, 0, false);
				if (text != null && text != "" && text[0] == '=')
					return text.Substring(1);
				return text;
			}
			set {
				if (value == null || value == "") {
					kti = null;
					return;
				}
				bool isFormula;
				byte[] bytes = agl.BinaryChecker.EncodeReference(GetWorkbook(), GetSheet().Position(), value, false, true, false, out isFormula);
				kti = isFormula ? bytes : null;
			}
		}

		internal byte[] GetLinkedCellBytes() => kti;

		/// <summary>
		/// The cell the object is linked to, or null.
		/// </summary>
		internal Evaluation2.Cell ResolveLinkedCell() {
			string reference = LinkedCell;
			if (reference == null)
				return null;
			int bang = reference.LastIndexOf('!');
			Spreadsheet3.Sheet sheet = GetSheet();
			if (bang >= 0) {
				string sheetName = reference.Substring(0, bang).Trim('\'');
				Spreadsheet3.Sheet named = GetWorkbook().FindSheet(sheetName);
				if (named == null)
					return null;
				sheet = named;
				reference = reference.Substring(bang + 1);
			}
			int row;
			int column;
			if (!ParseCellName(reference.Replace("$", ""), out row, out column))
				return null;
			return sheet.SheetData().ResolveCell(row, column, false);
		}

		/// <summary>
		/// Reads the linked cell back into the control: a check box takes Checked for true or a
		/// non-zero number, Undetermined for the mixed-state text and Unchecked otherwise.
		/// </summary>
		internal void UpdateFromLinkedCell() {
			Evaluation2.Cell cell = ResolveLinkedCell();
			Checkboxes.CheckBoxField box = this as Checkboxes.CheckBoxField;
			if (cell == null || box == null)
				return;
			object value = cell.GetTypedValue();
			asl.EquipSlot state = asl.EquipSlot.Unchecked;
			if (value is bool) {
				if ((bool)value)
					state = asl.EquipSlot.Checked;
			} else if (value is double) {
				if ((double)value != 0.0)
					state = asl.EquipSlot.Checked;
			} else if (value is string && (string)value == Config2.FeatureFlags.atbh(249128)) {
				state = asl.EquipSlot.Undetermined;
			}
			box.SetCheckStateRaw(state);
		}

		private static bool ParseCellName(string text, out int row, out int column) {
			row = 0;
			column = 0;
			int i = 0;
			while (i < text.Length && char.IsLetter(text[i])) {
				column = column * 26 + (char.ToUpperInvariant(text[i]) - 'A' + 1);
				i++;
			}
			if (i == 0 || i == text.Length)
				return false;
			for (int j = i; j < text.Length; j++) {
				if (!char.IsDigit(text[j]))
					return false;
				row = row * 10 + (text[j] - '0');
			}
			row--;
			column--;
			return row >= 0 && column >= 0;
		}

		// ---- states ----

		internal bool IsHidden() => hidden;

		internal void SetHidden(bool value) {
			hidden = value;
		}

		internal bool IsVisible => !hidden;

		internal void SetVisible(bool visible) {
			hidden = !visible;
		}

		internal bool IsPrintable() => printable;

		internal bool GetPrintsWithSheet() => printable;

		internal bool IsLocked() => locked;

		internal void SetLocked(bool value) {
			locked = value;
		}

		internal void SetPrintable(bool value) {
			printable = value;
		}

		internal bool GetLocksWithSheet() => locked;

		internal bool IsEnabled => enabled;

		internal void SetEnabled(bool value) {
			enabled = value;
		}

		internal bool IsDeleted() => deleted;

		internal bool IsSelected() => selected;

		internal bool IsPlaceholder() => placeholder;

		internal bool IsTextEmpty {
			get { return textEmpty; }
			set { textEmpty = value; }
		}

		internal bool IsTiled => tiled;

		internal bool IsButton {
			get { return isButton; }
			set { isButton = value; }
		}

		internal void SetUseBackgroundFill(bool value) {
			useBackgroundFill = value;
		}

		internal void SetSaturation(double value) {
			saturation = value;
		}

		internal void SetColor(double value) {
			fillColor = value;
		}

		internal void SetStroke(double value) {
			lineColor = value;
		}

		internal void SetStartLevel(crl.BorderStyle2 value) {
			startLevel = value;
		}

		internal void SetEndLevel(crl.BorderStyle2 value) {
			endLevel = value;
		}

		internal crl.BorderStyle2 GetHorizontalOverflow() => startLevel;

		internal crl.BorderStyle2 GetVerticalOverflow() => endLevel;

		internal double GetRotation() => rotation;

		internal void SetRotated(bool value) {
			rotation = value ? 90.0 : 0.0;
		}

		/// <summary>
		/// Flipped left to right: the flag bit 0x40 of the shape record.
		/// </summary>
		internal bool IsFlippedHorizontally() => GetLayout().GetPageLayout().HasFlagBit6();

		/// <summary>
		/// Flipped top to bottom: the flag bit 0x80 of the shape record.
		/// </summary>
		internal bool IsFlippedVertically() => GetLayout().GetPageLayout().HasFlagBit7();

		internal void SetFlippedHorizontally(bool value) {
			GetLayout().GetPageLayout().SetFlagBit6(value);
		}

		internal yg.Direction GetEditMode() => placement;

		internal void SetPlacement(yg.Direction value) {
			placement = value;
		}

		// ---- rectangle in pixels ----

		internal int GetLeft() => left;

		internal int GetTop() => top;

		internal int GetWidth() => width;

		internal int GetHeight() => height;

		internal double GetOffsetX() => left;

		internal double GetOffsetY() => top;

		internal void SetWidth(int value) {
			width = Math.Max(0, value);
			UpdateAnchorFromRectangle();
		}

		internal void SetHeight(int value) {
			height = Math.Max(0, value);
			UpdateAnchorFromRectangle();
		}

		internal void SetOffsetX(int value) {
			left = Math.Max(0, value);
			UpdateAnchorFromRectangle();
		}

		internal void SetOffsetY(int value) {
			top = Math.Max(0, value);
			UpdateAnchorFromRectangle();
		}

		/// <summary>
		/// Places the object at left, top with the given size, all in pixels.
		/// </summary>
		internal void SetBounds(int left, int top, int width, int height) {
			this.left = Math.Max(0, left);
			this.top = Math.Max(0, top);
			this.width = Math.Max(0, width);
			this.height = Math.Max(0, height);
			UpdateAnchorFromRectangle();
		}

		internal void kux(short left, short top, short width, short height) => SetBounds(left, top, width, height);

		/// <summary>
		/// Places the object by its four edges in pixels.
		/// </summary>
		internal void SetEdges(int top, int left, int bottom, int right) => SetBounds(left, top, right - left, bottom - top);

		/// <summary>
		/// Places the object by its edges in pixels; where an edge pair is not in order the given
		/// width or height is used instead.
		/// </summary>
		internal void SetEdgesOrSize(int width, int bottom, int height, int top, int right, int left) {
			int w = right > left ? right - left : width;
			int h = bottom > top ? bottom - top : height;
			SetBounds(left, top, w, h);
		}

		// ---- rectangle in points ----

		private double Dpi() {
			float dpi = items.GetDpiX();
			return dpi > 0f ? dpi : 96.0;
		}

		/// <summary>
		/// The right and bottom edges in pixels.
		/// </summary>
		internal int GetRight() => left + width;

		internal int GetBottom() => top + height;

		internal double GetLeftInPoints() => left * 72.0 / Dpi();

		internal void SetLeftInPoints(double points) => SetOffsetX((int)(points * Dpi() / 72.0 + 0.5));

		internal double GetTopInPoints() => top * 72.0 / Dpi();

		internal void SetTopInPoints(double points) => SetOffsetY((int)(points * Dpi() / 72.0 + 0.5));

		internal double GetWidthInPoints() => width * 72.0 / Dpi();

		internal void SetWidthInPoints(double points) => SetWidth((int)(points * Dpi() / 72.0 + 0.5));

		internal double GetHeightInPoints() => height * 72.0 / Dpi();

		internal void SetHeightInPoints(double points) => SetHeight((int)(points * Dpi() / 72.0 + 0.5));

		/// <summary>
		/// Pixels to points for display.
		/// </summary>
		internal double PixelsToPoints(int pixels) => pixels * 72.0 / Dpi();

		/// <summary>
		/// The offsets of the lower-right corner in its cell (column, then row), in points.
		/// </summary>
		internal double GetRightOffsetInPoints() => PixelsToPoints(toColumnOffset);

		internal double GetBottomOffsetInPoints() => PixelsToPoints(toRowOffset);

		/// <summary>
		/// Pixels to inches for printing.
		/// </summary>
		internal double PixelsToInches(int pixels) => pixels / Dpi();

		internal Rectangle GetRectangle() => new Rectangle(left, top, width, height);

		// ---- cell anchor ----

		internal int GetFromRow() => fromRow;

		internal int GetTopRow() => fromRow;

		internal int GetRowOffset() => fromRowOffset;

		internal int GetTopOffset() => fromRowOffset;

		internal int GetFromColumn() => fromColumn;

		internal int GetLeftColumn() => fromColumn;

		internal int GetColumnOffset() => fromColumnOffset;

		internal int GetLeftOffset() => fromColumnOffset;

		internal int GetToRow() => toRow;

		internal int GetBottomRow() => toRow;

		internal int GetLastRow() => toRow;

		internal int GetBottomOffset() => toRowOffset;

		internal int GetToColumn() => toColumn;

		internal int GetRightColumn() => toColumn;

		internal int GetLastColumn() => toColumn;

		internal int GetRightOffset() => toColumnOffset;

		internal void SetTopRow(int row) {
			int shift = row - fromRow;
			fromRow = Math.Max(0, row);
			toRow = Math.Max(fromRow, toRow + shift);
			UpdateRectangleFromAnchor();
		}

		internal void SetLeftColumn(int column) {
			int shift = column - fromColumn;
			fromColumn = Math.Max(0, column);
			toColumn = Math.Max(fromColumn, toColumn + shift);
			UpdateRectangleFromAnchor();
		}

		/// <summary>
		/// Moves the upper-left corner to (row, column) with zero offsets, keeping the size.
		/// </summary>
		internal void MoveTo(int row, int rowOffset, int column, int columnOffset) {
			top = PositionY(row, rowOffset);
			left = PositionX(column, columnOffset);
			UpdateAnchorFromRectangle();
		}

		/// <summary>
		/// Sets the upper-left corner and the size in pixels.
		/// </summary>
		internal void MoveAndResize(int row, int rowOffset, int column, int columnOffset, int height, int width) {
			top = PositionY(row, rowOffset);
			left = PositionX(column, columnOffset);
			this.height = Math.Max(0, height);
			this.width = Math.Max(0, width);
			UpdateAnchorFromRectangle();
		}

		/// <summary>
		/// Sets both corners; the offsets are given in pixels.
		/// </summary>
		internal void SetCorners(int row1, int rowOffset1, int column1, int columnOffset1, int row2, int rowOffset2, int column2, int columnOffset2) {
			int y1 = PositionY(row1, 0) + rowOffset1;
			int x1 = PositionX(column1, 0) + columnOffset1;
			int y2 = PositionY(row2, 0) + rowOffset2;
			int x2 = PositionX(column2, 0) + columnOffset2;
			SetBounds(x1, y1, x2 - x1, y2 - y1);
		}

		/// <summary>
		/// Pixels from (row1, offset1) down to (row2, offset2).
		/// </summary>
		internal int MeasureRows(int row1, int offset1, int row2, int offset2) => PositionY(row2, offset2) - PositionY(row1, offset1);

		/// <summary>
		/// Pixels from (column1, offset1) right to (column2, offset2).
		/// </summary>
		internal int MeasureColumns(int column1, int offset1, int column2, int offset2) => PositionX(column2, offset2) - PositionX(column1, offset1);

		/// <summary>
		/// The row and offset reached by going the given pixels down from (row, offset).
		/// </summary>
		internal int[] AdvanceRows(int row, int offset, int pixels) {
			int y = PositionY(row, offset) + pixels;
			int r;
			int o;
			RowAt(y, out r, out o);
			return new int[] { r, o };
		}

		/// <summary>
		/// The column and offset reached by going the given pixels right from (column, offset).
		/// </summary>
		internal int[] AdvanceColumns(int column, int offset, int pixels) {
			int x = PositionX(column, offset) + pixels;
			int c;
			int o;
			ColumnAt(x, out c, out o);
			return new int[] { c, o };
		}

		/// <summary>
		/// The rectangle in pixels as left, top, right and bottom, from the cell corners when
		/// anchored to cells and else from the stored rectangle.
		/// </summary>
		internal int[] GetPixelBounds(bool fromCells) {
			if (fromCells) {
				int x1 = PositionX(fromColumn, fromColumnOffset);
				int y1 = PositionY(fromRow, fromRowOffset);
				return new int[] { x1, y1, PositionX(toColumn, toColumnOffset), PositionY(toRow, toRowOffset) };
			}
			return new int[] { left, top, left + width, top + height };
		}

		/// <summary>
		/// True when the object moves with the cells it is anchored to.
		/// </summary>
		internal bool AnchorCells => placement != yg.Direction.FreeFloating && placement != yg.Direction.Absolute;

		private int RowHeight(int row) {
			Spreadsheet3.Sheet sheet = items.GetSheet();
			if (sheet == null)
				return 20;
			return Math.Max(0, sheet.SheetData().GetColumnWidthInPixels(row));
		}

		private int ColumnWidth(int column) {
			Spreadsheet3.Sheet sheet = items.GetSheet();
			if (sheet == null)
				return 64;
			return Math.Max(0, sheet.SheetData().GetCellWidthInPixels(column));
		}

		private int PositionY(int row, int offset) {
			int y = 0;
			for (int r = 0; r < row; r++)
				y += RowHeight(r);
			return y + offset * RowHeight(row) / RowOffsetUnits;
		}

		private int PositionX(int column, int offset) {
			int x = 0;
			for (int c = 0; c < column; c++)
				x += ColumnWidth(c);
			return x + offset * ColumnWidth(column) / ColumnOffsetUnits;
		}

		private void RowAt(int y, out int row, out int offset) {
			row = 0;
			int h = RowHeight(0);
			while (y >= h && h > 0 && row < 1048575) {
				y -= h;
				row++;
				h = RowHeight(row);
			}
			offset = h > 0 ? Math.Min(RowOffsetUnits - 1, y * RowOffsetUnits / h) : 0;
		}

		private void ColumnAt(int x, out int column, out int offset) {
			column = 0;
			int w = ColumnWidth(0);
			while (x >= w && w > 0 && column < 16383) {
				x -= w;
				column++;
				w = ColumnWidth(column);
			}
			offset = w > 0 ? Math.Min(ColumnOffsetUnits - 1, x * ColumnOffsetUnits / w) : 0;
		}

		private void UpdateAnchorFromRectangle() {
			RowAt(top, out fromRow, out fromRowOffset);
			ColumnAt(left, out fromColumn, out fromColumnOffset);
			RowAt(top + height, out toRow, out toRowOffset);
			ColumnAt(left + width, out toColumn, out toColumnOffset);
		}

		/// <summary>
		/// How the object is placed (moves and sizes with its cells, moves only, or floats).
		/// </summary>
		internal yg.Direction boundsMode => placement;

		/// <summary>
		/// Left, top, width and height in pixels: taken from the cell anchor when the object moves
		/// and sizes with its cells, else the rectangle kept for it.
		/// </summary>
		internal int[] ComputeBounds(yg.Direction mode) {
			if (mode == yg.Direction.MoveAndSize || mode == yg.Direction.TwoCell) {
				int x1 = PositionX(fromColumn, fromColumnOffset);
				int y1 = PositionY(fromRow, fromRowOffset);
				return new int[] { x1, y1, Math.Max(0, PositionX(toColumn, toColumnOffset) - x1), Math.Max(0, PositionY(toRow, toRowOffset) - y1) };
			}
			return new int[] { left, top, width, height };
		}

		private void UpdateRectangleFromAnchor() {
			int x1 = PositionX(fromColumn, fromColumnOffset);
			int y1 = PositionY(fromRow, fromRowOffset);
			left = x1;
			top = y1;
			width = Math.Max(0, PositionX(toColumn, toColumnOffset) - x1);
			height = Math.Max(0, PositionY(toRow, toRowOffset) - y1);
		}

		// ---- copies and images ----

		/// <summary>
		/// Copies the place, names, states and formats of another object into this one.
		/// </summary>
		internal void CopyBaseFrom(DrawingObject source, Display2.DisplayState state) {
			placement = source.placement;
			left = source.left;
			top = source.top;
			width = source.width;
			height = source.height;
			fromRow = source.fromRow;
			fromRowOffset = source.fromRowOffset;
			fromColumn = source.fromColumn;
			fromColumnOffset = source.fromColumnOffset;
			toRow = source.toRow;
			toRowOffset = source.toRowOffset;
			toColumn = source.toColumn;
			toColumnOffset = source.toColumnOffset;
			rotation = source.rotation;
			shapeType = source.shapeType;
			name = source.name;
			alternativeText = source.alternativeText;
			title = source.title;
			description = source.description;
			typeName = source.typeName;
			macro = source.macro;
			action = source.action;
			targetFrame = source.targetFrame;
			toolTip = source.toolTip;
			linkPath = source.linkPath;
			imagePath = source.imagePath;
			hyperlink = source.hyperlink;
			hidden = source.hidden;
			printable = source.printable;
			locked = source.locked;
			enabled = source.enabled;
			placeholder = source.placeholder;
			textEmpty = source.textEmpty;
			tiled = source.tiled;
			useBackgroundFill = source.useBackgroundFill;
			isButton = source.isButton;
			kti = source.kti;
			rangeFormula = source.rangeFormula;
			if (source.graphicsObject != null)
				GetLayout().CopyFrom(source.graphicsObject);
			if (source.objectRecord != null)
				GetObjectRecord().CopyFrom(source.objectRecord);
			if (source.ktj != null && ktj != null)
				ktj.CopyFrom(source.ktj);
		}

		/// <summary>
		/// Writes the object as an image in the options' format.
		/// </summary>
		internal void ToImage(MemoryStream stream, boh.ExportOptions options) {
			Export7.ImageExporter.SaveToStreamWithFormat(stream, options, this);
		}

		internal Bitmap ToBitmap(boh.ExportOptions options) => Export7.ImageExporter.RenderToBitmap(options, this);
	}
}
