/*
 * Keeps the chart windows of one sheet in a CollectionBase list and gives the sheet, its readers
 * and its painters ways to add, find, remove and export them. AddWindow and AddCustomWindow append
 * a new window to the list and register its chart object in the sheet's link list.
 * RemoveDeletedWindows also changes both lists, while RemoveWindowAt changes only one of them,
 * chosen by the sheet kind. The export and scan methods walk every window's series cells and pass
 * each byte payload they find (name data, values, categories, bubble sizes) to one PayloadCodec
 * routine, in that fixed order. The static predicates sort ActionCode kinds into fixed groups and
 * compare two kinds against those groups.
 */
using System;
using System.Collections;
namespace App.Windows
{
	using Serialization2 = global::Serialization2;
	/// <summary>
	/// A list of the windows that belong to one sheet. The sheet stored by the constructor decides
	/// whether layouts come from the caller or from constants, which list a removal touches, and
	/// which book the codec calls receive.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	[System.Reflection.DefaultMember("Item")]
	public class WindowCollection : System.Collections.CollectionBase
	{
		/// <summary>
		/// Stores the owning sheet. Every add, remove and export method later reads it for its
		/// Kind, for its link list from EnsureLinks, or for the Book it passes to the codec.
		/// </summary>
		internal WindowCollection(global::Spreadsheet3.Sheet owner)
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
			sheet = owner;
		}

		/// <summary>
		/// Returns the sheet given to the constructor.
		/// </summary>
		internal global::Spreadsheet3.Sheet Owner()
		{
			return sheet;
		}

		/// <summary>
		/// Adds a window and registers its GetChartObject() with the sheet's link list. The return value is
		/// the new index, Count - 1, because the window is appended last. On a Fixed sheet the
		/// arguments are ignored: AddWindow(k, 10, 20, 30, 40) gets left 0, top 0, bottom 900 and
		/// right 600.
		/// </summary>
		public int AddWindow(ckw.ActionCode kind, int top, int left, int bottom, int right)
		{
			bpr.ChartModel2 window = null;
			// The window is created and appended only when the atbg check returns false. It is
			// added to InnerList before anything else, so Count - 1 is its index for both return
			// statements.
			if (!Config2.FeatureFlags.atbg(5344))
			{
				window = new bpr.ChartModel2(sheet, kind);
				InnerList.Add(window);
				// Registers the chart object in the sheet's link list, so the window also appears
				// there and not only in this list.
				sheet.EnsureLinks().Add(window.GetChartObject());
				// Only a non-Fixed sheet takes the caller's bounds. A Fixed sheet falls through to
				// the constant layout below.
				if (sheet.Kind() != agc.ChunkKind.Fixed)
				{
					// The arguments go to the anchor setters in this order: left to spacing, top
					// to left margin, bottom to right margin and right to offset. For AddWindow(k,
					// 10, 20, 30, 40) that gives spacing 20, left margin 10, right margin 30 and
					// offset 40.
					window.GetChartObject().GetLayout().GetAnchor().SetMode(0);
					window.GetChartObject().GetLayout().GetAnchor().SetSpacing(left);
					window.GetChartObject().GetLayout().GetAnchor().SetLeftMargin(top);
					window.GetChartObject().GetLayout().GetAnchor().SetRightMargin(bottom);
					window.GetChartObject().GetLayout().GetAnchor().SetOffset(right);
					return base.Count - 1;
				}
				// On a Fixed sheet the constant offset is set after the if block. Both paths end
				// by returning the same index.
				window.GetChartObject().GetLayout().GetAnchor().SetMode(0);
				window.GetChartObject().GetLayout().GetAnchor().SetSpacing(0);
				window.GetChartObject().GetLayout().GetAnchor().SetLeftMargin(0);
				window.GetChartObject().GetLayout().GetAnchor().SetRightMargin(900);
			}
			window.GetChartObject().GetLayout().GetAnchor().SetOffset(600);
			return base.Count - 1;
		}

		/// <summary>
		/// Same as AddWindow, except that a non-Fixed sheet hands the bounds to SetEdges in parameter
		/// order. A Fixed sheet gets the same 0, 0, 900, 600 defaults.
		/// </summary>
		public int AddCustomWindow(ckw.ActionCode kind, int top, int left, int bottom, int right)
		{
			bpr.ChartModel2 window = null;
			// Creation, appending and link registration work as in AddWindow, with the atbg check
			// using its own number here.
			if (!Config2.FeatureFlags.atbg(5348))
			{
				window = new bpr.ChartModel2(sheet, kind);
				InnerList.Add(window);
				sheet.EnsureLinks().Add(window.GetChartObject());
				if (sheet.Kind() != agc.ChunkKind.Fixed)
				{
					// SetEdges receives the four bounds unchanged. AddCustomWindow(k, 10, 20, 30,
					// 40) therefore passes 10, 20, 30 and 40 in that order, whereas AddWindow
					// routes left to the spacing first.
					window.GetChartObject().SetEdges(top, left, bottom, right);
					return base.Count - 1;
				}
				// On a Fixed sheet the mode and spacing are set inside the block, and the margins
				// and offset after it. The result is the same constant layout that AddWindow
				// gives.
				window.GetChartObject().GetLayout().GetAnchor().SetMode(0);
				window.GetChartObject().GetLayout().GetAnchor().SetSpacing(0);
			}
			window.GetChartObject().GetLayout().GetAnchor().SetLeftMargin(0);
			window.GetChartObject().GetLayout().GetAnchor().SetRightMargin(900);
			window.GetChartObject().GetLayout().GetAnchor().SetOffset(600);
			return base.Count - 1;
		}

		/// <summary>
		/// Indexes InnerList directly and casts the item. An index below 0, or equal to or above
		/// Count, throws ArgumentOutOfRangeException from the underlying ArrayList.
		/// </summary>
		public bpr.ChartModel2 GetWindowAt(int index)
		{
			return (bpr.ChartModel2)InnerList[index];
		}

		/// <summary>
		/// Gives the same result and throws the same exceptions as GetWindowAt.
		/// </summary>
		internal bpr.ChartModel2 GetAt(int index)
		{
			return GetWindowAt(index);
		}

		// The readers, painters and sheet code reach the methods of this list under these names
		// as well.
		internal void Add(bpr.ChartModel2 window) { AppendWindow(window); }
		internal void CollectReferences(System.Collections.SortedList list) { FillSortedList(list); }
		internal void MarkUsed(bool[] flags) { FillFlagArray(flags); }
		/// <summary>
		/// ShiftRows goes to the WriteRangeA export. ShiftColumns and AdjustColumns both go to the
		/// WriteRangeB export with identical arguments.
		/// </summary>
		internal void ShiftRows(int start, int end, global::Spreadsheet3.Sheet target, bool option) { ExportPageSet(start, end, target, option); }
		internal void ShiftColumns(int start, int end, global::Spreadsheet3.Sheet target, bool option) { ExportPageSetCompact(start, end, target, option); }
		internal void AdjustColumns(int start, int end, global::Spreadsheet3.Sheet target, bool option) { ExportPageSetCompact(start, end, target, option); }

		/// <summary>
		/// Scans the windows in list order and returns the first one whose chart title equals name.
		/// It returns null when the list is empty or nothing matches.
		/// </summary>
		public bpr.ChartModel2 FindWindowByName(string name)
		{
			int num = 0;
			while (num < Count)
			{
				bpr.ChartModel2 window = GetWindowAt(num);
				string windowName = window.GetChartTitle();
				// A window with a null title never matches, so a null name finds nothing even when
				// such windows exist. The comparison is the ordinal string equality of the ==
				// operator.
				if (windowName != null && windowName == name)
				{
					return window;
				}
				num++;
			}
			return null;
		}

		/// <summary>
		/// Unlike the export methods, this runs only when the check returns true. It calls RefreshCache on
		/// each slot that holds a payload.
		/// </summary>
		internal void ClearCachedData()
		{
			if (Config2.FeatureFlags.atbg(5352))
			{
				// Walks each window and each of its series cells. The finally block disposes the
				// enumerator only when it implements IDisposable, just as foreach does.
				System.Collections.IEnumerator enumerator = GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						// Each series item is cast to ae.Cell by foreach. An item of another type
						// throws InvalidCastException partway through the walk.
						foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
						{
							// Both the accessor and its imethod_4 payload must be non-null. A cell
							// that lacks, for example, bubble sizes simply skips that step and
							// goes on to the next part.
							if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
							{
								cell.GetValues().RefreshCache();
							}
							if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
							{
								cell.GetCategories().RefreshCache();
							}
							if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
							{
								cell.GetBubbleSizes().RefreshCache();
							}
						}
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Sends every payload of every series cell to WriteRangeA with the given range, target and
		/// option. The arguments after them are always 0, 0, -1 and -1. The whole walk is skipped
		/// when the atbg check returns true.
		/// </summary>
		internal void ExportPageSet(int start, int end, global::Spreadsheet3.Sheet target, bool option)
		{
			if (Config2.FeatureFlags.atbg(5356))
			{
				return;
			}
			// array only holds the payload currently being written. Nothing reads it after the
			// call, and each branch assigns it again.
			byte[] array = null;
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
					{
						// Name data is written only when it is a byte array. Any other object, or
						// null, is skipped without error.
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							// A cell can cause up to four writes, in the order name data, values,
							// categories, bubble sizes. Two series with only values and categories
							// give four WriteRangeA calls.
							Serialization2.PayloadCodec.WriteRangeA(target, option, start, end, 0, 0, -1, -1, array);
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							Serialization2.PayloadCodec.WriteRangeA(target, option, start, end, 0, 0, -1, -1, array);
							// This follows the write, so WriteRangeA has received the values
							// payload before imethod_3(null) runs. The call happens only when
							// imethod_2 is non-null and imethod_0 returns true.
							if (cell.GetValues().imethod_2() != null && cell.GetValues().imethod_0())
							{
								cell.GetValues().imethod_3(null);
							}
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							Serialization2.PayloadCodec.WriteRangeA(target, option, start, end, 0, 0, -1, -1, array);
							// The categories part gets the same conditional imethod_3(null) step
							// after its write. The bubble sizes below get no such step.
							if (cell.GetCategories().imethod_2() != null && cell.GetCategories().imethod_0())
							{
								cell.GetCategories().imethod_3(null);
							}
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							Serialization2.PayloadCodec.WriteRangeA(target, option, start, end, 0, 0, -1, -1, array);
						}
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		internal void ReserveSlots(WindowCollection source, int first, int second, int third)
		{
		}

		/// <summary>
		/// Walks the payloads in the same order as ExportPageSet but writes through WriteRangeB. It
		/// has no imethod_3 step on any part, so no part is changed after being written. A true
		/// atbg check skips everything.
		/// </summary>
		internal void ExportPageSetCompact(int start, int end, global::Spreadsheet3.Sheet target, bool option)
		{
			if (Config2.FeatureFlags.atbg(5360))
			{
				return;
			}
			byte[] array = null;
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
					{
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							// The fixed arguments 0, 0, -1 and -1 follow the range, as in
							// ExportPageSet.
							Serialization2.PayloadCodec.WriteRangeB(target, option, start, end, 0, 0, -1, -1, array);
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							Serialization2.PayloadCodec.WriteRangeB(target, option, start, end, 0, 0, -1, -1, array);
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							Serialization2.PayloadCodec.WriteRangeB(target, option, start, end, 0, 0, -1, -1, array);
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							Serialization2.PayloadCodec.WriteRangeB(target, option, start, end, 0, 0, -1, -1, array);
						}
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Hands each payload to DispatchSegmentWrite together with the extent, index, bounds,
		/// target and option. The trailing arguments are always -1, -1, 0, 0, 0 and 0. A true atbg
		/// check skips the walk.
		/// </summary>
		internal void ExportPageSetToStream(Geometry3.Extent extent, int index, acx.BoundsSource bounds, global::Spreadsheet3.Sheet target, bool option)
		{
			if (Config2.FeatureFlags.atbg(5364))
			{
				return;
			}
			byte[] array = null;
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
					{
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							Serialization2.PayloadCodec.DispatchSegmentWrite(extent, index, bounds, target, option, array, -1, -1, 0, 0, 0, 0);
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							Serialization2.PayloadCodec.DispatchSegmentWrite(extent, index, bounds, target, option, array, -1, -1, 0, 0, 0, 0);
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							Serialization2.PayloadCodec.DispatchSegmentWrite(extent, index, bounds, target, option, array, -1, -1, 0, 0, 0, 0);
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							Serialization2.PayloadCodec.DispatchSegmentWrite(extent, index, bounds, target, option, array, -1, -1, 0, 0, 0, 0);
						}
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Passes each payload, the table and the sheet's book to WriteHashtable. The arguments -1
		/// and -1 are fixed. A true atbg check skips the walk.
		/// </summary>
		internal void ExportPageSetToTable(System.Collections.Hashtable table)
		{
			if (Config2.FeatureFlags.atbg(5368))
			{
				return;
			}
			byte[] array = null;
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
					{
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							// sheet.Book() is called again for every payload, not once for the
							// whole walk.
							Serialization2.PayloadCodec.WriteHashtable(array, -1, -1, table, sheet.Book());
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							Serialization2.PayloadCodec.WriteHashtable(array, -1, -1, table, sheet.Book());
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							Serialization2.PayloadCodec.WriteHashtable(array, -1, -1, table, sheet.Book());
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							Serialization2.PayloadCodec.WriteHashtable(array, -1, -1, table, sheet.Book());
						}
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns true as soon as ReadBytesInto reports a match for value on any payload. It
		/// checks in window order and, inside each cell, in the order name data, values,
		/// categories, bubble sizes. This method runs with no atbg check.
		/// </summary>
		internal bool ContainsMatch(int value)
		{
			byte[] array = null;
			// foreach casts every list item to ChartModel2. A foreign object added through the
			// IList interface of CollectionBase would throw InvalidCastException here.
			foreach (bpr.ChartModel2 window in this)
			{
				System.Collections.IEnumerator enumerator = window.GetSeriesCollection().GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						ae.Cell cell = (ae.Cell)enumerator.Current;
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							// An early return leaves the loop. The finally block still disposes
							// the series enumerator when it implements IDisposable.
							if (Serialization2.PayloadCodec.ReadBytesInto(array, -1, -1, value, sheet.Book()))
							{
								return true;
							}
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							if (Serialization2.PayloadCodec.ReadBytesInto(array, -1, -1, value, sheet.Book()))
							{
								return true;
							}
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							if (Serialization2.PayloadCodec.ReadBytesInto(array, -1, -1, value, sheet.Book()))
							{
								return true;
							}
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							if (Serialization2.PayloadCodec.ReadBytesInto(array, -1, -1, value, sheet.Book()))
							{
								return true;
							}
						}
					}
				}
				finally
				{
					System.IDisposable disposable = enumerator as System.IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
			}
			// Reached only when no payload matched, which includes an empty list and windows that
			// have no series.
			bool result = false;
			return result;
		}

		/// <summary>
		/// Passes each payload, the list and the book to WriteSortedList in the usual order. It has
		/// no atbg check, and the returned value is false in every case, so callers learn nothing
		/// from it.
		/// </summary>
		internal bool FillSortedList(System.Collections.SortedList list)
		{
			byte[] array = null;
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
					{
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							Serialization2.PayloadCodec.WriteSortedList(array, -1, -1, list, sheet.Book());
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							Serialization2.PayloadCodec.WriteSortedList(array, -1, -1, list, sheet.Book());
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							Serialization2.PayloadCodec.WriteSortedList(array, -1, -1, list, sheet.Book());
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							Serialization2.PayloadCodec.WriteSortedList(array, -1, -1, list, sheet.Book());
						}
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			bool result = false;
			return result;
		}

		/// <summary>
		/// Like FillSortedList, but each payload goes to WriteBoolArray with the flags array. It
		/// also returns false in every case.
		/// </summary>
		internal bool FillFlagArray(bool[] flags)
		{
			byte[] array = null;
			System.Collections.IEnumerator enumerator = GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					foreach (ae.Cell cell in ((bpr.ChartModel2)enumerator.Current).GetSeriesCollection())
					{
						object obj = cell.GetNameData();
						if (obj != null && obj is byte[])
						{
							array = (byte[])obj;
							Serialization2.PayloadCodec.WriteBoolArray(array, -1, -1, flags, sheet.Book());
						}
						if (cell.GetValues() != null && cell.GetValues().imethod_4() != null)
						{
							array = cell.GetValues().imethod_4();
							Serialization2.PayloadCodec.WriteBoolArray(array, -1, -1, flags, sheet.Book());
						}
						if (cell.GetCategories() != null && cell.GetCategories().imethod_4() != null)
						{
							array = cell.GetCategories().imethod_4();
							Serialization2.PayloadCodec.WriteBoolArray(array, -1, -1, flags, sheet.Book());
						}
						if (cell.GetBubbleSizes() != null && cell.GetBubbleSizes().imethod_4() != null)
						{
							array = cell.GetBubbleSizes().imethod_4();
							Serialization2.PayloadCodec.WriteBoolArray(array, -1, -1, flags, sheet.Book());
						}
					}
				}
			}
			finally
			{
				System.IDisposable disposable = enumerator as System.IDisposable;
				if (disposable != null)
				{
					disposable.Dispose();
				}
			}
			bool result = false;
			return result;
		}

		/// <summary>
		/// Adds to InnerList only. Unlike AddWindow, it creates nothing and does not register a
		/// chart object in the sheet's link list.
		/// </summary>
		internal void AppendWindow(bpr.ChartModel2 window)
		{
			InnerList.Add(window);
		}

		/// <summary>
		/// ArrayList.Remove drops the first item equal to window and does nothing when none is
		/// found. The sheet's link list is not touched.
		/// </summary>
		internal void RemoveWindow(bpr.ChartModel2 window)
		{
			InnerList.Remove(window);
		}

		/// <summary>
		/// GetWindowAt runs first, so an invalid index throws before either list changes.
		/// </summary>
		public void RemoveWindowAt(int index)
		{
			bpr.ChartModel2 window = GetWindowAt(index);
			// On a Shared sheet only the chart object leaves the link list, and the window stays
			// in this list. On other sheet kinds the window leaves this list and its link entry
			// stays.
			if (sheet.Kind() == agc.ChunkKind.Shared)
			{
				sheet.EnsureLinks().RemoveShape(window.GetChartObject());
			}
			else
			{
				InnerList.RemoveAt(index);
			}
		}

		/// <summary>
		/// Empties this list only. Link entries registered by the add methods remain on the sheet.
		/// </summary>
		internal void ClearWindows()
		{
			InnerList.Clear();
		}

		/// <summary>
		/// Does nothing when this list is empty, even if the link list holds window entries.
		/// Otherwise it empties this list and removes every link entry whose kind is Window.
		/// </summary>
		public void RemoveDeletedWindows()
		{
			if (Count > 0)
			{
				InnerList.Clear();
				int num = 0;
				// Count is read again on each pass because removals shrink the link list.
				while (num < sheet.EnsureLinks().Count)
				{
					bwf.DrawingObject drawing = sheet.EnsureLinks().GetAt(num);
					if (drawing.GetKind() == bwq.ItemKind.Window)
					{
						sheet.EnsureLinks().RemoveShape(drawing);
						// After a removal the next entry moves down into the same index, so num
						// steps back before the increment. With links [Window, Other], index 0 is
						// removed, num goes back to 0 and Other is then checked and kept.
						num--;
					}
					num++;
				}
			}
		}

		/// <summary>
		/// True for 39 of the codes: 3–5, 9–11, 13, 17–34, 43, 45, 48, 50–56 and 69–72.
		/// IsAssignableKind uses it to reject its first argument.
		/// </summary>
		internal static bool IsSpecialKind(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code3:
			case ckw.ActionCode.Code4:
			case ckw.ActionCode.Code5:
			case ckw.ActionCode.Code9:
			case ckw.ActionCode.Code10:
			case ckw.ActionCode.Code11:
			case ckw.ActionCode.Code13:
			case ckw.ActionCode.Code17:
			case ckw.ActionCode.Code18:
			case ckw.ActionCode.Code19:
			case ckw.ActionCode.Code20:
			case ckw.ActionCode.Code21:
			case ckw.ActionCode.Code22:
			case ckw.ActionCode.Code23:
			case ckw.ActionCode.Code24:
			case ckw.ActionCode.Code25:
			case ckw.ActionCode.Code26:
			case ckw.ActionCode.Code27:
			case ckw.ActionCode.Code28:
			case ckw.ActionCode.Code29:
			case ckw.ActionCode.Code30:
			case ckw.ActionCode.Code31:
			case ckw.ActionCode.Code32:
			case ckw.ActionCode.Code33:
			case ckw.ActionCode.Code34:
			case ckw.ActionCode.Code43:
			case ckw.ActionCode.Code45:
			case ckw.ActionCode.Code48:
			case ckw.ActionCode.Code50:
			case ckw.ActionCode.Code51:
			case ckw.ActionCode.Code52:
			case ckw.ActionCode.Code53:
			case ckw.ActionCode.Code54:
			case ckw.ActionCode.Code55:
			case ckw.ActionCode.Code56:
			case ckw.ActionCode.Code69:
			case ckw.ActionCode.Code70:
			case ckw.ActionCode.Code71:
			case ckw.ActionCode.Code72:
				return true;
			}
			return false;
		}

		/// <summary>
		/// When the atbg check returns false, two kinds are compatible if they are equal or fall in
		/// the same block. The blocks are 0–5, 6–11, 12–13, 14–20, 21–27, 28–34, 35–36, 37–43,
		/// 44–49, 50–56, 57–59, 60–64, 65–68 and 69–72.
		/// </summary>
		internal static bool IsCompatibleKind(ckw.ActionCode first, ckw.ActionCode second)
		{
			if (Config2.FeatureFlags.atbg(5372))
			{
				return false;
			}
			// Equal kinds return true here, before any block test. This includes kinds outside
			// 0–72, which otherwise fall to the final false.
			if (first == second)
			{
				return true;
			}
			// Each case tests second against the block containing first. Code2 with Code5 returns
			// true through IsInRange0To5, and Code5 with Code6 returns false. Because the blocks
			// do not overlap, swapping the arguments gives the same answer.
			switch (first)
			{
			case ckw.ActionCode.Code0:
			case ckw.ActionCode.Code1:
			case ckw.ActionCode.Code2:
			case ckw.ActionCode.Code3:
			case ckw.ActionCode.Code4:
			case ckw.ActionCode.Code5:
				return IsInRange0To5(second);
			case ckw.ActionCode.Code6:
			case ckw.ActionCode.Code7:
			case ckw.ActionCode.Code8:
			case ckw.ActionCode.Code9:
			case ckw.ActionCode.Code10:
			case ckw.ActionCode.Code11:
				return IsInRange6To11(second);
			case ckw.ActionCode.Code12:
			case ckw.ActionCode.Code13:
				return IsInRange12Or13(second);
			case ckw.ActionCode.Code14:
			case ckw.ActionCode.Code15:
			case ckw.ActionCode.Code16:
			case ckw.ActionCode.Code17:
			case ckw.ActionCode.Code18:
			case ckw.ActionCode.Code19:
			case ckw.ActionCode.Code20:
				switch (second)
				{
				case ckw.ActionCode.Code14:
				case ckw.ActionCode.Code15:
				case ckw.ActionCode.Code16:
				case ckw.ActionCode.Code17:
				case ckw.ActionCode.Code18:
				case ckw.ActionCode.Code19:
				case ckw.ActionCode.Code20:
					return true;
				}
				return false;
			case ckw.ActionCode.Code21:
			case ckw.ActionCode.Code22:
			case ckw.ActionCode.Code23:
			case ckw.ActionCode.Code24:
			case ckw.ActionCode.Code25:
			case ckw.ActionCode.Code26:
			case ckw.ActionCode.Code27:
				switch (second)
				{
				case ckw.ActionCode.Code21:
				case ckw.ActionCode.Code22:
				case ckw.ActionCode.Code23:
				case ckw.ActionCode.Code24:
				case ckw.ActionCode.Code25:
				case ckw.ActionCode.Code26:
				case ckw.ActionCode.Code27:
					return true;
				}
				return false;
			case ckw.ActionCode.Code28:
			case ckw.ActionCode.Code29:
			case ckw.ActionCode.Code30:
			case ckw.ActionCode.Code31:
			case ckw.ActionCode.Code32:
			case ckw.ActionCode.Code33:
			case ckw.ActionCode.Code34:
				switch (second)
				{
				case ckw.ActionCode.Code28:
				case ckw.ActionCode.Code29:
				case ckw.ActionCode.Code30:
				case ckw.ActionCode.Code31:
				case ckw.ActionCode.Code32:
				case ckw.ActionCode.Code33:
				case ckw.ActionCode.Code34:
					return true;
				}
				return false;
			case ckw.ActionCode.Code35:
			case ckw.ActionCode.Code36:
				return IsInRange35Or36(second);
			case ckw.ActionCode.Code37:
			case ckw.ActionCode.Code38:
			case ckw.ActionCode.Code39:
			case ckw.ActionCode.Code40:
			case ckw.ActionCode.Code41:
			case ckw.ActionCode.Code42:
			case ckw.ActionCode.Code43:
				return IsInRange37To43(second);
			case ckw.ActionCode.Code44:
			case ckw.ActionCode.Code45:
			case ckw.ActionCode.Code46:
			case ckw.ActionCode.Code47:
			case ckw.ActionCode.Code48:
			case ckw.ActionCode.Code49:
				return IsInRange44To49(second);
			case ckw.ActionCode.Code50:
			case ckw.ActionCode.Code51:
			case ckw.ActionCode.Code52:
			case ckw.ActionCode.Code53:
			case ckw.ActionCode.Code54:
			case ckw.ActionCode.Code55:
			case ckw.ActionCode.Code56:
				switch (second)
				{
				case ckw.ActionCode.Code50:
				case ckw.ActionCode.Code51:
				case ckw.ActionCode.Code52:
				case ckw.ActionCode.Code53:
				case ckw.ActionCode.Code54:
				case ckw.ActionCode.Code55:
				case ckw.ActionCode.Code56:
					return true;
				}
				return false;
			case ckw.ActionCode.Code57:
			case ckw.ActionCode.Code58:
			case ckw.ActionCode.Code59:
				return IsInRange57To59(second);
			case ckw.ActionCode.Code60:
			case ckw.ActionCode.Code61:
			case ckw.ActionCode.Code62:
			case ckw.ActionCode.Code63:
			case ckw.ActionCode.Code64:
				return IsInRange60To64(second);
			case ckw.ActionCode.Code65:
			case ckw.ActionCode.Code66:
			case ckw.ActionCode.Code67:
			case ckw.ActionCode.Code68:
				return IsInRange65To68(second);
			case ckw.ActionCode.Code69:
			case ckw.ActionCode.Code70:
			case ckw.ActionCode.Code71:
			case ckw.ActionCode.Code72:
				return IsInRange69To72(second);
			}
			return false;
		}

		/// <summary>
		/// Assignability uses coarser groups than IsCompatibleKind. The groups are {0–2, 14–16,
		/// 37–42, 60–64}, {6–8}, {35–36}, {44, 46, 49}, {57–58} and {59}, and any other non-special
		/// first kind returns false.
		/// </summary>
		internal static bool IsAssignableKind(ckw.ActionCode first, ckw.ActionCode second)
		{
			if (Config2.FeatureFlags.atbg(5376))
			{
				return false;
			}
			// The equality test comes before the special-kind check, so IsAssignableKind(Code3,
			// Code3) returns true, while IsAssignableKind(Code3, Code0) throws.
			if (first == second)
			{
				return true;
			}
			// A first kind that IsSpecialKind accepts throws ArgumentException. Its message text
			// comes from atbh.
			if (IsSpecialKind(first) || IsSpecialKind(first))
			{
				throw new System.ArgumentException(Config2.FeatureFlags.atbh(193390));
			}
			// Code1 with Code15 returns true because both are in the first group, while Code6 with
			// Code14 returns false. Code47 is not special and has no case, so it returns false
			// unless both kinds are equal.
			switch (first)
			{
			case ckw.ActionCode.Code0:
			case ckw.ActionCode.Code1:
			case ckw.ActionCode.Code2:
			case ckw.ActionCode.Code14:
			case ckw.ActionCode.Code15:
			case ckw.ActionCode.Code16:
			case ckw.ActionCode.Code37:
			case ckw.ActionCode.Code38:
			case ckw.ActionCode.Code39:
			case ckw.ActionCode.Code40:
			case ckw.ActionCode.Code41:
			case ckw.ActionCode.Code42:
			case ckw.ActionCode.Code60:
			case ckw.ActionCode.Code61:
			case ckw.ActionCode.Code62:
			case ckw.ActionCode.Code63:
			case ckw.ActionCode.Code64:
				switch (second)
				{
				case ckw.ActionCode.Code0:
				case ckw.ActionCode.Code1:
				case ckw.ActionCode.Code2:
				case ckw.ActionCode.Code14:
				case ckw.ActionCode.Code15:
				case ckw.ActionCode.Code16:
				case ckw.ActionCode.Code37:
				case ckw.ActionCode.Code38:
				case ckw.ActionCode.Code39:
				case ckw.ActionCode.Code40:
				case ckw.ActionCode.Code41:
				case ckw.ActionCode.Code42:
				case ckw.ActionCode.Code60:
				case ckw.ActionCode.Code61:
				case ckw.ActionCode.Code62:
				case ckw.ActionCode.Code63:
				case ckw.ActionCode.Code64:
					return true;
				}
				return false;
			case ckw.ActionCode.Code6:
			case ckw.ActionCode.Code7:
			case ckw.ActionCode.Code8:
				switch (second)
				{
				case ckw.ActionCode.Code6:
				case ckw.ActionCode.Code7:
				case ckw.ActionCode.Code8:
					return true;
				}
				return false;
			case ckw.ActionCode.Code35:
			case ckw.ActionCode.Code36:
				return IsInRange35Or36(second);
			case ckw.ActionCode.Code44:
			case ckw.ActionCode.Code46:
			case ckw.ActionCode.Code49:
				switch (second)
				{
				case ckw.ActionCode.Code44:
				case ckw.ActionCode.Code46:
				case ckw.ActionCode.Code49:
					return true;
				}
				return false;
			case ckw.ActionCode.Code57:
			case ckw.ActionCode.Code58:
				switch (second)
				{
				case ckw.ActionCode.Code57:
				case ckw.ActionCode.Code58:
					return true;
				}
				return false;
			// Code59 forms a group on its own, so only another Code59 matches it. That case was
			// already caught by the equality test above.
			case ckw.ActionCode.Code59:
				return second == ckw.ActionCode.Code59;
			}
			return false;
		}

		/// <summary>
		/// True for codes 44 through 49. IsCompatibleKind uses it for the block that starts at
		/// Code44.
		/// </summary>
		internal static bool IsInRange44To49(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code44:
			case ckw.ActionCode.Code45:
			case ckw.ActionCode.Code46:
			case ckw.ActionCode.Code47:
			case ckw.ActionCode.Code48:
			case ckw.ActionCode.Code49:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// The reverse of a membership test. It is false only for 35, 36 and 44–49, and true for
		/// every other kind, including values outside 0–72.
		/// </summary>
		internal static bool IsNotPairedKind(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code35:
			case ckw.ActionCode.Code36:
			case ckw.ActionCode.Code44:
			case ckw.ActionCode.Code45:
			case ckw.ActionCode.Code46:
			case ckw.ActionCode.Code47:
			case ckw.ActionCode.Code48:
			case ckw.ActionCode.Code49:
				return false;
			}
			return true;
		}

		/// <summary>
		/// True for codes 69 through 72, which form the last block in IsCompatibleKind.
		/// </summary>
		internal static bool IsInRange69To72(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code69:
			case ckw.ActionCode.Code70:
			case ckw.ActionCode.Code71:
			case ckw.ActionCode.Code72:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for 3, 17, 27, 34, 43, 56 and 69–72. Of these, 27, 34, 43 and 56 are the highest
		/// codes of their IsCompatibleKind blocks, while 3 and 17 are not.
		/// </summary>
		internal static bool IsLeafKind(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code3:
			case ckw.ActionCode.Code17:
			case ckw.ActionCode.Code27:
			case ckw.ActionCode.Code34:
			case ckw.ActionCode.Code43:
			case ckw.ActionCode.Code56:
			case ckw.ActionCode.Code69:
			case ckw.ActionCode.Code70:
			case ckw.ActionCode.Code71:
			case ckw.ActionCode.Code72:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for the two blocks 6–11 and 14–20. Codes 12 and 13 between them are excluded.
		/// </summary>
		internal static bool IsSubRangeFlag(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code6:
			case ckw.ActionCode.Code7:
			case ckw.ActionCode.Code8:
			case ckw.ActionCode.Code9:
			case ckw.ActionCode.Code10:
			case ckw.ActionCode.Code11:
			case ckw.ActionCode.Code14:
			case ckw.ActionCode.Code15:
			case ckw.ActionCode.Code16:
			case ckw.ActionCode.Code17:
			case ckw.ActionCode.Code18:
			case ckw.ActionCode.Code19:
			case ckw.ActionCode.Code20:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for codes 6 through 11. IsCompatibleKind uses it for the block that starts at
		/// Code6.
		/// </summary>
		internal static bool IsInRange6To11(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code6:
			case ckw.ActionCode.Code7:
			case ckw.ActionCode.Code8:
			case ckw.ActionCode.Code9:
			case ckw.ActionCode.Code10:
			case ckw.ActionCode.Code11:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false without checking kind when the atbg check returns true. Otherwise it
		/// accepts the 14 listed codes, at most two from any one block of IsCompatibleKind.
		/// </summary>
		internal static bool IsWideRangeMember(ckw.ActionCode kind)
		{
			if (Config2.FeatureFlags.atbg(5380))
			{
				return false;
			}
			switch (kind)
			{
			case ckw.ActionCode.Code1:
			case ckw.ActionCode.Code4:
			case ckw.ActionCode.Code7:
			case ckw.ActionCode.Code10:
			case ckw.ActionCode.Code15:
			case ckw.ActionCode.Code19:
			case ckw.ActionCode.Code22:
			case ckw.ActionCode.Code25:
			case ckw.ActionCode.Code29:
			case ckw.ActionCode.Code32:
			case ckw.ActionCode.Code38:
			case ckw.ActionCode.Code41:
			case ckw.ActionCode.Code51:
			case ckw.ActionCode.Code54:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// True for 9–11, 17–34 and 50–56. Every one of these is also accepted by IsSpecialKind.
		/// </summary>
		internal static bool IsMidRangeKind(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code9:
			case ckw.ActionCode.Code10:
			case ckw.ActionCode.Code11:
			case ckw.ActionCode.Code17:
			case ckw.ActionCode.Code18:
			case ckw.ActionCode.Code19:
			case ckw.ActionCode.Code20:
			case ckw.ActionCode.Code21:
			case ckw.ActionCode.Code22:
			case ckw.ActionCode.Code23:
			case ckw.ActionCode.Code24:
			case ckw.ActionCode.Code25:
			case ckw.ActionCode.Code26:
			case ckw.ActionCode.Code27:
			case ckw.ActionCode.Code28:
			case ckw.ActionCode.Code29:
			case ckw.ActionCode.Code30:
			case ckw.ActionCode.Code31:
			case ckw.ActionCode.Code32:
			case ckw.ActionCode.Code33:
			case ckw.ActionCode.Code34:
			case ckw.ActionCode.Code50:
			case ckw.ActionCode.Code51:
			case ckw.ActionCode.Code52:
			case ckw.ActionCode.Code53:
			case ckw.ActionCode.Code54:
			case ckw.ActionCode.Code55:
			case ckw.ActionCode.Code56:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for codes 60 through 64. It is used by IsCompatibleKind, and the same codes also
		/// appear in IsSpecialCase.
		/// </summary>
		internal static bool IsInRange60To64(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code60:
			case ckw.ActionCode.Code61:
			case ckw.ActionCode.Code62:
			case ckw.ActionCode.Code63:
			case ckw.ActionCode.Code64:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for 12, 13 and 60–64, which are the whole 12–13 block and the whole 60–64 block of
		/// IsCompatibleKind.
		/// </summary>
		internal static bool IsSpecialCase(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code12:
			case ckw.ActionCode.Code13:
			case ckw.ActionCode.Code60:
			case ckw.ActionCode.Code61:
			case ckw.ActionCode.Code62:
			case ckw.ActionCode.Code63:
			case ckw.ActionCode.Code64:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for Code35 and Code36 only. IsCompatibleKind and IsAssignableKind both use it for
		/// that pair.
		/// </summary>
		internal static bool IsInRange35Or36(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code35:
			case ckw.ActionCode.Code36:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// True for codes 37 through 43, the full IsCompatibleKind block. IsAssignableKind groups
		/// only 37–42.
		/// </summary>
		internal static bool IsInRange37To43(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code37:
			case ckw.ActionCode.Code38:
			case ckw.ActionCode.Code39:
			case ckw.ActionCode.Code40:
			case ckw.ActionCode.Code41:
			case ckw.ActionCode.Code42:
			case ckw.ActionCode.Code43:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for codes 57 through 59. IsCompatibleKind treats them as one block, whereas
		/// IsAssignableKind keeps 59 apart from 57 and 58.
		/// </summary>
		internal static bool IsInRange57To59(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code57:
			case ckw.ActionCode.Code58:
			case ckw.ActionCode.Code59:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// True for codes 0 through 5, the first block of IsCompatibleKind.
		/// </summary>
		internal static bool IsInRange0To5(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code0:
			case ckw.ActionCode.Code1:
			case ckw.ActionCode.Code2:
			case ckw.ActionCode.Code3:
			case ckw.ActionCode.Code4:
			case ckw.ActionCode.Code5:
				return true;
			}
			return false;
		}

		/// <summary>
		/// True for Code12 and Code13 only.
		/// </summary>
		internal static bool IsInRange12Or13(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code12:
			case ckw.ActionCode.Code13:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// True for codes 65 through 68. IsAssignableKind has no case for them, so they are
		/// assignable only to themselves.
		/// </summary>
		internal static bool IsInRange65To68(ckw.ActionCode kind)
		{
			switch (kind)
			{
			case ckw.ActionCode.Code65:
			case ckw.ActionCode.Code66:
			case ckw.ActionCode.Code67:
			case ckw.ActionCode.Code68:
				return true;
			}
			return false;
		}

		/// <summary>
		/// Set once by the constructor. It supplies the Kind, the link list and the Book that the
		/// add, remove and export methods depend on.
		/// </summary>
		private global::Spreadsheet3.Sheet sheet;
	}
}
