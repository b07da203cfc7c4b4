using ColorChoice = Fills.ColorChoice;
using PacketBase = bpa.PacketBase;
using Workbook2 = Metadata7.Workbook2;

namespace Reporting.Keys
{
	internal class KeyRecord : PacketBase
	{
		internal KeyRecord(ColorChoice color, Workbook2 workbook)
		{
			this.lht = 564;
			// Fixed 8-byte payload, filled from offset 0 by WriteColor.
			this.lhs = new byte[8];
			this.WriteColor(this.lhs, 0, color, 0, workbook);
		}
	}
}
