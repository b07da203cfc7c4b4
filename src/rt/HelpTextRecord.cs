using System;

namespace rt
{
	/// <summary>
	/// The picture fill records (0x1066) of a chart object's area: the fill's picture data, in
	/// records of at most 8224 bytes that follow one another, as the chart reader joins them
	/// back (cae.CellValue.JoinChunks and LoadPicture).
	/// </summary>
	internal class HelpTextRecord : Network.Packets.PacketBase
	{
		private byte[] data;

		internal HelpTextRecord()
		{
			SetPacketId(0x1066);
		}

		/// <summary>
		/// The picture of the fill; a fill without a picture writes an empty record.
		/// </summary>
		internal void SetValue(cae.CellValue value)
		{
			this.data = value.GetPictureIfPresent() != null ? value.GetPictureIfPresent().ExportBytes : null;
			if (this.data == null)
			{
				this.data = new byte[0];
			}
		}

		/// <summary>
		/// The picture of the label style's fill.
		/// </summary>
		internal void SetLabelStyle(chw.AxisLabelStyle style)
		{
			this.SetValue(style.GetFill());
		}

		internal override void WriteTo(BinaryIo.ByteStreamWriter stream)
		{
			int offset = 0;
			do
			{
				int count = Math.Min(8224, this.data.Length - offset);
				byte[] chunk = new byte[count];
				Array.Copy(this.data, offset, chunk, 0, count);
				this.SetPayload(chunk);
				base.WriteTo(stream);
				offset += count;
			}
			while (offset < this.data.Length);
		}
	}
}
