/*
 * Builds record 171 as 21 bytes. Offset 0 holds the filter kind code, and byte 4 is 1 only when an
 * upper bound exists. The lower bound is a double at 5, and the upper bound, when present, sits at
 * 13; otherwise bytes 13-20 stay zero.
 */
namespace Positioning
{
	internal class PositionPacket : bpa.PacketBase
	{
		internal PositionPacket()
		{
			this.RecordType = 171;
		}
		internal void BuildPositionRecord(DateFilters.DateFilter filter)
		{
			this.Data = new byte[21];
			System.Array.Copy(System.BitConverter.GetBytes(atu.Codec.EncodeFilterKind(filter.Kind)), 0, this.Data, 0, 4);
			if (filter.UpperBound != null)
			{
				this.Data[4] = 1;
			}
			System.Array.Copy(System.BitConverter.GetBytes((double)filter.LowerBound), 0, this.Data, 5, 8);
			if (filter.UpperBound != null)
			{
				System.Array.Copy(System.BitConverter.GetBytes((double)filter.UpperBound), 0, this.Data, 13, 8);
			}
		}
	}
}
