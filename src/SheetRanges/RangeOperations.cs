/*
 * Rectangular cell ranges (Extent values with zero-based row bounds, so text row 1 is stored as 0)
 * are parsed from and formatted to A1-style reference text. They are also compared, intersected,
 * merged into lists, and adjusted when rows or columns are inserted or deleted. Whole rows and
 * whole columns are represented either by a -1 bound or by bounds spanning the full grid. The
 * shift routines first test whether a shifted block touches a range, then split the range at the
 * block's edges and move, stretch or delete each piece. The list variants pass every entry through
 * the single-range versions and sort the pieces into caller-supplied unchanged and moved lists.
 * All members are static and keep no state.
 */
using System;
using System.Collections;
using App.Formulas3;
using App.Spreadsheet3;
using Geometry3;

namespace SheetRanges {

	/// <summary>
	/// Range lists are untyped ArrayLists whose entries are cast back to Extent, so any other
	/// object stored in them makes that cast throw InvalidCastException.
	/// </summary>
	internal class RangeOperations {
		/// <summary>
		/// Adds range to ranges, or folds it into the first entry that contains it, lies inside it,
		/// or meets it edge to edge. When one of the two contains the other, the list keeps the
		/// larger. A range that only partly overlaps its first overlapping entry is appended. Changes are
		/// written back into the list slot.
		/// </summary>
		internal static void AddAndMerge(ArrayList ranges, Extent range)
		{
			// The loop stops at the first entry that overlaps or abuts range, so later entries are
			// never examined and the list can still hold ranges that overlap one another.
			bool added = false;
			for (int i = 0; i < ranges.Count; i++)
			{
				Extent dest = (Extent)ranges[i];
				object x = Intersect(dest, range);
				if (x != null)
				{
					Extent isect = (Extent)x;

					// When the overlap equals range, range lies inside dest and the slot keeps
					// dest. For example, dest A1:D4 with range B2:C3 gives the intersection B2:C3,
					// and the list is unchanged.
					if (IsSameRange(isect, range))
						ranges[i] = dest;
					else if (IsSameRange(isect, dest))
						ranges[i] = range;
					else
						ranges.Add(range);

					added = true;
					break;
				}

				// An edge-to-edge merge needs both ranges to span exactly the same rows. For
				// example, dest rows 0..4 and columns 0..2 with range rows 0..4 and columns 3..5
				// gives 3 == 2+1, so dest grows to columns 0..5.
				if ((dest.RowStart == range.RowStart) && (dest.RowEnd == range.RowEnd))
				{
					if (range.ColumnStart == (dest.ColumnEnd + 1))
					{
						dest.ColumnEnd = range.ColumnEnd;
						ranges[i] = dest;
						added = true;
						break;
					}
					else if ((range.ColumnEnd == (dest.ColumnStart + 1)))
					{
						dest.ColumnStart = range.ColumnStart;
						ranges[i] = dest;
						added = true;
						break;
					}
				}
				else if ((dest.ColumnStart == range.ColumnStart) && (dest.ColumnEnd == range.ColumnEnd))
				{
					// With identical column spans, a range that starts on the row right after dest
					// ends extends dest downward. For example, dest rows 0..4 with range rows 5..9
					// becomes rows 0..9.
					if (range.RowStart == (dest.RowEnd + 1))
					{
						dest.RowEnd = range.RowEnd;
						ranges[i] = dest;
						added = true;
						break;
					}
					else if ((range.RowEnd == (dest.RowStart + 1)))
					{
						dest.RowStart = range.RowStart;
						ranges[i] = dest;
						added = true;
						break;
					}
				}
			}
			// Reached when no entry overlapped or abutted range, including when the list is empty.
			if (!added) ranges.Add(range);
		}
		/// <summary>
		/// Moves the range's row bounds when count rows are inserted (count &gt; 0) or deleted
		/// (count &lt; 0) at row start. Bounds above start stay put. The removed flag tells the
		/// caller to drop the range.
		/// </summary>
		internal static Extent ShiftRows(Extent range, int start, int count, ref bool removed)
		{
			if (count == 0) return range;
			// For a negative count the deleted rows are start..start-count-1. A range lying wholly
			// inside them disappears. For example, start 5 and count -3 delete rows 5..7, so a
			// range of rows 5..7 is removed.
			if (count < 0 && range.RowStart >= start && (start - count - 1) >= range.RowEnd)
			{
				removed = true;
				return range;
			}
			if (range.RowStart >= start)
			{
				// A start row inside the deleted block would fall below start, so it is pulled
				// back to start, the first row that survives after the deletion.
				range.RowStart += count;
				if (range.RowStart < start) range.RowStart = start;
				// An insertion that pushes the top row past the last row index (1048575) moves the
				// whole range off the grid, so it is reported as removed.
				if (range.RowStart > 1048575)
				{
					removed = true;
					return range;
				}
			}
			// The end row is capped at the grid's last row on insertion. On deletion it cannot go
			// above start-1. For example, rows 3..6 with start 5 and count -3 keep RowStart 3,
			// while RowEnd becomes 3 and is raised to 4, giving rows 3..4.
			if (range.RowEnd >= start)
			{
				range.RowEnd += count;
				if (range.RowEnd > 1048575) range.RowEnd = 1048575;
				else if (range.RowEnd < start) range.RowEnd = start - 1;
			}
			removed = false;
			return range;
		}
		/// <summary>
		/// Column counterpart of ShiftRows. The last column index is 16383, and the same removed
		/// and clamping rules apply.
		/// </summary>
		internal static Extent ShiftColumns(Extent range, int start, int count, ref bool removed)
		{
			if (count == 0) return range;
			if (count < 0 && range.ColumnStart >= start && (start - count - 1) >= range.ColumnEnd)
			{
				removed = true;
				return range;
			}
			if (range.ColumnStart >= start)
			{
				range.ColumnStart += count;
				if (range.ColumnStart < start) range.ColumnStart = start;
				if (range.ColumnStart > 16383)
				{
					removed = true;
					return range;
				}
			}
			// The test ColumnEnd > start-1 is the same as ColumnEnd >= start, so only end columns
			// at or right of the insertion point move.
			if (range.ColumnEnd > start - 1)
			{
				range.ColumnEnd += count;
				if (range.ColumnEnd > 16383) range.ColumnEnd = 16383;
				else if (range.ColumnEnd < start) range.ColumnEnd = start - 1;
			}
			removed = false;
			return range;
		}

		internal static bool IsSameRange(Extent first, Extent second)
		{
			return (first.RowStart == second.RowStart && first.ColumnStart == second.ColumnStart && first.RowEnd == second.RowEnd && first.ColumnEnd == second.ColumnEnd);
		}
		/// <summary>
		/// Returns true when the two ranges do not touch, or when outer fully covers inner. A
		/// partial overlap gives false.
		/// </summary>
		internal static bool IsContainedOrDisjoint(Extent outer, Extent inner)
		{
			object overlap = Intersect(outer, inner);

			if (overlap != null)
				return (outer.RowStart <= inner.RowStart && outer.RowEnd >= inner.RowEnd && outer.ColumnStart <= inner.ColumnStart && outer.ColumnEnd >= inner.ColumnEnd);
			else return true;
		}
		/// <summary>
		/// Builds the bounding box of both ranges rather than a cell-exact union. For example,
		/// A1:A2 and C5:C6 give A1:C6, which also covers cells that are in neither input.
		/// </summary>
		internal static Extent Union(Extent first, Extent second)
		{
			int rowStart;
			int columnStart;
			int rowEnd;
			int columnEnd;
			Extent t;

			rowStart = (first.RowStart < second.RowStart) ? first.RowStart : second.RowStart;
			columnStart = (first.ColumnStart < second.ColumnStart) ? first.ColumnStart : second.ColumnStart;
			rowEnd = (first.RowEnd > second.RowEnd) ? first.RowEnd : second.RowEnd;
			columnEnd = (first.ColumnEnd > second.ColumnEnd) ? first.ColumnEnd : second.ColumnEnd;
			t = new Extent();
			t.RowStart = rowStart;
			t.ColumnStart = columnStart;
			t.RowEnd = rowEnd;
			t.ColumnEnd = columnEnd;
			return t;
		}
		/// <summary>
		/// Returns null when the rows or the columns do not overlap. Otherwise it returns the
		/// shared rectangle as an object, which callers test against null before casting it to
		/// Extent. For example, rows 2..8 with rows 5..12 share rows 5..8, and if the columns also
		/// overlap the result covers those rows. Here t1stC and t2ndC hold row bounds, while t1stR
		/// and t2ndR hold column bounds.
		/// </summary>
		internal static object Intersect(Extent first, Extent second)
		{
			int t1stC = (first.RowStart < second.RowStart) ? second.RowStart : first.RowStart;
			int t2ndC = (first.RowEnd > second.RowEnd) ? second.RowEnd : first.RowEnd;
			if (t1stC > t2ndC) return null;
			int t1stR = (first.ColumnStart < second.ColumnStart) ? second.ColumnStart : first.ColumnStart;
			int t2ndR = (first.ColumnEnd > second.ColumnEnd) ? second.ColumnEnd : first.ColumnEnd;
			if (t1stR > t2ndR) return null;
			Extent t = new Extent();
			t.RowStart = t1stC;
			t.RowEnd = t2ndC;
			t.ColumnStart = t1stR;
			t.ColumnEnd = t2ndR;
			return t;
		}
		/// <summary>
		/// Intersects range with the count rows beginning at start and keeps range's columns. It
		/// returns null when they share no row. For example, range rows 2..8 with start 5 and count
		/// 10 gives end 14, so the result is rows 5..8.
		/// </summary>
		internal static object ClipToRowSpan(Extent range, int start, int count)
		{
			Extent t;
			int end = start + count - 1;
			t = new Extent();
			t.ColumnStart = range.ColumnStart;
			t.ColumnEnd = range.ColumnEnd;
			// When the row block begins above the range, the result starts at range.RowStart. It
			// ends at whichever of the block's end and the range's end comes first.
			if (start < range.RowStart)
			{
				if (end < range.RowStart) return null;
				if (end <= range.RowEnd)
				{
					t.RowStart = range.RowStart;
					t.RowEnd = end;
				}
				else
				{
					t.RowStart = range.RowStart;
					t.RowEnd = range.RowEnd;
				}
			}
			else if (start >= range.RowStart)
			{
				if (start > range.RowEnd) return null;
				if (end <= range.RowEnd)
				{
					t.RowStart = start;
					t.RowEnd = end;
				}
				else
				{
					t.RowStart = start;
					t.RowEnd = range.RowEnd;
				}
			}
			return t;
		}
		/// <summary>
		/// Column counterpart of ClipToRowSpan. It keeps the range's rows and intersects its
		/// columns with start..start+count-1, returning null when they share no column.
		/// </summary>
		internal static object ClipToColumnSpan(Extent range, int start, int count)
		{
			Extent t;
			int end = start + count - 1;
			t = new Extent();
			t.RowStart = range.RowStart;
			t.RowEnd = range.RowEnd;
			if (start < range.ColumnStart)
			{
				if (end < range.ColumnStart) return null;
				if (end <= range.ColumnEnd)
				{
					t.ColumnStart = range.ColumnStart;
					t.ColumnEnd = end;
				}
				else
				{
					t.ColumnStart = range.ColumnStart;
					t.ColumnEnd = range.ColumnEnd;
				}
			}
			else if (start >= range.ColumnStart)
			{
				if (start > range.ColumnEnd) return null;
				if (end <= range.ColumnEnd)
				{
					t.ColumnStart = start;
					t.ColumnEnd = end;
				}
				else
				{
					t.ColumnStart = start;
					t.ColumnEnd = range.ColumnEnd;
				}
			}
			return t;
		}
		/// <summary>
		/// Text without a comma is parsed as a single range. Otherwise
		/// FormulaHelpers.SplitCommaList splits it, and if that returns null the whole text is
		/// again parsed as one range. The result always holds at least one entry.
		/// </summary>
		internal static ArrayList ParseRanges(string text)
		{
			ArrayList result = new ArrayList();
			if (text.IndexOf(',') != -1)
			{
				string[] parts = FormulaHelpers.SplitCommaList(text);
				if (parts == null) result.Add(ParseRange(text));
				else
					for (int i = 0; i < parts.Length; i++) result.Add(ParseRange(parts[i]));
			}
			else
				result.Add(ParseRange(text));
			return result;
		}
		/// <summary>
		/// Writes each range as reference text and joins the entries with commas and no spaces.
		/// Rows are written one-based by adding 1 to the stored zero-based values.
		/// </summary>
		internal static string FormatRanges(ArrayList ranges, bool absolute)
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			for (int i = 0; i < ranges.Count; i++)
			{
				Extent rng = (Extent)ranges[i];
				// A range with every bound set is written as a cell-to-cell reference. In absolute
				// form it looks like $A$1:$C$3, and relative text comes from
				// SpreadsheetUtils.FormatCellAddress.
				if (rng.ColumnStart != -1 && rng.ColumnEnd != -1 && rng.RowStart != -1 && rng.RowEnd != -1)
				{
					if (absolute)
					{
						s.Append('$');
						s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnStart));
						s.Append('$');
						s.Append(rng.RowStart + 1);
						s.Append(':');
						s.Append('$');
						s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnEnd));
						s.Append('$');
						s.Append(rng.RowEnd + 1);
					}
					else
					{
						s.Append(SpreadsheetUtils.FormatCellAddress(rng.RowStart, rng.ColumnStart));
						s.Append(':');
						s.Append(SpreadsheetUtils.FormatCellAddress(rng.RowEnd, rng.ColumnEnd));
					}
				}
				else if (rng.ColumnStart == -1 || rng.ColumnEnd == -1)
				{
					s.Append('$');
					s.Append(rng.RowStart + 1);
					s.Append(':');
					s.Append('$');
					s.Append(rng.RowEnd + 1);
				}
				else
				{
					s.Append('$');
					s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnStart));
					s.Append(':');
					s.Append('$');
					s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnEnd));
				}
				if (i != ranges.Count - 1) s.Append(',');
			}
			return s.ToString();
		}
		/// <summary>
		/// $ is stripped first, so absolute and relative references parse alike. A -1 marks a bound
		/// with no limit, matching what FormatRanges expects. Text with no colon goes whole to
		/// ParseCellAddress as one cell.
		/// </summary>
		internal static Extent ParseRange(string text)
		{
			text = text.Replace("$", "");
			System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@":");
			// Only the first colon splits the text. Everything after it, including any further
			// colons, becomes the end part s2.
			System.Text.RegularExpressions.Match mtch = r.Match(text);
			Extent result = new Extent();
			if (mtch.Success)
			{
				string s1 = text.Substring(0, mtch.Index).Trim();
				string s2 = text.Substring(mtch.Index + 1).Trim();
				// A leading digit marks a row-only reference such as "3:7", which becomes rows
				// 2..6 with both column bounds -1.
				if (char.IsDigit(s1[0]))
				{
					result.RowStart = int.Parse(s1) - 1;
					result.ColumnEnd = -1;
					result.ColumnStart = -1;
					result.RowEnd = int.Parse(s2) - 1;
				}
				else if (char.IsLetter(s1[s1.Length - 1]))
				{
					result.RowEnd = -1;
					result.RowStart = -1;
					result.ColumnStart = SpreadsheetUtils.ParseColumnLetters(s1);
					result.ColumnEnd = SpreadsheetUtils.ParseColumnLetters(s2);
				}
				else
				{
					int row;
					int column;
					SpreadsheetUtils.ParseCellAddress(s1, out row, out column);
					result.RowStart = row;
					result.ColumnStart = column;
					SpreadsheetUtils.ParseCellAddress(s2, out row, out column);
					result.RowEnd = row;
					result.ColumnEnd = column;
				}
			}
			else
			{
				int row;
				int column;
				SpreadsheetUtils.ParseCellAddress(text, out row, out column);
				result.RowStart = result.RowEnd = row;
				result.ColumnStart = result.ColumnEnd = column;
			}
			return result;
		}
		/// <summary>
		/// Writes only the column bounds as letters, for example B:D or $B:$D, and ignores the
		/// rows. Entries are joined with commas.
		/// </summary>
		internal static string FormatColumnRanges(ArrayList ranges, bool absolute)
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			for (int i = 0; i < ranges.Count; i++)
			{
				Extent rng = (Extent)ranges[i];
				if (absolute)
				{
					s.Append('$');
					s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnStart));
					s.Append(':');
					s.Append('$');
					s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnEnd));
				}
				else
				{
					s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnStart));
					s.Append(':');
					s.Append(SpreadsheetUtils.ToColumnLetters(rng.ColumnEnd));
				}
				if (i != ranges.Count - 1) s.Append(',');
			}
			return s.ToString();
		}
		/// <summary>
		/// Each comma-separated part becomes a range spanning rows 0..1048575, so every entry
		/// covers whole columns. A part without a colon, such as "C", gives a single column.
		/// Otherwise the text before and after the first colon sets the start and end columns.
		/// </summary>
		internal static ArrayList ParseColumnRanges(string text)
		{
			ArrayList result = new ArrayList();
			text = text.Replace("$", "");
			string[] parts = text.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] == null) continue;
				Extent c = new Extent();
				c.RowStart = 0;
				c.RowEnd = 1048575;
				if (parts[i].IndexOf(':') == -1)
				{
					c.ColumnStart = c.ColumnEnd = SpreadsheetUtils.ParseColumnLetters(parts[i]);
				}
				else
				{
					string[] s = parts[i].Split(':');
					c.ColumnStart = SpreadsheetUtils.ParseColumnLetters(s[0]);
					c.ColumnEnd = SpreadsheetUtils.ParseColumnLetters(s[1]);
				}
				result.Add(c);
			}
			return result;
		}
		/// <summary>
		/// Writes only the row bounds, one-based, such as 3:5 or $3:$5. Columns are ignored.
		/// </summary>
		internal static string FormatRowRanges(ArrayList ranges, bool absolute)
		{
			System.Text.StringBuilder s = new System.Text.StringBuilder();
			for (int i = 0; i < ranges.Count; i++)
			{
				Extent rng = (Extent)ranges[i];
				if (absolute)
				{
					s.Append('$');
					s.Append(rng.RowStart + 1);
					s.Append(':');
					s.Append('$');
					s.Append(rng.RowEnd + 1);
				}
				else
				{
					s.Append(rng.RowStart + 1);
					s.Append(':');
					s.Append(rng.RowEnd + 1);
				}
				if (i != ranges.Count - 1) s.Append(',');
			}
			return s.ToString();
		}
		/// <summary>
		/// The row counterpart of ParseColumnRanges. Each part spans columns 0..16383, and its row
		/// numbers are converted to zero-based by subtracting 1, so "3:5" becomes rows 2..4.
		/// int.Parse throws FormatException on a part that is not a number.
		/// </summary>
		internal static ArrayList ParseRowRanges(string text)
		{
			ArrayList result = new ArrayList();
			string[] parts;
			Extent c;
			text = text.Replace("$", "");
			parts = text.Split(',');
			for (int i = 0; i < parts.Length; i++)
			{
				if (parts[i] == null) continue;
				c = new Extent();
				c.ColumnStart = 0;
				c.ColumnEnd = 16383;
				if (parts[i].IndexOf(':') == -1)
				{
					c.RowStart = c.RowEnd = int.Parse(parts[i]) - 1;
				}
				else
				{
					string[] s = parts[i].Split(':');
					c.RowStart = int.Parse(s[0]) - 1;
					c.RowEnd = int.Parse(s[1]) - 1;
				}
				result.Add(c);

			}
			return result;
		}
		/// <summary>
		/// Works out how range changes when count rows are inserted in the column block shifted,
		/// starting at shifted.RowStart. It returns all the pieces that replace range, both moved
		/// and untouched. An empty list with changed false means range is kept as it is. On the
		/// small grid the last row is 65535; otherwise it is 1048575.
		/// </summary>
		internal static ArrayList SplitAndShiftRange(bool largeGrid, Extent shifted, int count, Extent range, out bool changed)
		{
			ArrayList result;
			Extent leftPart, middlePart, rightPart;
			result = new ArrayList();
			// The range is affected only when it shares a column with shifted and the insertion
			// row is at or above range's last row. Ranges lying wholly above the insertion are
			// left alone.
			if (!((shifted.ColumnStart <= range.ColumnEnd && shifted.ColumnEnd >= range.ColumnStart &&
				shifted.RowStart <= range.RowEnd)))
			{
				changed = false;
				return result;
			}
			if (!largeGrid)
			{
				// Whole-column ranges (row 0 through the last row) are never split or moved.
				if ((range.RowStart == 0) && (range.RowEnd >= 65535))
				{
					changed = false;
					return result;
				}
				if (shifted.ColumnStart <= range.ColumnStart)
				{
					// When shifted covers all of range's columns, nothing is split. If the
					// insertion is at or above range's top, the whole range moves down by count;
					// otherwise the insertion falls inside it and only RowEnd grows.
					if (shifted.ColumnEnd >= range.ColumnEnd)
					{
						if (shifted.RowStart <= range.RowStart)
						{
							range.RowStart += count;
							range.RowEnd += count;
							if (range.RowEnd > 65535) range.RowEnd = 65535;
							result.Add(range);
							changed = true;
							return result;
						}
						range.RowEnd += count;
						result.Add(range);
						changed = true;
						return result;
					}
					else if ((shifted.RowStart <= range.RowStart))
					{
						leftPart = new Extent();
						leftPart.ColumnStart = range.ColumnStart;
						leftPart.ColumnEnd = shifted.ColumnEnd;
						leftPart.RowStart = range.RowStart + count;
						leftPart.RowEnd = range.RowEnd + count;
						result.Add(leftPart);
					}
					else
					{
						leftPart = new Extent();
						leftPart.ColumnStart = range.ColumnStart;
						leftPart.ColumnEnd = shifted.ColumnEnd;
						leftPart.RowStart = range.RowStart;
						leftPart.RowEnd = range.RowEnd + count;
						result.Add(leftPart);
					}
					rightPart = new Extent();
					rightPart.RowStart = range.RowStart;
					rightPart.RowEnd = range.RowEnd;
					rightPart.ColumnStart = shifted.ColumnEnd + 1;
					rightPart.ColumnEnd = range.ColumnEnd;
					result.Add(rightPart);
					changed = true;
					return result;
				}
				else
				{
					leftPart = new Extent();
					leftPart.RowStart = range.RowStart;
					leftPart.RowEnd = range.RowEnd;
					leftPart.ColumnStart = range.ColumnStart;
					leftPart.ColumnEnd = shifted.ColumnStart - 1;
					result.Add(leftPart);
					if (shifted.ColumnEnd >= range.ColumnEnd)
					{
						if (shifted.RowStart <= range.RowStart)
						{
							middlePart = new Extent();
							middlePart.ColumnStart = shifted.ColumnStart;
							middlePart.ColumnEnd = range.ColumnEnd;
							middlePart.RowStart = range.RowStart + count;
							middlePart.RowEnd = range.RowEnd + count;
							result.Add(middlePart);
						}
						else
						{
							middlePart = new Extent();
							middlePart.ColumnStart = shifted.ColumnStart;
							middlePart.ColumnEnd = range.ColumnEnd;
							middlePart.RowStart = range.RowStart;
							middlePart.RowEnd = range.RowEnd + count;
							result.Add(middlePart);
						}
						changed = true;
						return result;
					}
				}
				// Reached only when shifted lies strictly inside range's columns, giving three
				// strips. For example, range rows 4..9 and columns 2..7, with shifted columns 4..5
				// from row 3 and count 2, yield columns 2..3 at rows 4..9, columns 4..5 at rows
				// 6..11, and columns 6..7 at rows 4..9.
				if ((shifted.RowStart <= range.RowStart))
				{
					middlePart = new Extent();
					middlePart.ColumnStart = shifted.ColumnStart;
					middlePart.ColumnEnd = shifted.ColumnEnd;
					middlePart.RowStart = range.RowStart + count;
					middlePart.RowEnd = range.RowEnd + count;
					if (middlePart.RowEnd > 65535) middlePart.RowEnd = 65535;
					result.Add(middlePart);
				}
				else
				{
					middlePart = new Extent();
					middlePart.ColumnStart = shifted.ColumnStart;
					middlePart.ColumnEnd = shifted.ColumnEnd;
					middlePart.RowStart = range.RowStart;
					middlePart.RowEnd = range.RowEnd + count;
					result.Add(middlePart);
				}
				rightPart = new Extent();
				rightPart.RowStart = range.RowStart;
				rightPart.RowEnd = range.RowEnd;
				rightPart.ColumnStart = shifted.ColumnEnd + 1;
				rightPart.ColumnEnd = range.ColumnEnd;
			}
			else
			{
				// The same splitting on the large grid, where a whole-column range is one running
				// from row 0 to 1048575.
				if (range.RowStart == 0 && range.RowEnd >= 1048575)
				{
					changed = false;
					return result;
				}
				if (shifted.ColumnStart <= range.ColumnStart)
				{
					if (shifted.ColumnEnd >= range.ColumnEnd)
					{
						if (shifted.RowStart <= range.RowStart)
						{
							range.RowStart += count;
							range.RowEnd += count;
							if (range.RowEnd > 1048575) range.RowEnd = 1048575;
							result.Add(range);
							changed = true;
							return result;
						}
						range.RowEnd += count;
						result.Add(range);
						changed = true;
						return result;
					}
					else if ((shifted.RowStart <= range.RowStart))
					{
						leftPart = new Extent();
						leftPart.ColumnStart = range.ColumnStart;
						leftPart.ColumnEnd = shifted.ColumnEnd;
						leftPart.RowStart = range.RowStart + count;
						leftPart.RowEnd = range.RowEnd + count;
						result.Add(leftPart);
					}
					else
					{
						leftPart = new Extent();
						leftPart.ColumnStart = range.ColumnStart;
						leftPart.ColumnEnd = shifted.ColumnEnd;
						leftPart.RowStart = range.RowStart;
						leftPart.RowEnd = range.RowEnd + count;
						result.Add(leftPart);
					}
					rightPart = new Extent();
					rightPart.RowStart = range.RowStart;
					rightPart.RowEnd = range.RowEnd;
					rightPart.ColumnStart = shifted.ColumnEnd + 1;
					rightPart.ColumnEnd = range.ColumnEnd;
					result.Add(rightPart);
					changed = true;
					return result;
				}
				else
				{
					leftPart = new Extent();
					leftPart.RowStart = range.RowStart;
					leftPart.RowEnd = range.RowEnd;
					leftPart.ColumnStart = range.ColumnStart;
					leftPart.ColumnEnd = shifted.ColumnStart - 1;
					result.Add(leftPart);
				}
				if (shifted.ColumnEnd >= range.ColumnEnd)
				{
					if (shifted.RowStart <= range.RowStart)
					{
						middlePart = new Extent();
						middlePart.ColumnStart = shifted.ColumnStart;
						middlePart.ColumnEnd = range.ColumnEnd;
						middlePart.RowStart = range.RowStart + count;
						middlePart.RowEnd = range.RowEnd + count;
						result.Add(middlePart);
					}
					else
					{
						middlePart = new Extent();
						middlePart.ColumnStart = shifted.ColumnStart;
						middlePart.ColumnEnd = range.ColumnEnd;
						middlePart.RowStart = range.RowStart;
						middlePart.RowEnd = range.RowEnd + count;
						result.Add(middlePart);
					}
					changed = true;
					return result;
				}
				if ((shifted.RowStart <= range.RowStart))
				{
					middlePart = new Extent();
					middlePart.ColumnStart = shifted.ColumnStart;
					middlePart.ColumnEnd = shifted.ColumnEnd;
					middlePart.RowStart = range.RowStart + count;
					middlePart.RowEnd = range.RowEnd + count;
					result.Add(middlePart);
				}
				else
				{
					middlePart = new Extent();
					middlePart.ColumnStart = shifted.ColumnStart;
					middlePart.ColumnEnd = shifted.ColumnEnd;
					middlePart.RowStart = range.RowStart;
					middlePart.RowEnd = range.RowEnd + count;
					result.Add(middlePart);
				}
				rightPart = new Extent();
				rightPart.RowStart = range.RowStart;
				rightPart.RowEnd = range.RowEnd;
				rightPart.ColumnStart = shifted.ColumnEnd + 1;
				rightPart.ColumnEnd = range.ColumnEnd;
			}
			result.Add(rightPart);
			changed = true;
			return result;
		}
		/// <summary>
		/// Feeds every entry of ranges through ApplyRowShift, appending each resulting piece to
		/// unchanged or moved. The input list itself is not modified.
		/// </summary>
		internal static void ApplyRowShiftToList(ArrayList ranges, bool largeGrid, Extent shifted, int count, ArrayList unchanged, ArrayList moved)
		{
			for (int i = 0; i < ranges.Count; i++)
				ApplyRowShift(largeGrid, shifted, count, (Extent)ranges[i], unchanged, moved);
		}

		/// <summary>
		/// Feeds every entry through ApplyRowShiftWithSplit, which handles each piece by deletion
		/// rather than insertion.
		/// </summary>
		internal static void ApplyRowShiftWithSplitToList(ArrayList ranges, bool largeGrid, Extent shifted, int count, ArrayList unchanged, ArrayList moved)
		{
			for (int i = 0; i < ranges.Count; i++)
				ApplyRowShiftWithSplit(largeGrid, shifted, count, (Extent)ranges[i], unchanged, moved);
		}
		/// <summary>
		/// Uses the same splitting as SplitAndShiftRange but does no row clamping. It sorts pieces
		/// into moved (both bounds shifted by count) and unchanged, which covers both untouched
		/// pieces and pieces whose RowEnd grew.
		/// </summary>
		internal static void ApplyRowShift(bool largeGrid, Extent shifted, int count,
			Extent range, ArrayList unchanged, ArrayList moved)
		{
			Extent leftPart, middlePart, rightPart;
			// A range the insertion does not touch, or a whole-column range, goes into unchanged
			// without modification.
			if (!((shifted.ColumnStart <= range.ColumnEnd && shifted.ColumnEnd >= range.ColumnStart &&
				shifted.RowStart <= range.RowEnd)))
			{
				unchanged.Add(range);
				return;
			}
			if (!largeGrid)
			{
				if (range.RowStart == 0 && range.RowEnd >= 65535)
				{
					unchanged.Add(range);
					return;
				}
			}
			else
			{
				if (range.RowStart == 0 && range.RowEnd >= 1048575)
				{
					unchanged.Add(range);
					return;
				}
			}
			if (shifted.ColumnStart <= range.ColumnStart)
			{
				if (shifted.ColumnEnd >= range.ColumnEnd)
				{
					if (shifted.RowStart <= range.RowStart)
					{
						range.RowStart += count;
						range.RowEnd += count;
						moved.Add(range);
						return;
					}
					// The insertion falls inside the range, so it stretches to take in the new
					// rows. It is reported as unchanged because its top row stays where it was.
					range.RowEnd += count;
					unchanged.Add(range);
					return;
				}
				else if ((shifted.RowStart <= range.RowStart))
				{
					leftPart = new Extent();
					leftPart.ColumnStart = range.ColumnStart;
					leftPart.ColumnEnd = shifted.ColumnEnd;
					leftPart.RowStart = range.RowStart + count;
					leftPart.RowEnd = range.RowEnd + count;
					moved.Add(leftPart);
				}
				else
				{
					leftPart = new Extent();
					leftPart.ColumnStart = range.ColumnStart;
					leftPart.ColumnEnd = shifted.ColumnEnd;
					leftPart.RowStart = range.RowStart;
					leftPart.RowEnd = range.RowEnd + count;
					unchanged.Add(leftPart);
				}
				rightPart = new Extent();
				rightPart.RowStart = range.RowStart;
				rightPart.RowEnd = range.RowEnd;
				rightPart.ColumnStart = shifted.ColumnEnd + 1;
				rightPart.ColumnEnd = range.ColumnEnd;
				unchanged.Add(rightPart);
				return;
			}
			else
			{
				leftPart = new Extent();
				leftPart.RowStart = range.RowStart;
				leftPart.RowEnd = range.RowEnd;
				leftPart.ColumnStart = range.ColumnStart;
				leftPart.ColumnEnd = shifted.ColumnStart - 1;
				unchanged.Add(leftPart);
			}
			if (shifted.ColumnEnd >= range.ColumnEnd)
			{
				if (shifted.RowStart <= range.RowStart)
				{
					middlePart = new Extent();
					middlePart.ColumnStart = shifted.ColumnStart;
					middlePart.ColumnEnd = range.ColumnEnd;
					middlePart.RowStart = range.RowStart + count;
					middlePart.RowEnd = range.RowEnd + count;
					moved.Add(middlePart);
				}
				else
				{
					middlePart = new Extent();
					middlePart.ColumnStart = shifted.ColumnStart;
					middlePart.ColumnEnd = range.ColumnEnd;
					middlePart.RowStart = range.RowStart;
					middlePart.RowEnd = range.RowEnd + count;
					unchanged.Add(middlePart);
				}
				return;
			}
			if ((shifted.RowStart <= range.RowStart))
			{
				middlePart = new Extent();
				middlePart.ColumnStart = shifted.ColumnStart;
				middlePart.ColumnEnd = shifted.ColumnEnd;
				middlePart.RowStart = range.RowStart + count;
				middlePart.RowEnd = range.RowEnd + count;
				moved.Add(middlePart);
			}
			else
			{
				middlePart = new Extent();
				middlePart.ColumnStart = shifted.ColumnStart;
				middlePart.ColumnEnd = shifted.ColumnEnd;
				middlePart.RowStart = range.RowStart;
				middlePart.RowEnd = range.RowEnd + count;
				unchanged.Add(middlePart);
			}
			rightPart = new Extent();
			rightPart.RowStart = range.RowStart;
			rightPart.RowEnd = range.RowEnd;
			rightPart.ColumnStart = shifted.ColumnEnd + 1;
			rightPart.ColumnEnd = range.ColumnEnd;
			unchanged.Add(rightPart);

		}
		/// <summary>
		/// Adjusts range for the deletion of the count rows deleted.RowStart..deleted.RowEnd. Every
		/// surviving piece goes to moved, and a range wholly inside the deletion produces nothing.
		/// The callers in this file only pass ranges whose top row is at or above deleted.RowEnd
		/// and whose last row is at or below deleted.RowStart, so the two blocks overlap.
		/// </summary>
		internal static void ApplyRowDeletion(bool largeGrid, Extent deleted, int count,
			Extent range, ArrayList unchanged, ArrayList moved)
		{
			if (deleted.RowStart <= range.RowStart)
			{
				// A deletion wholly above the range lifts both bounds by count.
				if (deleted.RowEnd < range.RowStart)
				{
					range.RowStart -= count;
					range.RowEnd -= count;
					moved.Add(range);
					return;
				}
				if (deleted.RowEnd >= range.RowEnd)
				{
					return;
				}
				// A deletion that covers the range's top keeps only the rows below it, lifted by
				// count. For example, range rows 10..20 with rows 5..12 deleted (count 8) keeps
				// rows 13..20, which become rows 5..12.
				Extent rest = Extent.Create(deleted.RowEnd + 1, range.ColumnStart,
					range.RowEnd, range.ColumnEnd);
				rest.RowStart -= count;
				rest.RowEnd -= count;
				moved.Add(rest);
				return;

			}
			else
				if (deleted.RowEnd < range.RowEnd)
				{
					range.RowEnd -= count;
					moved.Add(range);
					return;
				}
				else
				{
					range.RowEnd = deleted.RowStart - 1;
					moved.Add(range);
				}
		}
		/// <summary>
		/// Splits range by columns around the deleted block shifted. The strips outside shifted's
		/// columns go to unchanged, and each strip inside them goes through ApplyRowDeletion.
		/// Whole-column ranges and ranges that do not touch the block go to unchanged as they are.
		/// </summary>
		internal static void ApplyRowShiftWithSplit(bool largeGrid, Extent shifted, int count,
			Extent range, ArrayList unchanged, ArrayList moved)
		{
			if (shifted.ColumnStart <= range.ColumnEnd && shifted.ColumnEnd >= range.ColumnStart
				&& shifted.RowStart <= range.RowEnd)
			{
				if (!largeGrid)
				{
					if (range.RowStart == 0 && range.RowEnd >= 65535)
					{
						unchanged.Add(range);
						return;
					}

				}
				else
				{
					if (range.RowStart == 0 && range.RowEnd >= 1048575)
					{
						unchanged.Add(range);
						return;
					}
				}
				if (shifted.ColumnStart <= range.ColumnStart)
				{
					if (shifted.ColumnEnd >= range.ColumnEnd)
					{
						ApplyRowDeletion(largeGrid, shifted, count, range, unchanged, moved);
						return;
					}
					// shifted covers range's left edge but ends inside it, so only columns up to
					// shifted.ColumnEnd lose rows. The strip to the right keeps its full original
					// rows.
					Extent inside = Extent.Create(range.RowStart, range.ColumnStart, range.RowEnd,
					shifted.ColumnEnd);
					ApplyRowDeletion(largeGrid, shifted, count, inside, unchanged, moved);
					Extent right = Extent.Create(range.RowStart,
						shifted.ColumnEnd + 1, range.RowEnd, range.ColumnEnd);
					unchanged.Add(right);
				}
				else
				{
					Extent left = Extent.Create(range.RowStart, range.ColumnStart, range.RowEnd,
						shifted.ColumnStart - 1);
					unchanged.Add(left);
					// remainder holds the columns from shifted.ColumnStart onward. It is deleted
					// from in whole when shifted reaches the right edge; otherwise it is narrowed
					// to the columns right of shifted after the inner strip is handled.
					Extent remainder = Extent.Create(range.RowStart, shifted.ColumnStart,
						range.RowEnd, range.ColumnEnd);
					if (shifted.ColumnEnd >= range.ColumnEnd)
					{
						ApplyRowDeletion(largeGrid, shifted, count, remainder, unchanged, moved);
						return;
					}
					Extent inside = Extent.Create(range.RowStart, shifted.ColumnStart,
						range.RowEnd, shifted.ColumnEnd);
					ApplyRowDeletion(largeGrid, shifted, count, inside, unchanged, moved);
					remainder.ColumnStart = shifted.ColumnEnd + 1;
					unchanged.Add(remainder);
				}
				return;
			}
			unchanged.Add(range);
		}
		/// <summary>
		/// Cuts range into vertical strips at the column edges of removed, with each strip keeping
		/// range's full rows. When removed covers every column of range, the list is empty and
		/// changed is true. When removed does not share a column with range, or starts below
		/// range's last row, the list is empty and changed is false.
		/// </summary>
		internal static ArrayList SubtractRange(Extent removed, Extent range, out bool changed)
		{
			ArrayList parts;
			Extent part;
			parts = new ArrayList();
			if (!((removed.ColumnStart <= range.ColumnEnd && removed.ColumnEnd >= range.ColumnStart && removed.RowStart <= range.RowEnd)))
			{
				changed = false;
				return parts;
			}
			if (removed.ColumnStart <= range.ColumnStart)
			{
				if (removed.ColumnEnd >= range.ColumnEnd)
				{
					changed = true;
					return parts;
				}
				// removed starts at or left of range's left edge and ends inside it, giving two
				// strips: columns up to removed.ColumnEnd, and the columns after it.
				part = new Extent();
				part.ColumnStart = range.ColumnStart;
				part.ColumnEnd = removed.ColumnEnd;
				part.RowStart = range.RowStart;
				part.RowEnd = range.RowEnd;
				parts.Add(part);
				Extent rest = new Extent();
				rest.RowStart = range.RowStart;
				rest.RowEnd = range.RowEnd;
				rest.ColumnStart = removed.ColumnEnd + 1;
				rest.ColumnEnd = range.ColumnEnd;
				parts.Add(rest);
				changed = true;
				return parts;
			}
			else
			{
				part = new Extent();
				part.RowStart = range.RowStart;
				part.RowEnd = range.RowEnd;
				part.ColumnStart = range.ColumnStart;
				part.ColumnEnd = removed.ColumnStart - 1;
			}
			// removed starts right of range's left edge, so the first strip is always the columns
			// left of removed.
			parts.Add(part);
			if (removed.ColumnEnd >= range.ColumnEnd)
			{
				Extent rest = new Extent();
				rest.ColumnStart = removed.ColumnStart;
				rest.ColumnEnd = range.ColumnEnd;
				rest.RowStart = range.RowStart;
				rest.RowEnd = range.RowEnd;
				parts.Add(rest);
				changed = true;
				return parts;
			}
			else
			{
				part = new Extent();
				part.ColumnStart = removed.ColumnStart;
				part.ColumnEnd = removed.ColumnEnd;
				part.RowStart = range.RowStart;
				part.RowEnd = range.RowEnd;
				parts.Add(part);
				Extent rest = new Extent();
				rest.RowStart = range.RowStart;
				rest.RowEnd = range.RowEnd;
				rest.ColumnStart = removed.ColumnEnd + 1;
				rest.ColumnEnd = range.ColumnEnd;
				parts.Add(rest);
				changed = true;
				return parts;
			}
		}
		/// <summary>
		/// Feeds every entry through ApplyColumnShiftWithSplit and collects the pieces into
		/// unchanged and moved.
		/// </summary>
		internal static void ApplyColumnShiftWithSplitToList(ArrayList ranges, bool largeGrid, Extent shifted, int count, ArrayList unchanged, ArrayList moved)
		{
			for (int i = 0; i < ranges.Count; i++)
				ApplyColumnShiftWithSplit(largeGrid, shifted, count, (Extent)ranges[i], unchanged, moved);
		}

		/// <summary>
		/// Feeds every entry through ApplyColumnShift and collects the pieces into unchanged and
		/// moved.
		/// </summary>
		internal static void ApplyColumnShiftToList(ArrayList ranges, bool largeGrid, Extent shifted, int count, ArrayList unchanged, ArrayList moved)
		{
			for (int i = 0; i < ranges.Count; i++)
				ApplyColumnShift(largeGrid, shifted, count, (Extent)ranges[i], unchanged, moved);
		}
		/// <summary>
		/// Column counterpart of ApplyRowShift, with the roles of rows and columns swapped. The
		/// range is split into top, middle and bottom pieces at shifted's row edges, and each piece
		/// touched by the inserted columns is moved right by count or stretched.
		/// </summary>
		internal static void ApplyColumnShift(bool largeGrid, Extent shifted, int count,
			Extent range, ArrayList unchanged, ArrayList moved)
		{
			Extent topPart, middlePart, bottomPart;
			if (!((shifted.RowStart <= range.RowEnd && shifted.RowEnd >= range.RowStart &&
				shifted.ColumnStart <= range.ColumnEnd)))
			{
				unchanged.Add(range);
				return;
			}
			// A whole-row range is skipped only when its columns are exactly 0..255 on the small
			// grid or exactly 0..16383 on the large grid.
			if (!largeGrid)
			{
				if (range.ColumnStart == 0 && range.ColumnEnd == 255)
				{
					unchanged.Add(range);
					return;
				}
			}
			else
			{
				if (range.ColumnStart == 0 && range.ColumnEnd == 16383)
				{
					unchanged.Add(range);
					return;
				}
			}
			if (shifted.RowStart <= range.RowStart)
			{
				if (shifted.RowEnd >= range.RowEnd)
				{
					if (shifted.ColumnStart <= range.ColumnStart)
					{
						range.ColumnStart += count;
						range.ColumnEnd += count;
						moved.Add(range);
						return;
					}
					// The insertion point lies inside the range's columns, so the range widens by
					// count. It is reported as unchanged because its left column stays put.
					range.ColumnEnd += count;
					unchanged.Add(range);
					return;
				}
				else if ((shifted.ColumnStart <= range.ColumnStart))
				{
					topPart = new Extent();
					topPart.RowStart = range.RowStart;
					topPart.RowEnd = shifted.RowEnd;
					topPart.ColumnStart = range.ColumnStart + count;
					topPart.ColumnEnd = range.ColumnEnd + count;
					moved.Add(topPart);
				}
				else
				{
					topPart = new Extent();
					topPart.RowStart = range.RowStart;
					topPart.RowEnd = shifted.RowEnd;
					topPart.ColumnStart = range.ColumnStart;
					topPart.ColumnEnd = range.ColumnEnd + count;
					unchanged.Add(topPart);
				}
				bottomPart = new Extent();
				bottomPart.RowStart = shifted.RowEnd + 1;
				bottomPart.RowEnd = range.RowEnd;
				bottomPart.ColumnStart = range.ColumnStart;
				bottomPart.ColumnEnd = range.ColumnEnd;
				unchanged.Add(bottomPart);
				return;
			}
			else
			{
				topPart = new Extent();
				topPart.ColumnStart = range.ColumnStart;
				topPart.ColumnEnd = range.ColumnEnd;
				topPart.RowStart = range.RowStart;
				topPart.RowEnd = shifted.RowStart - 1;
				unchanged.Add(topPart);
			}
			if (shifted.RowEnd >= range.RowEnd)
			{
				if (shifted.ColumnStart <= range.ColumnStart)
				{
					middlePart = new Extent();
					middlePart.RowStart = shifted.RowStart;
					middlePart.RowEnd = range.RowEnd;
					middlePart.ColumnStart = range.ColumnStart + count;
					middlePart.ColumnEnd = range.ColumnEnd + count;
					moved.Add(middlePart);
				}
				else
				{
					middlePart = new Extent();
					middlePart.RowStart = shifted.RowStart;
					middlePart.RowEnd = range.RowEnd;
					middlePart.ColumnStart = range.ColumnStart;
					middlePart.ColumnEnd = range.ColumnEnd + count;
					unchanged.Add(middlePart);
				}
				return;
			}
			if ((shifted.ColumnStart <= range.ColumnStart))
			{
				middlePart = new Extent();
				middlePart.RowStart = shifted.RowStart;
				middlePart.RowEnd = shifted.RowEnd;
				middlePart.ColumnStart = range.ColumnStart + count;
				middlePart.ColumnEnd = range.ColumnEnd + count;
				moved.Add(middlePart);
			}
			else
			{
				middlePart = new Extent();
				middlePart.RowStart = shifted.RowStart;
				middlePart.RowEnd = shifted.RowEnd;
				middlePart.ColumnStart = range.ColumnStart;
				middlePart.ColumnEnd = range.ColumnEnd + count;
				unchanged.Add(middlePart);
			}
			bottomPart = new Extent();
			bottomPart.ColumnStart = range.ColumnStart;
			bottomPart.ColumnEnd = range.ColumnEnd;
			bottomPart.RowStart = shifted.RowEnd + 1;
			bottomPart.RowEnd = range.RowEnd;
			unchanged.Add(bottomPart);
		}
		/// <summary>
		/// Column counterpart of ApplyRowDeletion for the deleted columns
		/// deleted.ColumnStart..deleted.ColumnEnd. Surviving pieces go to moved, and a range wholly
		/// inside the deleted columns yields nothing. For example, range columns 3..9 with columns
		/// 5..6 deleted (count 2) becomes columns 3..7.
		/// </summary>
		internal static void ApplyColumnDeletion(bool largeGrid, Extent deleted, int count,
			Extent range, ArrayList unchanged, ArrayList moved)
		{
			if (deleted.ColumnStart <= range.ColumnStart)
			{
				if (deleted.ColumnEnd < range.ColumnStart)
				{
					range.ColumnStart -= count;
					range.ColumnEnd -= count;
					moved.Add(range);
					return;
				}
				if (deleted.ColumnEnd >= range.ColumnEnd)
				{
					return;
				}
				Extent rest = Extent.Create(range.RowStart, deleted.ColumnEnd + 1, range.RowEnd, range.ColumnEnd);
				rest.ColumnStart -= count;
				rest.ColumnEnd -= count;
				moved.Add(rest);
				return;
			}
			else
				if (deleted.ColumnEnd < range.ColumnEnd)
				{
					range.ColumnEnd -= count;
					moved.Add(range);
					return;
				}
				else
				{
					range.ColumnEnd = deleted.ColumnStart - 1;
					moved.Add(range);
				}
		}
		/// <summary>
		/// Column counterpart of ApplyRowShiftWithSplit. It splits range into strips above, inside
		/// and below shifted's rows, sends the strip inside those rows through ApplyColumnDeletion,
		/// and puts the strips outside them in unchanged.
		/// </summary>
		internal static void ApplyColumnShiftWithSplit(bool largeGrid, Extent shifted, int count,
			Extent range, ArrayList unchanged, ArrayList moved)
		{
			if (shifted.RowStart <= range.RowEnd && shifted.RowEnd >= range.RowStart
				&& shifted.ColumnStart <= range.ColumnEnd)
			{
				if (!largeGrid)
				{
					if (range.ColumnStart == 0 && range.ColumnEnd == 255)
					{
						unchanged.Add(range);
						return;
					}

				}
				else
				{
					if (range.ColumnStart == 0 && range.ColumnEnd == 16383)
					{
						unchanged.Add(range);
						return;
					}
				}
				if (shifted.RowStart <= range.RowStart)
				{
					if (shifted.RowEnd >= range.RowEnd)
					{
						ApplyColumnDeletion(largeGrid, shifted, count, range, unchanged, moved);
						return;
					}
					Extent inside = Extent.Create(range.RowStart, range.ColumnStart, shifted.RowEnd,
					range.ColumnEnd);
					ApplyColumnDeletion(largeGrid, shifted, count, inside, unchanged, moved);
					Extent below = Extent.Create(shifted.RowEnd + 1,
						range.ColumnStart, range.RowEnd, range.ColumnEnd);
					unchanged.Add(below);
				}
				else
				{
					Extent above = Extent.Create(range.RowStart, range.ColumnStart, shifted.RowStart - 1,
						range.ColumnEnd);
					unchanged.Add(above);
					// remainder covers the rows from shifted.RowStart down. It is deleted from in
					// whole when shifted reaches range's bottom; otherwise it is narrowed to the
					// rows below shifted.
					Extent remainder = Extent.Create(shifted.RowStart, range.ColumnStart,
						range.RowEnd, range.ColumnEnd);
					if (shifted.RowEnd >= range.RowEnd)
					{
						ApplyColumnDeletion(largeGrid, shifted, count, remainder, unchanged, moved);
						return;
					}
					Extent inside = Extent.Create(shifted.RowStart, range.ColumnStart,
						shifted.RowEnd, range.ColumnEnd);
					ApplyColumnDeletion(largeGrid, shifted, count, inside, unchanged, moved);
					remainder.RowStart = shifted.RowEnd + 1;
					unchanged.Add(remainder);
				}
				return;
			}
			unchanged.Add(range);
		}
	}
}
