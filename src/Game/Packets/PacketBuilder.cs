using System;

namespace Game.Packets
{
	/// <summary>
	/// The object record (0x5D) of a drawing object: its common object data (kind, id, flags),
	/// the parts its kind needs, and the end part.
	/// </summary>
	internal class PacketBuilder : Network.Packets.PacketBase
	{
		internal PacketBuilder()
		{
			SetPacketId(0x5D);
		}

		/// <summary>
		/// A drop-down control in cells (the arrow of a filtered column or of a validation list):
		/// a combo box (kind 20) that is locked and fills automatically, its empty check box
		/// data, its list data as a simple drop-down of 8 lines, and the end part.
		/// </summary>
		internal void WriteEntityHeader(bwf.DrawingObject item, int objectId)
		{
			byte[] payload = new byte[22 + 24 + 26 + 4];
			int offset = WriteCommonData(payload, 0, 20, objectId, 0x2101);
			// Check box and scroll data: 20 bytes, all zero.
			Array.Copy(BitConverter.GetBytes((ushort)0x000C), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)0x0014), 0, payload, offset + 2, 2);
			offset += 24;
			// List data: no formula, no lines, nothing selected, a drop-down of 8 lines with no
			// text, padded to an even length.
			Array.Copy(BitConverter.GetBytes((ushort)0x0013), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)0x1FEE), 0, payload, offset + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)0x0301), 0, payload, offset + 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)2), 0, payload, offset + 14, 2);
			Array.Copy(BitConverter.GetBytes((ushort)8), 0, payload, offset + 16, 2);
			offset += 26;
			// End part.
			this.SetPayload(payload);
		}

		/// <summary>
		/// A shape: its kind as the object record codes it (20 and below as they are, any other
		/// kind an Office drawing, 30), its id, locked and printed, then the end part.
		/// </summary>
		internal void WriteEntityBody(bwf.DrawingObject item)
		{
			int kind = (int)item.GetKind();
			if (kind > 25)
			{
				kind = 30;
			}
			byte[] payload = new byte[22 + 4];
			WriteCommonData(payload, 0, kind, item.GetObjectId(), 0x6011);
			this.SetPayload(payload);
		}

		internal void Flush(BinaryIo.ByteStreamWriter writer)
		{
			this.WriteTo(writer);
		}

		/// <summary>
		/// The common object data part (0x15, 18 bytes): kind, id, flags and 12 reserved bytes.
		/// </summary>
		private static int WriteCommonData(byte[] payload, int offset, int kind, int objectId, int flags)
		{
			Array.Copy(BitConverter.GetBytes((ushort)0x0015), 0, payload, offset, 2);
			Array.Copy(BitConverter.GetBytes((ushort)0x0012), 0, payload, offset + 2, 2);
			Array.Copy(BitConverter.GetBytes((ushort)kind), 0, payload, offset + 4, 2);
			Array.Copy(BitConverter.GetBytes((ushort)objectId), 0, payload, offset + 6, 2);
			Array.Copy(BitConverter.GetBytes((ushort)flags), 0, payload, offset + 8, 2);
			return offset + 22;
		}
	}
}
