using System;

namespace KeyPackets
{
	/// <summary>
	/// A named cell style of the binary style part (record 48): the index of the cell format it
	/// uses, its flags, its built-in number and outline level, and its name. ItemLevel holds the
	/// built-in number the style sheet gave the style.
	/// </summary>
	internal class KeyPacket : bpa.PacketBase
	{
		internal KeyPacket()
		{
			this.lht = 48;
		}

		/// <summary>
		/// A style with a built-in number above 0 is written as that built-in style; the others
		/// are user styles, with no built-in number (255).
		/// </summary>
		internal void WriteKey(Keys.ItemRef item)
		{
			this.lhs = new byte[4 + 2 + 1 + 1 + Counting.CountHeader.StringSize(item.Key)];
			Array.Copy(BitConverter.GetBytes(item.ItemId), 0, this.lhs, 0, 4);
			bool builtIn = item.ItemLevel > 0;
			Array.Copy(BitConverter.GetBytes((ushort)(builtIn ? 1 : 0)), 0, this.lhs, 4, 2);
			this.lhs[6] = (byte)(builtIn ? item.ItemLevel : 255);
			this.lhs[7] = 0;
			int offset = 8;
			Records9.RecordSerializer.WritePrefixedString(this.lhs, ref offset, item.Key);
		}
	}
}
