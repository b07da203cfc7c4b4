using System.Collections;

namespace cfn
{
	/// <summary>
	/// The icons of a custom icon set, one dw.ConditionalFormatIcon (icon set and index of the icon in it) for each
	/// threshold.
	/// </summary>
	internal class IconCollection
	{
		private ArrayList icons = new ArrayList();

		internal int Count
		{
			get { return this.icons.Count; }
		}

		/// <summary>
		/// The icon at index; the list grows with new icons up to it.
		/// </summary>
		internal dw.ConditionalFormatIcon GetIcon(int index)
		{
			while (this.icons.Count <= index)
			{
				this.icons.Add(new dw.ConditionalFormatIcon());
			}
			return (dw.ConditionalFormatIcon)this.icons[index];
		}

		internal void CopyFrom(IconCollection source)
		{
			this.icons.Clear();
			for (int i = 0; i < source.Count; i++)
			{
				dw.ConditionalFormatIcon icon = new dw.ConditionalFormatIcon();
				icon.SetKind(source.GetIcon(i).GetKind());
				icon.SetIconIndex(source.GetIcon(i).GetIconIndex());
				this.icons.Add(icon);
			}
		}
	}
}
