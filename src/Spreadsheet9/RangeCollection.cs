/*
 * Keeps an ordered list of HyperlinkModel entries, each covering a rectangular Extent of a sheet,
 * and returns list positions as their handles. Entries come from coordinates, cell addresses,
 * copies of another collection or a parsed binary record. Row and column edits rewrite each
 * entry's Extent. When the constructor is given a Sheet as owner, removing entries also clears the
 * style index of every existing cell they covered. Several methods run only when a
 * FeatureFlags.atbg check allows them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Text;
using acx;
using App.Sequencing;
using App.Spreadsheet;
using App.Spreadsheet3;
using CellRuns;
using Config2;
using Evaluation2;
using Geometry3;
using Links;
using Runtime3;
using SheetRanges;
using Spreadsheet3;

namespace Spreadsheet9
{
	[System.Reflection.DefaultMember("Item"), System.Runtime.InteropServices.ComVisible(true)]
	public class RangeCollection : CollectionBase
	{
		/// <summary>
		/// Object passed in at construction; only a Sheet owner is used, through GetSheet, when
		/// removal clears cell styles.
		/// </summary>
		private object owner;

		internal RangeCollection(object obj)
		{
			Bootstrap.SLV0fFIsptsZtjvFft17();
			this.owner = obj;
		}

		internal Sheet GetSheet()
		{
			if (this.owner is Sheet)
			{
				return (Sheet)this.owner;
			}
			return null;
		}

		/// <summary>
		/// nLeft and nWidth describe rows, and nTop and nHeigth describe columns: nLeft 2, nTop 5,
		/// nWidth 3 and nHeigth 1 give rows 2 to 4 and column 5. The range is validated before
		/// anything is built.
		/// </summary>
		public int AddTextRange(int nLeft, int nTop, int nWidth, int nHeigth, string Value)
		{
			string text;
			WorkbookUtilities.ValidateCellRange(nLeft, nTop, nLeft + nWidth - 1, nTop + nHeigth - 1);
			// The lowered copy is used only for prefix tests; the stored address keeps the
			// caller's casing.
			text = Value.ToLower();
			Extent selection;
			selection = default(Extent);
			selection.RowStart = nLeft;
			selection.ColumnStart = nTop;
			selection.RowEnd = nLeft + nWidth - 1;
			selection.ColumnEnd = nTop + nHeigth - 1;
			HyperlinkModel data8 = new HyperlinkModel(this, selection);
			data8.ApplyAddress(Value);
			// Values that start with none of these four prefixes are marked visited. They are also
			// locked when they are longer than two characters and the second character is ':'.
			if (!text.StartsWith(FeatureFlags.atbh(221466)) && !text.StartsWith(FeatureFlags.atbh(221480)) && !text.StartsWith(FeatureFlags.atbh(221492)) && !text.StartsWith(FeatureFlags.atbh(221508)))
			{
				data8.SetVisited(true);
				if (Value.Length > 2 && Value[1] == ':')
				{
					data8.SetLocked(true);
				}
			}
			// One more prefix makes the stored address the value with a fixed text in front;
			// otherwise the value is stored as given, after ApplyAddress has already received it.
			if (text.StartsWith(FeatureFlags.atbh(221526)))
			{
				data8.SetAddress((FeatureFlags.atbh(221538) + Value));
			}
			else
			{
				data8.SetAddress(Value);
			}
			base.InnerList.Add(data8);
			// Returns the new entry's position, which GetRangeAt accepts until an entry before it
			// is removed.
			return (base.Count - 1);
		}

		/// <summary>
		/// InsertRange sends here values that lack its four prefixes; address and display text both
		/// take the value, and the visited and locked rules match AddTextRange.
		/// </summary>
		private int AddFileRange(int nLeft, int nTop, int nWidth, int nHeigth, string Value)
		{
			WorkbookUtilities.ValidateCellRange(nLeft, nTop, nLeft + nWidth - 1, nTop + nHeigth - 1);
			Extent data5 = new Extent();
			data5.RowStart = nLeft;
			data5.ColumnStart = nTop;
			data5.RowEnd = nLeft + nWidth - 1;
			data5.ColumnEnd = nTop + nHeigth - 1;
			HyperlinkModel data6 = new HyperlinkModel(this, data5);
			data6.SetAddress(Value);
			data6.AssignDisplayText(Value);
			data6.SetVisited(true);
			if (Value.Length > 2 && Value[1] == ':')
			{
				data6.SetLocked(true);
			}
			base.InnerList.Add(data6);
			return (base.InnerList.Count - 1);
		}

		internal int InsertRange(int nLeft, int nTop, int nWidth, int nHeigth, string Value)
		{
			string text;
			Extent data5 = new Extent();
			// When this check returns false, the range is validated and values without one of the
			// four prefixes go to AddFileRange. Prefixed values get an entry whose address and
			// display text are the value, with no visited or locked flag.
			if (!FeatureFlags.atbg(7320))
			{
				WorkbookUtilities.ValidateCellRange(nLeft, nTop, nLeft + nWidth - 1, nTop + nHeigth - 1);
				text = Value.ToLower();
				if (!text.StartsWith(FeatureFlags.atbh(221556)) && !text.StartsWith(FeatureFlags.atbh(221570)) && !text.StartsWith(FeatureFlags.atbh(221582)) && !text.StartsWith(FeatureFlags.atbh(221598)))
				{
					return this.AddFileRange(nLeft, nTop, nWidth, nHeigth, Value);
				}
				data5.RowStart = nLeft;
			}
			data5.ColumnStart = nTop;
			data5.RowEnd = nLeft + nWidth - 1;
			data5.ColumnEnd = nTop + nHeigth - 1;
			HyperlinkModel data6 = new HyperlinkModel(this, data5);
			data6.SetAddress(Value);
			data6.AssignDisplayText(Value);
			base.InnerList.Add(data6);
			return (base.InnerList.Count - 1);
		}

		public int AddRangeFromAddress(string CellRef, int nWidth, int nHeigth, string Value)
		{
			int nLeft;
			int nTop;
			// The parsed pair is passed to AddTextRange as nLeft and nTop, so the same row and
			// column layout applies.
			SpreadsheetUtils.ParseCellAddress(CellRef, out nLeft, out nTop);
			return this.AddTextRange(nLeft, nTop, nWidth, nHeigth, Value);
		}

		public int AddRangeFromAddresses(string StartCellRef, string EndCellRef, string Value, string StyleID, string CellID)
		{
			int StartCellRef_nLeft;
			int StartCellRef_nTop;
			SpreadsheetUtils.ParseCellAddress(StartCellRef, out StartCellRef_nLeft, out StartCellRef_nTop);
			int EndCellRef_nRight;
			int EndCellRef_nBottom;
			SpreadsheetUtils.ParseCellAddress(EndCellRef, out EndCellRef_nRight, out EndCellRef_nBottom);
			// Width and height include the end cell: start (1, 2) to end (3, 2) gives width 3 and
			// height 1.
			int nInsertLocation = this.AddTextRange(StartCellRef_nLeft, StartCellRef_nTop, EndCellRef_nRight - StartCellRef_nLeft + 1, EndCellRef_nBottom - StartCellRef_nTop + 1, Value);
			HyperlinkModel dwdRow = this.GetRangeAt(nInsertLocation);
			// StyleID becomes the text to display and CellID the screen tip; a null or empty
			// string leaves that value unset.
			if (StyleID != null && StyleID != "")
			{
				dwdRow.SetTextToDisplay(StyleID);
			}
			if (CellID != null && CellID != "")
			{
				dwdRow.SetScreenTip(CellID);
			}
			return nInsertLocation;
		}

		// The readers, writers and renderers reach the list under these names as well.
		internal HyperlinkModel Get(int nIndex) { return this.GetRangeAt(nIndex); }
		internal HyperlinkModel GetAt(int nIndex) { return this.GetRangeAt(nIndex); }
		internal HyperlinkModel GetLink(int nIndex) { return this.GetRangeAt(nIndex); }
		internal int Add(int nLeft, int nTop, int nWidth, int nHeigth, string Value) { return this.InsertRange(nLeft, nTop, nWidth, nHeigth, Value); }
		internal void AddLink(int nLeft, int nTop, int nWidth, int nHeigth, string Value) { this.InsertRange(nLeft, nTop, nWidth, nHeigth, Value); }

		/// <summary>
		/// Adds the given instance itself, without copying it or validating its range.
		/// </summary>
		internal int AddExisting(HyperlinkModel dwdCell)
		{
			base.InnerList.Add(dwdCell);
			return (base.InnerList.Count - 1);
		}

		public HyperlinkModel GetRangeAt(int nIndex)
		{
			// The cast assumes every entry is a HyperlinkModel; an index outside the list makes
			// ArrayList throw ArgumentOutOfRangeException.
			return (HyperlinkModel)base.InnerList[nIndex];
		}

		internal void RemoveEntry(int nIndex)
		{
			base.InnerList.RemoveAt(nIndex);
		}

		public void RemoveRange(int nIndex)
		{
			// Does nothing when this check returns true.
			if (FeatureFlags.atbg(7324))
			{
				return;
			}
			HyperlinkModel dwdRow = (HyperlinkModel)base.InnerList[nIndex];
			// The entry is removed before the owner check, so without a Sheet owner it is still
			// removed and only the cell cleanup is skipped.
			base.InnerList.RemoveAt(nIndex);
			Sheet report8 = this.GetSheet();
			if (report8 == null)
			{
				return;
			}
			Extent selection8 = dwdRow.Target;
			RunCollection area7 = report8.SheetData().CellStore();
			// Every row of the removed range is looked up and every column inside it checked;
			// cells that exist get a null style index, and missing cells are skipped.
			for (int i = selection8.RowStart; i <= selection8.RowEnd; i++)
			{
				EventList row7 = area7.FindOrInsertRun(i, true, false);
				if (row7 != null)
				{
					for (int j = selection8.ColumnStart; j <= selection8.ColumnEnd; j++)
					{
						Cell dwdcell = row7.TryFindEvent(j);
						if (dwdcell != null)
						{
							dwdcell.SetStyleIndex(null);
						}
					}
				}
			}
		}

		public void ClearAll()
		{
			// Runs only when this check returns true. With a Sheet owner, each entry's cells are
			// cleaned as in RemoveRange and then the list is emptied. Without one, the first entry
			// ends the method before Clear, so the list keeps all its entries.
			if (FeatureFlags.atbg(7328))
			{
				for (int i = 0; i < base.Count; i++)
				{
					HyperlinkModel dwdRow = (HyperlinkModel)base.InnerList[i];
					Sheet report8 = this.GetSheet();
					if (report8 == null)
					{
						return;
					}
					Extent selection8 = dwdRow.Target;
					RunCollection area7 = report8.SheetData().CellStore();
					for (int j = selection8.RowStart; j <= selection8.RowEnd; j++)
					{
						EventList row7 = area7.FindOrInsertRun(j, true, false);
						if (row7 != null)
						{
							for (int k = selection8.ColumnStart; k <= selection8.ColumnEnd; k++)
							{
								Cell dwdcell = row7.TryFindEvent(k);
								if (dwdcell != null)
								{
									dwdcell.SetStyleIndex(null);
								}
							}
						}
					}
				}
				base.InnerList.Clear();
				return;
			}
		}

		internal void CopyFrom(RangeCollection dwdRows)
		{
			// Each entry is copied into a new HyperlinkModel and appended after the entries
			// already here.
			for (int i = 0; i < dwdRows.InnerList.Count; i++)
			{
				HyperlinkModel dwdRow = (HyperlinkModel)dwdRows.InnerList[i];
				HyperlinkModel dwdRow2 = new HyperlinkModel();
				dwdRow2.CopyFrom(dwdRow);
				base.InnerList.Add(dwdRow2);
			}
		}

		internal void DeleteRows(int nStart, int nOffsetRow)
		{
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				HyperlinkModel dwdRow = this.GetRangeAt(i);
				Extent selection5 = dwdRow.Target;
				bool flag4 = false;
				// ShiftRows returns the moved Extent and sets flag4 when the entry is to be
				// removed instead.
				selection5 = RangeOperations.ShiftRows(selection5, nStart, nOffsetRow, ref flag4);
				if (flag4)
				{
					// i-- makes the loop revisit the same position, which now holds the entry that
					// followed; RemoveRange also clears the removed range's cell styles.
					RemoveRange(i--);
				}
				else
				{
					dwdRow.SetTarget(selection5);
				}
			}
		}

		internal void DeleteColumns(int nStart, int nOffsetCol)
		{
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				HyperlinkModel dwdRow = this.GetRangeAt(i);
				Extent selection5 = dwdRow.Target;
				bool flag4 = false;
				// Column counterpart of DeleteRows, with the same removal and index handling.
				selection5 = RangeOperations.ShiftColumns(selection5, nStart, nOffsetCol, ref flag4);
				if (flag4)
				{
					RemoveRange(i--);
				}
				else
				{
					dwdRow.SetTarget(selection5);
				}
			}
		}

		internal void ShiftByType(Extent selection, int nos, BoundsSource eEditType)
		{
			// Only column and row insertions shift entries; any other edit type leaves them
			// unchanged.
			switch (eEditType)
			{
				case BoundsSource.InsertColumn:
					ShiftColumnsInRange(selection, nos);
					return;
				case BoundsSource.InsertRow:
					ShiftRowsInRange(selection, nos);
					return;
			}
		}

		private void ShiftRowsInRange(Extent location5b, int nos)
		{
			// Runs only when this check returns true. Only entries whose columns lie entirely
			// inside the inserted area's columns move.
			if (FeatureFlags.atbg(7332))
			{
				for (int i = 0; i < base.InnerList.Count; i++)
				{
					HyperlinkModel dwdRow = (HyperlinkModel)base.InnerList[i];
					Extent selection = dwdRow.Target;
					if (location5b.ColumnStart <= selection.ColumnStart && location5b.ColumnEnd >= selection.ColumnEnd)
					{
						// Insertion at or above the start moves the whole range; insertion inside
						// it extends only the end. For rows 5 to 8 and nos 2: inserting at row 3
						// gives 7 to 10, at row 6 gives 5 to 10, and at row 9 leaves 5 to 8.
						if (location5b.RowStart <= selection.RowStart)
						{
							selection.RowStart += nos;
							selection.RowEnd = (selection.RowEnd + nos);
						}
						else if (location5b.RowStart <= selection.RowEnd)
						{
							selection.RowEnd = (selection.RowEnd + nos);
						}
						dwdRow.SetTarget(selection);
					}
				}
			}
		}

		private void ShiftColumnsInRange(Extent location5b, int nos)
		{
			// Unlike ShiftRowsInRange, this runs when the check returns false; otherwise it
			// follows the same rules with rows and columns swapped.
			if (FeatureFlags.atbg(7336))
			{
				return;
			}
			for (int i = 0; i < base.InnerList.Count; i++)
			{
				HyperlinkModel dwdRow = (HyperlinkModel)base.InnerList[i];
				Extent selection = dwdRow.Target;
				if (location5b.RowStart <= selection.RowStart && location5b.RowEnd >= selection.RowEnd)
				{
					if (location5b.ColumnStart <= selection.ColumnStart)
					{
						selection.ColumnStart += nos;
						selection.ColumnEnd = (selection.ColumnEnd + nos);
					}
					else if (location5b.ColumnStart <= selection.ColumnEnd)
					{
						selection.ColumnEnd = (selection.ColumnEnd + nos);
					}
					dwdRow.SetTarget(selection);
				}
			}
		}

		internal void PasteRanges(RangeCollection dwdRows, Extent location5b, Extent location5a)
		{
			// Runs only when this check returns true.
			if (FeatureFlags.atbg(7340))
			{
				// The count is read once, so when dwdRows is this collection, entries added during
				// the loop are not visited.
				int num = dwdRows.Count;
				for (int i = 0; i < num; i++)
				{
					HyperlinkModel dwdRow = dwdRows.GetRangeAt(i);
					// Only the part of each entry inside the source area is copied, at the same
					// offset from the destination's start. Source start (10, 2), overlap start
					// (12, 3) and destination start (20, 5) give a new range starting at (22, 6).
					object obj4 = RangeOperations.Intersect(dwdRow.Target, location5b);
					if (obj4 != null)
					{
						Extent data8 = (Extent)obj4;
						int num3 = data8.RowStart - location5b.RowStart;
						int num4 = data8.ColumnStart - location5b.ColumnStart;
						int nLeft = location5a.RowStart + num3;
						int nTop = location5a.ColumnStart + num4;
						// AddTextRange reapplies its prefix, visited and locked rules to the
						// copied address; the display text and screen tip are then copied when
						// set.
						int num6 = AddTextRange(nLeft, nTop, (data8.RowEnd - data8.RowStart) + 1, (data8.ColumnEnd - data8.ColumnStart) + 1, dwdRow.Address);
						if (dwdRow.TextToDisplay != null)
						{
							GetRangeAt(num6).SetTextToDisplay(dwdRow.TextToDisplay);
						}
						if (dwdRow.ScreenTip != null)
						{
							GetRangeAt(num6).SetScreenTip(dwdRow.ScreenTip);
						}
					}
				}
			}
		}

		internal void SplitRanges(RangeCollection dwdRows, int nStart, int nOffsetRow, int nNewRect)
		{
			if (FeatureFlags.atbg(7344))
			{
				// Runs only when this check returns true. The column window is nStart to nStart +
				// nNewRect - 1; each entry is clipped to it and moved so the window begins at
				// nOffsetRow. With nStart 4, nNewRect 3 and nOffsetRow 10, an entry on columns 5
				// to 9 becomes columns 11 to 12, rows unchanged.
				int num = nStart + nNewRect - 1;
				int num2 = dwdRows.Count;
				for (int i = 0; i < num2; i++)
				{
					HyperlinkModel dwdRow = dwdRows.GetRangeAt(i);
					Extent selection = dwdRow.Target;
					int num4 = (nStart > selection.ColumnStart) ? nStart : selection.ColumnStart;
					int num5 = (num < selection.ColumnEnd) ? num : selection.ColumnEnd;
					if (num4 <= num5)
					{
						int nOffsetRow2 = num4 - nStart;
						Extent location5d = new Extent();
						location5d.RowStart = selection.RowStart;
						location5d.RowEnd = selection.RowEnd;
						location5d.ColumnStart = nOffsetRow + nOffsetRow2;
						location5d.ColumnEnd = location5d.ColumnStart + (num5 - num4);
						HyperlinkModel data5 = new HyperlinkModel(this, location5d);
						// The new entry takes its details from the source through CopyDetailsFrom
						// and is appended without AddTextRange's rules.
						data5.CopyDetailsFrom(dwdRow);
						AddExisting(data5);
					}
				}
			}
		}

		internal void ParseBinaryRecord(byte[] buffData)
		{
			// Does nothing when this check returns true. A field that does not fit the buffer ends
			// the method without adding an entry; the bit 8 text below is the one exception and is
			// simply left out.
			if (FeatureFlags.atbg(7348))
			{
				return;
			}
			if (!HasBytes(buffData, 0, 32))
			{
				return;
			}
			// Fixed header: bytes 0-1 and 2-3 give the first and last rows as unsigned 16-bit
			// values, and bytes 4 and 6 the first and last columns; reversed columns are swapped.
			int nLeft = BitConverter.ToUInt16(buffData, 0);
			int num2 = BitConverter.ToUInt16(buffData, 2);
			int nTop = buffData[4];
			int num4 = buffData[6];
			if (num4 < nTop)
			{
				int num8 = num4;
				num4 = nTop;
				nTop = num8;
			}
			string text8 = null;
			// Bytes 28 to 31 hold flag bits; variable-length fields start at 32, in the order the
			// bits are tested below.
			int index = 28;
			byte[] destinationArray = new byte[4];
			Array.Copy(buffData, 28, destinationArray, 0, 4);
			index += 4;
			int num10;
			int num12;
			// Bit 16 (0x10): a character count that includes a terminator, then UTF-16 text later
			// used as display text. A count of 5 decodes 8 bytes (4 characters) and moves the
			// index past 10.
			if ((destinationArray[0] & 16) != 0)
			{
				if (!HasBytes(buffData, index, 4))
				{
					return;
				}
				num10 = BitConverter.ToInt32(buffData, index);
				index += 4;
				if (num10 < 1 || !HasBytes(buffData, index, 2L * num10))
				{
					return;
				}
				num12 = (num10 + num10) - 2;
				text8 = Encoding.Unicode.GetString(buffData, index, num12);
				index += num12 + 2;
			}
			// Bit 128 (0x80): a count followed by 2 × count bytes that are skipped, not read.
			if ((destinationArray[0] & 128) != 0)
			{
				if (!HasBytes(buffData, index, 4))
				{
					return;
				}
				num10 = BitConverter.ToInt32(buffData, index);
				if (num10 < 0 || !HasBytes(buffData, index, 4L + 2L * num10))
				{
					return;
				}
				index += 4 + num10 + num10;
			}
			string newValue = "";
			bool flag2;
			bool flag3;
			int num11;
			int num13;
			string str5;
			// Bit 1 (0x01): an address follows. Bit 1 of the second flag byte makes its count a
			// character count instead of a byte count, and also skips the block test below.
			if ((destinationArray[0] & 1) != 0)
			{
				flag2 = (destinationArray[1] & 1) != 0;
				flag3 = false;
				if (!flag2)
				{
					if (!HasBytes(buffData, index, 2))
					{
						return;
					}
					// Two bytes both equal to 3 hand the rest to ReadFileMoniker; otherwise 16
					// bytes are skipped before a plain counted string.
					if ((buffData[index] == 3) && (buffData[index + 1] == 3))
					{
						newValue = this.ReadFileMoniker(buffData, ref index);
						if (newValue == null)
						{
							return;
						}
						flag3 = true;
					}
					else
					{
						index += 16;
					}
				}
				if (!flag3)
				{
					if (!HasBytes(buffData, index, 4))
					{
						return;
					}
					num10 = BitConverter.ToInt32(buffData, index);
					index += 4;
					// Character counts double into bytes: with flag2 and a count of 6, 12 bytes
					// are needed, 10 are decoded as 5 characters, and the index moves past all 12.
					// Text after the first NUL is cut off.
					long byteCount = flag2 ? 2L * num10 : num10;
					if (byteCount < 2 || !HasBytes(buffData, index, byteCount))
					{
						return;
					}
					num12 = num10 - 2;
					if (flag2)
					{
						num12 += num10;
					}
					newValue = Encoding.Unicode.GetString(buffData, index, num12);
					num11 = newValue.IndexOf('\0');
					if (num11 != -1)
					{
						newValue = newValue.Substring(0, num11);
					}
					index += num12 + 2;
				}
				// Bit 8 (0x08): a further counted UTF-16 string, joined to the address with a
				// fixed separator.
				if ((destinationArray[0] & 8) != 0 && HasBytes(buffData, index, 4))
				{
					num13 = BitConverter.ToInt32(buffData, index);
					if (num13 >= 1 && HasBytes(buffData, index, 4L + 2L * num13))
					{
						index += 4;
						str5 = Encoding.Unicode.GetString(buffData, index, (num13 - 1) * 2);
						newValue = newValue + FeatureFlags.atbh(221616) + str5;
					}
				}
			}
			else if (index < buffData.Length)
			{
				if (!HasBytes(buffData, index, 4))
				{
					return;
				}
				num10 = BitConverter.ToInt32(buffData, index);
				index += 4;
				if (num10 < 1 || !HasBytes(buffData, index, 2L * num10 - 2))
				{
					return;
				}
				num12 = (num10 + num10) - 2;
				newValue = Encoding.Unicode.GetString(buffData, index, num12);
			}
			// Width and height count both ends, so rows 3 to 5 give 3; InsertRange chooses how to
			// build the entry from the decoded address.
			int key = this.InsertRange(nLeft, nTop, ((num2 - nLeft) + 1), ((num4 - nTop) + 1), newValue);
			// When non-empty, the bit 16 text replaces the display text that InsertRange set.
			if (text8 != null && text8 != "")
			{
				this.GetRangeAt(key).AssignDisplayText(text8);
			}
		}

		/// <summary>
		/// Reads a block that starts at the two marker bytes: 16 skipped bytes, a 16-bit repeat
		/// count, then a 32-bit length and that many code-page bytes including a terminator.
		/// Returns null when any part does not fit, and the caller then adds no entry.
		/// </summary>
		private string ReadFileMoniker(byte[] buffData, ref int nOffset)
		{
			if (!HasBytes(buffData, nOffset, 22))
			{
				return null;
			}
			nOffset += 16;
			int num2 = BitConverter.ToInt16(buffData, nOffset);
			nOffset += 2;
			int num3 = BitConverter.ToInt32(buffData, nOffset);
			nOffset += 4;
			// Requiring num3 + 28 bytes past the length field covers the text, the 24 bytes
			// skipped after it, and the 4-byte size read there.
			if (num3 < 1 || !HasBytes(buffData, nOffset, (long)num3 + 28))
			{
				return null;
			}
			// Encoding.Default decodes the text without its terminator; a positive repeat count
			// puts a fixed text in front that many times, and zero or negative adds nothing.
			string str = Encoding.Default.GetString(buffData, nOffset, num3 - 1);
			if (num2 > 0)
			{
				StringBuilder builder = new StringBuilder();
				for (int num5 = 0; num5 < num2; num5++)
				{
					builder.Append(FeatureFlags.atbh(221622));
				}
				str = builder.ToString() + str;
			}
			nOffset += num3 + 24;
			int num4 = BitConverter.ToInt32(buffData, nOffset);
			if (num4 < 0 || !HasBytes(buffData, nOffset, 4L + num4))
			{
				return null;
			}
			// A non-zero size means a UTF-16 form follows, with its byte count at +4 and its text
			// at +10; it replaces the text read above.
			if (num4 != 0)
			{
				if (!HasBytes(buffData, nOffset, 10))
				{
					return null;
				}
				num3 = BitConverter.ToInt32(buffData, nOffset + 4);
				if (num3 < 0 || !HasBytes(buffData, nOffset + 10, num3))
				{
					return null;
				}
				str = Encoding.Unicode.GetString(buffData, nOffset + 10, num3);
			}
			// nOffset ends just past the size field and the block it counts, whether or not that
			// block was decoded.
			nOffset += 4 + num4;
			return str;
		}

		private static bool HasBytes(byte[] buffer, int offset, long count)
		{
			// Offset and count are checked separately and compared with Length - offset, so no sum
			// is formed. count is a long, so callers can pass 2L * n. With offset 30, count 4 and
			// a 32-byte buffer, the check fails because only 2 bytes remain.
			return offset >= 0 && count >= 0 && offset <= buffer.Length && count <= buffer.Length - offset;
		}

	}
}
