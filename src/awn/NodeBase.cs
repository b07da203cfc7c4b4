using System.Globalization;
using adq;
using aqw;

namespace awn {
	/// <summary>
	/// An indirect object of a PDF document. It takes its object number from the document when it
	/// is created; method_1 gives the reference other objects write to point at it.
	/// </summary>
	internal abstract class NodeBase {
		/// <summary>
		/// The document this object belongs to.
		/// </summary>
		internal IDocumentContext aeid;

		/// <summary>
		/// The object number.
		/// </summary>
		internal int aeie;

		protected NodeBase(IDocumentContext context) {
			aeid = context;
			aeie = context.NextObjectNumber();
		}

		internal IDocumentContext Context {
			get { return aeid; }
		}

		internal int GetObjectNumber() {
			return aeie;
		}

		/// <summary>
		/// The indirect reference, e.g. "12 0 R".
		/// </summary>
		internal string GetIndirectReference() {
			return aeie.ToString(CultureInfo.InvariantCulture) + " 0 R";
		}

		/// <summary>
		/// The number the resource dictionaries name this object by.
		/// </summary>
		internal int GetResourceNumber() {
			return aeie;
		}

		/// <summary>
		/// The name a content stream uses for this object, as the resource dictionary lists it.
		/// </summary>
		internal string GetResourceName() {
			return string.Format(CultureInfo.InvariantCulture, "/F{0:F0}", GetResourceNumber());
		}

		/// <summary>
		/// The resource list of a page this object is named in.
		/// </summary>
		internal virtual bxa.RecordKind GetResourceKind() {
			return bxa.RecordKind.XObject;
		}

		internal virtual bxa.RecordKind GetRecordKind() {
			return GetResourceKind();
		}

		internal virtual bxa.RecordKind GetEncoding() {
			return GetResourceKind();
		}

		/// <summary>
		/// Writes this object, and any objects it owns, to the document.
		/// </summary>
		public virtual void WriteObject(ContentWriter writer) {
			Accept(writer);
		}

		public virtual void Accept(ContentWriter writer) {
			WriteContent(writer);
		}

		/// <summary>
		/// An object without entries of its own is an empty dictionary.
		/// </summary>
		public virtual void WriteContent(ContentWriter writer) {
			writer.BeginObject(this);
			writer.BeginDictionary();
			writer.EndDictionary();
			writer.EndObject();
		}
	}
}
