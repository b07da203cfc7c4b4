using System.Drawing;
using System.Globalization;
using aqw;

namespace awf {
	/// <summary>
	/// A place in the document a link or bookmark leads to: a page and a point on it.
	/// </summary>
	internal class ElementAttributes {
		private readonly int pageIndex;

		private readonly PointF location;

		internal ElementAttributes(int pageIndex, PointF location) {
			this.pageIndex = pageIndex;
			this.location = location;
		}

		/// <summary>
		/// Writes the destination array: page, then the point with the zoom left unchanged.
		/// </summary>
		internal void WriteTo(ContentWriter writer) {
			writer.WriteRaw(string.Format(CultureInfo.InvariantCulture, "[{0} /XYZ {1} {2} 0]\r\n", pageIndex, Pdf.Writers.PdfWriter.FormatNumber(location.X), Pdf.Writers.PdfWriter.FormatNumber(location.Y)));
		}
	}
}
