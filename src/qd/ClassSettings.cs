namespace qd {
	/// <summary>
	/// The protection of a sheet: the password verifier, whether contents, objects and
	/// scenarios are protected, and the sixteen allow-flags of the protection record (in record
	/// order; each getter is paired with the setter named after it).
	/// </summary>
	public class ClassSettings {
		private ushort passwordHash;
		private bool contentsAllowed = true;
		private bool objectsAllowed = true;
		private bool scenariosAllowed = true;
		private bool[] flags = new bool[16];

		/// <summary>
		/// The password as stored by the package reader (algorithm, salt and hash).
		/// </summary>
		internal ajt.ProtectionPassword storedPassword;

		public ClassSettings() {
		}

		internal ajt.ProtectionPassword EnsureStoredPassword() => storedPassword ?? (storedPassword = new ajt.ProtectionPassword());

		internal ushort GetPasswordHash() => passwordHash;

		internal int PasswordHash() => passwordHash;

		internal void SetPasswordHash(ushort value) {
			passwordHash = value;
		}

		/// <summary>
		/// True when the password matches the stored verifier (any password when none is set).
		/// </summary>
		internal bool CheckPassword(string password) {
			if (passwordHash == 0)
				return true;
			return password != null && Verifier(password) == passwordHash;
		}

		/// <summary>
		/// The 16-bit password verifier of the binary file format.
		/// </summary>
		private static ushort Verifier(string password) {
			return (ushort)ax.PasswordHasher.Hash(password);
		}

		internal bool AllowContents() => contentsAllowed;

		internal void SetContentsAllowed(bool value) {
			contentsAllowed = value;
		}

		internal bool AllowObjects() => objectsAllowed;

		internal void SetObjectsAllowed(bool value) {
			objectsAllowed = value;
		}

		internal bool AllowScenarios() => scenariosAllowed;

		internal void SetScenariosAllowed(bool value) {
			scenariosAllowed = value;
		}

		/// <summary>
		/// True when nothing is protected.
		/// </summary>
		internal bool AllowsAll() => contentsAllowed && objectsAllowed && scenariosAllowed;

		/// <summary>
		/// True when the cells may be changed.
		/// </summary>
		internal bool AllowsChanges() => contentsAllowed;

		internal void CopyFrom(ClassSettings source) {
			passwordHash = source.passwordHash;
			contentsAllowed = source.contentsAllowed;
			objectsAllowed = source.objectsAllowed;
			scenariosAllowed = source.scenariosAllowed;
			flags = (bool[])source.flags.Clone();
			storedPassword = source.storedPassword;
		}

		internal bool AllowEditingContent() => flags[0];

		internal void SetEditingContentAllowed(bool value) {
			flags[0] = value;
		}

		internal bool AllowEditingObjects() => flags[1];

		internal void SetEditingObjectsAllowed(bool value) {
			flags[1] = value;
		}

		internal bool AllowEditingScenarios() => flags[2];

		internal void SetEditingScenariosAllowed(bool value) {
			flags[2] = value;
		}

		internal bool AllowFormattingCells() => flags[3];

		internal void SetFormattingCellsAllowed(bool value) {
			flags[3] = value;
		}

		internal bool AllowFormattingColumns() => flags[4];

		internal void SetFormattingColumnsAllowed(bool value) {
			flags[4] = value;
		}

		internal bool AllowFormattingRows() => flags[5];

		internal void SetFormattingRowsAllowed(bool value) {
			flags[5] = value;
		}

		internal bool AllowInsertingColumns() => flags[6];

		internal void SetInsertingColumnsAllowed(bool value) {
			flags[6] = value;
		}

		internal bool AllowInsertingRows() => flags[7];

		internal void SetInsertingRowsAllowed(bool value) {
			flags[7] = value;
		}

		internal bool AllowInsertingHyperlinks() => flags[8];

		internal void SetInsertingHyperlinksAllowed(bool value) {
			flags[8] = value;
		}

		internal bool AllowDeletingColumns() => flags[9];

		internal void SetDeletingColumnsAllowed(bool value) {
			flags[9] = value;
		}

		internal bool AllowDeletingRows() => flags[10];

		internal void SetDeletingRowsAllowed(bool value) {
			flags[10] = value;
		}

		internal bool AllowSelectingLockedCells() => flags[11];

		internal void SetSelectingLockedCellsAllowed(bool value) {
			flags[11] = value;
		}

		internal bool AllowSorting() => flags[12];

		internal void SetSortingAllowed(bool value) {
			flags[12] = value;
		}

		internal bool AllowFiltering() => flags[13];

		internal void SetFilteringAllowed(bool value) {
			flags[13] = value;
		}

		internal bool AllowUsingPivotTables() => flags[14];

		internal void SetUsingPivotTablesAllowed(bool value) {
			flags[14] = value;
		}

		internal bool AllowSelectingUnlockedCells() => flags[15];

		internal void SetSelectingUnlockedCellsAllowed(bool value) {
			flags[15] = value;
		}
	}
}
