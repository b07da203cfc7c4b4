using System.Drawing;
using adq;
using aqw;
using awn;

namespace cgy {
	/// <summary>
	/// A link annotation of a PDF page: the area that can be clicked and the name it leads to,
	/// either a place in the document (a name with a prefix) or an address outside it.
	/// </summary>
	internal class LinkElement : NodeBase {
		private readonly RectangleF bounds;

		private readonly bool isInternal;

		private string name;

		internal LinkElement(IDocumentContext context, RectangleF bounds, string name, bool isInternal)
			: base(context) {
			this.bounds = bounds;
			this.name = name;
			this.isInternal = isInternal;
		}

		internal string GetName() {
			return name;
		}

		internal void SetName(string value) {
			name = value;
		}

		/// <summary>
		/// What the link's name stands for until the exporter registers the place it leads to:
		/// the link itself.
		/// </summary>
		internal object GetDestination() {
			return this;
		}

		public override void WriteObject(ContentWriter writer) {
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.WriteNameValue("/Type", "/Annot");
			writer.WriteNameValue("/Subtype", "/Link");
			writer.WriteNameRectangle("/Rect", bounds);
			writer.WriteNameValue("/Border", "[0 0 0]");
			if (isInternal) {
				writer.WriteEncryptedNameValue("/Dest", name);
			}
			else {
				writer.WriteRaw("/A ");
				writer.BeginDictionary();
				writer.WriteNameValue("/S", "/URI");
				writer.WriteEncryptedNameValue("/URI", name);
				writer.EndDictionary();
			}
			writer.EndDictionary();
			writer.EndObject();
		}
	}
}
