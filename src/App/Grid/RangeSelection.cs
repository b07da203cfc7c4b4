namespace App.Grid {
	/// <summary>
	/// Holds the split or frozen pane of one sheet: its first column and row, its width and height,
	/// and which pane is active (edgeMode). A width or height of zero means the sheet is not split
	/// along that axis.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	public class RangeSelection
	{
		private global::Spreadsheet3.Sheet sheet;
		/// <summary>
		/// Takes values 0 to 3. The constructor starts it at 3, and 3 is also the value used when
		/// the sheet has no split.
		/// </summary>
		private byte edgeMode;
		private int firstColumn;
		/// <summary>
		/// Stored as a short, so the setters that cast to short wrap any row above 32767.
		/// </summary>
		private short firstRow;
		private int width;
		private int height;
		internal RangeSelection(global::Spreadsheet3.Sheet worksheet)
		{
			edgeMode = 3;
			sheet = worksheet;
		}

		public int FirstColumn
		{
			get { return firstColumn; }
			set { firstColumn = value; }
		}

		public int FirstRow
		{
			get { return firstRow; }
			set { firstRow = (short)value; }
		}

		/// <summary>
		/// The same edgeMode maps to a different position depending on whether width, height or
		/// both are zero.
		/// </summary>
		public brf.AnchorPosition Edge
		{
			get
			{
				if (height == 0)
				{
					if (width == 0)
					{
						return brf.AnchorPosition.hrm;
					}
					return (edgeMode != 2) ? brf.AnchorPosition.hrx : brf.AnchorPosition.hrl;
				}
				if (width == 0)
				{
					return (edgeMode == 1) ? brf.AnchorPosition.hrw : brf.AnchorPosition.hrv;
				}
				switch (edgeMode)
				{
				default:
					return brf.AnchorPosition.hry;
				case 0:
					return brf.AnchorPosition.hrt;
				case 1:
					return brf.AnchorPosition.hrz;
				case 2:
					return brf.AnchorPosition.hrn;
				}
			}
			// A value that does not fit the current split shape leaves edgeMode unchanged. When
			// both width and height are zero, edgeMode is always reset to 3.
			set
			{
				if (Config2.FeatureFlags.atbg(7084))
				{
					return;
				}
				if (height == 0)
				{
					if (width == 0)
					{
						edgeMode = 3;
						return;
					}
					switch (value)
					{
					case brf.AnchorPosition.hrx:
						edgeMode = 3;
						return;
					case brf.AnchorPosition.hrl:
						edgeMode = 2;
						return;
					}
					return;
				}
				if (width == 0)
				{
					if (value == brf.AnchorPosition.hrv)
					{
						edgeMode = 3;
					}
					else if (value == brf.AnchorPosition.hrw)
					{
						edgeMode = 1;
					}
					return;
				}
				switch (value)
				{
				case brf.AnchorPosition.hry:
					edgeMode = 3;
					break;
				case brf.AnchorPosition.hrz:
					edgeMode = 1;
					break;
				case brf.AnchorPosition.hrn:
					edgeMode = 2;
					break;
				case brf.AnchorPosition.hrt:
					edgeMode = 0;
					break;
				}
			}
		}

		internal byte EdgeMode
		{
			get { return edgeMode; }
			set { edgeMode = value; }
		}

		/// <summary>
		/// Acts only when the change point lies before firstRow and inside the window that starts
		/// at OffsetYValue. Height never drops below 1. When height is clamped, offset is cut so
		/// that firstRow moves by the same amount. Example: height 3 and offset -5 give offset -2
		/// and height 1.
		/// </summary>
		internal void ResizeRows(int column, int offset)
		{
			if (Config2.FeatureFlags.atbg(7088) || firstRow <= column || (height <= 1 && offset < 0))
			{
				return;
			}
			int start = sheet.OffsetYValue();
			if (column < start || column >= start + height)
			{
				return;
			}
			int num = height + offset;
			if (num <= 0)
			{
				offset = -height + 1;
				height = 1;
			}
			else
			{
				height = num;
			}
			Excel.Comments.Authors.AuthorList durVar = sheet.ScenariosOrNull();
			bool flag = default;
			firstRow += (short)offset;
			for (int i = 0; i < durVar.Count; i++)
			{
				bbx.GroupInfo dusVar = (bbx.GroupInfo)durVar[i];
				for (int j = 0; j < dusVar.Areas().Count; j++)
				{
					// Reset for each extent. An extent that ShiftColumns flags keeps its old
					// value.
					flag = false;
					Geometry3.Extent attr1 = (Geometry3.Extent)dusVar.Areas()[j];
					attr1 = SheetRanges.RangeOperations.ShiftColumns(attr1, column, offset, ref flag);
					if (!flag)
					{
						dusVar.Areas()[j] = attr1;
					}
				}
				// Shifted the same way as the extents, and clamped at 0.
				if (dusVar.ActiveColumn() >= column)
				{
					dusVar.SetActiveColumn(dusVar.ActiveColumn() + offset);
					if (dusVar.ActiveColumn() < 0)
					{
						dusVar.SetActiveColumn(0);
					}
				}
			}
		}

		/// <summary>
		/// Mirrors ResizeRows along the other axis. Here the group value is clamped to row instead
		/// of 0.
		/// </summary>
		internal void ResizeColumns(int row, int offset)
		{
			if (!Config2.FeatureFlags.atbg(7092) || firstColumn <= row || (width <= 1 && offset < 0))
			{
				return;
			}
			int start = sheet.OffsetXValue();
			if (row < start || row >= start + width)
			{
				return;
			}
			int num = width + offset;
			if (num <= 0)
			{
				offset = -width + 1;
				width = 1;
			}
			else
			{
				width = num;
			}
			firstColumn += offset;
			Excel.Comments.Authors.AuthorList durVar = sheet.ScenariosOrNull();
			bool flag = default;
			for (int i = 0; i < durVar.Count; i++)
			{
				bbx.GroupInfo dusVar = (bbx.GroupInfo)durVar[i];
				for (int j = 0; j < dusVar.Areas().Count; j++)
				{
					flag = false;
					Geometry3.Extent attr1 = (Geometry3.Extent)dusVar.Areas()[j];
					attr1 = SheetRanges.RangeOperations.ShiftRows(attr1, row, offset, ref flag);
					if (!flag)
					{
						dusVar.Areas()[j] = attr1;
					}
				}
				if (dusVar.ActiveRow() >= row)
				{
					dusVar.SetActiveRow(dusVar.ActiveRow() + offset);
					if (dusVar.ActiveRow() < row)
					{
						dusVar.SetActiveRow(row);
					}
				}
			}
		}

		// The sheet code moves the panes by these names: rows inserted or deleted move the pane
		// of ResizeColumns (its extents are shifted by rows), columns that of ResizeRows.
		internal void ShiftRows(int row, int offset)
		{
			this.ResizeColumns(row, offset);
		}

		internal void ShiftColumns(int column, int offset)
		{
			this.ResizeRows(column, offset);
		}

		/// <summary>
		/// Copies every pane field. The sheet this instance belongs to stays the same.
		/// </summary>
		internal void CopyFrom(RangeSelection cellVal)
		{
			firstColumn = cellVal.firstColumn;
			firstRow = cellVal.firstRow;
			width = cellVal.width;
			height = cellVal.height;
			edgeMode = cellVal.edgeMode;
		}

		internal int ColumnStart
		{
			get { return firstColumn; }
			set { firstColumn = value; }
		}

		internal int RowStart
		{
			get { return firstRow; }
			set { firstRow = (short)value; }
		}

		internal int WidthValue
		{
			get { return width; }
			set { width = value; }
		}

		internal int HeightValue
		{
			get { return height; }
			set { height = value; }
		}

		/// <summary>
		/// The address gives a column (num) and a row (num2). When both are zero, the defaults
		/// apply: 4275 wide and 8070 high at column 15, row 8.
		/// </summary>
		internal void SetRange(string sCellRange)
		{
			if (Config2.FeatureFlags.atbg(7096))
			{
				return;
			}
			int num;
			int num2;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(sCellRange, out num, out num2);
			if (num == 0)
			{
				if (num2 == 0)
				{
					height = 8070;
					width = 4275;
					firstColumn = 15;
					firstRow = 8;
				}
				else
				{
					width = 0;
					if (num2 < 8)
					{
						Spreadsheet5.Worksheet2 heightCollection3 = sheet.SheetData();
						for (int i = 0; i < num2; i++)
						{
							height += heightCollection3.GetColumnInnerWidthPixels(i);
						}
						// Pixels are converted by multiplying by 1440 and dividing by the book's
						// GetDpi, rounding half up. Example: 20 pixels with GetDpi at 96
						// give 300.
						height = (int)(height * 72f * 20f / sheet.Book().GetDpi() + 0.5);
					}
					else
					{
						height = 8070;
					}
					firstRow = (short)num2;
					firstColumn = 0;
				}
			}
			else if (num2 == 0)
			{
				height = 0;
				if (num < 15)
				{
					Spreadsheet5.Worksheet2 heightCollection2 = sheet.SheetData();
					for (int j = 0; j < num; j++)
					{
						// Each column width is multiplied by 20 and rounded half up. Example: 8.43
						// becomes 169.
						width += (int)(heightCollection2.GetColumnWidth(j) * 20.0 + 0.5);
					}
				}
				else
				{
					width = 4275;
				}
				firstColumn = num;
				firstRow = 0;
			}
			else
			{
				if (num < 15)
				{
					Spreadsheet5.Worksheet2 heightCollection = sheet.SheetData();
					for (int k = 0; k < num; k++)
					{
						width += (int)(heightCollection.GetColumnWidth(k) * 20.0 + 0.5);
					}
				}
				else
				{
					width = 4275;
				}
				if (num2 < 8)
				{
					Spreadsheet5.Worksheet2 heightCollection4 = sheet.SheetData();
					for (int l = 0; l < num2; l++)
					{
						height += heightCollection4.GetColumnInnerWidthPixels(l);
					}
					height = (int)(height * 72f * 20f / sheet.Book().GetDpi() + 0.5);
				}
				else
				{
					height = 8070;
				}
				firstColumn = num;
				firstRow = (short)num2;
			}
			// The scroll offset keeps the split within 15 columns and 8 rows of the view. Example:
			// column 20 gives offset X 5.
			sheet.SetOffsetX((num - 15 > 0) ? (num - 15) : 0);
			sheet.SetOffsetY((num2 - 8 > 0) ? (num2 - 8) : 0);
			EmitRecords();
		}

		/// <summary>
		/// Does nothing unless flag 7100 is set. Replaces the sheet's list with new pane entries,
		/// always starting with entry 3 at the scroll offset. It adds entry 1 when there is no
		/// column split, entry 2 when there is no row split, and entries 2, 1 and 0 when the sheet
		/// is split both ways. edgeMode is set to match the last entry added.
		/// </summary>
		internal void EmitRecords()
		{
			if (Config2.FeatureFlags.atbg(7100))
			{
				Excel.Comments.Authors.AuthorList dur2 = new Excel.Comments.Authors.AuthorList(sheet);
				sheet.SetScenarios(dur2);
				bbx.GroupInfo val = null;
				if (firstColumn == 0)
				{
					val = new bbx.GroupInfo(3);
					val.SelectCell(sheet.OffsetXValue(), sheet.OffsetYValue());
					dur2.Add((object)val);
					val = new bbx.GroupInfo(1);
					edgeMode = 1;
					val.SelectCell(firstColumn, firstRow);
					dur2.Add((object)val);
				}
				else if (firstRow == 0)
				{
					val = new bbx.GroupInfo(3);
					val.SelectCell(sheet.OffsetXValue(), sheet.OffsetYValue());
					dur2.Add((object)val);
					val = new bbx.GroupInfo(2);
					edgeMode = 2;
					val.SelectCell(firstColumn, firstRow);
					dur2.Add((object)val);
				}
				else
				{
					val = new bbx.GroupInfo(3);
					val.SelectCell(sheet.OffsetXValue(), sheet.OffsetYValue());
					dur2.Add((object)val);
					val = new bbx.GroupInfo(2);
					val.SelectCell(firstColumn, sheet.OffsetYValue());
					dur2.Add((object)val);
					val = new bbx.GroupInfo(1);
					val.SelectCell(sheet.OffsetXValue(), firstRow);
					dur2.Add((object)val);
					val = new bbx.GroupInfo(0);
					edgeMode = 0;
					val.SelectCell(firstColumn, firstRow);
					dur2.Add((object)val);
				}
			}
		}

		/// <summary>
		/// Arguments are taken by position as width, height, first column and first row, whatever
		/// their names.
		/// </summary>
		internal void SetDimensions(int line, int bottom, int right, int left)
		{
			width = line;
			height = bottom;
			firstColumn = right;
			firstRow = (short)left;
		}

		/// <summary>
		/// Arguments are taken by position as first column, first row, width and height.
		/// </summary>
		internal void SetDimensionsSwapped(int left, int right, int top, int bottom)
		{
			width = top;
			height = bottom;
			firstColumn = left;
			firstRow = (short)right;
		}

		/// <summary>
		/// A visible count of zero removes the split on that axis. If both splits end up at zero,
		/// this throws ArgumentException. When the visible count is at least the split position,
		/// the count shrinks to the split and the scroll is 0. Otherwise the scroll is the split
		/// minus the count. Example: split column 20 with 5 visible gives offset 15.
		/// </summary>
		internal void SetRangeTrimmed(int usedLeft, int usedRight, int usedTop, int usedBottom)
		{
			if (Config2.FeatureFlags.atbg(7104))
			{
				return;
			}
			if (usedTop == 0)
			{
				usedLeft = 0;
			}
			if (usedBottom == 0)
			{
				usedRight = 0;
			}
			if (usedLeft == 0 && usedRight == 0)
			{
				throw new System.ArgumentException();
			}
			firstColumn = usedLeft;
			firstRow = (short)usedRight;
			width = usedTop;
			height = usedBottom;
			int num = 0;
			int num2 = 0;
			if (usedLeft == 0)
			{
				edgeMode = 1;
				width = 0;
				num = 0;
				if (usedBottom > usedRight)
				{
					height = usedRight;
					num2 = 0;
				}
				else
				{
					num2 = usedRight - usedBottom;
				}
			}
			else if (usedRight == 0)
			{
				num2 = 0;
				edgeMode = 2;
				height = 0;
				if (usedTop > usedLeft)
				{
					width = usedLeft;
					num = 0;
				}
				else
				{
					num = usedLeft - usedTop;
				}
			}
			else
			{
				edgeMode = 0;
				if (usedBottom > usedRight)
				{
					height = usedRight;
					num2 = 0;
				}
				else
				{
					num2 = usedRight - usedBottom;
				}
				if (usedTop > usedLeft)
				{
					width = usedLeft;
					num = 0;
				}
				else
				{
					num = usedLeft - usedTop;
				}
			}
			Spreadsheet5.Worksheet2 heightCollection = sheet.SheetData();
			// The offset drops by one for each disabled entry between it and the split.
			if (num != 0)
			{
				for (int i = num; i < usedLeft; i++)
				{
					int num3 = heightCollection.CellStore().FindRunIndex(i);
					if (num3 != -1)
					{
						App.Sequencing.EventList val = heightCollection.CellStore().RunAt(num3);
						if (val.IsDisabled())
						{
							num--;
						}
					}
				}
			}
			if (num2 != 0)
			{
				for (int j = num2; j < usedRight; j++)
				{
					int num4 = heightCollection.GetCellStore().IndexOf(j);
					if (num4 != -1)
					{
						buu.CellFormatBuilder dlx2 = heightCollection.GetCellStore().GetAt(num4);
						if (dlx2.IsHidden())
						{
							num2--;
						}
					}
				}
			}
			sheet.SetOffsetX(num);
			sheet.SetOffsetY(num2);
			EmitRecords();
		}
	}
}
