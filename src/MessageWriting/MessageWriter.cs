/*
 * Builds packet 60 carrying a text string or a list of index pairs. WriteMessage stores text as
 * single bytes with flag 0 when every UTF-16 high byte is zero, and as UTF-16 with flag 1
 * otherwise. Each full payload is written as it fills, while the last stays in Payload for the
 * caller to write.
 */
using System;
using System.Collections;
using System.Text;

namespace MessageWriting
{
	internal class MessageWriter:Network.Packets.PacketBase
	{
		internal MessageWriter()
		{
			base.SetPacketId((short)60);
			return;
		}

		internal void WriteMessage(string text,BinaryIo.ByteStreamWriter writer)
		{
			bool compressed=true;
			byte[] data=Encoding.Unicode.GetBytes(text);
			for (int i=0; i<data.Length/2; i++)
			{
				if (data[2*i+1] != 0)
				{
					compressed=false;
					break;
				}
			}
			if (compressed)
			{
				byte[] narrow=new byte[text.Length];
				for (int i=0; i<text.Length; i++)
				{
					narrow[i]=data[2*i];
				}
				data=narrow;
			}
			int offset=0;
			int remaining=data.Length-offset;
			// A compressed chunk carries 8223 characters; an uncompressed one carries 8222 bytes,
			// an even count, so no character is split. For 10000 compressed characters one
			// 8224-byte payload is written and 1777 characters remain, giving a final payload of
			// 1778.
			while (remaining+1>8224)
			{
				if (compressed)
				{
					base.SetPayloadLength((short)8224);
					this.Payload=new byte[base.GetPayloadLength()];
					this.Payload[0]=0;
				}
				else
				{
					base.SetPayloadLength((short)8223);
					this.Payload=new byte[base.GetPayloadLength()];
					this.Payload[0]=1;
				}
				Array.Copy(data,offset,this.Payload,1,base.GetPayloadLength()-1);
				offset+=base.GetPayloadLength()-1;
				this.WriteTo(writer);
				remaining=data.Length-offset;
			}
			base.SetPayloadLength((short)(remaining+1));
			this.Payload=new byte[base.GetPayloadLength()];
			this.Payload[0]=(byte)(compressed ? 0 : 1);
			Array.Copy(data,offset,this.Payload,1,base.GetPayloadLength()-1);
			return;
		}

		internal void WriteRanges(ArrayList ranges)
		{
			// Each pair takes 8 bytes: two 16-bit values at offsets 0 and 2, with bytes 4 to 7
			// left zero.
			base.SetPayloadLength((short)(ranges.Count*8));
			this.Payload=new byte[base.GetPayloadLength()];
			int position=0;
			foreach (rw.IndexPair range in ranges)
			{
				Array.Copy(BitConverter.GetBytes((ushort)range.anou),0,this.Payload,position,2);
				Array.Copy(BitConverter.GetBytes((ushort)range.anov),0,this.Payload,position+2,2);
				position+=8;
			}
			return;
		}
	}
}
