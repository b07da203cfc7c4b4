/*
 * Builds a fixed 18-byte payload at construction; Populate fills it from a sheet only when
 * atbg(6932) is true, with flags, clamped offsets, a tab colour index and two dimension values.
 */
using System;

namespace Excel.Biff.RowInfo
{
	internal class RowInfoRecord : Network.Packets.PacketBase
	{
		internal RowInfoRecord(cnu.AlgorithmKind opcode)
		{
			SetPacketId(574);
			Opcode = opcode;
			SetPayloadLength(18);
			Payload = new byte[18];
		}

		/// <summary>
		/// Values above 65535 are clamped before the 16-bit write at offset 2, so 70000 is stored
		/// as 65535.
		/// </summary>
		private void SetOffsetX(int value)
		{
			if (value > 65535)
			{
				value = 65535;
			}
			System.Array.Copy(System.BitConverter.GetBytes((ushort)value), 0, Payload, 2, 2);
		}

		/// <summary>
		/// Only the low byte is kept: 300 becomes 44.
		/// </summary>
		private void SetOffsetY(int value)
		{
			Payload[4] = (byte)value;
		}

		internal void Populate(Spreadsheet3.Sheet sheet)
		{
			if (Config2.FeatureFlags.atbg(6932))
			{
				System.Array.Copy(System.BitConverter.GetBytes(sheet.Flags()), 0, Payload, 0, 2);
				if (sheet.IsLandscape())
				{
					// Set after the flags copy, because that copy writes bytes 0 and 1 and would
					// overwrite this bit.
					Payload[1] |= 8;
				}
				SetOffsetX(sheet.OffsetXValue());
				SetOffsetY((int)sheet.OffsetYValue());
				int tabColorIndex = sheet.TabColorIndexField();
				// A value of -1 stores 64 in byte 6 in place of an index.
				if (tabColorIndex == -1)
				{
					Payload[6] = 64;
				}
				else
				{
					Payload[6] = (byte)tabColorIndex;
				}
				System.Array.Copy(System.BitConverter.GetBytes(sheet.DimensionsArray()[1]), 0, Payload, 10, 2);
				System.Array.Copy(System.BitConverter.GetBytes(sheet.DimensionsArray()[0]), 0, Payload, 12, 2);
			}
		}
	}
}
