using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using boh;
using vg;

namespace bow {
	/// <summary>
	/// Makes the render context a job draws into: with ywc a GDI+ surface (a metafile recorder for
	/// EMF, otherwise a bitmap saved in the asked format), with ywd a drawing tree that is painted
	/// afterwards. The job is handed the context before it is returned.
	/// </summary>
	internal static class EncoderFactory {
		internal static readonly int ywc = 0;

		internal static readonly int ywd = 1;

		/// <summary>
		/// The kind the exporters use unless they ask for another: the GDI+ surface.
		/// </summary>
		internal static readonly int DefaultKind = ywc;

		internal static readonly int DefaultFlags = DefaultKind;

		internal static readonly int DefaultEncoderKind = DefaultKind;

		internal static Graphics2.RenderContext Create(int kind, int width, int height, ImageFormat format, ExportOptions options, Stream stream, ChartRenderJobBase job) {
			Graphics2.RenderContext context;
			if (kind == ywd) {
				context = new ImageRendering.ImageRenderer(width, height, format, options, stream, job);
			}
			else if (ImageFormat.Emf.Equals(format) || ImageFormat.Wmf.Equals(format)) {
				context = new Imaging6.MetafileRenderer(width, height, options, stream, job);
			}
			else {
				Bitmap bitmap = new Bitmap(Math.Max(width, 1), Math.Max(height, 1));
				System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap);
				context = new ImageExport.ImageExporter(graphics, bitmap, format, options, stream, job);
			}
			if (job != null)
				job.imethod_1(context);
			return context;
		}

		internal static Graphics2.RenderContext CreateContext(int kind, int width, int height, ImageFormat format, ExportOptions options, Stream stream, ChartRenderJobBase job) {
			return Create(kind, width, height, format, options, stream, job);
		}
	}
}
