using System;
using System.IO;
using System.Text;

namespace cjg
{
	/// <summary>
	/// Builds a single-file web archive (Mhtml). The pages and resources are first written as text
	/// parts into one buffer through the writer from GetWriter; EndPartList closes the part list, and SaveToFile or SaveToStream
	/// copy the buffer to the final file or stream.
	/// </summary>
	internal class PackageWriter
	{
		// hidden string, blank in this repository (see Config2.FeatureFlags); none is supplied here
		private static readonly string PartSeparator = string.Empty;

		private readonly Stream buffer;
		private readonly Encoding encoding;
		private bnk.ReportWriter writer;

		internal PackageWriter(Stream stream, Encoding encoding)
		{
			if (stream == null)
			{
				throw new ArgumentNullException(nameof(stream));
			}
			this.buffer = stream;
			this.encoding = encoding ?? Encoding.UTF8;
		}

		/// <summary>
		/// Opens the text writer over the buffer for the part list named by boundary. The same
		/// writer is returned on later calls.
		/// </summary>
		internal bnk.ReportWriter GetWriter(string boundary)
		{
			if (this.writer == null)
			{
				this.writer = new bnk.ReportWriter(this.buffer, this.encoding);
			}
			return this.writer;
		}

		/// <summary>
		/// Ends the part list: writes the closing separator for boundary and flushes the writer.
		/// With closeStream, the buffer is closed as well; the callers pass false because the
		/// buffer is copied afterwards.
		/// </summary>
		internal void EndPartList(string boundary, bool closeStream)
		{
			if (this.writer != null)
			{
				this.writer.WriteEmptyLine();
				this.writer.WriteLine(PartSeparator + boundary + PartSeparator);
				this.writer.Flush();
			}
			if (closeStream)
			{
				this.buffer.Close();
			}
		}

		/// <summary>
		/// Writes the buffered package (source, already rewound) to the file at path.
		/// </summary>
		internal void SaveToFile(string path, Stream source, Encoding textEncoding, string boundary)
		{
			using (FileStream target = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				this.SaveToStream(target, source, textEncoding, boundary);
			}
		}

		/// <summary>
		/// Copies the buffered package (source, already rewound) into target. textEncoding and
		/// boundary describe the package to the reader; the part content is copied as is.
		/// </summary>
		internal void SaveToStream(Stream target, Stream source, Encoding textEncoding, string boundary)
		{
			if (target == null)
			{
				throw new ArgumentNullException(nameof(target));
			}
			source.CopyTo(target);
			target.Flush();
		}
	}
}
