namespace App.Packets.Heartbeat {
	internal class Heartbeat2 : Network.Packets.PacketBase {
		int token;
		short flags;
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
