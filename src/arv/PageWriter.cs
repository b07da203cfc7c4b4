using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using App.Pages.Rendering;

namespace arv {
	/// <summary>
	/// Writes one laid-out page as an EMF+ metafile, drawn in points.
	/// </summary>
	internal static class PageWriter {
		/// <summary>
		/// The page's paper size (in inches) gives the frame. A renderer that paints onto a
		/// Graphics is used when one is passed; otherwise a new painter.
		/// </summary>
		internal static void Write(ReportLayout.ReportPageRenderer page, Stream stream, PageRenderer renderer, boh.ExportOptions options) {
			cjh.ElementPainter painter = renderer as cjh.ElementPainter ?? new cjh.ElementPainter();
			if (options != null)
				painter.monochrome = options.IsMonochrome;
			using (Bitmap reference = new Bitmap(1, 1))
			using (System.Drawing.Graphics referenceGraphics = System.Drawing.Graphics.FromImage(reference)) {
				IntPtr hdc = referenceGraphics.GetHdc();
				try {
					RectangleF frame = new RectangleF(0f, 0f, (float)(page.marginLeft * 72.0), (float)(page.marginTop * 72.0));
					using (System.Drawing.Imaging.Metafile metafile = new System.Drawing.Imaging.Metafile(stream, hdc, frame, MetafileFrameUnit.Point, EmfType.EmfPlusDual))
					using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(metafile)) {
						graphics.PageUnit = GraphicsUnit.Point;
						painter.Paint(page, graphics);
						painter.VisitEnd();
					}
				}
				finally {
					referenceGraphics.ReleaseHdc(hdc);
				}
			}
		}
	}
}
