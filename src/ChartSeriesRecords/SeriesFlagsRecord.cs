using System;

namespace ChartSeriesRecords
{
	/// <summary>
	/// Defines and generates the scaling record of a category axis.
	/// </summary>
	internal class SeriesFlagsRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// Byte 6 holds the flags. Bit 1 is cleared when labels are not between ticks, 2 marks a
		/// maximum crossing and 4 a reversed axis.
		/// </summary>
		internal SeriesFlagsRecord()
		{
			SetPacketId(4128);				//Set the message code.
			SetPayloadLength(8);
			this.Payload = new byte[8];		//New array to store the body
			this.Payload[0] = 1;
			this.Payload[2] = 1;
			this.Payload[4] = 1;
			this.Payload[6] = 1;
		}

		internal void ClearAutoFlag(cnu.AlgorithmKind sep, int index)
		{
			// Sets the whole flag byte to zero, not a single bit.
			this.Payload[6] = 0;
		}

		internal void WriteSeriesFlags(Charting.Axes.Axis line)
		{
			if (line.CrossType == boe.AxisValueMode.Maximum)
				this.Payload[6] |= 2;
			else if (line.CrossType == boe.AxisValueMode.Custom && line.DisplayUnit != ky.AxisDisplayUnit.Date)
				Array.Copy(BitConverter.GetBytes((ushort) line.CrossValue), this.Payload, 2);
			Array.Copy(BitConverter.GetBytes((ushort) line.TickLabelSpacing), 0, this.Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort) line.TickMarkSpacing), 0, this.Payload, 4, 2);
			if (line.IsReversed)
				this.Payload[6] |= 4;

			if (!line.IsBetweenTicks)
				this.Payload[6] &= (255 - 1);
		}

	}
}
