namespace EmptyRecords
{
	using Config2;
	using Network.Packets;
	using BinaryIo;

	/// <summary>
	/// Summary description for EmptyRecord.
	/// </summary>
	internal class EmptyRecord : PacketBase
	{
		internal EmptyRecord()
		{
			// Record id 0x0A with no payload bytes.
			SetPacketId(0x0A);
            this.SetPayloadLength((short)(0x00));
		}
	}
}
