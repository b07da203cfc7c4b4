using System.Drawing;
using System.Drawing.Text;

namespace mw
{
	/// <summary>
	/// One run of a laid-out line: its text and font (an aya.EntryItem), where it starts on the
	/// line, the width the layout gives it and the width its text measures in its font, all in
	/// points before scaling. The two widths are the same for a run measured here.
	/// </summary>
	internal class LayoutRun
	{
		private static System.Drawing.Graphics measureGraphics;

		/// <summary>The text and font of the run.</summary>
		internal aya.EntryItem pqc;

		/// <summary>Start of the run from the start of its line.</summary>
		internal float pqd;

		/// <summary>Width the layout gives the run.</summary>
		internal float pqe;

		/// <summary>Width the text measures in its font.</summary>
		internal float pqf;

		internal LayoutRun(aya.EntryItem item, float offset)
		{
			pqc = item;
			pqd = offset;
			pqf = Measure(item.pqg, item.pqh);
			pqe = pqf;
		}

		/// <summary>
		/// The font a run is drawn in: family, size in points (sub- and superscript at 60 per
		/// cent) and style, as the page layout draws it.
		/// </summary>
		internal static wc.FontDescriptor Font(App.Formatting2.CellFormat format)
		{
			float size = System.Math.Max(0.1f, (float)format.GetFontSizeRounded());
			if (format.IsSubscript() || format.IsSuperscript())
				size *= 0.6f;
			FontStyle style = (FontStyle)((format.IsBold() ? 1 : 0) | (format.IsItalic() ? 2 : 0) | (format.IsDefaultWrap() ? 8 : 0) | (format.GetNumberFormat() != 0 ? 4 : 0));
			return wc.FontDescriptor.GetShared(format.GetFontName(), size, style);
		}

		/// <summary>
		/// Width of text in points in the run's font, trailing spaces included.
		/// </summary>
		internal static float Measure(string text, App.Formatting2.CellFormat format)
		{
			if (string.IsNullOrEmpty(text))
				return 0f;
			wc.FontDescriptor font = Font(format);
			lock (typeof(LayoutRun))
			{
				if (measureGraphics == null)
				{
					measureGraphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
					measureGraphics.PageUnit = GraphicsUnit.Point;
					measureGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
				}
				StringFormat typographic = (StringFormat)StringFormat.GenericTypographic.Clone();
				typographic.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
				return measureGraphics.MeasureString(text.Replace('\r', ' '), font.GetSystemFont(), PointF.Empty, typographic).Width;
			}
		}
	}
}
