using System.Collections;
using System.Drawing;
using Geometry4;

namespace cks {
	/// <summary>
	/// One printed page as the table layouter cuts it: the sheet and cell range it shows, its scale,
	/// paper and content size, margins, repeated title rows and columns, merged regions and
	/// drawings. The short names are the same fields as the renderer reads them.
	/// </summary>
	internal class PageItem {
		/// <summary>
		/// Position of the sheet the page belongs to.
		/// </summary>
		internal int PageIndex;

		/// <summary>
		/// The cells on the page.
		/// </summary>
		internal Region2 Region;

		/// <summary>
		/// Horizontal and vertical scale.
		/// </summary>
		internal double[] Scale;

		internal int FirstRow;

		internal int LastRow;

		internal int FirstColumn;

		internal int LastColumn;

		/// <summary>
		/// Paper size in inches.
		/// </summary>
		internal double PaperWidth;

		internal double PaperHeight;

		/// <summary>
		/// Size of the printed area in points.
		/// </summary>
		internal double ContentWidth;

		internal double ContentHeight;

		internal double HeaderMargin;

		internal double FooterMargin;

		/// <summary>
		/// Merged regions that touch the page.
		/// </summary>
		internal ArrayList Regions;

		/// <summary>
		/// Repeated title rows (vertical) and columns (horizontal); -1 for none.
		/// </summary>
		internal int VerticalTitleStart;

		internal int VerticalTitleEnd;

		internal int HorizontalTitleStart;

		internal int HorizontalTitleEnd;

		internal ArrayList Drawings;

		/// <summary>
		/// The area of the sheet on the page, in points.
		/// </summary>
		internal RectangleF Bounds;

		/// <summary>
		/// Margins in centimetres.
		/// </summary>
		internal double LeftMargin;

		internal double TopMargin;

		internal double RightMargin;

		internal double BottomMargin;

		internal ref int agkj => ref PageIndex;

		internal ref int sheetIndex => ref PageIndex;

		internal ref Region2 agkk => ref Region;

		internal ref double[] agkl => ref Scale;

		internal ref int agkn => ref LastRow;

		internal ref double agkq => ref PaperWidth;

		internal ref double agkr => ref PaperHeight;

		internal ref double agks => ref ContentWidth;

		internal ref double agkt => ref ContentHeight;

		internal ref ArrayList agkw => ref Regions;

		internal ref int agkx => ref VerticalTitleStart;

		internal ref int agky => ref VerticalTitleEnd;

		internal ref int agkz => ref HorizontalTitleStart;

		internal ref int agla => ref HorizontalTitleEnd;

		internal ref ArrayList aglb => ref Drawings;

		internal ref RectangleF aglc => ref Bounds;

		internal ref double agld => ref LeftMargin;

		internal ref double agle => ref TopMargin;

		internal ref double aglf => ref RightMargin;

		internal ref double aglg => ref BottomMargin;
	}
}
