using System.Drawing;
using System.IO;

namespace ReportLayout
{
	/// <summary>
	/// Hooks a caller can set on the export options to follow page rendering: the page being
	/// started, the offset from sheet to page coordinates, the cell renderer, and each picture
	/// drawn with its bounds.
	/// </summary>
	internal interface IPageDrawCallback
	{
		void tlx(int firstPage, int pageNumber, int sheetIndex);

		void tlw(float offsetX, float offsetY);

		void tly(Charting2.ChartRenderer renderer);

		void tlz(Stream image, RectangleF bounds);
	}
}
