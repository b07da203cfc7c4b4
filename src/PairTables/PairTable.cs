using CoordinatePairs;

namespace PairTables {
	/// <summary>
	/// Entries and deltas are separate arrays; nothing shown ties their lengths together.
	/// </summary>
	internal class PairTable {
		internal CoordinatePair[] Entries;
		internal short[] Deltas;

		/// <summary>
		/// Reads the horizontal metrics of a font: metricCount pairs of advance and left side
		/// bearing, then one left side bearing for each of the glyphs past them.
		/// </summary>
		internal PairTable(cmd.ByteReader reader, int metricCount, int glyphCount) {
			Entries = new CoordinatePair[metricCount];
			for (int i = 0; i < metricCount; i++) {
				ushort advance = reader.ReadUInt16();
				short bearing = reader.ReadInt16();
				Entries[i] = new CoordinatePair(advance, bearing);
			}
			int extra = glyphCount > metricCount ? glyphCount - metricCount : 0;
			Deltas = new short[extra];
			for (int i = 0; i < extra; i++) {
				Deltas[i] = reader.ReadInt16();
			}
		}

		/// <summary>
		/// The metrics of a glyph. A glyph past the pairs takes the advance of the last pair and
		/// its own left side bearing.
		/// </summary>
		internal CoordinatePair GetEntry(int glyph) {
			if (glyph < Entries.Length) {
				return Entries[glyph];
			}
			short bearing = (glyph - Entries.Length < Deltas.Length) ? Deltas[glyph - Entries.Length] : (short)0;
			return new CoordinatePair(Entries[Entries.Length - 1].Code, bearing);
		}
	}
}
