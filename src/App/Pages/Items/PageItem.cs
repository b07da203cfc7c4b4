/*
 * Holds one page entry's attributes and its optional transition detail, filled by
 * PageParser.ReadEntry and written as a slide element by PageSerializer; Color, for example,
 * carries the name attribute.
 */
using System.Runtime.InteropServices;

namespace App.Pages.Items
{
	[ComVisible(true)]
	public class PageItem
	{
		internal bool IsEnabled;

		internal bool IsLocked;

		internal int Index;

		internal string Caption;

		internal bool IsItalic;

		internal bool IsBold;

		internal string Color;

		internal string FontFamily;

		internal bool IsUnderlined;

		internal App.Pages.Details.ItemDetail Detail;

		public string ReadCaption()
		{
			return Caption;
		}

		public void WriteCaption(string value)
		{
			Caption = value;
		}

		public PageItem()
		{
		}
	}
}
