/*
 * Converts between sector numbers and byte offsets for 512-byte regular and 64-byte mini sectors,
 * and pads tables to a 512-byte boundary.
 */
namespace SectorMath
{
	internal class SectorMath2
	{
		internal static long SectorToOffset(uint sector, bool isRegularSector)
		{
			if (isRegularSector)
			{
				// Sector 0 starts at 512, after the header; sector 3 starts at 2048.
				return (sector + 1u) * 512u;
			}

			return sector * 64u;
		}

		internal static uint OffsetToSector(long offset, bool isRegularSector)
		{
			if (isRegularSector)
			{
				return (uint)(offset / 512L - 1L);
			}

			return (uint)(offset / 64L);
		}

		internal static void PadToSectorBoundary(System.IO.BinaryWriter writer)
		{
			// Writes four bytes at a time, so the position must be a multiple of 4 to land on the
			// boundary.
			while (writer.BaseStream.Position % 512L != 0L)
			{
				writer.Write(uint.MaxValue);
			}
		}

		public SectorMath2()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();
		}
	}
}
