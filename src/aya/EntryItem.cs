using System;
using System.Collections;

namespace aya {
	/// <summary>
	/// A run of text drawn in one font, with its measured width.
	/// </summary>
	internal class EntryItem {
		/// <summary>
		/// The text.
		/// </summary>
		internal string pqg;

		/// <summary>
		/// The font.
		/// </summary>
		internal App.Formatting2.CellFormat pqh;

		/// <summary>
		/// The width in pixels, once measured.
		/// </summary>
		internal int pqi;

		/// <summary>
		/// Whether the run is drawn.
		/// </summary>
		internal civ.RunVisibility pqj;

		internal EntryItem() {
		}

		internal string Text {
			get { return pqg; }
			set { pqg = value; }
		}

		internal App.Formatting2.CellFormat Font {
			get { return pqh; }
			set { pqh = value; }
		}

		internal int Width {
			get { return pqi; }
			set { pqi = value; }
		}

		/// <summary>
		/// Splits a formatted text into its runs: the text before the first run takes
		/// defaultFont (the workbook's default font when null), and each run of the packed run
		/// records (a 16-bit start position and a 16-bit font index each) takes its font.
		/// </summary>
		internal static ArrayList SplitRuns(Segments.SegmentMap map, App.Formatting2.CellFormat defaultFont, Metadata7.Workbook2 book) {
			ArrayList items = new ArrayList();
			string text = map.Name ?? "";
			byte[] runs = map.RunData;
			Runtime2.Workbook2 model = book.Worksheets();
			if (defaultFont == null)
				defaultFont = model.GetDefaultFont();
			int first = runs != null && runs.Length >= 4 ? Math.Min(BitConverter.ToUInt16(runs, 0), text.Length) : text.Length;
			if (first > 0) {
				EntryItem head = new EntryItem();
				head.pqg = text.Substring(0, first);
				head.pqh = defaultFont;
				items.Add(head);
			}
			if (runs == null)
				return items;
			for (int i = 0; i + 4 <= runs.Length; i += 4) {
				int start = Math.Min(BitConverter.ToUInt16(runs, i), text.Length);
				int end = i + 8 <= runs.Length ? Math.Min(BitConverter.ToUInt16(runs, i + 4), text.Length) : text.Length;
				if (end <= start)
					continue;
				EntryItem item = new EntryItem();
				item.pqg = text.Substring(start, end - start);
				item.pqh = model.GetFormat(BitConverter.ToUInt16(runs, i + 2));
				items.Add(item);
			}
			return items;
		}
	}
}
