namespace App.Packets.Flags
{
	/// <summary>
	/// The sheet properties record (0x1044) of a chart: the layout flags of its plot area and
	/// how blank cells are plotted (0 as gaps, 1 as zero, 2 interpolated), as the chart reader
	/// reads them back. Position is where the record starts in the stream, kept with the chart.
	/// </summary>
	internal class FlagsPacket : Network.Packets.PacketBase
	{
		internal long Position;

		internal FlagsPacket(bpr.ChartModel2 chart)
		{
			SetPacketId(0x1044);
			SetPayloadLength(4);
			Payload = new byte[4];
			Payload[0] = (byte)chart.GetLayoutFlags();
			Payload[2] = (byte)chart.GetDisplayBlanksAs();
		}
	}
}
