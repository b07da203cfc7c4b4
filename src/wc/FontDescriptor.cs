using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Text;

namespace wc {
	/// <summary>
	/// A font of a drawing tree: family name, size in points and style, with the GDI+ font made from
	/// them for measuring. GetShared hands out one shared instance per name, size and style.
	/// </summary>
	internal class FontDescriptor {
		private static readonly Hashtable cache = new Hashtable();

		private static System.Drawing.Graphics measureGraphics;

		private readonly string name;

		private readonly float size;

		private readonly FontStyle style;

		private readonly Font font;

		public FontDescriptor(string name, float size, FontStyle style) {
			this.name = name;
			this.size = size;
			this.style = style;
			font = new Font(name, size, style, GraphicsUnit.Point);
		}

		/// <summary>
		/// The shared descriptor of this name, size and style.
		/// </summary>
		internal static FontDescriptor GetShared(string name, float size, FontStyle style) {
			string key = name + "|" + size.ToString(System.Globalization.CultureInfo.InvariantCulture) + "|" + (int)style;
			lock (cache) {
				FontDescriptor descriptor = (FontDescriptor)cache[key];
				if (descriptor == null) {
					descriptor = new FontDescriptor(name, size, style);
					cache[key] = descriptor;
				}
				return descriptor;
			}
		}

		/// <summary>
		/// The size of text in this font, in points, without the padding GDI+ adds by default.
		/// </summary>
		internal static SizeF MeasureText(string text, FontDescriptor font) {
			lock (cache) {
				if (measureGraphics == null) {
					measureGraphics = System.Drawing.Graphics.FromImage(new Bitmap(1, 1));
					measureGraphics.PageUnit = GraphicsUnit.Point;
					measureGraphics.TextRenderingHint = TextRenderingHint.AntiAlias;
				}
				if (string.IsNullOrEmpty(text))
					return new SizeF(0f, font.GetAscent() + font.GetDescent());
				SizeF measured = measureGraphics.MeasureString(text, font.font, PointF.Empty, StringFormat.GenericTypographic);
				return new SizeF(measured.Width, font.GetAscent() + font.GetDescent());
			}
		}

		/// <summary>
		/// The family name asked for.
		/// </summary>
		internal string GetFamilyName() {
			return name;
		}

		/// <summary>
		/// The size in points.
		/// </summary>
		internal float GetSize() {
			return size;
		}

		/// <summary>
		/// The style asked for; the GDI+ font may have another when the family lacks it.
		/// </summary>
		internal FontStyle GetStyle() {
			return style;
		}

		internal bool IsUnderline() {
			return (style & FontStyle.Underline) != 0;
		}

		internal bool IsStrikeout() {
			return (style & FontStyle.Strikeout) != 0;
		}

		/// <summary>
		/// The GDI+ font, in points.
		/// </summary>
		internal Font GetSystemFont() {
			return font;
		}

		/// <summary>
		/// Distance from the baseline up to the top of the line, in points.
		/// </summary>
		internal float GetAscent() {
			FontFamily family = font.FontFamily;
			return size * family.GetCellAscent(font.Style) / family.GetEmHeight(font.Style);
		}

		/// <summary>
		/// Distance from the baseline down to the bottom of the line, in points.
		/// </summary>
		internal float GetDescent() {
			FontFamily family = font.FontFamily;
			return size * family.GetCellDescent(font.Style) / family.GetEmHeight(font.Style);
		}
	}
}
