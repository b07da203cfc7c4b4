using CoordinatePairs;

namespace PairTables {
	/// <summary>
	/// Entries and deltas are separate arrays; nothing shown ties their lengths together.
	/// </summary>
	internal class PairTable {
		internal CoordinatePair[] Entries;
		internal short[] Deltas;
	}
}
