namespace hm
{
	/// <summary>
	/// A differential format as read from a style sheet, before it is applied to a style: its
	/// font (armk), fill (arml), border (armm), number format (armn), alignment (armo) and
	/// protection (armp); a part that was not read stays null.
	/// </summary>
	internal class CellFormat
	{
		internal clb.CellStyle armk;
		internal TransferModels.TransferState arml;
		internal Snapshots.Snapshot armm;
		internal Network.Text.TextPacket armn;
		internal App.Channels.ChannelInfo armo;
		internal App.Options2.StatusFlags armp;
	}
}
