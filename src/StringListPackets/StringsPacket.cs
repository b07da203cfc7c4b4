namespace StringListPackets
{
	/// <summary>
	/// The header and footer record (479) that opens a sheet's header and footer block: the flag
	/// byte, then six texts, each the three sections joined.
	/// </summary>
	internal class StringsPacket : bpa.PacketBase
	{
		internal StringsPacket()
		{
			this.RecordType = 479;
		}

		/// <summary>
		/// The texts go in the order the sheet reader takes them: header, footer, first page
		/// header and footer, even page footer and header. A text without sections is null.
		/// </summary>
		internal void WriteStrings(App.Printing.PageSetup setup)
		{
			string[] texts = new string[6];
			for (int section = 0; section < 3; section++)
			{
				texts[0] = Join(texts[0], setup.GetHeaderSection(section));
				texts[1] = Join(texts[1], setup.GetFooterSection(section));
				texts[2] = Join(texts[2], setup.GetFirstPageHeaderSection(section));
				texts[3] = Join(texts[3], setup.GetFirstPageFooterSection(section));
				texts[4] = Join(texts[4], setup.GetEvenPageFooterSection(section));
				texts[5] = Join(texts[5], setup.GetEvenPageHeaderSection(section));
			}
			int size = 2;
			for (int i = 0; i < texts.Length; i++)
			{
				size += 4 + (texts[i] == null ? 0 : texts[i].Length * 2);
			}
			this.Data = new byte[size];
			this.Data[0] = setup.GetFlagBits();
			int offset = 2;
			for (int i = 0; i < texts.Length; i++)
			{
				Records9.RecordSerializer.WritePrefixedString(this.Data, ref offset, texts[i]);
			}
		}

		private static string Join(string text, string section)
		{
			if (section == null)
			{
				return text;
			}
			return text == null ? section : text + section;
		}
	}
}
