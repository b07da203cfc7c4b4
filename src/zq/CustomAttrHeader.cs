using System;

namespace zq
{
	/// <summary>
	/// The workbook window record (61): window position and size, the display flags (hidden,
	/// minimised, scroll bars, sheet tabs), the active and first visible sheet, one selected sheet
	/// and the tab bar ratio.
	/// </summary>
	internal class CustomAttrHeader : Network.Packets.PacketBase
	{
		internal CustomAttrHeader(Runtime2.Workbook2 workbook)
		{
			SetPacketId(61);
			apt.CalcContext context = workbook.GetWorkbook().GetSettings();
			SetPayloadLength(18);
			Payload = new byte[18];
			Array.Copy(BitConverter.GetBytes((short)context.GetWindowLeft()), 0, Payload, 0, 2);
			Array.Copy(BitConverter.GetBytes((short)context.GetWindowTop()), 0, Payload, 2, 2);
			Array.Copy(BitConverter.GetBytes((short)context.GetWindowWidth()), 0, Payload, 4, 2);
			Array.Copy(BitConverter.GetBytes((short)context.GetWindowHeight()), 0, Payload, 6, 2);
			ushort flags = 0;
			if (context.IsWindowHidden())
			{
				flags |= 1;
			}
			if (context.IsWindowIconic())
			{
				flags |= 2;
			}
			if (context.ShowHorizontalScrollBar())
			{
				flags |= 8;
			}
			if (context.ShowVerticalScrollBar())
			{
				flags |= 16;
			}
			if (context.ShowSheetTabs())
			{
				flags |= 32;
			}
			Array.Copy(BitConverter.GetBytes(flags), 0, Payload, 8, 2);
			Array.Copy(BitConverter.GetBytes((ushort)workbook.ActiveIndex()), 0, Payload, 10, 2);
			Array.Copy(BitConverter.GetBytes((ushort)workbook.FirstVisibleIndex()), 0, Payload, 12, 2);
			Array.Copy(BitConverter.GetBytes((ushort)1), 0, Payload, 14, 2);
			Array.Copy(BitConverter.GetBytes((ushort)context.GetTabRatio()), 0, Payload, 16, 2);
		}
	}
}
