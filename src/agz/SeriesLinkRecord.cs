using System;

namespace agz
{
	/// <summary>
	/// The trendline record (0x104B) that follows the parent record of a trendline series: its
	/// type and order, the intercept, whether the equation and the R-squared value are shown,
	/// and how far it is drawn forward and backward.
	/// </summary>
	internal class SeriesLinkRecord : Network.Packets.PacketBase
	{
		internal SeriesLinkRecord()
		{
			SetPacketId(0x104B);
			SetPayloadLength(28);
			Payload = new byte[28];
		}

		/// <summary>
		/// The type at 0 (0 polynomial, linear being order 1; 1 exponential; 2 logarithmic; 3
		/// power; 4 moving average) with the order or period at 1, the intercept at 2 (not a number
		/// when not set), the two flags at 10 and 11, then the forward and backward distances at 12
		/// and 20, as the chart reader reads them.
		/// </summary>
		internal void SetSeries(ChartModel.ChartSeries trend)
		{
			switch ((int)trend.GetChartType())
			{
				case 0:
					Payload[0] = 1;
					break;
				case 1:
					Payload[0] = 0;
					Payload[1] = 1;
					break;
				case 2:
					Payload[0] = 2;
					break;
				case 3:
					Payload[0] = 4;
					Payload[1] = (byte)trend.GetStackOrder();
					break;
				case 4:
					Payload[0] = 0;
					Payload[1] = (byte)trend.ThicknessLevel;
					break;
				case 5:
					Payload[0] = 3;
					break;
			}
			double intercept = trend.IsBubbleScaleSet() ? trend.GetBubbleScale() : double.NaN;
			Array.Copy(BitConverter.GetBytes(intercept), 0, Payload, 2, 8);
			Payload[10] = (byte)(trend.GetHasDataLabels() ? 1 : 0);
			Payload[11] = (byte)(trend.GetHasErrorBars() ? 1 : 0);
			Array.Copy(BitConverter.GetBytes(trend.GetGapWidth()), 0, Payload, 12, 8);
			Array.Copy(BitConverter.GetBytes(trend.GetSpacing()), 0, Payload, 20, 8);
		}
	}
}
