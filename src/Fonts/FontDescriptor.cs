/*
 * Describes a font by family, size and style, and measures text or single characters with it.
 * Measurement uses held metrics when present. Otherwise, if caching is on, the first call creates
 * metrics from family and style and keeps them; if caching is off, every call measures by name,
 * size and style.
 */
using System.Drawing;
using GraphicsUtilities;

namespace Fonts
{
	internal class FontDescriptor
	{
		private readonly bool cacheMetrics;

		private readonly string familyName;

		private readonly int size;

		private readonly FontStyle style;

		private FontMetrics.TextMetrics2 metrics;

		internal FontDescriptor(string familyName, int size, FontStyle style, bool cacheMetrics, FontDescriptor template)
		{
			this.familyName = familyName;
			this.size = size;
			this.style = style;
			this.cacheMetrics = cacheMetrics;
			// Metrics are created from family and style alone, and size is passed to every
			// measurement, so a template of another size can share them.
			if (template != null && familyName == template.familyName && style == template.style)
			{
				metrics = template.metrics;
			}
		}

		internal FontDescriptor(string familyName, int size, FontStyle style, FontMetrics.TextMetrics2 metrics)
		{
			this.familyName = familyName;
			this.size = size;
			this.style = style;
			// Caching is not needed when metrics are supplied; if null is supplied, each call
			// falls back to name-based measuring.
			cacheMetrics = false;
			this.metrics = metrics;
		}

		internal bool IsSameAs(FontDescriptor other)
		{
			// The same instance is equal; otherwise size, style and family must all match, and
			// metrics are not compared.
			if (this != other)
			{
				if (size == other.size && style == other.style)
				{
					return familyName == other.familyName;
				}
				return false;
			}
			return true;
		}

		internal bool Matches(string name, int fontSize, FontStyle fontStyle)
		{
			if (fontSize == size && fontStyle == style)
			{
				return name == familyName;
			}
			return false;
		}

		internal int MeasureWidth(string text)
		{
			if (metrics != null)
			{
				return GraphicsHelper.MeasureString(text, metrics, size);
			}
			if (cacheMetrics)
			{
				metrics = GraphicsHelper.CreateFont(familyName, style);
				return GraphicsHelper.MeasureString(text, metrics, size);
			}
			return GraphicsHelper.MeasureStringWithFont(text, familyName, size, style);
		}

		internal float MeasureCharWidth(char character)
		{
			if (metrics != null)
			{
				return GraphicsHelper.MeasureChar(character, metrics, size);
			}
			if (cacheMetrics)
			{
				metrics = GraphicsHelper.CreateFont(familyName, style);
				return GraphicsHelper.MeasureChar(character, metrics, size);
			}
			return GraphicsHelper.MeasureCharWithFont(character, familyName, size, style);
		}

		internal string GetFamilyName()
		{
			return familyName;
		}

		internal int GetSize()
		{
			return size;
		}

		internal FontStyle GetStyle()
		{
			return style;
		}

		internal FontMetrics.TextMetrics2 GetMetricsCache()
		{
			return metrics;
		}
	}
}
