/*
 * Writes a 24-byte payload for record 175 from a DateSpec. Year and month go at offsets 0 and 2,
 * the day as four bytes at 4, and hour, minute and second as two bytes at 8, 10 and 12. Bytes 14
 * to 19 stay zero and the encoded precision goes at 20. When the check fails, lhs is left
 * unassigned.
 */
using System;
using Codec = atu.Codec;
using DateSpec = App.Dates.DateSpec;
using FeatureFlags = Config2.FeatureFlags;
using PacketBase = bpa.PacketBase;

namespace Reporting.Page
{
	internal class PageSettingsRecord : PacketBase
	{
		internal PageSettingsRecord()
		{
			this.lht = 175;
		}

		internal void WritePageSettings(DateSpec spec)
		{
			if (FeatureFlags.atbg(17908))
			{
				this.lhs = new byte[24];
				Array.Copy(BitConverter.GetBytes((ushort)spec.Year()), 0, this.lhs, 0, 2);
				Array.Copy(BitConverter.GetBytes((ushort)spec.Month()), 0, this.lhs, 2, 2);
				Array.Copy(BitConverter.GetBytes(spec.Day()), 0, this.lhs, 4, 4);
				Array.Copy(BitConverter.GetBytes((ushort)spec.Hour()), 0, this.lhs, 8, 2);
				Array.Copy(BitConverter.GetBytes((ushort)spec.Minute()), 0, this.lhs, 10, 2);
				Array.Copy(BitConverter.GetBytes((ushort)spec.Second()), 0, this.lhs, 12, 2);
				Array.Copy(BitConverter.GetBytes(Codec.EncodeDatePrecision(spec.Precision())), 0, this.lhs, 20, 4);
			}
		}
	}
}
