/*
 * Reads and writes the chain of table sector numbers that starts at byte 76 of the header and
 * continues into extension sectors. LoadSectorChain copies up to 109 header entries, then walks
 * extension sectors, keeping 127 entries from each and taking each sector's last four bytes as the
 * next link. EntryList2 turns the bytes into numbers. WriteSectorChain lays out consecutive
 * numbers in the same shape and records the first extension sector and the count in the header
 * object.
 */
namespace CompoundFile
{
	internal class SectorChain
	{
		private SectorChain()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}

		internal static DirectoryTable.EntryList2 LoadSectorChain(System.IO.Stream stream, int headerEntryCount, uint firstSector, int sectorCount)
		{
			System.IO.MemoryStream buffer = null;
			byte[] block = null;
			int headerBytes;
			uint sector = 0u;
			int index = 0;
			// The buffer, starting sector and header copy are set up only when atbg(21284) returns
			// false.
			if (Config2.FeatureFlags.atbg(21284))
			{
			}
			else
			{
				buffer = new System.IO.MemoryStream();
				block = new byte[512];
				stream.Position = 76L;
				// At most 109 entries fit after the 76 header bytes: 76 + 109 × 4 = 512, one
				// sector. With headerEntryCount 200 this copies 436 bytes.
				headerBytes = System.Math.Min(headerEntryCount, 109) * 4;
				stream.Read(block, 0, headerBytes);
				buffer.Write(block, 0, headerBytes);
				sector = firstSector;
				index = 0;
			}

			long streamLength = stream.Length;
			long maxSectors = streamLength / 512L;
			// Bounded by sectorCount and by the number of whole 512-byte sectors in the stream, so
			// links that loop back cannot make the walk endless.
			for (; index < sectorCount && index < maxSectors; index++)
			{
				long offset = SectorMath.SectorMath2.SectorToOffset(sector, true);
				// Stops at a sector whose full 512 bytes would run past the end of the stream.
				if (offset < 0L || offset + 512L > streamLength)
				{
					break;
				}

				stream.Position = offset;
				// A short read means the stream ended inside the sector; entries gathered so far
				// are kept.
				if (ReadBlock(stream, block, 512) < 512)
				{
					break;
				}

				// Only the first 508 bytes (127 entries) are data; the last four, read
				// little-endian below, name the next sector.
				buffer.Write(block, 0, 508);
				sector = block[508] | (uint)block[508 + 1] << 8 | (uint)block[508 + 2] << 16 | (uint)block[508 + 3] << 24;
			}

			// Example: 436 header bytes plus one extension sector give 944 bytes, which is 236
			// entries.
			return new DirectoryTable.EntryList2(buffer);
		}

		private static int ReadBlock(System.IO.Stream stream, byte[] block, int count)
		{
			int total = 0;
			while (total < count)
			{
				int read = stream.Read(block, total, count - total);
				if (read <= 0)
				{
					break;
				}

				total += read;
			}

			return total;
		}

		internal static void WriteSectorChain(System.IO.Stream stream, uint firstSector, int sectorCount, CompoundHeader.CompoundHeader2 header)
		{
			if (Config2.FeatureFlags.atbg(21288))
			{
				return;
			}

			uint sector = firstSector;
			System.IO.BinaryWriter writer = new System.IO.BinaryWriter(stream, System.Text.Encoding.Unicode);
			long startPosition = stream.Position;
			stream.Position = 76L;
			// Numbers are written consecutively from firstSector, so the table sectors are taken
			// to be contiguous.
			int headerCount = System.Math.Min(sectorCount, 109);
			int index;
			for (index = 0; index < headerCount; index++)
			{
				writer.Write(sector);
				sector++;
			}

			// Fills the rest of the header sector with 0xFFFFFFFF; with 10 entries the position is
			// 116 and 99 fill values follow.
			SectorMath.SectorMath2.PadToSectorBoundary(writer);
			stream.Position = startPosition;
			int remaining = sectorCount - headerCount;
			if (remaining > 0)
			{
				// Integer division names the sector holding the current position: 1024 gives
				// sector 1. These header fields reach the file only if WriteHeader runs after this
				// call.
				header.FirstDifatSector = SectorMath.SectorMath2.OffsetToSector(stream.Position, true);
				header.DifatSectorCount = 0;
				while (remaining > 0)
				{
					int batch = System.Math.Min(remaining, 127);
					int written = 0;
					for (; written < batch; written++)
					{
						writer.Write(sector);
						sector++;
					}

					SectorMath.SectorMath2.PadToSectorBoundary(writer);
					remaining -= batch;
					header.DifatSectorCount++;
					// Steps back onto the 128th slot so it holds the link: position 1532 gives
					// sector 1, so the link written is 2, the next sector.
					stream.Position -= 4L;
					if (remaining > 0)
					{
						uint nextSector = SectorMath.SectorMath2.OffsetToSector(stream.Position, true) + 1u;
						writer.Write(nextSector);
					}
					else
					{
						// 0xFFFFFFFE ends the chain; FirstDifatSector gets the same value when
						// there are no extension sectors.
						writer.Write(0xFFFFFFFEu);
					}
				}
			}
			else
			{
				header.FirstDifatSector = 0xFFFFFFFEu;
				header.DifatSectorCount = 0;
			}
		}
	}
}
