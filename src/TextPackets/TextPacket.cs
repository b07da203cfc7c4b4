namespace TextPackets
{
	/// <summary>
	/// The control record (661) inside the sheet's control list: the relationship id of the
	/// control's part.
	/// </summary>
	internal class TextPacket : bpa.PacketBase
	{
		internal TextPacket(string relation)
		{
			this.RecordType = 661;
			this.Data = new byte[4 + (relation == null ? 0 : relation.Length * 2)];
			int offset = 0;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, relation);
		}
	}
}
