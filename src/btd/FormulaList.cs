using System.Collections;

namespace btd {
	[System.Runtime.InteropServices.ComVisible(true)]
	public class FormulaList {
		internal System.Collections.ArrayList tokens;
		internal int flags;
		internal FormulaList() {
			tokens = new System.Collections.ArrayList();
		}

		/// <summary>
		/// Flags are stored inverted: a set bit means the option is off. A new list, with flags at
		/// 0, therefore reports every option as on.
		/// </summary>
		public bool HasFlag(alu.FormulaListOption option) => (flags & (int)option) == 0;

		public void SetFlag(alu.FormulaListOption option, bool value) {
			if (value) {
				flags &= ~(int)option;
			} else {
				flags |= (int)option;
			}
		}

		public int Count() => tokens.Count;

		public int Add(Geometry3.Extent value) {
			tokens.Add((object)value);
			return tokens.Count - 1;
		}

		/// <summary>
		/// An index out of range throws FormulaException instead of ArgumentOutOfRangeException.
		/// </summary>
		public Geometry3.Extent GetToken(int index) {
			if (index < 0 || index >= tokens.Count) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.qyy, Config2.FeatureFlags.atbh(220034));
			}
			return (Geometry3.Extent)tokens[index];
		}

		public void RemoveToken(int index) {
			if (index < 0 || index >= tokens.Count) {
				throw new Errors2.FormulaException(Codes3.ErrorCode.qyy, Config2.FeatureFlags.atbh(220076));
			}
			tokens.RemoveAt(index);
		}
	}
}
