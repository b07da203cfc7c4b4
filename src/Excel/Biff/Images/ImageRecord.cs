/*
 * Fills a 16-byte payload from a sheet's dimensions, layout mode and gridline setting, unless
 * atbg(6936) is true.
 */
using System;

namespace Excel.Biff.Images
{
	internal class ImageRecord : Network.Packets.PacketBase
	{
		internal ImageRecord()
		{
			SetPacketId(2187);
		}

		internal void WriteImageHeader(Spreadsheet3.Sheet sheet)
		{
			if (Config2.FeatureFlags.atbg(6936))
			{
				return;
			}
			SetPayloadLength(16);
			Payload = new byte[(int)GetPayloadLength()];
			Payload[0] = 139;
			Payload[1] = 8;
			if (sheet.DimensionsArray() != null)
			{
				Array.Copy(BitConverter.GetBytes((ushort)sheet.DimensionsArray()[2]), 0, Payload, 12, 2);
			}
			else
			{
				Payload[12] = 100;
			}
			// Byte 14 starts at 64; page layout adds 1 and shown gridlines add 2, so both together
			// give 67.
			Payload[14] = 64;
			if (sheet.OrientationValue() == awu.CalcMode.PageLayout)
			{
				Payload[14] |= 1;
			}
			if (sheet.ShowGridlinesValue())
			{
				Payload[14] |= 2;
			}
		}
	}
}
