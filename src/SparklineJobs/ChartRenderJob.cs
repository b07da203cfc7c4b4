/*
 * Renders the sparkline for one cell by choosing a line, histogram or bar renderer from the
 * worksheet's page kind. It passes each renderer the cell's areas, the target size and the stored
 * render context. The base class supplies the context through imethod_1 and starts drawing through
 * imethod_2, so imethod_1 has to run first or the renderers receive a null context. The three
 * constructors take the same inputs and differ only in keeping a path, a stream or neither.
 */
namespace SparklineJobs
{
	internal class ChartRenderJob : vg.ChartRenderJobBase
	{
		private string fileName;

		private boh.ExportOptions exportOptions;

		private Worksheets.Worksheet2 worksheet;

		private CellEntries.Cell cell;

		private int width;

		private int height;

		private System.IO.Stream outputStream;

		private Graphics2.RenderContext renderContext;

		internal ChartRenderJob(string path, boh.ExportOptions options, Worksheets.Worksheet2 sheet, CellEntries.Cell target, int targetWidth, int targetHeight)
		{
			fileName = "";
			fileName = path;
			exportOptions = options;
			worksheet = sheet;
			cell = target;
			width = targetWidth;
			height = targetHeight;
		}

		internal ChartRenderJob(boh.ExportOptions options, Worksheets.Worksheet2 sheet, CellEntries.Cell target, int targetWidth, int targetHeight)
		{
			fileName = "";
			exportOptions = options;
			worksheet = sheet;
			cell = target;
			width = targetWidth;
			height = targetHeight;
		}

		internal ChartRenderJob(System.IO.Stream stream, boh.ExportOptions options, Worksheets.Worksheet2 sheet, CellEntries.Cell target, int targetWidth, int targetHeight)
		{
			fileName = "";
			outputStream = stream;
			exportOptions = options;
			worksheet = sheet;
			cell = target;
			width = targetWidth;
			height = targetHeight;
		}

		public Graphics2.RenderContext RenderContext
		{
			get
			{
				return renderContext;
			}
			set
			{
				renderContext = value;
			}
		}

		public override void imethod_1(Graphics2.RenderContext context)
		{
			RenderContext = context;
		}

		public override void imethod_2()
		{
			Render();
		}

		public void Render()
		{
			// Page kinds other than 0, 1 and 2 draw nothing. Each renderer gets a null bitmap, so
			// its output goes only through RenderContext.
			switch ((int)worksheet.GetPageKind())
			{
			case 0:
			{
				SparklineRendering.LineSparklineRenderer lineRenderer = new SparklineRendering.LineSparklineRenderer(worksheet, cell.GetAreas(), width, height, null, RenderContext);
				lineRenderer.Draw();
				break;
			}
			case 1:
			{
				Charting9.HistogramRenderer histogramRenderer = new Charting9.HistogramRenderer(worksheet, cell.GetAreas(), width, height, null, RenderContext);
				histogramRenderer.RenderHistogram();
				break;
			}
			case 2:
			{
				Plotting.BarRenderer barRenderer = new Plotting.BarRenderer(worksheet, cell.GetAreas(), width, height, null, RenderContext);
				barRenderer.RenderBars();
				break;
			}
			}
		}
	}
}
