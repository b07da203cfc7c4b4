/*
 * Writes a list of 16-bit indices as one record when it holds fewer than 4107 entries. A longer
 * list is written as a first record with a fixed length and 4104 indices. Continuation records
 * follow, each introduced by its own id write and holding at most 4110 indices.
 */
using System;
using System.Collections;

namespace Storage.Indexes
{
	internal class IndexWriter : Network.Packets.PacketBase
	{
		internal IndexWriter(cnu.AlgorithmKind kind)
		{
			this.Opcode = kind;
			base.SetPacketId(23);
			base.SetPayloadLength(2);
			this.Indices = new ArrayList();
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter writer)
		{
			base.SetPayloadLength((short)(2 + this.Indices.Count * 2));
			if (this.Indices.Count < 4107)
			{
				writer.WriteInt16(this.GetPacketId());
				writer.WriteInt16(this.GetPayloadLength());
				writer.WriteUInt16((ushort)(this.Indices.Count / 3));
				for (int i = 0; i < this.Indices.Count; i++)
				{
					writer.WriteUInt16((ushort)this.Indices[i]);
				}
			}
			else
			{
				writer.WriteInt16(this.GetPacketId());
				writer.WriteInt16(8210);
				writer.WriteUInt16((ushort)(this.Indices.Count / 3));
				for (int i = 0; i < 4104; i++)
				{
					writer.WriteUInt16((ushort)this.Indices[i]);
				}
				int offset = 4104;
				int remaining = this.Indices.Count - 4104;
				writer.WriteInt16Cast(60);
				// Example: 10000 indices leave 5896 after the first record, so one full chunk of
				// 4110 is written. That leaves 1786 for a final record of length 3572. Exactly
				// 4110 remaining skips the loop and goes wholly into the final record.
				while (remaining > 4110)
				{
					writer.WriteInt16(8220);
					for (int j = 0; j < 4110; j++)
					{
						writer.WriteUInt16((ushort)this.Indices[offset + j]);
					}
					offset += 4110;
					remaining = this.Indices.Count - offset;
					writer.WriteInt16Cast(60);
				}
				writer.WriteInt16((short)(remaining * 2));
				for (int i = 0; i < remaining; i++)
				{
					writer.WriteUInt16((ushort)this.Indices[offset + i]);
				}
			}
		}

		internal ArrayList Indices;
	}
}
