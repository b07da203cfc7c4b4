namespace App.Packets.Heartbeat {
	internal class Heartbeat2 : Network.Packets.PacketBase {
		int token;
		short flags;
		/// <summary>
		/// The sheet entry of the workbook globals (BOUNDSHEET, 133): the stream position of the
		/// sheet's BOF (written as 0 and patched once the sheet is written), the visibility in the
		/// low byte and the sheet type in the high byte, then the name as a one-byte count and, in
		/// the BIFF8 form, a high-byte flag (1) and UTF-16 characters; older forms store 8-bit
		/// characters after the count.
		/// </summary>
		internal Heartbeat2(short flags, string name, cnu.AlgorithmKind kind) {
			SetPacketId(133);
			this.token = 0;
			this.flags = flags;
			if (name == null) name = string.Empty;
			if (name.Length > 255) name = name.Substring(0, 255);
			byte[] text;
			if (kind == cnu.AlgorithmKind.Excel2 || kind == cnu.AlgorithmKind.Excel3 || kind == cnu.AlgorithmKind.Excel4) {
				text = new byte[1 + name.Length];
				text[0] = (byte)name.Length;
				for (int i = 0; i < name.Length; i++) text[1 + i] = (byte)(name[i] < 256 ? name[i] : '?');
			} else {
				byte[] chars = System.Text.Encoding.Unicode.GetBytes(name);
				text = new byte[2 + chars.Length];
				text[0] = (byte)name.Length;
				text[1] = 1;
				System.Array.Copy(chars, 0, text, 2, chars.Length);
			}
			Payload = text;
			SetPayloadLength((short)(6 + text.Length));
		}
		/// <summary>
		/// Fields are written in this order: id, length, token, flags, then the payload bytes.
		/// </summary>
		internal override void WriteTo(BinaryIo.ByteStreamWriter writer) {
			writer.WriteInt16(GetPacketId());
			writer.WriteInt16(GetPayloadLength());
			writer.WriteInt32(token);
			writer.WriteInt16(flags);
			writer.WriteBuffer(Payload);
		}
	}
}
