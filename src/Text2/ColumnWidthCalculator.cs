/*
 * Turns a subclass's MeasureLength into a column width, one less when exclusive and capped at 11:
 * 15 with exclusive gives 14, then 11.
 */
using Fonts;

namespace Text2
{
	internal abstract class ColumnWidthCalculator : bym.FormatProvider
	{
		protected abstract int MeasureLength(string text);

		public int GetColumnWidth(string text, bool exclusive)
		{
			int num = MeasureLength(text);
			if (exclusive)
			{
				num--;
			}
			if (num > 11)
			{
				return 11;
			}
			return num;
		}

		protected virtual double MeasureFontUnit(FontDescriptor font)
		{
			return font.MeasureWidth(Config2.FeatureFlags.atbh(105736)) / 10.0;
		}
	}
}
