using System;

namespace ChartMarkerRecords
{
	/// <summary>
	/// Defines and generates the record that links a text to a chart element.
	/// </summary>
	internal class ChartMarkerRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// Six bytes: a type in byte 0, byte 1 zero, then two unsigned 16-bit values at 2 and 4.
		/// </summary>
		internal ChartMarkerRecord()
		{
			SetPacketId(4135);
			SetPayloadLength(6);
			this.Payload = new byte[6];
		}

		internal void SetMarkerSymbol(byte index)
		{
			this.Payload[0] = index;
		}

		/// <summary>
		/// Sets the record body from a type and two indexes.
		/// </summary>
		internal void SetMarkerBounds(byte rowType, int width, int height)
		{
			this.Payload[0] = rowType;
			// Only the low 16 bits of width and height are kept.
			Array.Copy(BitConverter.GetBytes((ushort)width), 0, this.Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)height), 0, this.Payload, 4, 2);
		}
	}
}
