namespace aki
{
	/// <summary>
	/// A master page read from a document's style part: its name (Name), the page layout it uses
	/// (PageLayoutName), and the left, centre and right texts of its header (HeaderTexts), footer (FooterTexts) and of the
	/// header and footer of even pages (EvenHeaderTexts, EvenFooterTexts). EvenHeaderShown and EvenFooterShown tell whether the even page
	/// header and footer are shown.
	/// </summary>
	internal class ExtensionHandler
	{
		internal string Name;
		internal string PageLayoutName;
		internal string[] HeaderTexts;
		internal string[] FooterTexts;
		internal string[] EvenHeaderTexts;
		internal string[] EvenFooterTexts;
		internal bool EvenHeaderShown;
		internal bool EvenFooterShown;

		/// <summary>
		/// Applies the page to a sheet that uses it: its page layout, then the header and footer
		/// texts. Shown even page texts make odd and even pages differ.
		/// </summary>
		internal void ApplyTo(App.Printing.PageSetup setup, Spreadsheet.Model.WorkbookData data)
		{
			if (PageLayoutName != null && data.Drawings != null)
			{
				eq.PageLayout layout = (eq.PageLayout)data.Drawings.PageLayouts[PageLayoutName];
				if (layout != null)
				{
					layout.Apply(setup);
				}
			}
			for (int section = 0; section < 3; section++)
			{
				if (HeaderTexts != null)
				{
					setup.SetHeaderSection(section, HeaderTexts[section]);
				}
				if (FooterTexts != null)
				{
					setup.SetFooterSection(section, FooterTexts[section]);
				}
				if (EvenHeaderShown && EvenHeaderTexts != null)
				{
					setup.SetEvenPageHeaderSection(section, EvenHeaderTexts[section]);
				}
				if (EvenFooterShown && EvenFooterTexts != null)
				{
					setup.SetEvenPageFooterSection(section, EvenFooterTexts[section]);
				}
			}
			if (EvenHeaderShown || EvenFooterShown)
			{
				setup.SetFlagBit1(true);
			}
		}
	}
}
