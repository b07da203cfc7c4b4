using azs;

namespace axz {
	/// <summary>
	/// One entry of a drawing property table: the property id, the kind of its value, and the
	/// value itself.
	/// </summary>
	internal class PackedEntry {
		private readonly ushort id;

		private PropertyType type;

		private object value;

		internal PackedEntry(ushort id, PropertyType type, object value) {
			this.id = id;
			this.type = type;
			this.value = value;
		}

		internal PackedEntry(int id, PropertyType type, object value)
			: this((ushort)id, type, value) {
		}

		/// <summary>
		/// True when the value is stored after the fixed part of the table (text, binary data, a
		/// hyperlink or an array) rather than in the entry's own four bytes.
		/// </summary>
		internal bool IsComplex() {
			switch (type) {
				case PropertyType.Complex:
				case PropertyType.ComplexArray:
				case PropertyType.Binary:
				case PropertyType.Hyperlink:
				case PropertyType.Text:
				case PropertyType.String:
					return true;
				default:
					return false;
			}
		}

		internal ushort GetId() {
			return id;
		}

		internal PropertyType GetPropertyType() {
			return type;
		}

		internal void SetPropertyType(PropertyType value) {
			type = value;
		}

		internal object GetRawValue() {
			return value;
		}

		internal void SetRawValue(object value) {
			this.value = value;
		}
	}
}
