/*
 * Packs rows of integers into packet 181 as 16-bit values, spreading data that would exceed 8224
 * bytes per record across extra continuation writers. WriteTo sends those continuations after the
 * main packet. WriteBlocks must run before WriteTo so that the payload and continuations exist.
 * The row size is taken from the first row's length.
 */
using System;
using System.Collections;
using System.Data;

namespace App.Blocks
{
	internal class IntBlockRecord : Network.Packets.PacketBase
	{
		/// <summary>
		/// Holds the records that follow the first one; it is null when everything fits in Payload.
		/// </summary>
		private ArrayList continuations;

		internal IntBlockRecord()
		{
			SetPacketId(181);
		}

		internal void WriteBlocks(ArrayList rows)
		{
			if (Config2.FeatureFlags.atbg(17172))
			{
				// Cleared so that a repeated call does not send continuations built by an earlier
				// call.
				continuations = null;
				int[] first;
				if (rows == null || rows.Count == 0)
				{
					// With no rows, the record still carries an 8-byte zeroed payload.
					SetPayloadLength(8);
					Payload = new byte[(int)GetPayloadLength()];
				}
				else
				{
					first = (int[])rows[0];
					int rowSize = first.Length * 2;
					// Each value takes two bytes. For rows of 3 values, rowSize is 6, which gives
					// 1370 whole rows per 8224-byte record with 4 bytes left over.
					int rowsPerRecord = 8224 / rowSize;
					int remainder = 8224 % rowSize;
					int offset = 0;
					if (rowsPerRecord >= rows.Count)
					{
						SetPayloadLength((short)(rowSize * rows.Count));
						Payload = new byte[(int)GetPayloadLength()];
						{
							foreach (int[] item in rows)
							{
								CopyInts(item, Payload, offset);
								offset += rowSize;
							}
							return;
						}
					}
					byte[] buffer;
					int index;
					MessageWriting.MessageWriter writer;
					int remaining;
					int length;
					// A zero remainder means records hold whole rows only, so each continuation
					// starts on a row boundary.
					if (remainder == 0)
					{
						continuations = new ArrayList();
						buffer = null;
						for (index = 0; index < rows.Count; index++)
						{
							if (index == 0)
							{
								SetPayloadLength((short)(rowsPerRecord * rowSize));
								Payload = new byte[(int)GetPayloadLength()];
								buffer = Payload;
							}
							else if (index % rowsPerRecord == 0)
							{
								writer = new MessageWriting.MessageWriter();
								remaining = rows.Count - index;
								// The last continuation is sized to the rows that are left rather
								// than to a full record.
								length = ((remaining > rowsPerRecord) ? rowsPerRecord : remaining) * rowSize;
								buffer = new byte[length];
								writer.SetPayload(buffer);
								continuations.Add(writer);
								offset = 0;
							}
							CopyInts((int[])rows[index], buffer, offset);
							offset += rowSize;
						}
						return;
					}
					continuations = new ArrayList();
					buffer = null;
					int rowInRecord = 0;
					for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++, rowInRecord++)
					{
						if (rowIndex == 0)
						{
							SetPayloadLength(8224);
							Payload = new byte[(int)GetPayloadLength()];
							buffer = Payload;
						}
						else if (rowInRecord == rowsPerRecord)
						{
							int[] split = (int[])rows[rowIndex];
							int i = 0;
							for (; i < remainder / 2; i++)
							{
								Array.Copy(BitConverter.GetBytes((ushort)split[i]), 0, buffer, offset, 2);
								offset += 2;
							}
							MessageWriting.MessageWriter next = new MessageWriting.MessageWriter();
							int carried = rowSize - remainder;
							// Set to -1 so that the loop increment makes it 0 for the first row
							// placed after the carried bytes.
							rowInRecord = -1;
							rowsPerRecord = (8224 - carried) / rowSize;
							remainder = (8224 - carried) % rowSize;
							int left = rows.Count - rowIndex - 1;
							int nextLength = ((left > rowsPerRecord) ? 8224 : (left * rowSize + carried));
							buffer = new byte[nextLength];
							next.SetPayload(buffer);
							continuations.Add(next);
							offset = 0;
							for (; i < split.Length; i++)
							{
								Array.Copy(BitConverter.GetBytes((ushort)split[i]), 0, buffer, offset, 2);
								offset += 2;
							}
							continue;
						}
						CopyInts((int[])rows[rowIndex], buffer, offset);
						offset += rowSize;
					}
				}
			}
		}

		/// <summary>
		/// Zero values are skipped because the target buffer starts zeroed. Each value is truncated
		/// to 16 bits.
		/// </summary>
		internal static void CopyInts(int[] values, byte[] buffer, int offset)
		{
			for (int i = 0; i < values.Length; i++)
			{
				if (values[i] != 0)
				{
					Array.Copy(BitConverter.GetBytes((ushort)values[i]), 0, buffer, offset, 2);
				}
				offset += 2;
			}
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter writer)
		{
			base.WriteTo(writer);
			if (continuations != null)
			{
				foreach (MessageWriting.MessageWriter item in continuations)
				{
					item.WriteTo(writer);
				}
			}
		}
	}
}
