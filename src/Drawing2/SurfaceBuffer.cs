/*
 * Holds a byte payload, the sheet region it applies to and a flags byte. It keeps the region in
 * step when rows or columns shift, when blocks move, or when the buffer is copied to another
 * workbook. PaintSpan, FillSpan, PaintShifted and PlaceBlock first adjust the region when adjust
 * is true. They then pass the unchanged payload to PayloadCodec, together with the sheet and the
 * shift parameters. In the flags byte, a lock bit shares the upper nibble with other flags.
 */
using bqf = Geometry3;

namespace Drawing2
{
	internal class SurfaceBuffer
	{
		private byte[] data;

		private bqf.Extent region;

		/// <summary>
		/// Bit 0x10 is the lock bit that IsLocked and IsAbsolute read. It lies inside the upper
		/// nibble that GetUpperFlags returns and SetUpperFlags overwrites, so SetUpperFlags(0) also
		/// unlocks the buffer.
		/// </summary>
		private byte flags;

		internal SurfaceBuffer(bqf.Extent region, bool locked, byte[] data)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			this.region = region;

			this.SetLocked(locked);

			this.data = data;
		}

		internal SurfaceBuffer()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			return;
		}

		internal void CopyStateFrom(SurfaceBuffer source, Runtime2.Workbook2 sourceBook, Runtime2.Workbook2 targetBook)
		{
			this.flags = source.flags;

			// The payload is converted from the source workbook to the target over the source
			// region's row range. Only the flags, the converted data and the four bounds carry
			// over, and the bounds go field by field into a new Extent.
			this.data = FormulaEvaluation.CellFormulaService.ConvertValue(sourceBook, targetBook, source.data, -1, source.region.RowStart, source.region.RowEnd);

			this.region = new bqf.Extent();

			this.region.RowStart = source.region.RowStart;

			this.region.ColumnStart = source.region.ColumnStart;

			this.region.RowEnd = source.region.RowEnd;

			this.region.ColumnEnd = source.region.ColumnEnd;
		}

		internal bqf.Extent GetRegion()
		{
			return this.region;
		}

		internal void SetRegion(bqf.Extent region)
		{
			this.region = region;
		}

		internal bool IsLocked()
		{
			return (this.flags & 16) != 0;
		}

		internal void SetLocked(bool locked)
		{
			if(locked)
			{
				this.flags = (byte)(this.flags | (byte)16);
			}
			else
			{
				this.flags = (byte)(this.flags & (byte)239);
			}
		}

		internal byte GetUpperFlags()
		{
			return (byte)(this.flags & (byte)240);
		}

		internal void SetUpperFlags(byte value)
		{
			// The lower nibble is kept and the upper one cleared, then the upper nibble of value is
			// ORed in, so value replaces the upper bits; flags 0x35 with value 0x20 becomes 0x25.
			this.flags = (byte)(this.flags & (byte)15);

			this.flags = (byte)(this.flags | (value & (byte)240));
		}

		internal byte[] GetData()
		{
			return this.data;
		}

		internal void SetData(byte[] data)
		{
			this.data = data;
		}

		// The same accessors under the names other classes call them by.
		internal bqf.Extent GetRange() { return this.GetRegion(); }
		internal byte[] GetBytes() { return this.GetData(); }
		internal byte[] GetKey() { return this.GetData(); }
		internal bool IsAbsolute() { return this.IsLocked(); }

		internal void PaintSpan(Spreadsheet3.Sheet sheet, bool adjust, int rangeStart, int rangeEnd, int count, int position)
		{
			// A zero count returns before the region or the payload is touched. ShiftRows reports
			// through changed, but that value is not used here.
			if(count == 0)
			{
				return;
			}

			bool changed = false;

			if(adjust)
			{
				this.region = SheetRanges.RangeOperations.ShiftRows(this.region, position, count, ref changed);
			}

			Serialization2.PayloadCodec.WriteRangeA(sheet, adjust, position, count, rangeStart, rangeEnd, -1, (int)(this.data.Length - 1), this.data);
		}

		internal void PaintShifted(Spreadsheet3.Sheet sheet, bool adjust, bqf.Extent area, int offset, acx.BoundsSource source, int startRow, int endRow, int startColumn, int endColumn)
		{
			if(Config2.FeatureFlags.atbg(6328))
			{
				return;
			}

			if(adjust)
			{
				// The region moves only when source is 0, the area starts at or above the region's
				// first row, and the area spans all of the region's columns. For example, area
				// from row 5 with columns 1 to 10, region rows 8 to 9 with columns 2 to 4, and
				// offset 3 give rows 11 to 12.
				if(source == 0 && area.RowStart <= this.GetRegion().RowStart && (area.ColumnStart <= this.region.ColumnStart && area.ColumnEnd >= this.region.ColumnEnd))
				{
					this.region.RowStart = this.region.RowStart + offset;

					this.region.RowEnd = this.region.RowEnd + offset;
				}
			}

			Serialization2.PayloadCodec.DispatchSegmentWrite(area, offset, source, sheet, adjust, this.data, -1, -1, startRow, endRow, startColumn, endColumn);
		}

		internal void FillSpan(Spreadsheet3.Sheet sheet, bool adjust, int rangeStart, int rangeEnd, int count, int position)
		{
			if(count == 0)
			{
				return;
			}

			bool changed = false;

			if(adjust)
			{
				this.region = SheetRanges.RangeOperations.ShiftColumns(this.region, position, count, ref changed);
			}

			Serialization2.PayloadCodec.WriteRangeB(sheet, adjust, position, count, rangeStart, rangeEnd, -1, (int)(this.data.Length - 1), this.data);
		}

		internal void PlaceBlock(Spreadsheet3.Sheet sheet, bool adjust, bqf.Extent area, int row, int column)
		{
			// Nothing happens unless atbg(6332) returns true.
			if(Config2.FeatureFlags.atbg(6332))
			{
				if(adjust)
				{
					// The region takes the area's size and moves its top-left corner to the given
					// cell. For example, area rows 2 to 4 and columns 1 to 3 placed at row 10,
					// column 5 give rows 10 to 12 and columns 5 to 7.
					this.region.RowStart = row;

					this.region.ColumnStart = column;

					this.region.RowEnd = row + area.RowEnd - area.RowStart;

					this.region.ColumnEnd = column + area.ColumnEnd - area.ColumnStart;
				}

				Serialization2.PayloadCodec.WriteRecord(sheet.Book(), row, row - area.RowStart, area.RowStart, column, column - area.ColumnStart, area.ColumnStart, this.data, -1, -1);
			}
		}
	}
}
