namespace uf {
	/// <summary>
	/// The permission bits of a PDF encryption dictionary (/P), bit 3 upwards.
	/// </summary>
	[System.Flags]
	public enum PermissionFlags {
		Print = 1 << 2,
		Modify = 1 << 3,
		Copy = 1 << 4,
		Annotate = 1 << 5,
		FillForms = 1 << 8,
		Assemble = 1 << 10,
		PrintHighQuality = 1 << 11
	}
}
