using System.Collections;

namespace App.Control {
	/// <summary>
	/// One control state of a marked selection: a status code, an option word whose bits the
	/// Option properties read (Option14 is bit 0, Option2 to Option13 bits 1 to 12), a status
	/// flag and the items that follow it.
	/// </summary>
	public class ControlState {
		private ushort statusCode;
		private int options;
		private bool statusFlag;

		public ControlState() {
		}

		internal ArrayList Items { get; set; }

		/// <summary>
		/// Bits kept with the state that the options word does not hold.
		/// </summary>
		internal ushort ExtendedBits { get; set; }

		/// <summary>
		/// Sets the low byte of the extended bits (the item type), keeping the high byte.
		/// </summary>
		internal void SetExtendedBits(int value) {
			ExtendedBits = (ushort)((ExtendedBits & 0xFF00) | (value & 0xFF));
		}

		/// <summary>
		/// Sets the high byte of the extended bits (the level), keeping the low byte.
		/// </summary>
		internal void SetShiftedExtendedBits(byte value) {
			ExtendedBits = (ushort)((value << 8) | (ExtendedBits & 0xFF));
		}

		internal ushort StatusCode {
			get { return statusCode; }
			set { statusCode = value; }
		}

		internal ushort GetStatusCode() => statusCode;

		internal void SetStatusCode(ushort value) {
			statusCode = value;
		}

		/// <summary>
		/// Sets every option from one option word.
		/// </summary>
		internal void SetOptions(int value) {
			options = value & 0x1FFF;
		}

		internal int GetOptions() => options;

		internal bool IsStatusFlagSet() => statusFlag;

		internal bool Option1 {
			get { return statusFlag; }
			set { statusFlag = value; }
		}

		internal void SetStatusFlag(bool value) {
			statusFlag = value;
		}

		internal bool Option2 {
			get { return (options & 0x2) != 0; }
			set { options = value ? options | 0x2 : options & ~0x2; }
		}

		internal bool Option3 {
			get { return (options & 0x4) != 0; }
			set { options = value ? options | 0x4 : options & ~0x4; }
		}

		internal bool Option4 {
			get { return (options & 0x8) != 0; }
			set { options = value ? options | 0x8 : options & ~0x8; }
		}

		internal bool Option5 {
			get { return (options & 0x10) != 0; }
			set { options = value ? options | 0x10 : options & ~0x10; }
		}

		internal bool Option6 {
			get { return (options & 0x20) != 0; }
			set { options = value ? options | 0x20 : options & ~0x20; }
		}

		internal bool Option7 {
			get { return (options & 0x40) != 0; }
			set { options = value ? options | 0x40 : options & ~0x40; }
		}

		internal bool Option8 {
			get { return (options & 0x80) != 0; }
			set { options = value ? options | 0x80 : options & ~0x80; }
		}

		internal bool Option9 {
			get { return (options & 0x100) != 0; }
			set { options = value ? options | 0x100 : options & ~0x100; }
		}

		internal bool Option10 {
			get { return (options & 0x200) != 0; }
			set { options = value ? options | 0x200 : options & ~0x200; }
		}

		internal bool Option11 {
			get { return (options & 0x400) != 0; }
			set { options = value ? options | 0x400 : options & ~0x400; }
		}

		internal bool Option12 {
			get { return (options & 0x800) != 0; }
			set { options = value ? options | 0x800 : options & ~0x800; }
		}

		internal bool Option13 {
			get { return (options & 0x1000) != 0; }
			set { options = value ? options | 0x1000 : options & ~0x1000; }
		}

		internal bool Option14 {
			get { return (options & 0x1) != 0; }
			set { options = value ? options | 0x1 : options & ~0x1; }
		}
	}
}
