using System;
using System.Collections;

namespace gl {
	/// <summary>
	/// The drawing objects of one sheet (or of a chart or page setup that holds its own): shapes,
	/// pictures, charts, comment boxes and form controls, in drawing order. It creates the objects
	/// of each kind and keeps their cell anchors in step when rows or columns move.
	/// </summary>
	public class ItemList : CollectionBase {
		private Runtime2.Workbook2 workbook;
		private Spreadsheet3.Sheet sheet;
		private bgk.BlockOwner blockOwner;
		private object host;
		private int index;
		private int maxObjectId;
		private ArrayList resources;
		private Records2.ObjectBlock objectBlock;

		internal ItemList(Runtime2.Workbook2 workbook, Spreadsheet3.Sheet sheet, bgk.BlockOwner blockOwner, object host, int index) {
			this.workbook = workbook;
			this.sheet = sheet;
			this.blockOwner = blockOwner;
			this.host = host;
			this.index = index;
		}

		internal Runtime2.Workbook2 GetBook() => workbook;

		internal Metadata7.Workbook2 GetWorkbook() => workbook.GetWorkbook();

		internal Spreadsheet3.Sheet GetSheet() => sheet;

		/// <summary>
		/// The drawing record block these objects are written in, created on first use with the
		/// drawing id given at construction.
		/// </summary>
		internal Records2.ObjectBlock GetObjectBlock() {
			if (objectBlock == null)
				objectBlock = new Records2.ObjectBlock(this, blockOwner, index);
			return objectBlock;
		}

		/// <summary>
		/// The drawing group these objects belong to (it keeps the picture store).
		/// </summary>
		internal bgk.BlockOwner GetDrawingGroup() => blockOwner;

		/// <summary>
		/// Stores the picture read from stream in the drawing group's picture store and returns
		/// its 1-based index, as a picture object keeps it.
		/// </summary>
		internal int StorePicture(Imaging.PictureElement picture, System.IO.MemoryStream stream) => GetDrawingGroup().GetList().AddFromStream(stream) + 1;

		internal apt.CalcContext GetSettings() => workbook.GetWorkbook().GetSettings();

		internal float GetDpiX() => GetSettings().GetDpi();

		internal float GetDpiY() => GetSettings().GetDpi();

		// ---- items ----

		internal bwf.DrawingObject GetAt(int position) => (bwf.DrawingObject)InnerList[position];

		internal bwf.DrawingObject ItemAt(int position) => (bwf.DrawingObject)InnerList[position];

		internal int IndexOf(bwf.DrawingObject item) => InnerList.IndexOf(item);

		internal void Add(bwf.DrawingObject item) {
			InnerList.Add(item);
			if (item.GetObjectId() == 0)
				item.SetObjectId((ushort)++maxObjectId);
			else if (item.GetObjectId() > maxObjectId)
				maxObjectId = item.GetObjectId();
		}

		/// <summary>
		/// True when the list holds a group box: option buttons then form one group per group box
		/// (and one of those outside every box) instead of one group for the whole list.
		/// </summary>
		internal bool HasGroupBox() {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.GetKind() == bwq.ItemKind.GroupBox)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Adds an embedded object whose upper-left corner is in cell (row, column), offsets in
		/// pixels, of the given format kind, holding the first length bytes of data.
		/// </summary>
		internal void InsertRow(int row, int rowOffset, int column, int columnOffset, int kind, int length, byte[] data) {
			Media.MediaItem item = new Media.MediaItem(this);
			Add(item);
			item.SetPlacement(yg.Direction.Move);
			item.SetCorners(row, rowOffset, column, columnOffset, row, rowOffset, column, columnOffset);
			item.SetMediaKind((bql.FormatKind)kind);
			byte[] contents = new byte[length];
			Array.Copy(data, contents, length);
			item.ParseData(contents);
		}

		/// <summary>
		/// A picture no longer uses the store entry at the 1-based index: the entry's reference
		/// count goes down (the entry keeps its place, so the other indexes stay valid).
		/// </summary>
		internal void ReleasePicture(int index) {
			ada.KeyIndex store = GetDrawingGroup().GetList();
			if (index < 1 || index > store.Count)
				return;
			aok.PictureData entry = store.GetAt(index - 1).Info;
			if (entry.ReferenceCount > 0)
				entry.ReferenceCount--;
		}

		/// <summary>
		/// The chart these objects are on has given its fonts their final indexes: the objects'
		/// text is marked changed so that its runs are written with those indexes.
		/// </summary>
		internal void MarkTextChanged() {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.ktj != null)
					item.MarkDirty(cax.DirtyFlags.Text);
			}
		}

		/// <summary>
		/// Encodes the linked-cell and range formulas of the objects, as the chart encodes its own
		/// formulas before it is kept (DecodeFormulas decodes them again, the same fields in the same order).
		/// </summary>
		internal void EncodeFormulas() {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.kti != null)
					item.kti = App.Transcoding.Transcoder.Encode(item.kti, -1, 0, 0, false);
				byte[] range = item.GetInputRangeBytes();
				if (range != null)
					item.SetInputRangeBytes(App.Transcoding.Transcoder.Encode(range, -1, 0, 0, false));
			}
		}

		/// <summary>
		/// Decodes the formulas that EncodeFormulas encoded.
		/// </summary>
		internal void DecodeFormulas() {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.kti != null)
					item.kti = App.Recoding.BlockTranscoder.Decode(item.kti, -1);
				byte[] range = item.GetInputRangeBytes();
				if (range != null)
					item.SetInputRangeBytes(App.Recoding.BlockTranscoder.Decode(range, -1));
			}
		}

		/// <summary>
		/// Adds an object read from a file, keeping its object id; a group given as the second
		/// argument takes it as a child instead.
		/// </summary>
		internal void AddLoaded(bwf.DrawingObject item, Grouping.ShapeGroup group) {
			if (group != null) {
				item.SetParent(group);
				group.GetChildren().Add(item);
				return;
			}
			Add(item);
		}

		internal void RemoveShape(bwf.DrawingObject item) => InnerList.Remove(item);

		internal void vgi(int position) => InnerList.RemoveAt(position);

		internal void vgl(int position) => InnerList.RemoveAt(position);

		internal void vgm(int position) => InnerList.RemoveAt(position);

		internal void vgp(int position) => InnerList.RemoveAt(position);

		/// <summary>
		/// The highest object id handed out so far.
		/// </summary>
		internal int GetMaxObjectId() => maxObjectId;

		internal void SetMaxObjectId(int value) {
			maxObjectId = value;
		}

		/// <summary>
		/// Files the objects refer to (pictures, linked parts), kept for the writers.
		/// </summary>
		internal ArrayList GetResources() => resources;

		internal void SetResources(ArrayList value) {
			resources = value;
		}

		// ---- creation ----

		/// <summary>
		/// A new object of the given kind, as the file readers build them, added at the end.
		/// </summary>
		internal bwf.DrawingObject CreateShape(bwq.ItemKind kind) {
			bwf.DrawingObject item = NewObject(kind);
			Add(item);
			return item;
		}

		private bwf.DrawingObject NewObject(bwq.ItemKind kind) {
			switch (kind) {
				case bwq.ItemKind.Group:
					return new Grouping.ShapeGroup(this);
				case bwq.ItemKind.Line:
					return new Options4.LineFormat(this);
				case bwq.ItemKind.Rectangle:
					return new Tables.Table(this);
				case bwq.ItemKind.Oval:
					return new Diagrams.DiagramShape(this);
				case bwq.ItemKind.Arc:
					return new App.Shapes5.WordArtShape(this);
				case bwq.ItemKind.TextBox:
					return new Connectors.Connector(this);
				case bwq.ItemKind.Button:
					return new Pages.PageShape(this);
				case bwq.ItemKind.Picture:
					return new Imaging.PictureElement(this);
				case bwq.ItemKind.Polygon:
					return new Dialogs.ButtonControl(this);
				case bwq.ItemKind.CheckBox:
					return new Checkboxes.CheckBoxField(this);
				case bwq.ItemKind.OptionButton:
					return new Formulas4.FormulaCell(this);
				case bwq.ItemKind.Label:
					return new Annotations2.LabelControl(this);
				case bwq.ItemKind.Spinner:
					return new bsd.ArmorStats(this);
				case bwq.ItemKind.ScrollBar:
					return new acf.SliderObject(this);
				case bwq.ItemKind.ListBox:
					return new SpreadsheetModel.FormControl(this);
				case bwq.ItemKind.GroupBox:
					return new Filtering.FilterQuery(this);
				case bwq.ItemKind.ComboBox:
					return new Cells2.FormulaCell(this);
				case bwq.ItemKind.Drawing:
					return new Gadgets.ImageControl(this);
				default:
					return new bwf.DrawingObject(this, kind, this);
			}
		}

		/// <summary>
		/// A new object placed at left, top with the given size in pixels.
		/// </summary>
		internal bwf.DrawingObject CreateRelative(bwq.ItemKind kind, yg.Direction placement, int left, int top, int width, int height) {
			bwf.DrawingObject item = CreateShape(kind);
			item.SetPlacement(placement);
			item.SetBounds(left, top, width, height);
			return item;
		}

		/// <summary>
		/// A new object whose upper-left corner is in a cell (offsets in pixels) with a size in pixels.
		/// </summary>
		internal bwf.DrawingObject CreateOffset(bwq.ItemKind kind, int row, int rowOffset, int column, int columnOffset, int height, int width) {
			bwf.DrawingObject item = CreateShape(kind);
			item.SetPlacement(yg.Direction.Move);
			item.SetCorners(row, rowOffset, column, columnOffset, row, rowOffset, column, columnOffset);
			item.SetHeight(height);
			item.SetWidth(width);
			return item;
		}

		/// <summary>
		/// A new object between two cell corners (offsets in pixels); data, when given, is the
		/// picture the object shows.
		/// </summary>
		internal bwf.DrawingObject CreateAnchored(bwq.ItemKind kind, yg.Direction placement, int row1, int rowOffset1, int column1, int columnOffset1, int row2, int rowOffset2, int column2, int columnOffset2, byte[] data) {
			bwf.DrawingObject item = CreateShape(kind);
			item.SetPlacement(placement);
			item.SetCorners(row1, rowOffset1, column1, columnOffset1, row2, rowOffset2, column2, columnOffset2);
			if (data != null && item is Imaging.PictureElement)
				((Imaging.PictureElement)item).SetImageIndex(StorePicture((Imaging.PictureElement)item, new System.IO.MemoryStream(data)));
			return item;
		}

		/// <summary>
		/// Adds the picture read from stream between the upper-left corners of the two cells, and
		/// lists it in the sheet's pictures.
		/// </summary>
		internal void AddPicture(int firstRow, int firstColumn, int lastRow, int lastColumn, System.IO.Stream stream) {
			byte[] data = ReadAll(stream);
			bwf.DrawingObject picture = CreateAnchored(bwq.ItemKind.Picture, yg.Direction.MoveAndSize, firstRow, 0, firstColumn, 0, lastRow, 0, lastColumn, 0, data);
			sheet.EnsurePrintSettings().AppendPicture((Imaging.PictureElement)picture);
		}

		/// <summary>
		/// Adds the picture read from stream at the upper-left corner of the cell, at its own size
		/// scaled by widthScale and heightScale percent, and lists it in the sheet's pictures.
		/// </summary>
		internal void AddPicture(int row, int column, System.IO.Stream stream, int widthScale, int heightScale) {
			byte[] data = ReadAll(stream);
			int width;
			int height;
			using (System.Drawing.Image image = System.Drawing.Image.FromStream(new System.IO.MemoryStream(data))) {
				width = image.Width * widthScale / 100;
				height = image.Height * heightScale / 100;
			}
			bwf.DrawingObject picture = CreateOffset(bwq.ItemKind.Picture, row, 0, column, 0, height, width);
			((Imaging.PictureElement)picture).SetImageIndex(StorePicture((Imaging.PictureElement)picture, new System.IO.MemoryStream(data)));
			sheet.EnsurePrintSettings().AppendPicture((Imaging.PictureElement)picture);
		}

		private static byte[] ReadAll(System.IO.Stream stream) {
			System.IO.MemoryStream copy = new System.IO.MemoryStream();
			stream.CopyTo(copy);
			return copy.ToArray();
		}

		/// <summary>
		/// A new object that is not added to the list; it is placed at left, top with the given
		/// size and moves with the cells when moveWithCells is set. The group, when given, takes
		/// it as a child.
		/// </summary>
		internal bwf.DrawingObject CreateDetached(bwq.ItemKind kind, int left, int top, int width, int height, Grouping.ShapeGroup group, bool moveWithCells) {
			bwf.DrawingObject item = NewObject(kind);
			item.SetPlacement(moveWithCells ? yg.Direction.Move : yg.Direction.FreeFloating);
			item.SetBounds(left, top, width, height);
			if (group != null)
				AddLoaded(item, group);
			return item;
		}

		/// <summary>
		/// A new picture that shows the file at the given path instead of embedded data.
		/// </summary>
		internal bwf.DrawingObject CreateLinkedPicture(int left, int top, int width, int height, string path) {
			bwf.DrawingObject item = CreateShape(bwq.ItemKind.Picture);
			item.SetBounds(left, top, width, height);
			item.ImagePath = path;
			return item;
		}

		internal bwf.DrawingObject CreatePreset(xm.ControlSize shapeType, int left, int top, int width, int height) {
			bwf.DrawingObject item = new bwf.DrawingObject(this, bwq.ItemKind.Shape, shapeType, this);
			Add(item);
			item.SetBounds(left, top, width, height);
			return item;
		}

		/// <summary>
		/// A new preset shape in a chart, placed in the chart's 4000-unit space.
		/// </summary>
		internal bwf.DrawingObject CreatePresetRelative(xm.ControlSize shapeType, int left, int top, int width, int height) {
			bwf.DrawingObject item = CreatePreset(shapeType, left, top, width, height);
			item.SetPlacement(yg.Direction.Absolute);
			return item;
		}

		internal bwf.DrawingObject CreatePresetOffset(xm.ControlSize shapeType, int row, int rowOffset, int column, int columnOffset, int height, int width) {
			bwf.DrawingObject item = CreatePreset(shapeType, 0, 0, 0, 0);
			item.SetPlacement(yg.Direction.Move);
			item.SetCorners(row, rowOffset, column, columnOffset, row, rowOffset, column, columnOffset);
			item.SetHeight(height);
			item.SetWidth(width);
			return item;
		}

		internal bwf.DrawingObject CreatePresetAnchored(xm.ControlSize shapeType, int row1, int rowOffset1, int column1, int columnOffset1, int row2, int rowOffset2, int column2, int columnOffset2) {
			bwf.DrawingObject item = CreatePreset(shapeType, 0, 0, 0, 0);
			item.SetPlacement(yg.Direction.MoveAndSize);
			item.SetCorners(row1, rowOffset1, column1, columnOffset1, row2, rowOffset2, column2, columnOffset2);
			return item;
		}

		// Form controls, created with their upper-left corner and size as MoveAndResize takes them.

		private bwf.DrawingObject CreateControl(bwq.ItemKind kind, int row, int rowOffset, int column, int columnOffset, int height, int width) {
			bwf.DrawingObject item = CreateShape(kind);
			item.MoveAndResize(row, rowOffset, column, columnOffset, height, width);
			return item;
		}

		internal bwf.DrawingObject AddButton(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.Button, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddCheckBox(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.CheckBox, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddComboBox(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.ComboBox, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddGroupBox(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.GroupBox, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddLabel(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.Label, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddListBox(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.ListBox, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddOptionButton(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.OptionButton, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddScrollBar(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.ScrollBar, row, rowOffset, column, columnOffset, height, width);

		internal bwf.DrawingObject AddSpinner(int row, int rowOffset, int column, int columnOffset, int height, int width) => CreateControl(bwq.ItemKind.Spinner, row, rowOffset, column, columnOffset, height, width);

		// ---- groups ----

		/// <summary>
		/// Moves the given objects from this list into the group.
		/// </summary>
		internal void GroupShapes(Grouping.ShapeGroup group, bwf.DrawingObject[] children) {
			foreach (bwf.DrawingObject child in children) {
				InnerList.Remove(child);
				child.SetParent(group);
				group.GetChildren().Add(child);
			}
		}

		internal void AddToGroup(Grouping.ShapeGroup group, bwf.DrawingObject[] children) => GroupShapes(group, children);

		// ---- rows and columns ----

		/// <summary>
		/// Moves the objects below row start down by count rows (up when count is negative); an
		/// object that sizes with cells and spans the row grows or shrinks with it.
		/// </summary>
		internal void ShiftRows(int start, int count, Spreadsheet3.Sheet target, bool keepSize) {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.GetEditMode() == yg.Direction.FreeFloating || item.GetEditMode() == yg.Direction.Absolute)
					continue;
				int from = item.GetFromRow();
				int to = item.GetToRow();
				if (from >= start) {
					item.SetTopRow(Math.Max(start, from + count));
				} else if (to >= start && !keepSize && item.GetEditMode() == yg.Direction.MoveAndSize) {
					item.SetCorners(from, item.GetRowOffset(), item.GetFromColumn(), 0, Math.Max(from, to + count), 0, item.GetToColumn(), 0);
				}
			}
		}

		/// <summary>
		/// Moves the objects right of column start by count columns, as ShiftRows does for rows.
		/// </summary>
		internal void ShiftColumns(int start, int count, Spreadsheet3.Sheet target, bool keepSize) {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.GetEditMode() == yg.Direction.FreeFloating || item.GetEditMode() == yg.Direction.Absolute)
					continue;
				int from = item.GetFromColumn();
				int to = item.GetToColumn();
				if (from >= start) {
					item.SetLeftColumn(Math.Max(start, from + count));
				} else if (to >= start && !keepSize && item.GetEditMode() == yg.Direction.MoveAndSize) {
					item.SetCorners(item.GetFromRow(), 0, from, item.GetColumnOffset(), item.GetToRow(), 0, Math.Max(from, to + count), 0);
				}
			}
		}

		/// <summary>
		/// Moves the objects anchored inside range when its cells are shifted by count rows or
		/// columns.
		/// </summary>
		internal void OnRangeShifted(Geometry3.Extent range, int count, acx.BoundsSource direction, Spreadsheet3.Sheet target, bool keepSize) {
			foreach (bwf.DrawingObject item in InnerList) {
				int row = item.GetFromRow();
				int column = item.GetFromColumn();
				if (row < range.RowStart || row > range.RowEnd || column < range.ColumnStart || column > range.ColumnEnd)
					continue;
				if (direction == acx.BoundsSource.Down || direction == acx.BoundsSource.Up)
					item.SetTopRow(Math.Max(0, row + count));
				else
					item.SetLeftColumn(Math.Max(0, column + count));
			}
		}

		/// <summary>
		/// Copies the objects of source whose upper-left cell is in rows sourceStart to
		/// sourceStart + count - 1, placing the copies count rows on at destinationStart.
		/// </summary>
		internal void CopyRowsFrom(ItemList source, int sourceStart, int destinationStart, int count) {
			foreach (bwf.DrawingObject item in source.InnerList) {
				int row = item.GetFromRow();
				if (row < sourceStart || row >= sourceStart + count)
					continue;
				bwf.DrawingObject copy = CopyOf(item, null);
				copy.SetTopRow(row - sourceStart + destinationStart);
			}
		}

		internal void CopyColumnsFrom(ItemList source, int sourceStart, int destinationStart, int count) {
			foreach (bwf.DrawingObject item in source.InnerList) {
				int column = item.GetFromColumn();
				if (column < sourceStart || column >= sourceStart + count)
					continue;
				bwf.DrawingObject copy = CopyOf(item, null);
				copy.SetLeftColumn(column - sourceStart + destinationStart);
			}
		}

		/// <summary>
		/// Copies every object of source into this list.
		/// </summary>
		internal void CopyItemsFrom(ItemList source, Display2.DisplayState state) {
			foreach (bwf.DrawingObject item in source.InnerList)
				CopyOf(item, state);
		}

		/// <summary>
		/// Copies the objects of source that lie in sourceRange, moved by the distance from
		/// sourceRange to targetRange.
		/// </summary>
		internal void CopyRangeFrom(ItemList source, Geometry3.Extent sourceRange, Geometry3.Extent targetRange, Display2.DisplayState state) {
			int rowShift = targetRange.RowStart - sourceRange.RowStart;
			int columnShift = targetRange.ColumnStart - sourceRange.ColumnStart;
			foreach (bwf.DrawingObject item in source.InnerList) {
				int row = item.GetFromRow();
				int column = item.GetFromColumn();
				if (row < sourceRange.RowStart || row > sourceRange.RowEnd || column < sourceRange.ColumnStart || column > sourceRange.ColumnEnd)
					continue;
				bwf.DrawingObject copy = CopyOf(item, state);
				copy.SetTopRow(row + rowShift);
				copy.SetLeftColumn(column + columnShift);
			}
		}

		private bwf.DrawingObject CopyOf(bwf.DrawingObject item, Display2.DisplayState state) {
			bwf.DrawingObject copy = NewObject(item.GetKind());
			copy.CopyBaseFrom(item, state);
			Add(copy);
			return copy;
		}

		/// <summary>
		/// Rewrites the sheet references in the objects' linked-cell and range formulas after
		/// sheets moved, as the cell formulas are rewritten.
		/// </summary>
		internal void RemapReferences(Hashtable mapping) {
			foreach (bwf.DrawingObject item in InnerList) {
				if (item.kti != null)
					Serialization2.PayloadCodec.WriteHashtable(item.kti, -1, item.kti.Length - 1, mapping, workbook);
				byte[] range = item.GetInputRangeBytes();
				if (range != null)
					Serialization2.PayloadCodec.WriteHashtable(range, -1, range.Length - 1, mapping, workbook);
			}
		}
	}
}
