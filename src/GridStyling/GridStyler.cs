/*
 * Builds a spreadsheet cell style from a GridView's font and colors, converting web Unit font
 * sizes to points along the way. BuildGridStyle creates a workbook style and hands the grid's
 * FontInfo to ApplyFont, which asks ConvertToPoints for the size. A result of -1.0 means there is
 * no usable size, and the style's size is then left unset.
 */
namespace GridStyling
{
    using System;
    using System.Drawing;
    using System.Web;
    using System.Web.UI.WebControls;

    internal class GridStyler
    {
        /// <summary>
        /// The sheet's page setup is only the route to its workbook; dpi is passed through so pixel
        /// font sizes can be converted.
        /// </summary>
        internal static Formatting3.CellStyle BuildGridStyle(Spreadsheet5.Worksheet2 sheet, System.Web.UI.WebControls.GridView grid, int dpi)
        {
            Formatting3.CellStyle style = sheet.GetPageSetup().GetWorkbook().CreateStyle();
            ApplyFont(style.Properties(), grid.Font, dpi);
            style.SetBackgroundColor(grid.ForeColor);
            style.SetForegroundColor(grid.BackColor);
            style.SetWrapText(true);
            return style;
        }

        /// <summary>
        /// Returns points, or -1.0 as a no-size value when the flag check fires, the unit is empty,
        /// or the type is Ex, Em or anything unlisted. Percentage multiplies reference by
        /// unit.Value directly.
        /// </summary>
        internal static double ConvertToPoints(double reference, System.Web.UI.WebControls.Unit unit, int dpi)
        {
            if (Config2.FeatureFlags.atbg(22272))
            {
                return -1.0;
            }
            if (unit.IsEmpty)
            {
                return -1.0;
            }
            switch (unit.Type)
            {
                case System.Web.UI.WebControls.UnitType.Pixel:
                    // Uses 72 points per inch, so 12 px at 96 dpi gives 12 * 72 / 96 = 9 pt. A dpi
                    // of 0 gives infinity in double arithmetic rather than an exception.
                    return (unit.Value * 72.0) / ((double) dpi);

                case System.Web.UI.WebControls.UnitType.Point:
                    return unit.Value;

                case System.Web.UI.WebControls.UnitType.Pica:
                    return (unit.Value * 12.0);

                case System.Web.UI.WebControls.UnitType.Inch:
                    return (unit.Value * 72.0);

                case System.Web.UI.WebControls.UnitType.Mm:
                    return ((unit.Value * 72.0) / 25.4);

                case System.Web.UI.WebControls.UnitType.Cm:
                    return ((unit.Value * 72.0) / 2.54);

                case System.Web.UI.WebControls.UnitType.Percentage:
                    return (reference * unit.Value);

                case System.Web.UI.WebControls.UnitType.Ex:
                case System.Web.UI.WebControls.UnitType.Em:
                    return -1.0;
            }
            return -1.0;
        }

        internal static void ApplyFont(App.Formatting2.CellFormat format, System.Web.UI.WebControls.FontInfo font, int dpi)
        {
            format.ApplyFontName(font.Name);
            double size = 0.0;
            FontUnit unit = font.Size;
            // The reference is 0, so a percentage size converts to 0 and, like -1.0, fails the
            // positive check below.
            double num3 = ConvertToPoints(size, unit.Unit, dpi);
            if (num3 > 0.0)
            {
                // Rounds half up to whole points: 10.5 pt becomes (int)11.0 = 11, while 10.4
                // becomes 10.
                format.SetWholeFontSize((int) (num3 + 0.5));
            }
            format.SetBold(font.Bold);
            format.SetItalic(font.Italic);
            format.SetDefaultWrap(font.Strikeout);
            if (font.Underline)
            {
                format.SetNumberFormat(k.UnderlineStyle.Single);
            }
        }
    }
}
