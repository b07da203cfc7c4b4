/*
 * Builds a 10-byte payload from a range selection: height, width, start column and start row as
 * 16-bit values, then the edge mode byte, with byte 9 left zero. The two write methods produce the
 * same bytes and are suppressed by different atbg codes.
 */
using System;

namespace Excel.Biff.Selection
{
	internal class SelectionRecord : Network.Packets.PacketBase
	{
		internal SelectionRecord()
		{
			SetPacketId(65);
		}

		internal void WriteSelection(App.Grid.RangeSelection selection)
		{
			// When atbg(6940) is true the method returns before touching Payload, leaving whatever
			// it held.
			if (Config2.FeatureFlags.atbg(6940))
			{
				return;
			}
			SetPayloadLength(10);
			Payload = new byte[10];
			// Each value is cast to ushort, so anything above 65535 wraps, e.g. 70000 becomes
			// 4464.
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.HeightValue), 0, Payload, 0, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.WidthValue), 0, Payload, 2, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.ColumnStart), 0, Payload, 4, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.RowStart), 0, Payload, 6, 2);
			Payload[8] = selection.EdgeMode;
		}

		internal void WriteSelectionRange(App.Grid.RangeSelection selection)
		{
			if (Config2.FeatureFlags.atbg(6944))
			{
				return;
			}
			SetPayloadLength(10);
			Payload = new byte[10];
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.HeightValue), 0, Payload, 0, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.WidthValue), 0, Payload, 2, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.ColumnStart), 0, Payload, 4, 2);
			System.Array.Copy(System.BitConverter.GetBytes((ushort)selection.RowStart), 0, Payload, 6, 2);
			Payload[8] = selection.EdgeMode;
		}
	}
}
