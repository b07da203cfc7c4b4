/*
 * Writes a list of index entries to a byte stream as one or more records, each a 16-bit packet id,
 * a 16-bit payload length and the payload. A payload holds two header bytes, the first being the
 * entry size, then one 8-byte slot per entry; lists too long for one 8224-byte payload are split
 * across records.
 */
using System;

namespace RecordFormats
{
	internal class PointListRecord : Network.Packets.PacketBase
	{
		private short entrySize;

		internal PointListRecord()
		{
			SetPacketId(255);
			entrySize = 8;
		}

		internal void WritePoints(BinaryIo.ByteStreamWriter writer, System.Collections.ArrayList entries)
		{
			int length = entries.Count * entrySize + 2;
			int offset = 0;
			if (length <= 8224)
			{
				Payload = new byte[length];
				Payload[0] = (byte)entrySize;
				offset = 2;
				for (int i = 0; i < entries.Count; i++)
				{
					bjj.IndexEntry entry = (bjj.IndexEntry)entries[i];
					// Each slot takes the first 4 bytes of anos and 2 of anot in BitConverter's
					// machine byte order, so slot bytes 6 and 7 stay zero.
					Array.Copy(BitConverter.GetBytes(entry.anos), 0, Payload, offset, 4);
					Array.Copy(BitConverter.GetBytes(entry.anot), 0, Payload, offset + 4, 2);
					offset += entrySize;
				}
				writer.WriteInt16(GetPacketId());
				writer.WriteUInt16((ushort)length);
				writer.WriteBytes(Payload, Payload.Length);
				return;
			}
			// With entry size 8 a chunk holds 1027 entries (8218 bytes); 2000 entries give one
			// 8218-byte record and then one of 2 + 8 × 973 = 7786 bytes.
			int entriesPerChunk = 8222 / entrySize;
			length = entriesPerChunk * entrySize + 2;
			for (int j = 0; j < entries.Count; j++)
			{
				if (j == 0)
				{
					Payload = new byte[length];
					Payload[0] = (byte)entrySize;
					offset = 2;
				}
				else if (j % entriesPerChunk == 0)
				{
					writer.WriteInt16(GetPacketId());
					writer.WriteUInt16((ushort)Payload.Length);
					writer.WriteBytes(Payload, Payload.Length);
					int remaining = 2 + entrySize * (entries.Count - j);
					Payload = ((remaining > 8224) ? new byte[length] : new byte[remaining]);
					Payload[0] = (byte)entrySize;
					offset = 2;
				}
				bjj.IndexEntry entry = (bjj.IndexEntry)entries[j];
				Array.Copy(BitConverter.GetBytes(entry.anos), 0, Payload, offset, 4);
				Array.Copy(BitConverter.GetBytes(entry.anot), 0, Payload, offset + 4, 2);
				offset += entrySize;
			}
			if (offset != 2)
			{
				writer.WriteInt16(GetPacketId());
				writer.WriteUInt16((ushort)Payload.Length);
				writer.WriteBytes(Payload, Payload.Length);
			}
		}
	}
}
