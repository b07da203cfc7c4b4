/*
 * Keeps a piece of cell text together with its formatting runs, held either as packed 4-byte
 * records (a 16-bit start position, then a 16-bit workbook format index) or as a list of
 * ColumnInfo ranges with their own styles. ParseRuns and ConvertToSegments turn the packed records
 * into ranges. GetSegments returns ranges from whichever form is present, and Relocate pushes a
 * style into both forms. Runs that start at or past the end of the text are ignored throughout.
 */
using System;
using System.Collections;
using App.Formatting2;
using App.Ranges3;
using App.Spreadsheet;
using Evaluation2;
using Features;
using Formatting3;
using Runtime2;
using Spreadsheet.Columns;
using Tokens2;

namespace Segments
{
	internal class SegmentMap : ScopedName
	{
		/// <summary>
		/// Packed run records, 4 bytes each; null when the text has no runs or after conversion to
		/// ranges.
		/// </summary>
		private byte[] runData;
		/// <summary>
		/// Styled ranges over the text; when null or empty, GetSegments decodes runData instead.
		/// </summary>
		private System.Collections.ArrayList segments;
		internal SegmentMap(string name, byte[] data)
		{
			Name = name;
			runData = data;
		}

		internal SegmentMap(string name, byte[] data, int order)
		{
			Name = name;
			runData = data;
			Order = order;
		}

		internal byte[] RunData
		{
			get
			{
				return runData;
			}
			set
			{
				runData = value;
				// Any old ranges describe the previous records, so they are dropped; GetSegments
				// then rebuilds ranges from the new bytes on each call.
				segments = null;
			}
		}

		internal ArrayList Segments
		{
			get
			{
				return segments;
			}
			set
			{
				segments = value;
			}
		}

		internal bool HasRunData
		{
			get
			{
				return (runData != null);
			}
		}

		/// <summary>
		/// Merges style into every range's style, then into each run's workbook format; the merged
		/// format is added to the workbook and the record is repointed to the index AddFormat
		/// returns.
		/// </summary>
		internal void Relocate(Cell cell, CellStyle style, FeatureFlags flags)
		{
			if (segments != null && segments.Count > 0)
			{
				for (int i = 0; i < segments.Count; i++)
				{
					ColumnInfo segment = (ColumnInfo)segments[i];
					WorkbookUtilities.CopyCellProperties(style, segment.GetStyle(), flags);
				}
			}
			if (runData != null && runData.Length > 0)
			{
				for (int offset = 0; offset < runData.Length; offset += 4)
				{
					int position = (int)BitConverter.ToUInt16(runData, offset);
					// A run starting at or past the end of the text ends the scan, so later
					// records are left untouched.
					if (position >= Name.Length)
					{
						break;
					}
					int formatIndex = (int)BitConverter.ToUInt16(runData, offset + 2);
					CellFormat format = cell.GetSheet().GetWorkbook().GetFormat(formatIndex);
					WorkbookUtilities.CopyCellProperties(style, format, flags);
					formatIndex = cell.GetSheet().GetWorkbook().AddFormat(format);
					// Writes the first two bytes of the new index back, in the host byte order
					// that ToUInt16 also reads.
					Array.Copy(BitConverter.GetBytes(formatIndex), 0, runData, offset + 2, 2);
				}
			}
		}

		internal void CopyFormatting(Cell cell, CellStyle style, FeatureFlags flags)
		{
			Relocate(cell, style, flags);
		}

		/// <summary>
		/// The cell text under the name the page writer uses.
		/// </summary>
		internal string urg
		{
			get
			{
				return Name;
			}
		}

		internal void CopyRunsFrom(SegmentMap source, Cell cell)
		{
			ParseRuns(source.runData, cell);
		}

		/// <summary>
		/// Replaces runData with ranges decoded from data; null data yields an empty list, not
		/// null. A gap before the first run gets the cell's own style.
		/// </summary>
		internal void ParseRuns(byte[] data, Cell cell)
		{
			runData = null;
			if (data != null)
			{
				ArrayList list = new ArrayList();
				for (int offset = 0; offset < data.Length; offset += 4)
				{
					int position = (int)BitConverter.ToUInt16(data, offset);
					if (position >= Name.Length)
					{
						break;
					}
					if (offset == 0 && position != 0)
					{
						ColumnInfo leading = new ColumnInfo(0, position, cell.GetSheet().GetWorkbook(), false);
						leading.GetStyle().CopyFrom(cell.GetStyle().Properties());
						list.Add(leading);
					}
					int formatIndex = (int)BitConverter.ToUInt16(data, offset + 2);
					int length = default(int);
					// The last record runs to the end of the text; any other record ends where the
					// next record starts.
					if (offset + 4 >= data.Length)
					{
						length = Name.Length - position;
					}
					else
					{
						length = (int)BitConverter.ToUInt16(data, offset + 4) - position;
					}
					ColumnInfo segment = new ColumnInfo(position, length, cell.GetSheet().GetWorkbook(), false);
					segment.GetStyle().CopyFrom(cell.GetSheet().GetWorkbook().GetFormat(formatIndex));
					list.Add(segment);
				}
				segments = list;
			}
			else
			{
				segments = new ArrayList();
			}
		}

		internal void ConvertToSegments(Cell cell)
		{
			ParseRuns(runData, cell);
			// After this call only the range list describes the formatting.
			runData = null;
		}

		internal void CloneFrom(Cell cell, SegmentMap source, Cell target)
		{
			// Copies the text and ranges from source, rebuilding each range against target's
			// workbook; reading the ranges through GetSegments can insert a leading range into
			// source's own list.
			Name = source.Name;
			segments = new ArrayList();
			runData = null;
			ArrayList sourceSegments = source.GetSegments(cell.GetSheet().GetWorkbook(), cell);
			for (int i = 0; sourceSegments != null && i < sourceSegments.Count; i++)
			{
				ColumnInfo original = (ColumnInfo)sourceSegments[i];
				ColumnInfo copy = new ColumnInfo(original.GetStartIndex(), original.GetEndIndex(), target.GetSheet().GetWorkbook(), false);
				copy.GetStyle().CopyFrom(original.PeekStyle());
				segments.Add(copy);
			}
		}

		/// <summary>
		/// When no ranges exist, decodes runData again on every call without storing the result;
		/// otherwise normalises the stored list and returns that same list.
		/// </summary>
		internal System.Collections.ArrayList GetSegments(Workbook2 workbook, Cell cell)
		{
			byte[] data = default(byte[]);
			ArrayList result = default(ArrayList);
			int offset = default(int);
			int position = default(int);
			int formatIndex = default(int);
			int length = default(int);
			if (segments == null || segments.Count == 0)
			{
				if (runData != null)
				{
					data = runData;
					result = new ArrayList();
					offset = 0;
					while (offset < data.Length)
					{
						position = (int)BitConverter.ToUInt16(data, offset);
						if (position >= Name.Length)
						{
							// A first record already past the end of the text means the whole text
							// takes the cell's style.
							if (offset == 0)
							{
								ColumnInfo whole = new ColumnInfo(0, Name.Length, workbook, false);
								whole.GetStyle().CopyFrom(cell.GetStyle().Properties());
								result.Add(whole);
							}
							break;
						}
						if (offset == 0 && position != 0)
						{
							ColumnInfo leading = new ColumnInfo(0, position, workbook, false);
							leading.GetStyle().CopyFrom(cell.GetStyle().Properties());
							result.Add(leading);
						}
						formatIndex = (int)BitConverter.ToUInt16(data, offset + 2);
						length = 0;
						if (offset + 4 >= data.Length)
						{
							length = Name.Length - position;
						}
						else
						{
							length = (int)BitConverter.ToUInt16(data, offset + 4) - position;
						}
						// Clips a range that overruns the text; ranges left with zero or negative
						// length are skipped below.
						if (position + length > Name.Length)
						{
							length = Name.Length - position;
						}
						if (length > 0)
						{
							CellFormat format = null;
							if (formatIndex >= 0)
							{
								// Indexes above 4 are shifted down by one before lookup, and an
								// index past the end of the list falls back to format 0. For the
								// text "Hello world" (11 chars) with records (0,7),(6,3): the
								// first range starts at 0 with length 6 and format 6; the second
								// starts at 6 with length 11-6=5 and format 3.
								if (formatIndex > 4)
								{
									formatIndex--;
								}
								if (formatIndex >= workbook.GetFormats().Count)
								{
									format = (CellFormat)workbook.GetFormats()[0];
								}
								else
								{
									format = (CellFormat)workbook.GetFormats()[formatIndex];
								}
							}
							else
							{
								format = null;
							}
							ColumnInfo segment = new ColumnInfo(position, length, workbook, false);
							if (format != null)
							{
								segment.GetStyle().CopyFrom(format);
							}
							result.Add(segment);
						}
						offset += 4;
					}
					return result;
				}
				return null;
			}
			// Splits the stored ranges over the formatted text's length, then fills any gap before
			// the first range with the cell's style.
			RangeBuilder.SplitRanges(segments, cell.GetFormattedText().Length, cell.CreateStyle().Properties(), false);
			ColumnInfo first = (ColumnInfo)segments[0];
			if (first.GetStartIndex() != 0)
			{
				ColumnInfo leading = new ColumnInfo(0, first.GetStartIndex(), workbook, false);
				leading.GetStyle().CopyFrom(cell.CreateStyle().Properties());
				segments.Insert(0, leading);
			}
			return segments;
		}

		/// <summary>
		/// True only when the name matches and runData holds the same bytes; a map whose runData is
		/// null never matches.
		/// </summary>
		internal bool MatchesKey(string name, byte[] data)
		{
			if (Name == name && runData != null)
			{
				byte[] current = runData;
				if (current.Length == data.Length)
				{
					bool equal = true;
					for (int i = 0; i < data.Length; i++)
					{
						if (current[i] != data[i])
						{
							equal = false;
							break;
						}
					}
					if (equal)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
}
