using System.Collections;
using System.IO;
using Config2;
using FontSources;
using Spreadsheet3;
using TextFormatting;

namespace cjg
{
	/// <summary>
	/// Writes the contents page of a multi-sheet web export: one link per selected sheet, numbered
	/// from 1 in selection order like the sheet pages themselves.
	/// </summary>
	internal class ContentWriter
	{
		// hidden strings, blank in this repository (see Config2.FeatureFlags); none is supplied here
		private static readonly string PageStart = string.Empty;
		private static readonly string LinkStart = string.Empty;
		private static readonly string LinkMiddle = string.Empty;
		private static readonly string LinkEnd = string.Empty;
		private static readonly string PageEnd = string.Empty;
		private static readonly string FilePrefix = string.Empty;
		private static readonly string FileSuffix = string.Empty;

		private readonly FontSourceContext context;

		internal ContentWriter(FontSourceContext context)
		{
			this.context = context;
		}

		/// <summary>
		/// Writes the page into target, or into a stream of its own when target is null; heading
		/// and the three lines form the part header written before the page in a package.
		/// </summary>
		internal void WritePage(bnk.ReportWriter target, string heading, string line1, string line2, string line3)
		{
			bnk.ReportWriter writer = this.context.OpenOutput(target, heading, line1, line2, line3);
			try
			{
				writer.WriteLine(PageStart);
				for (int i = 0; i < this.context.selectedFaces.Count; i++)
				{
					Sheet sheet = (Sheet)this.context.selectedFaces[i];
					string fileName = FilePrefix + MarkupHelpers.PadNumber(i + 1, 3) + FileSuffix;
					writer.WriteLine(LinkStart + fileName + LinkMiddle + sheet.Name() + LinkEnd);
				}
				writer.WriteLine(PageEnd);
				writer.Flush();
			}
			finally
			{
				// As in the other pages: a writer opened here closes every stream the context
				// opened.
				if (writer != null && target == null)
				{
					for (int i = 0; i < this.context.openedStreams.Count; i++)
					{
						Stream stream = (Stream)this.context.openedStreams[i];
						this.context.streamManager.Close(null, stream);
					}
				}
			}
		}
	}
}
