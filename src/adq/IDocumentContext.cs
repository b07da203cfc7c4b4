using App.Pdf.ColorTables;
using Client.Settings2;
using Drawing5;
using Pdf.Resources;
using Pdf.Security;

namespace adq {
	/// <summary>
	/// What the objects of one PDF document share: the writer's settings and resources, the
	/// graphics state of the content being written, and the counter that numbers the objects.
	/// </summary>
	internal class IDocumentContext {
		private readonly PdfDocumentWriter document;

		private readonly ShapeStateWriter stateWriter;

		private int lastObjectNumber;

		internal IDocumentContext(PdfDocumentWriter document) {
			this.document = document;
			stateWriter = new ShapeStateWriter(this);
			stateWriter.ResetState();
		}

		/// <summary>
		/// Numbers start at 1 and are never reused.
		/// </summary>
		internal int NextObjectNumber() {
			lastObjectNumber++;
			return lastObjectNumber;
		}

		internal ConnectionSettings GetSettings() {
			return document.Settings();
		}

		internal ResourceCache GetResources() {
			return document.FontSet();
		}

		internal cqn.LinkTable GetLinkTable() {
			return document.Fonts();
		}

		internal xp.PdfADocumentInfo GetDocumentInfo() {
			return document.SecurityHandler();
		}

		internal amy.OutputIntent GetOutputIntent() {
			return document.Annotations();
		}

		internal ShapeStateWriter GetStateWriter() {
			return stateWriter;
		}

		/// <summary>
		/// The encryption dictionary, or null when the document is not encrypted.
		/// </summary>
		internal EncryptionDictionary GetEncryption() {
			return GetSettings().Storage;
		}

		/// <summary>
		/// The root of the page tree.
		/// </summary>
		internal ColorTableObject GetPageTree() {
			return document.GetPageStream();
		}
	}
}
