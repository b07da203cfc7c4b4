namespace CountPackets
{
	/// <summary>
	/// The record that opens a sheet's data validation list (573): flags, the position of the
	/// input box and the number of validations.
	/// </summary>
	internal class CountPacket : bpa.PacketBase
	{
		internal CountPacket()
		{
			this.RecordType = 573;
		}

		/// <summary>
		/// 18 bytes: flags at 0, the box position at 2 and 6, then the count at 14.
		/// </summary>
		internal void WriteCount(Ranges3.RangeGroupList validations)
		{
			this.Data = new byte[18];
			System.Array.Copy(System.BitConverter.GetBytes(validations.Count), 0, this.Data, 14, 4);
		}
	}
}
