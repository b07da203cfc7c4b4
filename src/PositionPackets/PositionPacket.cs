namespace PositionPackets
{
	/// <summary>
	/// The top-N filter record (170) of a filtered column: flags, the number of items kept and the
	/// boundary value.
	/// </summary>
	internal class PositionPacket : bpa.PacketBase
	{
		internal PositionPacket()
		{
			this.RecordType = 170;
		}

		/// <summary>
		/// 17 bytes: byte 0 has 1 for the top items, 2 for a percentage and 4 for a count given,
		/// then the count and the boundary value as doubles at 1 and 9. A missing value is 0.
		/// </summary>
		internal void WriteFlags(Spreadsheet.Sorting2.SortKey key)
		{
			this.Data = new byte[17];
			byte flags = 4;
			if (key.GetAscending())
			{
				flags |= 1;
			}
			if (key.GetIgnoreCase())
			{
				flags |= 2;
			}
			this.Data[0] = flags;
			System.Array.Copy(System.BitConverter.GetBytes((double)key.GetThreshold()), 0, this.Data, 1, 8);
			double value = 0.0;
			object boundary = key.GetValue();
			if (boundary != null)
			{
				value = System.Convert.ToDouble(boundary, System.Globalization.CultureInfo.InvariantCulture);
			}
			System.Array.Copy(System.BitConverter.GetBytes(value), 0, this.Data, 9, 8);
		}
	}
}
