namespace clb
{
	/// <summary>
	/// A font as read from a style sheet: only the properties that were given are set, and only
	/// those are applied to a format. method_13/method_12 hold the position the font got in the
	/// workbook's font list; armq marks the placeholder of an empty font element.
	/// </summary>
	internal class CellStyle
	{
		internal bool armq;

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

		internal void arnm(double value)
		{
			this.size = value;
		}

		internal void arno(string value)
		{
			this.name = value;
		}

		internal void method_9(int value)
		{
			this.family = value;
		}

		internal void arnk(bool value)
		{
			this.italic = value;
		}

		internal void arni(bool value)
		{
			this.bold = value;
		}

		internal void method_3(k.UnderlineStyle value)
		{
			this.underline = value;
		}

		internal void method_11(Fills.ColorChoice value)
		{
			this.color = value;
		}

		internal void method_14(short value)
		{
			this.charset = value;
		}

		internal void arnq(bool value)
		{
			this.strikeout = value;
		}

		internal void arns(bool value)
		{
			this.superscript = value;
		}

		internal void arnu(bool value)
		{
			this.subscript = value;
		}

		/// <summary>
		/// The font scheme (major or minor theme font), or null.
		/// </summary>
		internal string method_0()
		{
			return this.scheme;
		}

		internal void method_1(string value)
		{
			this.scheme = value;
		}

		internal int method_12()
		{
			return this.index;
		}

		internal void method_13(int value)
		{
			this.index = value;
		}

		/// <summary>
		/// Applies the properties that were read to format.
		/// </summary>
		internal void arnx(App.Formatting2.CellFormat format)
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
				format.method_12(this.family.Value);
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
				format.nfl(true);
			}
			if (this.subscript)
			{
				format.nfn(true);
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
		internal void arnw(Formatting3.CellStyle style)
		{
			this.arnx(style.Properties());
		}
	}
}
