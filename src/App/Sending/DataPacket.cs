/*
 * Builds packet 178 carrying a style index, flags, an index and optional text, taken either from a
 * cell or from explicit values.
 */
using System;
using System.Data;

namespace App.Sending
{
	internal class DataPacket : Network.Packets.PacketBase
	{
		internal DataPacket()
		{
			SetPacketId(178);
		}

		internal void WriteFrom(global::Cells.Cell cell)
		{
			Write((short)cell.styleIndex, cell.flags, (ushort)cell.Index(), cell.cachedText);
		}

		internal void Write(short styleIndex, ushort flags, ushort index, string text)
		{
			// When the check returns true, nothing is written and Payload is left as it was.
			if (Config2.FeatureFlags.atbg(17156))
			{
			}
			else
			{
				int offset = 0;
				SetPayloadLength((short)(8 + App.Spreadsheet.WorkbookUtilities.GetStringRecordSize(text)));
				Payload = new byte[(int)GetPayloadLength()];
				Array.Copy(BitConverter.GetBytes(styleIndex), 0, Payload, 0, 2);
				Array.Copy(BitConverter.GetBytes(flags), 0, Payload, 0 + 2, 2);
				Array.Copy(BitConverter.GetBytes(index), 0, Payload, 0 + 4, 2);
				offset = 0 + 6;
				// Null text is marked by 0xFFFF in the length slot at offset 6, and no string
				// follows.
				if (text == null)
				{
					Payload[offset++] = byte.MaxValue;
					Payload[offset++] = byte.MaxValue;
					return;
				}
				int length = text.Length;
				Array.Copy(BitConverter.GetBytes((ushort)length), 0, Payload, offset, 2);
				offset += 2;
				offset += aon.StringEncoder.WriteFlaggedString(Payload, offset, text);
			}
		}
	}
}
