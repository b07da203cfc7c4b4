using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace App.Imaging
{
	/// <summary>
	/// Draws the small chart of one cell of a sparkline group into a bitmap of the cell's size,
	/// and saves it to a file or stream in the image format the options name (PNG when none).
	/// </summary>
	internal static class ImageExporter
	{
		internal static Bitmap RenderBitmap(boh.ExportOptions options, Worksheets.Worksheet2 sheet, CellEntries.Cell cell, int width, int height)
		{
			return Render(new SparklineJobs.ChartRenderJob(options, sheet, cell, width, height), width, height);
		}

		internal static void SaveToFile(string path, boh.ExportOptions options, Worksheets.Worksheet2 sheet, CellEntries.Cell cell, int width, int height)
		{
			using (Bitmap bitmap = Render(new SparklineJobs.ChartRenderJob(path, options, sheet, cell, width, height), width, height))
			{
				bitmap.Save(path, FormatOf(options));
			}
		}

		internal static void SaveToStream(Stream stream, boh.ExportOptions options, Worksheets.Worksheet2 sheet, CellEntries.Cell cell, int width, int height)
		{
			using (Bitmap bitmap = Render(new SparklineJobs.ChartRenderJob(stream, options, sheet, cell, width, height), width, height))
			{
				bitmap.Save(stream, FormatOf(options));
			}
		}

		private static Bitmap Render(SparklineJobs.ChartRenderJob job, int width, int height)
		{
			Bitmap bitmap = new Bitmap(width, height);
			using (Graphics2.RenderContext context = new Graphics2.RenderContext(bitmap))
			{
				job.RenderContext = context;
				job.Render();
			}
			return bitmap;
		}

		private static ImageFormat FormatOf(boh.ExportOptions options)
		{
			ImageFormat format = options.GetImageFormat();
			return format ?? ImageFormat.Png;
		}
	}
}
