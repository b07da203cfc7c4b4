namespace clb
{
	/// <summary>
	/// A font as read from a style sheet: only the properties that were given are set, and only
	/// those are applied to a format. SetIndex/GetIndex hold the position the font got in the
	/// workbook's font list; IsEmptyPlaceholder marks the placeholder of an empty font element.
	/// </summary>
	internal class CellStyle
	{
		internal bool IsEmptyPlaceholder;

		private double? size;
		private string name;
		private int? family;
		private bool? italic;
		private bool? bold;
		private k.UnderlineStyle? underline;
		private Fills.ColorChoice color;
		private short? charset;
		private bool? strikeout;
		private bool superscript;
		private bool subscript;
		private string scheme;
		private int index;

		internal void SetSize(double value)
		{
			this.size = value;
		}

		internal void SetName(string value)
		{
			this.name = value;
		}

		internal void SetFamily(int value)
		{
			this.family = value;
		}

		internal void SetItalic(bool value)
		{
			this.italic = value;
		}

		internal void SetBold(bool value)
		{
			this.bold = value;
		}

		internal void SetUnderline(k.UnderlineStyle value)
		{
			this.underline = value;
		}

		internal void SetColor(Fills.ColorChoice value)
		{
			this.color = value;
		}

		internal void SetCharset(short value)
		{
			this.charset = value;
		}

		internal void SetStrikeout(bool value)
		{
			this.strikeout = value;
		}

		internal void SetSuperscript(bool value)
		{
			this.superscript = value;
		}

		internal void SetSubscript(bool value)
		{
			this.subscript = value;
		}

		/// <summary>
		/// The font scheme (major or minor theme font), or null.
		/// </summary>
		internal string GetScheme()
		{
			return this.scheme;
		}

		internal void SetScheme(string value)
		{
			this.scheme = value;
		}

		internal int GetIndex()
		{
			return this.index;
		}

		internal void SetIndex(int value)
		{
			this.index = value;
		}

		/// <summary>
		/// Applies the properties that were read to format.
		/// </summary>
		internal void ApplyTo(App.Formatting2.CellFormat format)
		{
			if (this.name != null)
			{
				format.SetFontName(this.name);
			}
			if (this.size.HasValue)
			{
				format.SetFontSize(this.size.Value);
			}
			if (this.family.HasValue)
			{
				format.SetFontFamily(this.family.Value);
			}
			if (this.bold.HasValue)
			{
				format.SetBold(this.bold.Value);
			}
			if (this.italic.HasValue)
			{
				format.SetItalic(this.italic.Value);
			}
			if (this.underline.HasValue)
			{
				format.SetUnderline(this.underline.Value);
			}
			if (this.strikeout.HasValue)
			{
				format.SetStrikeout(this.strikeout.Value);
			}
			if (this.superscript)
			{
				format.SetSuperscript(true);
			}
			if (this.subscript)
			{
				format.SetSubscript(true);
			}
			if (this.charset.HasValue)
			{
				format.SetCharset((byte)this.charset.Value);
			}
			if (this.color != null)
			{
				format.Appearance.CopyFrom(this.color);
			}
		}

		/// <summary>
		/// Applies the properties that were read to the font of a differential style.
		/// </summary>
		internal void ApplyTo(Formatting3.CellStyle style)
		{
			this.ApplyTo(style.Properties());
		}
	}
}
