using System.Drawing;

namespace ced
{
	/// <summary>
	/// Text measuring for the modern chart canvas. The sizes are those of the shared
	/// TextMeasurement.TextMeasurer; this class gives them the names the modern renderers call.
	/// </summary>
	internal static class TextMeasurer
	{
		/// <summary>
		/// Size of text turned by rotation degrees within the bounds, trailing spaces counted.
		/// </summary>
		internal static Size MeasureRotated(Graphics2.RenderContext context, string text, int rotation, Font font, SizeF bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return TextMeasurement.TextMeasurer.MeasureRotatedText(context, text, rotation, font, bounds, horizontal, vertical);
		}

		internal static Size MeasureText(Graphics2.RenderContext context, string text, int rotation, Font font, SizeF bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return MeasureRotated(context, text, rotation, font, bounds, horizontal, vertical);
		}

		internal static Size MeasureTextInArea(Graphics2.RenderContext context, string text, int rotation, Font font, SizeF bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return MeasureRotated(context, text, rotation, font, bounds, horizontal, vertical);
		}

		/// <summary>
		/// MeasureRotated for whole-pixel bounds.
		/// </summary>
		internal static Size MeasureRotatedWithSize(Graphics2.RenderContext context, string text, int rotation, Font font, Size bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return TextMeasurement.TextMeasurer.MeasureRotatedWithSize(context, text, rotation, font, bounds, horizontal, vertical);
		}

		internal static Size Measure(Graphics2.RenderContext context, string text, int rotation, Font font, Size bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return MeasureRotatedWithSize(context, text, rotation, font, bounds, horizontal, vertical);
		}

		internal static Size Measure(Graphics2.RenderContext context, string text, int rotation, Font font, SizeF bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return MeasureRotated(context, text, rotation, font, bounds, horizontal, vertical);
		}

		/// <summary>
		/// Size of text turned by rotation degrees within the bounds, measured typographically
		/// (without trailing spaces).
		/// </summary>
		internal static Size MeasureFormattedSize(Graphics2.RenderContext context, string text, int rotation, Font font, SizeF bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return TextMeasurement.TextMeasurer.MeasureFormattedSize(context, text, rotation, font, bounds, horizontal, vertical);
		}

		internal static Size MeasureInBounds(Graphics2.RenderContext context, string text, int rotation, Font font, Size bounds, alf.TextAlignment horizontal, alf.TextAlignment vertical)
		{
			return TextMeasurement.TextMeasurer.MeasureFormattedWithSize(context, text, rotation, font, bounds, horizontal, vertical);
		}

		/// <summary>
		/// Box of the text in one line, in whole pixels.
		/// </summary>
		internal static Size MeasureTextBox(Graphics2.RenderContext context, string text, Font font)
		{
			return TextMeasurement.TextMeasurer.MeasureTextBox(context, text, font);
		}

		/// <summary>
		/// Size of the text kept on one line.
		/// </summary>
		internal static SizeF MeasureUnboundedSize(Graphics2.RenderContext context, string text, Font font)
		{
			return TextMeasurement.TextMeasurer.MeasureUnboundedSize(context, text, font);
		}

		/// <summary>
		/// Size the text covers with ink when wrapped into the bounds.
		/// </summary>
		internal static SizeF MeasureString(Graphics2.RenderContext context, string text, Font font, SizeF bounds)
		{
			return TextMeasurement.TextMeasurer.MeasureWrappedText(context, text, font, bounds);
		}

		internal static StringAlignment ToStringAlignment(alf.TextAlignment alignment)
		{
			return TextMeasurement.TextMeasurer.ToStringAlignment(alignment);
		}

		/// <summary>
		/// Width of the text: of its widest line when it may break into lines, else of the whole
		/// text on one line.
		/// </summary>
		internal static float MeasureTextWidth(Graphics2.RenderContext context, string text, Font font, bool byLine)
		{
			if (byLine)
				return TextMeasurement.TextMeasurer.MeasureWidestLine(context, text, font);
			return TextMeasurement.TextMeasurer.MeasureUnboundedSize(context, text, font).Width;
		}

		/// <summary>
		/// The room a text box keeps around the ink of the text.
		/// </summary>
		internal static SizeF MeasureTextPadding(Graphics2.RenderContext context, string text, Font font)
		{
			return TextMeasurement.TextMeasurer.MeasureTextPadding(context, text, font);
		}
	}
}
