using System.Collections;

namespace App.Options3 {
	/// <summary>
	/// Options of a marked selection as its record stores them: a level, a priority, a flag word
	/// with its two low nibbles, four range bytes, and the control states that follow the record.
	/// </summary>
	public class CellOptions {
		private ushort bits;
		private byte lowNibble;
		private byte highNibble;
		private ArrayList items = new ArrayList();

		public CellOptions() {
		}

		/// <summary>
		/// The App.Control.ControlState entries read after the options.
		/// </summary>
		internal ArrayList Items => items;

		internal ArrayList muu => items;

		internal byte Level { get; set; }

		/// <summary>
		/// 255 means none, 254 the automatic priority.
		/// </summary>
		internal byte Priority { get; set; }

		/// <summary>
		/// First row of the range the options apply to.
		/// </summary>
		internal byte Mode { get; set; }

		/// <summary>
		/// Last row of the range.
		/// </summary>
		internal byte Style { get; set; }

		/// <summary>
		/// First column of the range.
		/// </summary>
		internal byte Weight { get; set; }

		/// <summary>
		/// Last column of the range.
		/// </summary>
		internal byte Pattern { get; set; }

		/// <summary>
		/// The whole flag word; its low byte also gives the two nibbles.
		/// </summary>
		internal ushort Flags {
			get { return bits; }
			set {
				bits = value;
				lowNibble = (byte)(value & 0xF);
				highNibble = (byte)((value >> 4) & 0xF);
			}
		}

		private bool GetBit(int bit) => (bits & (1 << bit)) != 0;

		private void SetBit(int bit, bool value) {
			if (value)
				bits |= (ushort)(1 << bit);
			else
				bits &= (ushort)~(1 << bit);
		}

		internal int GetLowNibble() => lowNibble;

		internal void SetLowBits(byte value) {
			lowNibble = (byte)(value & 0xF);
		}

		internal int GetHighNibble() => highNibble;

		internal void SetHighNibble(byte value) {
			highNibble = (byte)(value & 0xF);
		}

		internal bool GetExtBit0() => GetBit(0);

		internal void SetBit0(bool value) => SetBit(0, value);

		internal bool GetBit8() => GetBit(8);

		internal void SetBit8(bool value) => SetBit(8, value);

		internal bool GetBit9() => GetBit(9);

		internal void SetBit9(bool value) => SetBit(9, value);

		internal bool GetBit10() => GetBit(10);

		internal void SetBit10(bool value) => SetBit(10, value);

		internal bool GetBit11() => GetBit(11);

		internal void SetBit11(bool value) => SetBit(11, value);

		internal bool GetBit12() => GetBit(12);

		internal void SetBit12(bool value) => SetBit(12, value);

		internal bool GetBit14() => GetBit(14);

		internal void SetBit14(bool value) => SetBit(14, value);

		/// <summary>
		/// Bit 13 of the flag word.
		/// </summary>
		internal bool IsHidden {
			get { return GetBit(13); }
			set { SetBit(13, value); }
		}
	}
}
