using System;
using Network.Packets;

namespace bqp
{
	/// <summary>
	/// The standard column width record (STANDARDWIDTH, 0x99), in 1/256 of a character.
	/// </summary>
	internal class StandardWidthRecord : PacketBase
	{
		/// <param name="width">The default column width in characters.</param>
		/// <param name="characterWidth">The width of one character in pixels (kept for the
		/// caller's signature; the record stores characters only).</param>
		internal StandardWidthRecord(double width, int characterWidth)
		{
			SetPacketId(0x99);
			SetPayloadLength(2);
			double units = Math.Round(width * 256.0);
			if (units < 0) units = 0;
			if (units > ushort.MaxValue) units = ushort.MaxValue;
			Payload = BitConverter.GetBytes((ushort)units);
		}
	}
}
