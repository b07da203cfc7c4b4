namespace GuildPackets
{
	/// <summary>
	/// The hyperlink record (494): the cell range, then the relationship id, the location in the
	/// book, the tooltip and the display text as length-prefixed strings.
	/// </summary>
	internal class GuildPacket : bpa.PacketBase
	{
		internal GuildPacket()
		{
			this.RecordType = 494;
		}

		/// <summary>
		/// A missing relationship id is written as null (length -1); only a link into the book
		/// (Mode 2) has a location.
		/// </summary>
		internal void WriteGuildInfo(Records11.RecordEntry entry)
		{
			Links.HyperlinkModel link = entry.Data;
			string relation = entry.Name != null && entry.Name.Length > 0 ? entry.Name : null;
			string location = entry.Mode == 2 ? link.Address : "";
			string tooltip = link.ScreenTip != null ? link.ScreenTip : "";
			string display = link.TextToDisplay != null ? link.TextToDisplay : "";
			this.Data = new byte[16 + StringSize(relation) + StringSize(location) + StringSize(tooltip) + StringSize(display)];
			Records9.RecordSerializer.WriteRect(link.Target, this.Data, 0);
			int offset = 16;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, relation);
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, location);
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, tooltip);
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, display);
		}

		private static int StringSize(string text)
		{
			return 4 + (text == null ? 0 : text.Length * 2);
		}
	}
}
