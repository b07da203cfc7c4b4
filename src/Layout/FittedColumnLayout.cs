/*
 * Works out how much room a column has beside a given text, either in fill characters or in font
 * units, using a primary and a secondary font that subclasses prepare on demand. IsFontResolved
 * chooses which font measures the text, the Prepare methods fill the font fields, and the
 * Compute*Scale methods store each font's unit width from MeasureFontUnit. When absoluteWidth is
 * false, Width is multiplied by primaryScale so that it is in the same units as measured text.
 */
using Fonts;

namespace Layout
{
	internal abstract class FittedColumnLayout : Text2.ColumnWidthCalculator
	{
		private readonly bool absoluteWidth;

		protected FontDescriptor primaryFont;

		protected FontDescriptor secondaryFont;

		protected double primaryScale;

		protected double secondaryScale;

		public abstract double Width
		{
			get;
		}

		protected abstract void PrepareSecondary();

		protected abstract void PreparePrimary();

		protected abstract bool IsFontResolved();

		internal FittedColumnLayout(bool absoluteWidth)
		{
			this.absoluteWidth = absoluteWidth;
		}

		protected void ComputePrimaryScale()
		{
			primaryScale = MeasureFontUnit(primaryFont);
		}

		protected void ComputeSecondaryScale()
		{
			secondaryScale = MeasureFontUnit(secondaryFont);
		}

		public virtual int GetMaxChars(string text, char fillChar)
		{
			if (!Config2.FeatureFlags.atbg(3060))
			{
				if (IsFontResolved())
				{
					if (primaryFont == null)
					{
						PreparePrimary();
					}
					if (absoluteWidth)
					{
						// Width 100, text measuring 40 and a fill character of 6 give (100 - 40) /
						// 6 = 10, truncated toward zero.
						return (int)((Width - ((text != null && !text.Equals("")) ? primaryFont.MeasureWidth(text) : 0.0)) / primaryFont.MeasureCharWidth(fillChar));
					}
					return (int)((Width * primaryScale - ((text != null && !text.Equals("")) ? primaryFont.MeasureWidth(text) : 0.0)) / primaryFont.MeasureCharWidth(fillChar));
				}
				if (secondaryFont == null)
				{
					PrepareSecondary();
				}
			}
			else
			{
				PrepareSecondary();
			}
			if (absoluteWidth)
			{
				return (int)((Width - ((text == null) ? 0.0 : secondaryFont.MeasureWidth(text))) / secondaryFont.MeasureCharWidth(fillChar));
			}
			if (primaryFont == null)
			{
				PreparePrimary();
			}
			return (int)((Width * primaryScale - ((text == null) ? 0.0 : secondaryFont.MeasureWidth(text))) / secondaryFont.MeasureCharWidth(fillChar));
		}

		protected override int MeasureLength(string text)
		{
			if (!Config2.FeatureFlags.atbg(3064))
			{
				if (!IsFontResolved())
				{
					if (secondaryFont == null)
					{
						PrepareSecondary();
					}
					if (absoluteWidth)
					{
						return (int)((Width - ((text == null) ? 0.0 : secondaryFont.MeasureWidth(text))) / secondaryScale);
					}
					if (primaryFont == null)
					{
						PreparePrimary();
					}
					return (int)((Width * primaryScale - ((text == null) ? 0.0 : secondaryFont.MeasureWidth(text))) / secondaryScale);
				}
				if (text == null || text.Equals(""))
				{
					return (int)Width;
				}
				if (primaryFont == null)
				{
					PreparePrimary();
				}
				if (!absoluteWidth)
				{
					// Only the text width is divided by primaryScale here: Width 64, text 70 and
					// scale 7 give 54.
					return (int)(Width - primaryFont.MeasureWidth(text) / primaryScale);
				}
			}
			if (primaryFont == null)
			{
				PreparePrimary();
			}
			// Reached when flag 3064 is set or absoluteWidth is true.
			return (int)((Width - ((text == null) ? 0.0 : primaryFont.MeasureWidth(text))) / primaryScale);
		}
	}
}
