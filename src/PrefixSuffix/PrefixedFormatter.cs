using DateFormatting;


namespace PrefixSuffix{
    // Description: formats date parts between an optional prefix and suffix
    internal abstract class PrefixedFormatter:DateFormatterBase
    {
        // writes the specific part of the date
        protected abstract void AppendFormat(Options5.PlaceholderOptions options,System.DateTime date,double serial,System.Text.StringBuilder output);

        // text appended before the value
        private string prefix;
        // text appended after the value
        private string suffix;


        /// <summary>
        /// The base pattern is empty and ParseChars does nothing, so the text comes only from
        /// AppendWrapped.
        /// </summary>
        internal PrefixedFormatter(ColorMarkup.ColorTagParser parser,string prefixText,string suffixText):base(parser,"")
        {
            prefix=prefixText;
            suffix=suffixText;
        }


        // formats the date when the base formatting gives no result
        internal override Masking.MaskBuffer ConvertDateTime(Options5.PlaceholderOptions options,System.DateTime date,double serial,bool validate)
        {
            // False is passed for validate. A base result whose mode is not InvalidToken is
            // returned unchanged.
            Masking.MaskBuffer result=base.ConvertDateTime(options,date,serial,false);

            if(result.Mode()!=fe.FormatKind.InvalidToken)
                return result;

            System.Text.StringBuilder text=new System.Text.StringBuilder();
            AppendWrapped(options,date,serial,text);
            // The wrapped text replaces the buffer content and is marked as a value.
            result.SetContent(fe.FormatKind.Value,text.ToString());

            return result;
        }

        protected override void ParseChars(char[] chars,int start,int end)
        {
        }


        // sets the text appended before the value
		internal void SetPrefix(string value)
		{
			prefix=value;
		}

        // sets the text appended after the value
		internal void SetSuffix(string value)
		{
			suffix=value;
		}

		// formats the date between the prefix and the suffix
		public void AppendWrapped(Options5.PlaceholderOptions options,System.DateTime date,double serial,System.Text.StringBuilder output)
		{
			// A null prefix or suffix is skipped.
			if(prefix!=null)
				output.Append(prefix);

            // specific action
            AppendFormat(options,date,serial,output);

			if(suffix!=null)
				output.Append(suffix);
		}
    }
}
