namespace sj
{
	/// <summary>
	/// The attached label record (0x100C) of a data format: which parts its data labels show,
	/// as flags: 1 value, 2 percentage, 16 category name, 32 bubble size, 64 series name.
	/// </summary>
	internal class LayoutRecord : Network.Packets.PacketBase
	{
		internal LayoutRecord()
		{
			SetPacketId(0x100C);
			SetPayloadLength(2);
			Payload = new byte[2];
		}

		internal void SetLayout(bmj.ConditionalRule rule, cnu.AlgorithmKind kind)
		{
			Opcode = kind;
			int flags = 0;
			if (rule.ShowValue())
			{
				flags |= 1;
			}
			if (rule.ShowPercentage())
			{
				flags |= 2;
			}
			if (rule.ShowCategoryName())
			{
				flags |= 16;
			}
			if (rule.ShowBubbleSize())
			{
				flags |= 32;
			}
			if (rule.ShowSeriesName())
			{
				flags |= 64;
			}
			Payload[0] = (byte)flags;
		}
	}
}
