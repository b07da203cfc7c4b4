/*
 * Builds the record with id 0x002f in one of three payload layouts: stored key material, two
 * password checksums, or a full cipher description. The layout is chosen by which setter is called
 * after construction. Each setter sets the length and replaces the payload array.
 */
using System;
using System.Text;
using Network.Packets;

namespace Records4
{
	internal class DataRecord:PacketBase
	{
		public DataRecord()
		{
			SetPacketId(0x002f);//47
		}

		internal void SetKeyData(ln.Encryption2 ptrDefaultRow)
		{
			// The payload is three 16-bit values of 1, then salt, txn and txo at offsets 6, 22 and
			// 38, 16 bytes each, so 6 + 48 = 54. Each source must hold at least 16 bytes or
			// Array.Copy throws.
			SetPayloadLength(54);
			Payload=new byte[54];
			Payload[0]=0x0001;
			Payload[2]=0x0001;
			Payload[4]=0x0001;
			Array.Copy(ptrDefaultRow.GetSalt(), 0, Payload, 6, 16);
			Array.Copy(ptrDefaultRow.txn, 0, Payload, 22, 16);
			Array.Copy(ptrDefaultRow.txo, 0, Payload, 38, 16);
		}

		internal void SetNameHash(string tit)
		{
			// Bytes 0–1 stay zero. Bytes 2–3 and 4–5 get the low two bytes of each checksum.
			SetPayloadLength(6);
			Payload=new byte[(int)GetPayloadLength()];
			Array.Copy(System.BitConverter.GetBytes(Checksums2.RotatingCipher.ComputeCrc16(tit)), 0, Payload, 2, 2);
			Array.Copy(System.BitConverter.GetBytes(Checksums2.RotatingCipher.ComputeCrc15(tit)), 0, Payload, 4, 2);
		}

		[Markup2.FlagAttribute(true)]
		internal void SetTableEntry(Network.Encryption.PacketCipher rTitle)
		{
			// Total length is (18 + 2·seed + digest) plus (36 + 2·password chars + 2). Seed 16,
			// digest 20 and a 4-character password give 70 + 46 = 116, and the layout below ends
			// exactly there: 56 + 4 + 16 + 16 + 4 + 20. Lengths are cast to short, so very large
			// inputs wrap.
			SetPayloadLength((short)(18 + rTitle.Seed.Length * 2 + rTitle.Digest.Length));
			int length = 36 + rTitle.Password.Length*2+2;
			SetPayloadLength((short)(GetPayloadLength()+(short)length));
			Payload=new byte[(int)GetPayloadLength()];
			Payload[0]=0x01;
			Payload[2]=0x02;
			Payload[4]=0x02;
			Payload[6]=0x04;
			int pos = 10;
			// Offset 10 holds length − 4, which is 42 in the example above.
			Array.Copy(System.BitConverter.GetBytes(length - 4), 0, Payload, 10, 4);
			pos = 10 + 4;
			Payload[14]=0x04;
			pos = 14 + 8;
			Array.Copy(System.BitConverter.GetBytes(26625), 0, Payload, 22, 4);
			pos = 22 + 4;
			Array.Copy(System.BitConverter.GetBytes(32772), 0, Payload, 26, 4);
			pos = 26 + 4;
			Array.Copy(System.BitConverter.GetBytes(rTitle.KeyBits), 0, Payload, 30, 4);
			pos = 30 + 4;
			Array.Copy(System.BitConverter.GetBytes(rTitle.Sequence), 0, Payload, 34, 4);
			pos = 34 + 12;
			// The UTF-16 bytes of the password go at offset 46, followed by two zero bytes before
			// the seed length.
			byte[] b = System.Text.Encoding.Unicode.GetBytes(rTitle.Password);
			Array.Copy(b, 0, Payload, 46, b.Length);
			pos = 46+(b.Length +2);
			Array.Copy(System.BitConverter.GetBytes(rTitle.Seed.Length), 0, Payload, pos, 4);
			pos += 4;
			Array.Copy(rTitle.Seed, 0, Payload, pos, rTitle.Seed.Length);
			pos += rTitle.Seed.Length;
			// The IV is copied using the seed's length, so it must be at least that long.
			Array.Copy(rTitle.Iv, 0, Payload, pos, rTitle.Seed.Length);
			pos += rTitle.Seed.Length;
			Array.Copy(System.BitConverter.GetBytes(rTitle.Digest.Length), 0, Payload, pos, 4);
			pos += 4;
			Array.Copy(rTitle.Digest, 0, Payload, pos, rTitle.Digest.Length);
		}
	}
}
