using System;
using System.Drawing;

namespace ek {
	/// <summary>
	/// Measures text, fonts and regions against one device. A render context keeps one and asks it
	/// whenever a drawing call needs a size.
	/// </summary>
	internal interface GraphicsMeasureBase : IDisposable {
		RectangleF GetBounds(Region region);

		bool IsEmpty(Region region);

		/// <summary>Same as IsEmpty.</summary>
		bool IsRegionEmpty(Region region);

		float GetFontHeight(Font font);

		/// <summary>Same as GetFontHeight.</summary>
		float imethod_2(Font font);

		/// <summary>Same as GetFontHeight.</summary>
		float GetHeight(Font font);

		/// <summary>Same as GetFontHeight.</summary>
		float GetFontUnit(Font font);

		SizeF MeasureString(string text, Font font);

		SizeF MeasureString(string text, Font font, SizeF layoutArea);

		SizeF MeasureString(string text, Font font, PointF origin, StringFormat stringFormat);

		SizeF MeasureString(string text, Font font, SizeF layoutArea, StringFormat stringFormat);

		SizeF MeasureString(string text, Font font, int width, StringFormat stringFormat);
	}
}
