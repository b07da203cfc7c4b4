using System;

namespace bio
{
	/// <summary>
	/// The data label contents record (0x086B) of a data label: the parts it shows and the text
	/// between them, as the chart reader reads them back.
	/// </summary>
	internal class ExtendedLayoutRecord : Network.Packets.PacketBase
	{
		internal ExtendedLayoutRecord()
		{
			SetPacketId(0x086B);
		}

		/// <summary>
		/// The record id again and ten zero bytes, then the parts at 12 (1 series name, 2
		/// category name, 4 value, 8 percentage, 16 bubble size), the separator's length at 14,
		/// a zero flag byte and its characters, one byte each.
		/// </summary>
		internal void SetRule(bmj.ConditionalRule rule)
		{
			string separator = Separator(rule.GetSeparator());
			Payload = new byte[17 + separator.Length];
			SetPayloadLength((short)Payload.Length);
			Payload[0] = 0x6B;
			Payload[1] = 0x08;
			int flags = 0;
			if (rule.ShowSeriesName())
			{
				flags |= 1;
			}
			if (rule.ShowCategoryName())
			{
				flags |= 2;
			}
			if (rule.ShowValue())
			{
				flags |= 4;
			}
			if (rule.ShowPercentage())
			{
				flags |= 8;
			}
			if (rule.ShowBubbleSize())
			{
				flags |= 16;
			}
			Payload[12] = (byte)flags;
			Array.Copy(BitConverter.GetBytes((ushort)separator.Length), 0, Payload, 14, 2);
			for (int i = 0; i < separator.Length; i++)
			{
				Payload[17 + i] = (byte)separator[i];
			}
		}

		/// <summary>
		/// The separator's text, the reverse of the characters App.Styles.CellStyle reads a
		/// separator from.
		/// </summary>
		private static string Separator(bas.DisplayKind kind)
		{
			switch (kind)
			{
				case bas.DisplayKind.Semicolon:
					return ";";
				case bas.DisplayKind.Period:
					return ".";
				case bas.DisplayKind.NewLine:
					return "\n";
				case bas.DisplayKind.Space:
					return " ";
				default:
					return ",";
			}
		}
	}
}
