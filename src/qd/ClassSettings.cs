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
		internal ajt.ddz vru;

		public ClassSettings() {
		}

		internal ajt.ddz method_0() => vru ?? (vru = new ajt.ddz());

		internal ushort method_2() => passwordHash;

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
			vru = source.vru;
		}

		internal bool vtp() => flags[0];

		internal void vtq(bool value) {
			flags[0] = value;
		}

		internal bool vtt() => flags[1];

		internal void vtu(bool value) {
			flags[1] = value;
		}

		internal bool vtx() => flags[2];

		internal void vty(bool value) {
			flags[2] = value;
		}

		internal bool vsj() => flags[3];

		internal void vsk(bool value) {
			flags[3] = value;
		}

		internal bool vsn() => flags[4];

		internal void vso(bool value) {
			flags[4] = value;
		}

		internal bool vsr() => flags[5];

		internal void vss(bool value) {
			flags[5] = value;
		}

		internal bool vsv() => flags[6];

		internal void vsw(bool value) {
			flags[6] = value;
		}

		internal bool vtd() => flags[7];

		internal void vte(bool value) {
			flags[7] = value;
		}

		internal bool vsz() => flags[8];

		internal void vta(bool value) {
			flags[8] = value;
		}

		internal bool vrx() => flags[9];

		internal void vry(bool value) {
			flags[9] = value;
		}

		internal bool vsb() => flags[10];

		internal void vsc(bool value) {
			flags[10] = value;
		}

		internal bool vuf() => flags[11];

		internal void vug(bool value) {
			flags[11] = value;
		}

		internal bool vth() => flags[12];

		internal void vti(bool value) {
			flags[12] = value;
		}

		internal bool vsf() => flags[13];

		internal void vsg(bool value) {
			flags[13] = value;
		}

		internal bool vtl() => flags[14];

		internal void vtm(bool value) {
			flags[14] = value;
		}

		internal bool vuj() => flags[15];

		internal void vuk(bool value) {
			flags[15] = value;
		}
	}
}
