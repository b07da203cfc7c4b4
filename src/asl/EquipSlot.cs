namespace asl {
	/// <summary>
	/// Check state of a check box.
	/// </summary>
	public enum EquipSlot {
		Unchecked = 0,
		Checked = 1,
		Mixed = 2,
		Undetermined = 3,
		Off = Unchecked,
		On = Checked
	}
}
