/*
 * Computes a running checksum over byte arrays. The constructor fills a 256-entry table once, each
 * Update call folds bytes into the shared crc field starting from 0, and Checksum reads the
 * current value.
 */
namespace App.Checksums {
	internal class Crc16 {
		uint[] table;
		uint crc;
		internal uint Checksum() {
			return crc;
		}

		internal Crc16() {
			table = new uint[256];
			BuildTable();
		}
		internal void BuildTable() {
			if (Config2.FeatureFlags.atbg(5688)) {
				for (int index = 0; index < 256; index++) {
					uint value = (uint) index;
					value <<= 24;
					for (int bit = 0; bit < 8; bit++)
						if ((value & 2147483648U) != 0) {
							value <<= 1;
							value ^= 175;
						} else value <<= 1;
					value &= 65535;
					table[index] = value;
				}
			}
		}
		internal void Update(byte[] data) {
			for (int position = 0; position < data.Length; position++) {
				byte current = data[position];
				uint index = crc;
				// The top byte of crc is 0 to 255, and XOR with a byte stays in that range, so the
				// table index is always in bounds.
				index >>= 24;
				index ^= current;
				crc <<= 8;
				crc ^= table[index];
			}
		}
	}
}
