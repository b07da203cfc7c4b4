using System;
using System.Runtime.InteropServices;
namespace Geometry3
{
	/// <summary>
	/// Rectangular range given by its first and last row and column.
	/// </summary>
	[ComVisible(true)]
	public struct Extent: IComparable
	{
		/// <summary>
		/// First row of the range.
		/// </summary>
		public int				RowStart;
		/// <summary>
		/// Last row of the range.
		/// </summary>
		public int				RowEnd;
		/// <summary>
		/// First column of the range.
		/// </summary>
		public int				ColumnStart;
		/// <summary>
		/// Last column of the range.
		/// </summary>
		public int				ColumnEnd;

		/// <summary>First row (same field as RowStart).</summary>
		public int FirstRow { get { return RowStart; } set { RowStart = value; } }
		/// <summary>Last row (same field as RowEnd).</summary>
		public int LastRow { get { return RowEnd; } set { RowEnd = value; } }
		/// <summary>First column (same field as ColumnStart).</summary>
		public int FirstColumn { get { return ColumnStart; } set { ColumnStart = value; } }
		/// <summary>Last column (same field as ColumnEnd).</summary>
		public int LastColumn { get { return ColumnEnd; } set { ColumnEnd = value; } }
		internal int firstRow { get { return RowStart; } }
		internal int lastRow { get { return RowEnd; } }
		internal int column { get { return ColumnStart; } }
		internal int hyi { get { return RowStart; } set { RowStart = value; } }
		internal int hyj { get { return RowEnd; } set { RowEnd = value; } }
		internal int hyk { get { return ColumnStart; } set { ColumnStart = value; } }
		internal int hyl { get { return ColumnEnd; } set { ColumnEnd = value; } }

		#region IComparable Members

		/// <summary>
		/// Orders by RowStart and then ColumnStart only. Extents with the same top-left cell
		/// compare as 0. right must be a boxed Extent, or the cast throws.
		/// </summary>
		public int CompareTo(object right)
		{
			Extent		rightt = (Extent)right;
			if (RowStart > rightt.RowStart)
				return 1;
			if (RowStart < rightt.RowStart)
				return -1;

			//Note that RowEnd and ColumnEnd are ignored
			if (ColumnStart > rightt.ColumnStart)
				return 1;
			if (ColumnStart < rightt.ColumnStart)
				return -1;
			else
				return 0;
		}


		#endregion

		public override string ToString()
		{
			System.Text.StringBuilder    sb;
			sb = new System.Text.StringBuilder();
			// Literal text pieces come from FeatureFlags.atbh. They surround both cell addresses
			// and then the four raw bounds.
			sb.Append(Config2.FeatureFlags.atbh(16576));
			sb.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(RowStart, ColumnStart));
			sb.Append(Config2.FeatureFlags.atbh(16624));
			sb.Append(App.Spreadsheet3.SpreadsheetUtils.FormatCellAddress(RowEnd, ColumnEnd));
			sb.Append(Config2.FeatureFlags.atbh(16630));
			sb.Append(Config2.FeatureFlags.atbh(16636));
			sb.Append(RowStart);
			sb.Append(Config2.FeatureFlags.atbh(16642));
			sb.Append(ColumnStart);
			sb.Append(Config2.FeatureFlags.atbh(16648));
			sb.Append(RowEnd);
			sb.Append(Config2.FeatureFlags.atbh(16654));
			sb.Append(ColumnEnd);
			sb.Append(Config2.FeatureFlags.atbh(16660));

			return sb.ToString();

		}
        /// <summary>
        /// Returns an Extent with the same four bounds. Because Extent is a struct, plain
        /// assignment gives the same result.
        /// </summary>
        internal static Extent Copy(Extent cr)
        {
            return new Extent()
            {
                RowStart= cr.RowStart , ColumnStart=cr.ColumnStart, RowEnd = cr.RowEnd , ColumnEnd = cr.ColumnEnd
            };
        }

		/// <summary>
		/// Creates a range from its bounds.
		/// </summary>
		/// <param name="sa"></param>
		/// <param name="sp"></param>
		/// <param name="ea"></param>
		/// <param name="ep"></param>
		/// <returns></returns>
		static public Extent Create(int sa, int sp, int ea, int ep)
		{
			// Arguments are row start, column start, row end, column end. Create(1, 2, 5, 7)
			// covers rows 1–5 and columns 2–7.
			return new Extent()
			{
				RowStart = sa,
				ColumnStart = sp,
				RowEnd = ea,
				ColumnEnd = ep
			};
		}
		/// <summary>
		/// Creates a range from the addresses of its first and last cell.
		/// </summary>
		/// <param name="ss"></param>
		/// <param name="es"></param>
		/// <returns></returns>
		static public Extent Parse(string ss, string es)
		{
			// ss sets the first row and column, es the last. Nothing checks that the start lies
			// before the end.
			Extent	rc = new Extent();

			int sa, sp;
			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(ss, out sa, out sp);
			rc.RowStart   = sa;
			rc.ColumnStart = sp;

			App.Spreadsheet3.SpreadsheetUtils.ParseCellAddress(es, out sa, out sp);
			rc.RowEnd= sa;
			rc.ColumnEnd = sp;
			return rc;
		}
	}
}
