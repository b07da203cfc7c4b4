namespace Designators{
    // Description: writes the AM/PM designator
    internal class AmPmFormatter:PrefixSuffix.PrefixedFormatter
    {
        // specifies AM and PM strings
        private string amText;
        private string pmText;

        internal AmPmFormatter(ColorMarkup.ColorTagParser parser,string prefix,string suffix,string am,string pm):base(parser,prefix,suffix)
        {
            amText=am;
            pmText=pm;
        }

        // writes the designator of the hour
        protected override void AppendFormat(Options5.PlaceholderOptions options,System.DateTime date,double serial,System.Text.StringBuilder output)
        {
            // Hours 0 to 11 give amText and hours 12 to 23 give pmText. A null text appends
            // nothing.
            if(date.Hour<12)
                output.Append(amText);
            else
                output.Append(pmText);
        }
    }
}
