/*
 * Measures how much of a set width is left after a string, in units of the selected font's unit
 * width. The fonts and unit widths are built once from the workbook. SelectFont and SetCurrentSize
 * set the state that MeasureLength reads.
 */
namespace Text.Measurement
{
    internal class FontScaleMeasure : Text2.ColumnWidthCalculator
    {
        private readonly Fonts.FontDescriptor[] fonts;

        /// <summary>
        /// Per-font divisor from MeasureFontUnit, at the same index as fonts.
        /// </summary>
        private readonly double[] unitWidths;

        private readonly double scale;

        private double currentSize;

        private int fontIndex;

        /// <summary>
        /// A measure over the fonts of the workbook, font 0 selected. Widths are measured in
        /// screen pixels; for print they are taken to points (96 pixels to 72 points).
        /// </summary>
        internal FontScaleMeasure(Metadata7.Workbook2 workbook, bool forScreen)
        {
            System.Collections.ArrayList workbookFonts = workbook.Worksheets().Fonts();
            fonts = new Fonts.FontDescriptor[workbookFonts.Count];
            unitWidths = new double[workbookFonts.Count];
            for (int i = 0; i < workbookFonts.Count; i++)
            {
                App.Formatting2.CellFormat font = (App.Formatting2.CellFormat)workbookFonts[i];
                fonts[i] = new Fonts.FontDescriptor(font.GetFontName(), font.GetFontSizeRounded(), font.GetFontStyle(), true, null);
                unitWidths[i] = MeasureFontUnit(fonts[i]);
            }
            // Screen widths are used as measured; for print, widths are divided by 96 / 72.
            scale = forScreen ? 1.0 : 96.0 / 72.0;
            fontIndex = 0;
        }

        internal void SelectFont(int index)
        {
            // Out-of-range indices fall back to font 0 instead of throwing.
            if (index > -1 && index < fonts.Length)
            {
                fontIndex = index;
            }
            else
            {
                fontIndex = 0;
            }
        }

        internal void SetCurrentSize(double nMappedWidth)
        {
            currentSize = nMappedWidth;
        }

        protected override int MeasureLength(string str)
        {
            // The result is (currentSize - width / scale) / unit width, truncated toward zero, and
            // a null or empty string counts as width 0. Example: size 100, a width of 40 on screen
            // and a unit of 7 give 60 / 7, which truncates to 8; for print the width becomes 30,
            // giving 70 / 7 = 10.
            return (int)((currentSize - ((str == null || str == "") ? 0.0 : (fonts[fontIndex].MeasureWidth(str) / scale))) / unitWidths[fontIndex]);
        }
    }
}
