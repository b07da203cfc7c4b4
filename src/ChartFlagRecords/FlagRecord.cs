namespace ChartFlagRecords
{
	/// <summary>
	/// Defines and generates a record holding a single flag byte.
	/// </summary>
	internal class FlagRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// Byte 0 holds the flag; byte 1 always stays zero.
		/// </summary>
		internal FlagRecord(byte visibility)
		{
			SetPacketId(4129);				//Set the message code.
			SetPayloadLength(2);
			this.Payload = new byte[2];
			this.Payload[0] = visibility;
		}
	}
}
