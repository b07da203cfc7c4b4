using System;

namespace TimePackets
{
	/// <summary>
	/// One element of a table style in the binary style part (record 512): the part of the table
	/// it formats, its band size and the index of its differential format.
	/// </summary>
	internal class TimeStampPacket : bpa.PacketBase
	{
		internal TimeStampPacket(Placements.Placement2 placement)
		{
			this.lht = 512;
			this.lhs = new byte[12];
			Array.Copy(BitConverter.GetBytes((int)placement.GetItem()), 0, this.lhs, 0, 4);
			Array.Copy(BitConverter.GetBytes(placement.GetQuantity()), 0, this.lhs, 4, 4);
			Array.Copy(BitConverter.GetBytes(placement.slotIndex), 0, this.lhs, 8, 4);
		}
	}
}
