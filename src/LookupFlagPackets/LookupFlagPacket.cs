namespace LookupFlagPackets
{
	/// <summary>
	/// A blank cell: record 1 with its column, or record 12 for a cell right after the previous
	/// one.
	/// </summary>
	internal class LookupFlagPacket : bpa.PacketBase
	{
		internal void WriteLookupFlag(bool full, Evaluation2.Cell cell, System.Collections.Hashtable lookup)
		{
			this.RecordType = full ? 1 : 12;
			this.Data = new byte[full ? 8 : 4];
			WriteCellStart(this.Data, full, cell, lookup);
		}
	}
}
