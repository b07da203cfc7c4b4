/*
 * Reads, builds and writes a font's character map as one segment-mapping subtable. The constructor
 * picks a subtable from the encoding records and parseS8_2Section loads its segment arrays.
 * BuildCharacterMap expands each segment into per-character CharacterGlyph entries, taking two
 * extra ints from a PairTable. Build replaces the arrays with one single-code segment per map
 * entry, and Write emits a header with one encoding record followed by the subtable.
 */
namespace Text.Lookup
{
	using Config2;
	using Binary;
	using cmd;
	using Collections5;
	using CoordinatePairs;
	using Glyphs;
	using PairTables;
	using Serialization3;
	using System;
	using Text.Maps;

	internal class LookupTrie : BinaryRecord
	{
		internal int unknown1;

		internal int headerB;

		internal int tableFlags;

		internal int segCountX2;

		internal int blockSize;

		internal int blockShift;

		internal int rangeShift;

		internal int[] endCount;

		internal int[] startCount;

		internal int[] offsetValues;

		internal int[] nextValues;

		internal int[] dataValues;

		// The glyph map reads the segments under these names: twice the segment count, and the
		// first and last character code of each segment.
		internal int agfo { get { return segCountX2; } }
		internal int[] agft { get { return startCount; } }
		internal int[] agfs { get { return endCount; } }

		/// <summary>
		/// Reads the character map of a font from the reader's position: the table header, then
		/// the segment-mapping subtable of the Windows platform (Unicode encoding preferred, else
		/// the symbol encoding, else the first subtable). Platform and encoding are kept in
		/// unknown1 and headerB, as Write writes them back.
		/// </summary>
		internal LookupTrie(ByteReader stream)
		{
			long tableStart = stream.InnerStream().Position;
			stream.ReadUInt16();
			int count = stream.ReadUInt16();
			long chosenOffset = -1;
			int chosenRank = int.MaxValue;
			for (int i = 0; i < count; i++)
			{
				int platform = stream.ReadUInt16();
				int encoding = stream.ReadUInt16();
				uint offset = stream.ReadUInt32();
				// Ties keep the earlier record; with no records nothing is parsed and the arrays
				// stay null.
				int rank = platform == 3 && encoding == 1 ? 0 : (platform == 3 && encoding == 0 ? 1 : 2);
				if (rank < chosenRank)
				{
					chosenRank = rank;
					chosenOffset = offset;
					unknown1 = platform;
					headerB = encoding;
				}
			}
			if (chosenOffset >= 0)
			{
				stream.InnerStream().Position = tableStart + chosenOffset;
				parseS8_2Section(stream);
			}
		}

		private void parseS8_2Section(ByteReader stream)
		{
			if (!FeatureFlags.atbg(13992))
			{
				return;
			}
			long position = stream.InnerStream().Position;
			int num = stream.ReadUInt16();
			if (num != 4)
			{
				throw new InvalidOperationException(FeatureFlags.atbh(297748));
			}
			int num2 = stream.ReadUInt16();
			tableFlags = stream.ReadUInt16();
			segCountX2 = stream.ReadUInt16();
			blockSize = stream.ReadUInt16();
			blockShift = stream.ReadUInt16();
			rangeShift = stream.ReadUInt16();
			// The arrays follow in order: end codes, a skipped word, start codes, signed deltas
			// (offsetValues), offsets into the glyph array (nextValues), then the glyph array
			// itself.
			int count = segCountX2 / 2;
			endCount = parseArray(stream, count);
			stream.ReadUInt16();
			startCount = parseArray(stream, count);
			offsetValues = parseSignedArray(stream, count);
			nextValues = parseArray(stream, count);
			long num3 = position + num2;
			long num4 = num3 - stream.InnerStream().Position;
			// The glyph array fills the words left before position + length; e.g. length 40 with 2
			// segments leaves 8 bytes, so 4 values, and 2 more are read when the stream has at
			// least 4 bytes past the subtable end.
			int count2 = (int)(num4 / 2);
			if (num3 + 4 <= stream.InnerStream().Length)
			{
				count2 += 2;
			}
			dataValues = parseArray(stream, count2);
		}

		internal CharacterMap BuildCharacterMap(PairTable charInfoMap, string fontResourceFilePath)
		{
			if (FeatureFlags.atbg(13996))
			{
				return new CharacterMap();
			}
			CharacterMap map = new CharacterMap();
			int segCount = endCount.Length;
			for (int segment = 0; segment < segCount; segment++)
			{
				for (int code = startCount[segment]; code <= endCount[segment]; code++)
				{
					int glyphId;
					if (code == 65535)
					{
						glyphId = 0;
					}
					else
					{
						switch (nextValues[segment])
						{
						case 0:
							// Deltas wrap modulo 65536: code 65 with delta -29 gives 36, and a
							// result of 65535 becomes 0.
							glyphId = (code + offsetValues[segment]) & 0xFFFF;
							if (glyphId == 65535)
							{
								glyphId = 0;
							}
							break;
						case 65535:
							glyphId = 0;
							break;
						default:
						{
							int offset = code - startCount[segment];
							// The offset counts from the segment's own nextValues slot, which lies
							// segCount - segment words before dataValues; e.g. 3 segments, segment
							// 1, nextValues 4 and code - start = 2 give index 2.
							int index = nextValues[segment] / 2 + offset - segCount + segment;
							glyphId = dataValues[index];
							if (glyphId != 0)
							{
								glyphId = (glyphId + offsetValues[segment]) & 0xFFFF;
							}
							break;
						}
						}
					}
					CoordinatePair pair = charInfoMap.GetEntry(glyphId);
					long charCode = code;
					// With fewer than 255 PairTable entries, codes above 61440 keep their low 12
					// bits: 61505 becomes 65. A later code landing on the same character replaces
					// the earlier entry, and the last glyph-0 entry becomes the default.
					if (charInfoMap.Entries.Length < 255 && code > 61440 && code != 65535)
					{
						charCode &= 4095L;
					}
					CharacterGlyph glyph = new CharacterGlyph((char)charCode, glyphId, pair.Code, pair.Offset);
					map.AddEntry(glyph);
					if (glyph.GlyphId() == 0)
					{
						map.SetDefaultEntry(glyph);
					}
				}
			}
			return map;
		}

		internal void Build(SortedIntMap map)
		{
			if (!FeatureFlags.atbg(14000))
			{
				return;
			}
			int last = map.Count() - 1;
			// map must hold sorted char codes to glyph ids ending with 65535 mapped to 0; an empty
			// map makes GetKeyAt throw.
			if (map.GetKeyAt(last) != 65535)
			{
				throw new InvalidOperationException(FeatureFlags.atbh(297856));
			}
			if ((int)map.GetValueAt(last) != 0)
			{
				throw new InvalidOperationException(FeatureFlags.atbh(297996));
			}
			int count = map.Count();
			segCountX2 = count * 2;
			// For 5 entries: floor(log2 5) = 2, so blockSize = 2 << 2 = 8, blockShift = log2(4) =
			// 2 and rangeShift = 10 - 8 = 2.
			blockSize = 2 << (int)Math.Floor(Math.Log(count) / Math.Log(2d));
			blockShift = (int)(Math.Log(blockSize / 2d) / Math.Log(2d));
			rangeShift = 2 * count - blockSize;
			endCount = new int[count];
			startCount = new int[count];
			offsetValues = new int[count];
			nextValues = new int[count];
			dataValues = new int[0];
			for (int i = 0; i < map.Count(); i++)
			{
				int key = map.GetKeyAt(i);
				int value = (int)map.GetValueAt(i);
				endCount[i] = key;
				startCount[i] = key;
				// Each entry becomes a one-code segment whose delta maps the key to its value,
				// with nextValues left at 0 so no glyph array is needed; tableFlags keeps what was
				// read.
				offsetValues[i] = value - key;
			}
		}

		internal override void Write(BinaryDataWriter stream)
		{
			stream.WriteInt16(0);
			stream.WriteInt16(1);
			stream.WriteInt16(unknown1);
			stream.WriteInt16(headerB);
			// 12 is the 4-byte header plus the one 8-byte encoding record, so the subtable follows
			// directly.
			stream.WriteUInt32(12u);
			writeSubtable(stream);
		}

		private void writeSubtable(BinaryDataWriter stream)
		{
			if (!FeatureFlags.atbg(14004))
			{
				return;
			}
			stream.WriteInt16(4);
			// 16 bytes are the seven header words plus the skipped word, and each of the four
			// segment arrays takes segCountX2 bytes; five segments give 16 + 40 = 56.
			int length = 16 + segCountX2 * 4 + dataValues.Length * 2;
			stream.WriteInt16(length);
			stream.WriteInt16(tableFlags);
			stream.WriteInt16(segCountX2);
			stream.WriteInt16(blockSize);
			stream.WriteInt16(blockShift);
			stream.WriteInt16(rangeShift);
			writeArray(endCount, stream);
			stream.WriteInt16(0);
			writeArray(startCount, stream);
			writeArray(offsetValues, stream);
			writeArray(nextValues, stream);
			writeArray(dataValues, stream);
		}

		private static int[] parseArray(ByteReader stream, int count)
		{
			int[] array = new int[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = stream.ReadUInt16();
			}
			return array;
		}

		private static int[] parseSignedArray(ByteReader stream, int count)
		{
			int[] array = new int[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = stream.ReadInt16();
			}
			return array;
		}

		private static void writeArray(int[] array, BinaryDataWriter stream)
		{
			foreach (int value in array)
			{
				stream.WriteInt16(value);
			}
		}
	}
}
