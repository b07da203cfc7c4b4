using System;

namespace Rounding{
    // Description: numeric pattern formatter that rounds values to whole numbers
    internal class RoundingFormatter : Engines.NumericPatternFormatter
    {
        // creates the formatter object and defines its parameters
        internal RoundingFormatter(ColorMarkup.ColorTagParser parser,string pattern) : base(parser,pattern) 
        {
        }

        // rounds the value: Math.Round
        protected override double RoundValue(double value) 
        {
            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            return Math.Round(value);
        }

        // leaves the characters without separators
        protected override char[] InsertSeparators(char[] chars,int[] positions,int[] widths)
        {
            // The characters come back unchanged, so no group separators are ever added.
            return chars;
        }

        // parses all tokens of the segment into the buffer
        protected override void AppendSegment(char[] chars,int start,int end,Buffering2.TextRunBuffer buffer)
        {
            // All tokens are parsed and then committed as one right-aligned block of width 0. The
            // offsets therefore equal the raw output positions.
            qha.SetStartIndex(-1);

            // go trough the line
            while(start<end)
                start=ParseToken(chars,start,end,buffer);

            // store rest
            buffer.CommitBlock(false,0);
        }

    }
}
