using Network.Packets;

namespace bcu
{
	/// <summary>
	/// The page setup record (SETUP, 0xA1) with the 34 bytes PageSetup.SerializeToBytes gives.
	/// </summary>
	internal class PageSettingsRecord : PacketBase
	{
		internal PageSettingsRecord()
		{
			SetPacketId(0xA1);
			SetPayloadLength(0);
		}

		internal void SetPayload(byte[] data)
		{
			Payload = data;
			SetPayloadLength((short)(data == null ? 0 : data.Length));
		}
	}

	/// <summary>
	/// The same record under the name the chart sheet writer uses.
	/// </summary>
	internal class ChartPageSettingsRecord : PageSettingsRecord
	{
	}
}
