namespace Fractions{
    // Description: implements fractions of a second
    internal class FractionalSecondsFormatter:PrefixSuffix.PrefixedFormatter
    {
        // number of digits
        private readonly int digits;
        
        internal FractionalSecondsFormatter(ColorMarkup.ColorTagParser parser,string prefix,string suffix,int digitCount):base(parser,prefix,suffix)
        {
            digits=digitCount;
        }

        // writes the decimal separator and the fraction of the second
        protected override void AppendFormat(Options5.PlaceholderOptions options,System.DateTime date,double serial,System.Text.StringBuilder output)
        {
            int millisec=date.Millisecond;

            // The int cast truncates: 987 ms gives 9 for one digit and 98 for two. Any other count
            // keeps the milliseconds.
            switch(digits)
            {
                case 1: millisec=(int)(millisec/100.0F);break;
                case 2: millisec=(int)(millisec/10.0F);break;
            }

            output.Append(formatHost.GetPalette().Culture().NumberFormat.NumberDecimalSeparator);
            string text=millisec.ToString();
            // The value is left-padded to at most three digits, so 5 ms with three digits gives "005",
            // and zeros fill any further digits, so 987 with four gives "9870".
            for(int i=text.Length;i<System.Math.Min(digits,3);i++)
                output.Append('0');
            output.Append(text);
            for(int i=3;i<digits;i++)
                output.Append('0');
        }
    }
}
