using System.Collections;

namespace aos {
	/// <summary>
	/// Extra attributes kept with an object, by kind, for writing them back unchanged.
	/// </summary>
	public class AttributeBag {
		private Hashtable items = new Hashtable();

		public AttributeBag() {
		}

		/// <summary>
		/// The attributes by kind.
		/// </summary>
		internal Hashtable Items => items;

		internal object GetValue(cph.AttributeKind kind) => items[kind];

		internal object GetAttribute(cph.AttributeKind kind) => items[kind];

		internal void SetValue(cph.AttributeKind kind, object value) {
			items[kind] = value;
		}

		/// <summary>
		/// The raw markup kept with the object, or null.
		/// </summary>
		internal string RawXml => items[cph.AttributeKind.RawXml] as string;
	}
}
