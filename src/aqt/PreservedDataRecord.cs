using Network.Packets;

namespace aqt
{
	/// <summary>
	/// The header/footer picture record (HFPicture, 0x866) that was read with the sheet and is
	/// written back unchanged.
	/// </summary>
	internal class PreservedDataRecord : PacketBase
	{
		internal PreservedDataRecord()
		{
			SetPacketId(0x866);
			SetPayloadLength(0);
		}

		internal void SetData(byte[] data)
		{
			Payload = data;
			SetPayloadLength((short)(data == null ? 0 : data.Length));
		}
	}

	/// <summary>
	/// The same record under the name the chart sheet writer uses.
	/// </summary>
	internal class ChartPreservedDataRecord : PreservedDataRecord
	{
	}
}
