/*
 * Sizes the room in a spreadsheet cell's column by comparing the font of the cell's style with the
 * workbook's default style font. Width sums raw column widths over the cell's table, or takes the
 * cell's own column, and caches the result. IsFontResolved and PrepareSecondary both look up the
 * cell's style, falling back to its parent when it has no properties, and set primaryFont from the
 * default format and secondaryFont from the cell's format. Shrink-to-fit styles bypass the base
 * measurements.
 */
using Layout;
using Evaluation2;
using Fonts;
using Formatting3;
using GraphicsUtilities;
using Spreadsheet5;
using Ranges2;
using App.Formatting2;

namespace Tables4
{
	internal class TableColumnLayout : FittedColumnLayout
	{
		private Cell cell;

		private double cachedWidth;

		internal TableColumnLayout(Cell cell)
			: base(false)
		{
			// A negative width marks the cache as empty until Width is first read.
			cachedWidth = -1.0;
			this.cell = cell;
		}

		public virtual int GetFittingChars(string text, char fillChar)
		{
			// Shrink-to-fit text fits no fill characters.
			if (cell.GetStyle().ShrinkToFit())
			{
				return 0;
			}
			return base.GetMaxChars(text, fillChar);
		}

		public override double Width
		{
			get
			{
				int column = 0;
				int end = 0;
				// With flag 3068 set, column and end stay 0, so the loop adds nothing and Width
				// becomes 0.
				if (!Config2.FeatureFlags.atbg(3068))
				{
					if (!(cachedWidth < 0.0))
					{
						return cachedWidth;
					}
					Range2 table = cell.GetTable();
					if (table == null)
					{
						cachedWidth = cell.GetSheet().GetColumnRawWidth(cell.GetColumn());
						return cachedWidth;
					}
					// Table().Row and Height bound the columns whose widths are summed.
					column = table.Row;
					end = column + table.Height;
				}
				Worksheet2 sheet = cell.GetSheet();
				cachedWidth = 0.0;
				for (; column < end; column++)
				{
					cachedWidth += sheet.GetColumnRawWidth(column);
				}
				return cachedWidth;
			}
		}

		protected override int MeasureLength(string text)
		{
			if (cell.GetStyle().ShrinkToFit())
			{
				// 11 is the cap that GetColumnWidth applies, so shrink-to-fit yields the maximum
				// width unless exclusive lowers it to 10.
				return 11;
			}
			return base.MeasureLength(text);
		}

		protected override bool IsFontResolved()
		{
			CellFormat defaultFormat = null;
			CellFormat format = null;
			if (!Config2.FeatureFlags.atbg(3072))
			{
				if (primaryFont != null)
				{
					// Once fonts are built, the font counts as resolved only when both describe
					// the same size, style and family.
					return primaryFont.IsSameAs(secondaryFont);
				}
				int num = cell.ComputeStyleIndex();
				// Style index 15, or one outside the sheet's style list, is treated as the default
				// font.
				if (num == 15 || num < 0 || num >= cell.GetSheet().GetPageSetup().Styles().Count)
				{
					return true;
				}
				CellStyle defaultStyle = cell.GetSheet().GetPageSetup().GetWorkbook().GetDefaultStyle();
				defaultFormat = defaultStyle.Properties();
				CellStyle style = cell.GetSheet().GetPageSetup().Styles().GetStyle(num);
				format = style.GetPropertiesRaw();
				// Without its own properties the style uses its parent's; no parent, or a parent
				// that is the default style itself, counts as resolved.
				if (format == null)
				{
					style = style.ParentStyle();
					if (style == null || style == defaultStyle)
					{
						return true;
					}
					format = style.GetPropertiesRaw();
				}
			}
			// With flag 3072 set nothing is looked up and format stays null.
			if (format == null)
			{
				return true;
			}
			if (format.GetFontStyle() == defaultFormat.GetFontStyle() && format.GetFontName() == defaultFormat.GetFontName())
			{
				if (format.GetFontSizeRounded() == defaultFormat.GetFontSizeRounded())
				{
					return true;
				}
				// Only the size differs, so one metrics object built for the default family and
				// style serves both descriptors.
				primaryFont = new FontDescriptor(defaultFormat.GetFontName(), defaultFormat.GetFontSizeRounded(), defaultFormat.GetFontStyle(), GraphicsHelper.CreateFont(defaultFormat.GetFontName(), defaultFormat.GetFontStyle()));
				ComputePrimaryScale();
				secondaryFont = new FontDescriptor(format.GetFontName(), format.GetFontSizeRounded(), format.GetFontStyle(), primaryFont.GetMetricsCache());
				ComputeSecondaryScale();
				return false;
			}
			// Family or style differs, so each descriptor creates and caches its own metrics on
			// first measurement.
			primaryFont = new FontDescriptor(defaultFormat.GetFontName(), defaultFormat.GetFontSizeRounded(), defaultFormat.GetFontStyle(), true, null);
			ComputePrimaryScale();
			secondaryFont = new FontDescriptor(format.GetFontName(), format.GetFontSizeRounded(), format.GetFontStyle(), true, null);
			ComputeSecondaryScale();
			return false;
		}

		protected override void PreparePrimary()
		{
			// This builds primaryFont only while flag 3076 is set; otherwise the field is left
			// unchanged.
			if (Config2.FeatureFlags.atbg(3076))
			{
				CellFormat format = cell.GetSheet().GetPageSetup().GetWorkbook().GetDefaultStyle()
					.Properties();
				if (secondaryFont != null && secondaryFont.GetStyle() == format.GetFontStyle() && secondaryFont.GetFamilyName() == format.GetFontName())
				{
					if (secondaryFont.GetSize() == format.GetFontSizeRounded())
					{
						// The cell's font equals the default, so one descriptor serves as both.
						primaryFont = secondaryFont;
						ComputePrimaryScale();
						return;
					}
					if (secondaryFont.GetMetricsCache() != null)
					{
						// Only size differs, so the secondary's metrics are reused.
						primaryFont = new FontDescriptor(format.GetFontName(), format.GetFontSizeRounded(), format.GetFontStyle(), secondaryFont.GetMetricsCache());
						ComputePrimaryScale();
						return;
					}
				}
				primaryFont = new FontDescriptor(format.GetFontName(), format.GetFontSizeRounded(), format.GetFontStyle(), true, null);
				ComputePrimaryScale();
			}
		}

		protected override void PrepareSecondary()
		{
			if (!Config2.FeatureFlags.atbg(3080))
			{
				int num = cell.ComputeStyleIndex();
				// A valid style index other than 15 gets its own lookup; otherwise, as when no
				// properties exist, the secondary reuses the primary font.
				if (num != 15 && num >= 0 && num < cell.GetSheet().GetPageSetup().Styles().Count)
				{
					CellStyle defaultStyle = cell.GetSheet().GetPageSetup().GetWorkbook().GetDefaultStyle();
					CellFormat defaultFormat = defaultStyle.Properties();
					CellStyle style = cell.GetSheet().GetPageSetup().Styles().GetStyle(num);
					CellFormat format = style.GetPropertiesRaw();
					if (format == null)
					{
						style = style.ParentStyle();
						if (style == null || style == defaultStyle || style.GetPropertiesRaw() == null)
						{
							if (primaryFont == null)
							{
								PreparePrimary();
							}
							secondaryFont = primaryFont;
							ComputeSecondaryScale();
							return;
						}
						format = style.GetPropertiesRaw();
					}
					if (format.GetFontStyle() == defaultFormat.GetFontStyle() && format.GetFontName() == defaultFormat.GetFontName())
					{
						if (format.GetFontSizeRounded() == defaultFormat.GetFontSizeRounded())
						{
							if (primaryFont == null)
							{
								PreparePrimary();
							}
							secondaryFont = primaryFont;
							ComputeSecondaryScale();
							return;
						}
						// Rebuilt even if primaryFont was already set, so that both descriptors
						// share the default's metrics.
						primaryFont = new FontDescriptor(defaultFormat.GetFontName(), defaultFormat.GetFontSizeRounded(), defaultFormat.GetFontStyle(), GraphicsHelper.CreateFont(defaultFormat.GetFontName(), defaultFormat.GetFontStyle()));
						ComputePrimaryScale();
						secondaryFont = new FontDescriptor(format.GetFontName(), format.GetFontSizeRounded(), format.GetFontStyle(), primaryFont.GetMetricsCache());
						ComputeSecondaryScale();
					}
					else
					{
						// An existing primary is kept and only the secondary is replaced.
						if (primaryFont == null)
						{
							primaryFont = new FontDescriptor(defaultFormat.GetFontName(), defaultFormat.GetFontSizeRounded(), defaultFormat.GetFontStyle(), true, null);
							ComputePrimaryScale();
						}
						secondaryFont = new FontDescriptor(format.GetFontName(), format.GetFontSizeRounded(), format.GetFontStyle(), true, null);
						ComputeSecondaryScale();
					}
				}
				else
				{
					if (primaryFont == null)
					{
						PreparePrimary();
					}
					secondaryFont = primaryFont;
					ComputeSecondaryScale();
				}
			}
		}
	}
}
