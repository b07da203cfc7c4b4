namespace Text.Measurement
{
    internal class FontScaleMeasure : Text2.ColumnWidthCalculator
    {
        private readonly Fonts.FontDescriptor[] fonts;

        private readonly double[] unitWidths;

        private readonly double scale;

        private double currentSize;

        private int fontIndex;

        internal void SelectFont(int index)
        {
            // An out-of-range index falls back to font 0.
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

        /// <summary>
        /// Remaining width, in the selected font's unit widths, after the scaled string width; null
        /// or empty strings count as zero. Example: size 100, text 40 at scale 2, unit 8 gives (100
        /// - 20) / 8 = 10. Goes negative when the text is wider.
        /// </summary>
        protected override int MeasureLength(string str)
        {
            return (int)((currentSize - ((str == null || str == "") ? 0.0 : (fonts[fontIndex].MeasureWidth(str) / scale))) / unitWidths[fontIndex]);
        }
    }
}
