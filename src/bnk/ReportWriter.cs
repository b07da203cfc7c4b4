using System.Collections;
using System.IO;
using System.Text;

namespace bnk {
	/// <summary>
	/// Writes one HTML page of a report (or, for single-file web archives, every part of it) as
	/// text, and keeps the binary resources that must follow the pages of an archive.
	/// </summary>
	internal class ReportWriter : StreamWriter {
		private Encoding declaredEncoding;

		private bp.OutputKind outputKind = bp.OutputKind.Html;

		/// <summary>
		/// Resources collected for the archive: part name to bytes.
		/// </summary>
		private readonly Hashtable resources = new Hashtable();

		public ReportWriter(Stream stream, Encoding encoding)
			: base(stream, encoding) {
			declaredEncoding = encoding;
		}

		public ReportWriter(string path, Encoding encoding)
			: base(path, false, encoding) {
			declaredEncoding = encoding;
		}

		/// <summary>
		/// Opens the document, right to left when rightToLeft is set; with writeDocType the
		/// document type declaration comes first.
		/// </summary>
		internal void WriteHtmlStart(bool writeDocType, bool rightToLeft) {
			if (writeDocType)
				WriteLine("<!DOCTYPE html>");
			WriteLine(rightToLeft ? "<html dir=\"rtl\">" : "<html>");
		}

		internal void WriteHtmlEnd() {
			WriteLine("</html>");
		}

		internal void BeginHead() {
			WriteLine("<head>");
		}

		internal void EndHead() {
			WriteLine("</head>");
		}

		/// <summary>
		/// Declares the character set the page is written in; closed tags when asXml is set.
		/// </summary>
		internal void WriteMetaTags(bool asXml) {
			string charset = declaredEncoding != null ? declaredEncoding.WebName : Encoding.WebName;
			WriteLine("<meta http-equiv=\"Content-Type\" content=\"text/html; charset=" + charset + "\"" + (asXml ? " />" : ">"));
		}

		internal void WriteNewLine() {
			WriteLine();
		}

		internal void WriteEmptyLine() {
			WriteNewLine();
		}

		/// <summary>
		/// Sets the character set the pages declare, which for an archive part can differ from the
		/// encoding of the archive itself.
		/// </summary>
		internal void SetDeclaredEncoding(Encoding encoding) {
			declaredEncoding = encoding;
		}

		internal bp.OutputKind GetOutputKind() {
			return outputKind;
		}

		internal void SetOutputKind(bp.OutputKind kind) {
			outputKind = kind;
		}

		internal Hashtable GetResources() {
			return resources;
		}
	}
}
