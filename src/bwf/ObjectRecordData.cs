using System.Collections;

namespace bwf {
	/// <summary>
	/// What the object record of a drawing object carries besides the shape: the flags of its
	/// common data and the sub-records kept as read, so that a save writes them back.
	/// </summary>
	internal class ObjectRecordData {
		private DrawingObject owner;
		private bool uiObject;
		private bool recalculate;
		private bool recalculateAlways;

		/// <summary>
		/// The sub-records of the object record that are kept unchanged (byte arrays), or null.
		/// </summary>
		internal ArrayList KeptSubRecords;

		internal ObjectRecordData(DrawingObject owner) {
			this.owner = owner;
		}

		/// <summary>
		/// Locked: the object can't be changed while the sheet is protected.
		/// </summary>
		internal void SetLocked(bool value) {
			owner.SetLocked(value);
		}

		/// <summary>
		/// Printable: the object is printed with the sheet.
		/// </summary>
		internal void SetPrintable(bool value) {
			owner.SetPrintable(value);
		}

		/// <summary>
		/// The object is part of the user interface (a built-in control).
		/// </summary>
		internal void SetUiObject(bool value) {
			uiObject = value;
		}

		internal void SetRecalculate(bool value) {
			recalculate = value;
		}

		internal void SetRecalculateAlways(bool value) {
			recalculateAlways = value;
		}

		/// <summary>
		/// Copies the flags and the kept sub-records of source.
		/// </summary>
		internal void CopyFrom(ObjectRecordData source) {
			uiObject = source.uiObject;
			recalculate = source.recalculate;
			recalculateAlways = source.recalculateAlways;
			KeptSubRecords = source.KeptSubRecords == null ? null : (ArrayList)source.KeptSubRecords.Clone();
		}
	}
}
