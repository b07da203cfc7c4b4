using System;

namespace bfp
{
	/// <summary>
	/// The error bar record (0x105B) that follows the parent record of an error bar series: which
	/// bars (horizontal or vertical, plus or minus), where their size comes from, whether they
	/// have no end caps, and the size value.
	/// </summary>
	internal class SourceLinkRecord : Network.Packets.PacketBase
	{
		internal SourceLinkRecord()
		{
			SetPacketId(0x105B);
			SetPayloadLength(14);
			Payload = new byte[14];
		}

		/// <summary>
		/// Byte 0: 1 and 2 the plus and minus bars of the horizontal (X) bars, 3 and 4 of the
		/// vertical (Y) ones; byte 1 the source (1 percentage, 2 fixed value, 3 standard deviation,
		/// 4 custom cells, 5 standard error); byte 2 1 without caps; the value at 4. The reverse of
		/// the chart reader's mapping.
		/// </summary>
		internal void SetSource(ChartDataSources.ChartDataSource source)
		{
			bool plus = source.GetAxis() == ccb.Direction.Horizontal;
			if (source.IsLinked())
			{
				Payload[0] = (byte)(plus ? 3 : 4);
			}
			else
			{
				Payload[0] = (byte)(plus ? 1 : 2);
			}
			switch ((int)source.GetSourceRange())
			{
				case 0:
					Payload[1] = 4;
					break;
				case 1:
					Payload[1] = 2;
					break;
				case 2:
					Payload[1] = 1;
					break;
				case 3:
					Payload[1] = 3;
					break;
				case 4:
					Payload[1] = 5;
					break;
			}
			Payload[2] = (byte)(source.GetInverted() ? 1 : 0);
			Array.Copy(BitConverter.GetBytes(source.GetOffset()), 0, Payload, 4, 8);
		}
	}
}
