/*
 * Writes the index page that lists the exported sheets. BuildLines wraps the workbook title and
 * one entry per selected sheet in fixed lines. Each entry is numbered from 1 and padded by
 * PadNumber to width 3, the same numbering FindFaceIndex uses. WriteFiles sends the lines through
 * the writer that OpenIndex returns.
 */
using System.Collections;
using System.IO;
using Config2;
using FontSources;
using TextFormatting;
namespace ManifestWriting
{
    class FileListWriter
    {
        private readonly FontSourceContext context;

        internal FileListWriter(FontSourceContext context)
        {
            this.context = context;
        }

        internal void WriteFiles(bnk.ReportWriter target, string heading, string line1, string line2, string line3)
        {
            ArrayList lines = BuildLines();

            bnk.ReportWriter writer = context.OpenIndex(target, heading, line1, line2, line3);
            try {
            // The first line is written without a line ending, and every later line gets
            // WriteLine.
            writer.Write((string)lines[0]);
            for ( int i = 1; i < lines.Count; i++ )
			{
				string line = (string)lines[i];
				writer.WriteLine( line );
			}

			writer.Flush();
            } finally {
            // When the index opened its own stream, every stream recorded by the context's Open
            // methods is closed here. Those pages must therefore be complete before this runs.
            if (writer != null && target == null)
                for (int i = 0; i < context.openedStreams.Count; i++)
                {
                    Stream stream = (Stream)context.openedStreams[i];
                    context.streamManager.Close(null, stream);
                }
            }
        }

        private ArrayList BuildLines()
        {
            ArrayList lines;

            lines = new ArrayList();
			lines.Add( FeatureFlags.GetString(572452) );
			lines.Add( FeatureFlags.GetString(572566) + context.title + FeatureFlags.GetString(572614));
			lines.Add( FeatureFlags.GetString(572624) );
			lines.Add( FeatureFlags.GetString(572688) );
			lines.Add( FeatureFlags.GetString(572756) );

            for ( int i = 0; i < context.selectedFaces.Count; i++)
			{
				string fileName = FeatureFlags.GetString(572820) 
					+ MarkupHelpers.PadNumber( i + 1, 3 ) 
						+ FeatureFlags.GetString(572834);

				lines.Add( FeatureFlags.GetString(572846) + fileName + FeatureFlags.GetString(572880) );
			}
			lines.Add( FeatureFlags.GetString(572890) );
			lines.Add( FeatureFlags.GetString(572954) );

            return lines;
        }
    }
}
