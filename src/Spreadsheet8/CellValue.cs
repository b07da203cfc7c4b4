/*
 * Stores one value entry that is shared by a list of rectangular sheet ranges. It keeps display
 * and result values, each as text and optionally as an encoded byte payload, along with flags,
 * style and type settings. Public setters record whether anything differs from the constructor
 * defaults. Value and Result pass objects through EncodeValue and DecodeValue, and fall back to
 * plain text when no payload applies. The range methods split, grow, move or drop extents in the
 * ranges list, and the shift methods then rewrite both payloads and regenerate their texts through
 * FormatText. Most members reach the sheet and workbook through owner, so owner must resolve to
 * both.
 */
#pragma warning disable 1591

using System;

namespace Spreadsheet8
{
	[global::System.Runtime.InteropServices.ComVisible(true)]
	public class CellValue
	{
		/// <summary>
		/// Live list of boxed Geometry3.Extent values covered by this entry. Extent is a value
		/// type, so methods below change a local copy and must write it back with this.ranges[i] =
		/// ... for the change to stick.
		/// </summary>
		internal System.Collections.ArrayList ranges;

		/// <summary>
		/// Encoded display payload; null means displayText alone holds the value.
		/// DisplayText(string) resets it so a text edit never leaves a stale payload behind.
		/// </summary>
		internal byte[] displayBytes;

		/// <summary>
		/// Encoded result payload, paired with resultText under the same rule as displayBytes.
		/// </summary>
		internal byte[] resultBytes;

		private beq.CellStyle style;

		/// <summary>
		/// Gives access to the sheet and workbook; decoding, encoding, sizing and pasting all go
		/// through owner.Sheet().Book().
		/// </summary>
		private Ranges3.RangeGroupList owner;

		/// <summary>
		/// Starts true and goes false once any public setter receives a non-default value. No
		/// setter turns it back to true, so only CopyFrom, CloneWith or PasteFrom copying a
		/// source's flag can restore it.
		/// </summary>
		private bool isClean;

		private mt.DataType alignment;

		private ta.CalcMode format;

		private bph.DataType dataType;

		private string formula;

		private string comment;

		private string unit;

		private string caption;

		private bool isVisible;

		private bool isLocked;

		private bool isWrapped;

		private string displayText;

		private string resultText;

		private bool isEditable;

		/// <summary>
		/// These defaults are exactly the values the setters treat as unchanged (None, Stop, true
		/// flags, null strings), so a fresh instance reports IsClean true.
		/// </summary>
		internal CellValue(Ranges3.RangeGroupList owner)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			this.isClean = true;
			this.alignment = mt.DataType.None;
			this.format = ta.CalcMode.Stop;
			this.isVisible = true;
			this.isLocked = true;
			this.isWrapped = true;
			this.isEditable = true;
			this.ranges = new System.Collections.ArrayList();
			this.owner = owner;
		}

		internal bool IsClean()
		{
			return this.isClean;
		}

		public mt.DataType Alignment()
		{
			return this.alignment;
		}

		/// <summary>
		/// Setting None afterwards does not restore isClean once it has been cleared.
		/// </summary>
		public void Alignment(mt.DataType value)
		{
			this.alignment = value;
			if (this.alignment != mt.DataType.None)
			{
				this.isClean = false;
			}
		}

		public ta.CalcMode Format()
		{
			return this.format;
		}

		public void Format(ta.CalcMode value)
		{
			this.format = value;
			if (this.format != ta.CalcMode.Stop)
			{
				this.isClean = false;
			}
		}

		public bph.DataType DataType()
		{
			return this.dataType;
		}

		public void DataType(bph.DataType value)
		{
			this.dataType = value;
			if (this.dataType != bph.DataType.none)
			{
				this.isClean = false;
			}
		}

		public string Formula()
		{
			return this.formula;
		}

		/// <summary>
		/// Null and empty strings both count as unset; Comment, Unit and Caption follow the same
		/// rule.
		/// </summary>
		public void Formula(string value)
		{
			this.formula = value;
			if (this.formula != null && this.formula != "")
			{
				this.isClean = false;
			}
		}

		public string Comment()
		{
			return this.comment;
		}

		public void Comment(string value)
		{
			this.comment = value;
			if (this.comment != null && this.comment != "")
			{
				this.isClean = false;
			}
		}

		public string Unit()
		{
			return this.unit;
		}

		public void Unit(string value)
		{
			this.unit = value;
			if (this.unit != null && this.unit != "")
			{
				this.isClean = false;
			}
		}

		public string Caption()
		{
			return this.caption;
		}

		public void Caption(string value)
		{
			this.caption = value;
			if (this.caption != null && this.caption != "")
			{
				this.isClean = false;
			}
		}

		public bool IsVisible()
		{
			return this.isVisible;
		}

		/// <summary>
		/// Only false counts as a change for IsVisible, IsLocked, IsWrapped and IsEditable,
		/// matching their true defaults.
		/// </summary>
		public void IsVisible(bool value)
		{
			this.isVisible = value;
			if (!value)
			{
				this.isClean = false;
			}
		}

		public bool IsLocked()
		{
			return this.isLocked;
		}

		public void IsLocked(bool value)
		{
			this.isLocked = value;
			if (!value)
			{
				this.isClean = false;
			}
		}

		public bool IsWrapped()
		{
			return this.isWrapped;
		}

		public void IsWrapped(bool value)
		{
			this.isWrapped = value;
			if (!value)
			{
				this.isClean = false;
			}
		}

		public string DisplayText()
		{
			return this.displayText;
		}

		/// <summary>
		/// Clears displayBytes first, so Value afterwards reads this text rather than an old
		/// payload.
		/// </summary>
		public void DisplayText(string value)
		{
			this.displayBytes = null;
			this.displayText = value;
			if (value != null && value != "")
			{
				this.isClean = false;
			}
		}

		/// <summary>
		/// Returns the decoded payload when there is one and DecodeValue yields non-null; otherwise
		/// returns the stored display text.
		/// </summary>
		public object Value()
		{
			byte[] array = this.DisplayBytes();
			if (array != null)
			{
				object result;
				if ((result = CellValue.DecodeValue(this.owner.Sheet().Book(), array, 0, this.DataType())) != null)
				{
					return result;
				}
			}
			return this.DisplayText();
		}

		/// <summary>
		/// When EncodeValue produces a payload, the text is written directly, bypassing DisplayText
		/// so the new payload is kept and isClean is left as it was. With no payload, DisplayText
		/// clears the bytes and marks the entry changed.
		/// </summary>
		public void Value(object value)
		{
			this.displayBytes = this.EncodeValue(value);
			if (this.displayBytes == null)
			{
				this.DisplayText(value.ToString());
				return;
			}
			this.displayText = value.ToString();
		}

		public object Result()
		{
			byte[] array = this.ResultBytes();
			if (array != null)
			{
				object result;
				if ((result = CellValue.DecodeValue(this.owner.Sheet().Book(), array, 0, this.DataType())) != null)
				{
					return result;
				}
			}
			return this.ResultText();
		}

		/// <summary>
		/// Same scheme as Value(object), but writes resultBytes and resultText.
		/// </summary>
		public void Result(object value)
		{
			this.resultBytes = this.EncodeValue(value);
			if (this.resultBytes == null)
			{
				this.ResultText(value.ToString());
				return;
			}
			this.resultText = value.ToString();
		}

		/// <summary>
		/// Encodes numeric values for the five numeric data types into a tagged payload. Example:
		/// 42.0 under integer gives three bytes, tag 30 followed by 42 as an unsigned 16-bit value
		/// in machine byte order. A value of 2.5 or 70000 gives nine bytes, tag 31 followed by the
		/// double. Returns null when NormalizeValue gives null or the data type is not numeric.
		/// </summary>
		internal byte[] EncodeValue(object value)
		{
			int num2 = 0;
			double num = 0.0;
			// When atbg(6524) is true, normalization is skipped and num2 stays 0, so the
			// three-byte form holding zero is returned.
			if (!Config2.FeatureFlags.atbg(6524))
			{
				object obj = Conversions.ValueConverter.NormalizeValue(value, this.owner.Sheet().Book().GetWorkbook().GetSettings().Is1904DateSystem());
				if (obj == null)
				{
					return null;
				}
				num = (double)obj;
				switch (this.DataType())
				{
				case bph.DataType.integer:
				case bph.DataType.numberDecimal:
				case bph.DataType.timestamp:
				case bph.DataType.smallPrecisionTimestamp:
				case bph.DataType.time:
					break;
				default:
					return null;
				}
				// double.Epsilon is the smallest positive double, so only exact whole numbers
				// pass. The int cast and range test keep the short form to values that fit an
				// unsigned 16-bit field.
				if (!(Math.Abs(num - (double)((int)num)) < double.Epsilon) || (num2 = (int)num) > 65535 || num2 < 0)
				{
					byte[] wide = new byte[9];
					wide[0] = 31;
					Array.Copy(BitConverter.GetBytes(num), 0, wide, 1, 8);
					return wide;
				}
			}
			byte[] array = new byte[3];
			array[0] = 30;
			Array.Copy(BitConverter.GetBytes((ushort)num2), 0, array, 1, 2);
			return array;
		}

		public string ResultText()
		{
			return this.resultText;
		}

		public void ResultText(string value)
		{
			this.resultBytes = null;
			this.resultText = value;
			if (value != null && value != "")
			{
				this.isClean = false;
			}
		}

		/// <summary>
		/// Unlike DisplayText(string), leaves displayBytes and isClean untouched.
		/// </summary>
		internal void SetDisplayText(string value)
		{
			this.displayText = value;
		}

		/// <summary>
		/// Unlike ResultText(string), leaves resultBytes and isClean untouched.
		/// </summary>
		internal void SetResultText(string value)
		{
			this.resultText = value;
		}

		public bool IsEditable()
		{
			return this.isEditable;
		}

		public void IsEditable(bool value)
		{
			this.isEditable = value;
			if (!value)
			{
				this.isClean = false;
			}
		}

		/// <summary>
		/// Returns {RowStart, ColumnStart} of the first extent in list order, or null when the list
		/// is empty.
		/// </summary>
		internal int[] FirstAnchor()
		{
			if (this.ranges != null && this.ranges.Count != 0)
			{
				Geometry3.Extent extent = (Geometry3.Extent)this.ranges[0];
				return new int[]
				{
					extent.RowStart,
					extent.ColumnStart
				};
			}
			return null;
		}

		/// <summary>
		/// Returns the live list, not a copy; Areas below returns the same list.
		/// </summary>
		public System.Collections.ArrayList Ranges()
		{
			return this.ranges;
		}

		internal System.Collections.ArrayList Areas()
		{
			return this.ranges;
		}

		/// <summary>
		/// The owner's RemoveAreaExcept is called with this instance before the area is appended.
		/// No overlap check is made within this instance's own list.
		/// </summary>
		public void AddRange(Geometry3.Extent area)
		{
			this.owner.RemoveAreaExcept(area, this);
			this.ranges.Add(area);
		}

		/// <summary>
		/// Subtracts area from every extent it overlaps, replacing each one with up to four pieces:
		/// full-width bands above and below, then left and right strips within the overlap's rows.
		/// Example: existing rows 1-10, cols 1-5 minus area rows 3-4, cols 2-3 leaves rows 1-2 cols
		/// 1-5, rows 5-10 cols 1-5, rows 3-4 col 1 and rows 3-4 cols 4-5.
		/// </summary>
		public void RemoveRange(Geometry3.Extent area)
		{
			if (!Config2.FeatureFlags.atbg(6528) && this.ranges != null && this.ranges.Count != 0)
			{
				// Iterating backwards means pieces appended at the end are not revisited, and
				// RemoveAt(num) still removes the original extent.
				for (int num = this.ranges.Count - 1; num >= 0; num--)
				{
					Geometry3.Extent existing = (Geometry3.Extent)this.ranges[num];
					bool flag;
					Geometry3.Extent overlap = CellValue.Intersect(area, existing, out flag);
					if (!flag)
					{
						if (overlap.RowStart > existing.RowStart)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = existing.RowStart;
							item.RowEnd = overlap.RowStart - 1;
							item.ColumnStart = existing.ColumnStart;
							item.ColumnEnd = existing.ColumnEnd;
							this.ranges.Add(item);
						}
						if (overlap.RowEnd < existing.RowEnd)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = overlap.RowEnd + 1;
							item.RowEnd = existing.RowEnd;
							item.ColumnStart = existing.ColumnStart;
							item.ColumnEnd = existing.ColumnEnd;
							this.ranges.Add(item);
						}
						// Narrowing the local copy to the overlap's rows keeps the left and right
						// strips within those rows, so the four pieces never overlap.
						existing.RowStart = overlap.RowStart;
						existing.RowEnd = overlap.RowEnd;
						if (overlap.ColumnStart > existing.ColumnStart)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = existing.RowStart;
							item.RowEnd = existing.RowEnd;
							item.ColumnStart = existing.ColumnStart;
							item.ColumnEnd = overlap.ColumnStart - 1;
							this.ranges.Add(item);
						}
						if (overlap.ColumnEnd < existing.ColumnEnd)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = existing.RowStart;
							item.RowEnd = existing.RowEnd;
							item.ColumnStart = overlap.ColumnEnd + 1;
							item.ColumnEnd = existing.ColumnEnd;
							this.ranges.Add(item);
						}
						this.ranges.RemoveAt(num);
					}
				}
			}
		}

		/// <summary>
		/// Takes the larger start and the smaller end on each axis. Example: rows 1-10, cols 1-5
		/// with rows 3-4, cols 2-8 gives rows 3-4, cols 2-5. isEmpty is true when either start
		/// passes its end, and the returned extent is then inverted.
		/// </summary>
		internal static Geometry3.Extent Intersect(Geometry3.Extent first, Geometry3.Extent second, out bool isEmpty)
		{
			Geometry3.Extent result = default(Geometry3.Extent);
			result.RowStart = ((first.RowStart < second.RowStart) ? second.RowStart : first.RowStart);
			result.ColumnStart = ((first.ColumnStart < second.ColumnStart) ? second.ColumnStart : first.ColumnStart);
			result.RowEnd = ((first.RowEnd < second.RowEnd) ? first.RowEnd : second.RowEnd);
			result.ColumnEnd = ((first.ColumnEnd < second.ColumnEnd) ? first.ColumnEnd : second.ColumnEnd);
			isEmpty = (result.RowStart > result.RowEnd || result.ColumnStart > result.ColumnEnd);
			return result;
		}

		/// <summary>
		/// Removes one cell from every extent that contains it, splitting the extent the same way
		/// RemoveRange does. Example: removing row 5, column 3 from rows 1-10, cols 1-5 leaves rows
		/// 1-4, rows 6-10, row 5 cols 1-2 and row 5 cols 4-5.
		/// </summary>
		public void MarkCell(int row, int column)
		{
			if (!Config2.FeatureFlags.atbg(6532) && this.ranges != null && this.ranges.Count != 0)
			{
				int num = this.ranges.Count;
				for (int i = num - 1; i >= 0; i--)
				{
					Geometry3.Extent extent = (Geometry3.Extent)this.ranges[i];
					if (row >= extent.RowStart && row <= extent.RowEnd && column >= extent.ColumnStart && column <= extent.ColumnEnd)
					{
						if (row > extent.RowStart)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = extent.RowStart;
							item.RowEnd = row - 1;
							item.ColumnStart = extent.ColumnStart;
							item.ColumnEnd = extent.ColumnEnd;
							this.ranges.Add(item);
						}
						if (row < extent.RowEnd)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = row + 1;
							item.RowEnd = extent.RowEnd;
							item.ColumnStart = extent.ColumnStart;
							item.ColumnEnd = extent.ColumnEnd;
							this.ranges.Add(item);
						}
						extent.RowStart = row;
						extent.RowEnd = row;
						if (column > extent.ColumnStart)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = row;
							item.RowEnd = row;
							item.ColumnStart = extent.ColumnStart;
							item.ColumnEnd = column - 1;
							this.ranges.Add(item);
						}
						if (column < extent.ColumnEnd)
						{
							Geometry3.Extent item = default(Geometry3.Extent);
							item.RowStart = row;
							item.RowEnd = row;
							item.ColumnStart = column + 1;
							item.ColumnEnd = extent.ColumnEnd;
							this.ranges.Add(item);
						}
						this.ranges.RemoveAt(i);
					}
				}
			}
		}

		/// <summary>
		/// Moves extents along the column axis. An extent ending just before index grows by count;
		/// every other extent goes through RangeOperations.ShiftColumns and is dropped when that
		/// call reports it. The smallest RowStart (starting from 1048575) and that extent's
		/// ColumnStart form the anchor used to re-render payload texts.
		/// </summary>
		internal void ShiftRows(int index, int count, Spreadsheet3.Sheet sheet)
		{
			if (!Config2.FeatureFlags.atbg(6536) && this.ranges != null && this.ranges.Count != 0)
			{
				int num;
				int num2;
				// GetSize runs before the extents change, so WriteRangeB receives sizes from the
				// record as it was; only the second output is used here.
				this.GetSize(out num, out num2);
				int num3 = 1048575;
				int num4 = 0;
				for (int i = this.ranges.Count - 1; i >= 0; i--)
				{
					Geometry3.Extent extent = (Geometry3.Extent)this.ranges[i];
					// Example: an extent with ColumnEnd 4, given index 5 and count 2, becomes
					// ColumnEnd 6, so inserting right after a range extends it.
					if (extent.ColumnEnd + 1 == index && count > 0)
					{
						extent.ColumnEnd += count;
						this.ranges[i] = extent;
						if (extent.RowStart < num3)
						{
							num3 = extent.RowStart;
							num4 = extent.ColumnStart;
						}
					}
					else
					{
						bool flag = false;
						Geometry3.Extent shifted = SheetRanges.RangeOperations.ShiftColumns(extent, index, count, ref flag);
						if (flag)
						{
							this.ranges.RemoveAt(i);
						}
						else
						{
							this.ranges[i] = shifted;
							if (shifted.RowStart < num3)
							{
								num3 = shifted.RowStart;
								num4 = shifted.ColumnStart;
							}
						}
					}
				}
				// Rewrites both payloads in place and regenerates their texts at the anchor; this
				// is skipped when no ranges remain.
				if (this.ranges.Count != 0)
				{
					byte[] array = this.DisplayBytes();
					if (array != null)
					{
						Serialization2.PayloadCodec.WriteRangeB(sheet, true, index, count, num2, num4, 0, array.Length - 1, array);
						this.displayText = CellValue.FormatText(sheet.Book(), array, 0, this.DataType(), num3, num4);
					}
					array = this.ResultBytes();
					if (array != null)
					{
						Serialization2.PayloadCodec.WriteRangeB(sheet, true, index, count, num2, num4, 0, array.Length - 1, array);
						this.resultText = CellValue.FormatText(sheet.Book(), array, 0, this.DataType(), num3, num4);
					}
				}
			}
		}

		/// <summary>
		/// Runs only when atbg(6540) is true and mirrors ShiftRows on the row axis. An extent
		/// ending at index-1 gets RowEnd index+count-1, so RowEnd 9 with index 10 and count 3
		/// becomes 12. Other extents go through RangeOperations.ShiftRows, and payloads are
		/// rewritten with WriteRangeA using the first GetSize output and the anchor row.
		/// </summary>
		internal void ShiftColumns(int index, int count, Spreadsheet3.Sheet sheet)
		{
			if (!Config2.FeatureFlags.atbg(6540))
			{
				return;
			}
			if (this.ranges != null && this.ranges.Count != 0)
			{
				int num;
				int num2;
				this.GetSize(out num, out num2);
				int num3 = 1048575;
				int num4 = 0;
				for (int i = this.ranges.Count - 1; i >= 0; i--)
				{
					Geometry3.Extent extent = (Geometry3.Extent)this.ranges[i];
					bool flag = false;
					if (count > 0 && index == extent.RowEnd + 1)
					{
						extent.RowEnd = index + count - 1;
					}
					else
					{
						extent = SheetRanges.RangeOperations.ShiftRows(extent, index, count, ref flag);
					}
					if (flag)
					{
						this.ranges.RemoveAt(i);
					}
					else
					{
						this.ranges[i] = extent;
						if (extent.RowStart < num3)
						{
							num3 = extent.RowStart;
							num4 = extent.ColumnStart;
						}
					}
				}
				if (this.ranges.Count != 0)
				{
					byte[] array = this.DisplayBytes();
					if (array != null)
					{
						Serialization2.PayloadCodec.WriteRangeA(sheet, true, index, count, num, num3, 0, array.Length - 1, array);
						this.displayText = CellValue.FormatText(sheet.Book(), array, 0, this.DataType(), num3, num4);
					}
					array = this.ResultBytes();
					if (array != null)
					{
						Serialization2.PayloadCodec.WriteRangeA(sheet, true, index, count, num, num3, 0, array.Length - 1, array);
						this.resultText = CellValue.FormatText(sheet.Book(), array, 0, this.DataType(), num3, num4);
					}
				}
			}
		}

		internal beq.CellStyle Style()
		{
			return this.style;
		}

		internal void Style(beq.CellStyle value)
		{
			this.style = value;
		}

		internal byte[] DisplayBytes()
		{
			return this.displayBytes;
		}

		internal void DisplayBytes(byte[] value)
		{
			this.displayBytes = value;
		}

		internal byte[] ResultBytes()
		{
			return this.resultBytes;
		}

		internal void ResultBytes(byte[] value)
		{
			this.resultBytes = value;
		}

		/// <summary>
		/// Runs only when atbg(6544) is true. Copies settings, texts, style and the clean flag from
		/// source, but this instance's own payloads are left as they were. Its ranges list is
		/// cleared, so it covers no area afterwards.
		/// </summary>
		internal void CopyFrom(CellValue source)
		{
			if (Config2.FeatureFlags.atbg(6544))
			{
				this.format = source.format;
				this.unit = source.unit;
				this.caption = source.caption;
				this.displayText = source.displayText;
				this.resultText = source.resultText;
				this.isWrapped = source.isWrapped;
				this.style = source.style;
				this.isEditable = source.isEditable;
				this.formula = source.formula;
				this.comment = source.comment;
				this.isClean = source.isClean;
				this.alignment = source.alignment;
				this.isLocked = source.isLocked;
				this.isVisible = source.isVisible;
				this.dataType = source.dataType;
				this.ranges.Clear();
			}
		}

		/// <summary>
		/// Runs only when atbg(6548) is true. Works like CopyFrom, then fills ranges with an
		/// Extent.Copy of each source extent; payloads are again not copied.
		/// </summary>
		internal void CloneWith(CellValue source, Display2.DisplayState state)
		{
			if (Config2.FeatureFlags.atbg(6548))
			{
				this.format = source.format;
				this.unit = source.unit;
				this.caption = source.caption;
				this.displayText = source.displayText;
				this.resultText = source.resultText;
				this.isWrapped = source.isWrapped;
				this.style = source.style;
				this.isEditable = source.isEditable;
				this.formula = source.formula;
				this.comment = source.comment;
				this.isClean = source.isClean;
				this.alignment = source.alignment;
				this.isLocked = source.isLocked;
				this.isVisible = source.isVisible;
				this.dataType = source.dataType;
				this.ranges.Clear();
				for (int i = 0; i < source.ranges.Count; i++)
				{
					Geometry3.Extent extent = (Geometry3.Extent)source.ranges[i];
					this.ranges.Add(Geometry3.Extent.Copy(extent));
				}
			}
		}

		/// <summary>
		/// Copies settings and texts, drops both payloads and limits ranges to area. If the two
		/// owners resolve to different workbook objects, texts are regenerated from the source
		/// payloads through the source workbook and set through DisplayText and ResultText, leaving
		/// no payload. When both resolve to the same object, ConvertValue rebuilds the payloads for
		/// area's top-left cell and the texts are formatted from them.
		/// </summary>
		internal void PasteFrom(CellValue source, Geometry3.Extent area, Spreadsheet3.Sheet sheet, Display2.DisplayState state)
		{
			if (Config2.FeatureFlags.atbg(6552))
			{
				this.format = source.format;
				this.unit = source.unit;
				this.caption = source.caption;
				this.isWrapped = source.isWrapped;
				this.style = source.style;
				this.isEditable = source.isEditable;
				this.formula = source.formula;
				this.comment = source.comment;
				this.isClean = source.isClean;
				this.alignment = source.alignment;
				this.isLocked = source.isLocked;
				this.isVisible = source.isVisible;
				this.dataType = source.dataType;
				this.displayText = source.displayText;
				this.resultText = source.resultText;
				this.displayBytes = null;
				this.resultBytes = null;
				this.ranges.Clear();
				this.ranges.Add(area);
				Runtime2.Workbook2 workbook = source.owner.Sheet().Book();
				Runtime2.Workbook2 workbook2 = this.owner.Sheet().Book();
				if ((object)workbook != (object)workbook2)
				{
					if (source.displayBytes != null)
					{
						this.DisplayText(CellValue.FormatText(workbook, source.displayBytes, 0, this.DataType(), area.RowStart, area.ColumnStart));
					}
					if (source.resultBytes != null)
					{
						this.ResultText(CellValue.FormatText(workbook, source.resultBytes, 0, this.DataType(), area.RowStart, area.ColumnStart));
						// This return only ends the cross-workbook branch early; nothing in the
						// method follows it.
						return;
					}
				}
				else
				{
					if (source.displayBytes != null)
					{
						this.displayBytes = FormulaEvaluation.CellFormulaService.ConvertValue(workbook, workbook2, source.displayBytes, 0, area.RowStart, area.ColumnStart);
						this.displayText = CellValue.FormatText(sheet.Book(), this.displayBytes, 0, this.DataType(), area.RowStart, area.ColumnStart);
					}
					if (source.resultBytes != null)
					{
						this.resultBytes = FormulaEvaluation.CellFormulaService.ConvertValue(workbook, workbook2, source.resultBytes, 0, area.RowStart, area.ColumnStart);
						this.resultText = CellValue.FormatText(sheet.Book(), this.resultBytes, 0, this.DataType(), area.RowStart, area.ColumnStart);
					}
				}
			}
		}

		/// <summary>
		/// With atbg(6556) false, returns true when the display payload's segment header reads
		/// true. Otherwise only the Between and NotBetween alignments go on to test the result
		/// payload. With the flag true, only the result payload is tested, and the workbook passed
		/// is null.
		/// </summary>
		internal bool IsReference()
		{
			Runtime2.Workbook2 workbook = null;
			if (!Config2.FeatureFlags.atbg(6556))
			{
				workbook = this.owner.Sheet().Book();
				byte[] array = this.displayBytes;
				if (array != null && Serialization2.PayloadCodec.ReadSegmentHeader(workbook, array, 0, array.Length - 1))
				{
					return true;
				}
				if (this.Alignment() != mt.DataType.Between && this.Alignment() != mt.DataType.NotBetween)
				{
					return false;
				}
			}
			byte[] array2 = this.resultBytes;
			if (array2 != null && Serialization2.PayloadCodec.ReadSegmentHeader(workbook, array2, 0, array2.Length - 1))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Encodes this entry with the encoder matching the workbook layout and reads its maximum
		/// row and column indices; the encoder is discarded afterwards.
		/// </summary>
		internal void GetSize(out int rows, out int columns)
		{
			Spreadsheet3.Sheet sheet = this.owner.Sheet();
			if (sheet.Book().GetWorkbook().IsModernLayout())
			{
				BiffCellEncoding.BiffCellEncoder encoder = new BiffCellEncoding.BiffCellEncoder(sheet);
				encoder.EncodeCellRecord(this);
				rows = encoder.MaxRowIndex();
				columns = encoder.MaxColumnIndex();
				return;
			}
			BiffLegacyCellEncoding.BiffCellEncoderLegacy legacyEncoder = new BiffLegacyCellEncoding.BiffCellEncoderLegacy(sheet);
			legacyEncoder.EncodeLegacyCellRecord(this);
			rows = legacyEncoder.LegacyMaxRowIndex();
			columns = legacyEncoder.LegacyMaxColumnIndex();
		}

		/// <summary>
		/// Runs only when atbg(6560) is true. Stores both texts, then replaces each text with one
		/// formatted from its payload at the GetSize indices, for each payload where WriteFlagAt
		/// returns true.
		/// </summary>
		internal void UpdateTexts(string display, string result)
		{
			if (Config2.FeatureFlags.atbg(6560))
			{
				Spreadsheet3.Sheet sheet = this.owner.Sheet();
				this.displayText = display;
				this.resultText = result;
				int num;
				int num2;
				this.GetSize(out num, out num2);
				if (this.displayBytes != null && Serialization2.PayloadCodec.WriteFlagAt(sheet.Book(), this.displayBytes, 0, false))
				{
					this.displayText = CellValue.FormatText(sheet.Book(), this.displayBytes, 0, this.dataType, num, num2);
				}
				if (this.resultBytes != null && Serialization2.PayloadCodec.WriteFlagAt(sheet.Book(), this.resultBytes, 0, false))
				{
					this.resultText = CellValue.FormatText(sheet.Book(), this.resultBytes, 0, this.dataType, num, num2);
				}
			}
		}

		/// <summary>
		/// Deserializes a payload and converts int or double results for numeric data types.
		/// numberDecimal gives a double, the two timestamp types give a DateTime in the workbook's
		/// date system, and integer and time give a truncated int (3.7 gives 3). Empty data or a
		/// null result gives null; other types return the object unchanged.
		/// </summary>
		internal static object DecodeValue(Runtime2.Workbook2 workbook, byte[] data, int offset, bph.DataType type)
		{
			object obj = null;
			// When atbg(6564) is true, obj stays null and reaches the final return, so null comes
			// back.
			if (!Config2.FeatureFlags.atbg(6564))
			{
				if (data.Length == 0)
				{
					return null;
				}
				obj = Serialization2.PayloadCodec.DeserializeObject(workbook, data, offset);
				if (obj == null)
				{
					return obj;
				}
				switch (type)
				{
				case bph.DataType.integer:
				case bph.DataType.numberDecimal:
				case bph.DataType.timestamp:
				case bph.DataType.smallPrecisionTimestamp:
				case bph.DataType.time:
					break;
				default:
					return obj;
				}
			}
			double num = 0.0;
			if (obj is int)
			{
				num = (double)((int)obj);
			}
			else if (obj is double)
			{
				num = (double)obj;
			}
			else
			{
				return obj;
			}
			switch (type)
			{
			case bph.DataType.numberDecimal:
				return num;
			case bph.DataType.timestamp:
			case bph.DataType.smallPrecisionTimestamp:
				return App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(num, workbook.GetWorkbook().GetSettings().Is1904DateSystem());
			case bph.DataType.integer:
			case bph.DataType.time:
				return (int)num;
			}
			return obj;
		}

		/// <summary>
		/// Renders a payload as text at (row, column) and reshapes it by data type. Empty data
		/// gives null, and so does any exception, including a failed Substring or parse.
		/// </summary>
		internal static string FormatText(Runtime2.Workbook2 workbook, byte[] data, int offset, bph.DataType type, int row, int column)
		{
			if (data.Length == 0)
			{
				return null;
			}
			try
			{
				string decoded = workbook.GetFormulaDecoder().Decode(0, data, row, column, true);
				string text;
				string text2;
				switch (type)
				{
				case bph.DataType.numberReal:
					// For a string constant, the delimiters are trimmed. Without the marker from
					// atbh(216678), two leading characters and one trailing character are dropped;
					// with it, only the first character is. Embedded NUL characters then become
					// commas.
					if (agl.BinaryChecker.IsStringConstant(workbook, data, offset))
					{
						if (decoded.IndexOf(Config2.FeatureFlags.atbh(216678)) == -1)
						{
							decoded = decoded.Substring(2, decoded.Length - 3);
						}
						else
						{
							decoded = decoded.Substring(1);
						}
						decoded = decoded.Replace('\0', ',');
					}
					break;
				case bph.DataType.timestamp:
					// Skips the first character, then converts a numeric serial to a date and
					// joins year, month and day with separators from atbh. A time part is appended
					// only when the hour, minute or second is nonzero.
					text = decoded.Substring(1);
					if (App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(text))
					{
						double value = double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
						System.DateTime date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(value, workbook.GetWorkbook().GetSettings().Is1904DateSystem());
						text2 = string.Concat(new string[]
						{
							date.Year.ToString(),
							Config2.FeatureFlags.atbh(216686),
							date.Month.ToString(),
							Config2.FeatureFlags.atbh(216692),
							date.Day.ToString()
						});
						if (date.Hour != 0 || date.Minute != 0 || date.Second != 0)
						{
							text2 = string.Concat(new string[]
							{
								text2,
								Config2.FeatureFlags.atbh(216698),
								date.Hour.ToString(),
								Config2.FeatureFlags.atbh(216704),
								date.Minute.ToString(),
								Config2.FeatureFlags.atbh(216710),
								date.Second.ToString()
							});
						}
						decoded = text2;
					}
					break;
				case bph.DataType.smallPrecisionTimestamp:
					text = decoded.Substring(1);
					if (App.Spreadsheet.WorkbookUtilities.IsLocalizedNumber(text))
					{
						// The number is a fraction of a day, turned into seconds. Example: 0.51
						// gives 44064 seconds, which splits into 12 hours, 14 minutes (from the
						// 864 left over) and 24 seconds.
						double num = 86400.0 * double.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
						int num2 = (int)num / 3600;
						int num3 = (int)(num - (double)(num2 * 3600)) / 60;
						int num4 = (int)(num - (double)(num2 * 3600) - (double)(num3 * 60));
						decoded = string.Concat(new string[]
						{
							num2.ToString(),
							Config2.FeatureFlags.atbh(216716),
							num3.ToString(),
							Config2.FeatureFlags.atbh(216722),
							num4.ToString()
						});
					}
					break;
				}
				return decoded;
			}
			catch
			{
				return null;
			}
		}
	}
}
#pragma warning restore 1591
