namespace Constants
{
	/// <summary>
	/// An embedded or linked object record (639) inside the sheet's object list: its aspect, how
	/// it updates, its shape, its program id and the relationship id of its part.
	/// </summary>
	internal class ConstantWriter : bpa.PacketBase
	{
		/// <summary>
		/// The aspect at 0 (4 shown as an icon, else 1), 1 at 4 when it updates always (else 3),
		/// the shape id at 8, flags at 12 (1 linked), the program id at 14, then the relationship
		/// id; a linked object gets an empty link formula there instead.
		/// </summary>
		internal ConstantWriter(Models2.ItemEntry entry)
		{
			this.RecordType = 639;
			Media.MediaItem item = entry.Item;
			string programId = item.GetFormatName();
			bool linked = item.HasLinkReference();
			int size = 14 + 4 + (programId == null ? 0 : programId.Length * 2);
			size += linked ? 8 : 4 + (entry.Description == null ? 0 : entry.Description.Length * 2);
			this.Data = new byte[size];
			System.Array.Copy(System.BitConverter.GetBytes(item.IsShownAsIcon() ? 4 : 1), 0, this.Data, 0, 4);
			System.Array.Copy(System.BitConverter.GetBytes(item.IsAutoUpdate() ? 1 : 3), 0, this.Data, 4, 4);
			int shapeId = 0;
			if (entry.lib != null && entry.lib.Length > 0)
			{
				shapeId = int.Parse(entry.lib, System.Globalization.CultureInfo.InvariantCulture);
			}
			System.Array.Copy(System.BitConverter.GetBytes(shapeId), 0, this.Data, 8, 4);
			if (linked)
			{
				this.Data[12] = 1;
			}
			int offset = 14;
			Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, programId);
			if (!linked)
			{
				Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, entry.Description);
			}
		}
	}
}
