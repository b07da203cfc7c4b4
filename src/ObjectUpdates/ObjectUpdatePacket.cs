/*
 * Builds record 45 from a transfer state's placement in a fixed 68-byte buffer. Offset 0 holds a
 * 4-byte fill pattern code, and the primary color goes at 4 unless the pattern is None. The
 * secondary color goes at 12 only for patterns other than None and Solid. Unwritten bytes stay
 * zero.
 */
namespace ObjectUpdates
{
	internal class ObjectUpdatePacket : bpa.PacketBase
	{
		protected Metadata7.Workbook2 Context;
		internal ObjectUpdatePacket(Metadata7.Workbook2 workbook)
		{
			this.RecordType = 45;
			this.Context = workbook;
		}
		internal void WriteTransfer(TransferModels.TransferState state)
		{
			this.Data = new byte[68];
			System.Array.Copy(System.BitConverter.GetBytes(atu.Codec.EncodeFillPattern(Converters2.EnumTextMapper.ParseOperatorKind(state.Placement.Code))), 0, this.Data, 0, 4);
			if (Converters2.EnumTextMapper.ParseOperatorKind(state.Placement.Code) != bty.BorderStyle2.None)
			{
				this.WriteColor(this.Data, 4, state.Placement.Primary, 64, this.Context);
				if (Converters2.EnumTextMapper.ParseOperatorKind(state.Placement.Code) != bty.BorderStyle2.Solid)
				{
					this.WriteColor(this.Data, 12, state.Placement.Secondary, 64, this.Context);
				}
			}
		}
	}
}
