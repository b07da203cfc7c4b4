using System;
using ClassSettings = qd.ClassSettings;
using PacketBase = bpa.PacketBase;

namespace Reporting.Fonts
{
	internal class FormatRecord : PacketBase
	{
		internal FormatRecord(ClassSettings settings)
		{
			this.lht = 669;
			// 10-byte payload. Bytes 0-1 come from method_2, byte 2 is 1 when AllowEditingContent is false, and
			// byte 6 is 1 when AllowEditingObjects is false.
			this.lhs = new byte[10];
			Array.Copy(BitConverter.GetBytes(settings.GetPasswordHash()), 0, this.lhs, 0, 2);
			if (!settings.AllowEditingContent())
			{
				this.lhs[2] = 1;
			}
			if (!settings.AllowEditingObjects())
			{
				this.lhs[6] = 1;
			}
		}
	}
}
