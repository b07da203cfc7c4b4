/*
 * Writes one letter for the month of a date. It first formats the month through an inner date
 * formatter and takes the first character of that result. If that result is empty, it picks a
 * fixed letter from the month number.
 */
namespace Months{
    // Description: writes the first letter of the month
    internal class MonthLetterFormatter:PrefixSuffix.PrefixedFormatter
    {
        // formatter of the month name
        private readonly Formatters.DateFormat monthFormat;

        internal MonthLetterFormatter(ColorMarkup.ColorTagParser parser,string prefix,string suffix):base(parser,prefix,suffix)
        {
            // The inner formatter is built once per instance from a fixed pattern string, and then
            // reused for each value.
            monthFormat=new Formatters.DateFormat(parser,Config2.FeatureFlags.atbh(154674),false);
        }

        // writes the first letter of the month name
        protected override void AppendFormat(Options5.PlaceholderOptions options,System.DateTime date,double serial,System.Text.StringBuilder output)
        {
            // The inner formatter's result is used only for its first character.
            Masking.MaskBuffer result=monthFormat.ConvertDateTime(options,date,serial,false);
            char[] chars=result.Chars();
            if(chars!=null && chars.Length>0)
            {
                output.Append(chars[0]);
                return;
            }
            
            // manually assign chars
            switch(date.Month)
            {
                // This fallback runs only when the inner result has no characters. For example,
                // month 2 gives 'F', and months 1, 6 and 7 all give 'J'.
                case 2:
                    output.Append('F');
                    break;

                case 3:
                case 5:
                    output.Append('M');
                    break;

                case 1:
                case 6:
                case 7:
                    output.Append('J');
                    break;

                case 4:
                case 8:
                    output.Append('A');
                    break;

                case 9:
                    output.Append('S');
                    break;

                case 10:
                    output.Append('O');
                    break;

                case 11:
                    output.Append('N');
                    break;

                case 12:
                    output.Append('D');
                    break;

            }
        }
    }
}
