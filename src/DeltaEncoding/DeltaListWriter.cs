/*
 * Writes a packet with id 215 from a list of offsets: a 16-bit id, a 16-bit payload length, then
 * the offsets coded relative to where writing began. SetItems must run before WriteTo, and each
 * item must be a boxed uint, because the unboxing cast accepts nothing else.
 */
using System ;

using System.Collections ;

namespace DeltaEncoding
{
	internal class DeltaListWriter : Network.Packets.PacketBase
	{
		private System.Collections.ArrayList items;

		private long startPosition;

		internal DeltaListWriter()
		{
			Runtime3.Bootstrap.SLV0fFIsptsZtjvFft17();

			this.SetPacketId((byte)215);
		}

		internal void SetItems(System.Collections.ArrayList items)
		{
			this.items = items;
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter writer)
		{
			if(Config2.FeatureFlags.atbg(6336))
			{
				return;
			}

			// This is recorded before the header, so the first offset is measured from the
			// packet's own start. For example, start 1000 and a first offset of 600 write 400.
			this.startPosition = writer.GetPosition();

			if(this.items.Count > 0)
			{
				this.SetPayloadLength((short)(2 * this.items.Count));

				writer.WriteInt16(this.GetPacketId());

				writer.WriteInt16(this.GetPayloadLength());
				int count = this.items.Count;
				for (int index = 0; index < count; index++)
				{
					uint offset = (uint)((uint)((System.UInt32)this.items[index]));

					if(index == 0)
					{
						writer.WriteUInt32(unchecked((uint) (((uint)this.startPosition)-offset)));
					}
					else if(index > 1)
					{
						writer.WriteUInt16((ushort)(((uint)offset)-((uint)((System.UInt32)this.items[index-1]))));
					}
				}
			}
			else
			{
				// An empty list still produces an 8-byte packet: the id, a length of 4 and a zero
				// Int32.
				writer.WriteInt16(this.GetPacketId());

				writer.WriteInt16Cast(4);
				writer.WriteInt32(0);
			}
		}
	}
}
