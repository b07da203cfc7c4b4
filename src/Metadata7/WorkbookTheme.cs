using System.Collections;
using System.Drawing;

namespace Metadata7
{
	/// <summary>
	/// The theme of a workbook: its twelve colours (dark 1, light 1, dark 2, light 2, accents 1 to
	/// 6, hyperlink, followed hyperlink) and its fonts, and where the theme part sits in a package.
	/// </summary>
	internal class WorkbookTheme
	{
		/// <summary>
		/// The colours of the default theme, in theme order.
		/// </summary>
		private static readonly int[] DefaultColors = new int[]
		{
			0x000000, 0xFFFFFF, 0x1F497D, 0xEEECE1, 0x4F81BD, 0xC0504D,
			0x9BBB59, 0x8064A2, 0x4BACC6, 0xF79646, 0x0000FF, 0x800080
		};

		private Hashtable scriptFonts;

		/// <summary>
		/// The name of the colour scheme.
		/// </summary>
		internal string Name;

		internal Styling3.FillStyle[] Colors;

		/// <summary>
		/// The path of the theme part in the package the book was read from, or null.
		/// </summary>
		internal string PartName;

		/// <summary>
		/// The theme was read from the book's package.
		/// </summary>
		internal bool IsLoaded;

		/// <summary>
		/// The theme changed after it was read.
		/// </summary>
		internal bool IsModified;

		/// <summary>
		/// The font for body text (the minor Latin font), or null.
		/// </summary>
		internal string vil;

		/// <summary>
		/// The font for headings (the major Latin font), or null.
		/// </summary>
		internal string MajorFont;

		internal WorkbookTheme()
		{
			this.Name = string.Empty;
			this.Colors = new Styling3.FillStyle[DefaultColors.Length];
			for (int i = 0; i < DefaultColors.Length; i++)
			{
				this.Colors[i] = new Styling3.FillStyle();
				this.Colors[i].SetColor(Color.FromArgb(255, Color.FromArgb(DefaultColors[i])));
			}
			this.scriptFonts = new Hashtable();
		}

		/// <summary>
		/// The theme has its colours.
		/// </summary>
		internal bool HasColors()
		{
			return this.Colors != null && this.Colors.Length != 0;
		}

		/// <summary>
		/// The theme colour at this index, or Color.Empty.
		/// </summary>
		internal Color GetColor(int index)
		{
			if (this.Colors == null || index < 0 || index >= this.Colors.Length)
			{
				return Color.Empty;
			}
			return this.Colors[index].GetColor();
		}

		/// <summary>
		/// The font scheme of the theme.
		/// </summary>
		internal WorkbookTheme ubm
		{
			get { return this; }
		}

		/// <summary>
		/// The font for a language: its own script font when the scheme names one, else the
		/// Latin heading or body font.
		/// </summary>
		internal string GetFontForLanguage(anj.LanguageId language, bool major)
		{
			string font = (string)this.scriptFonts[(major ? 1 : 0) + ":" + (int)language];
			if (font != null)
			{
				return font;
			}
			return major ? this.MajorFont : this.vil;
		}
	}
}
