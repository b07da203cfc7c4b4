namespace Formatting10{
    // Description: describes formatting options for the data
    internal class FormatSettings2
    {
        // culture used for data interpretation
        private readonly System.Globalization.CultureInfo culture=System.Globalization.CultureInfo.CurrentCulture; 

        // quote character
        private readonly char quote='\0';
        // escape character
        private readonly char escape='\0';
        // order of the date parts
        private readonly ces.DateOrder dialect; 
        // separator character
        private readonly char separator='\0';
        // line break character
        private readonly char lineBreak='\0';
        // name of the culture
        private readonly string cultureName;
        // text written for true values
        private readonly string trueText;
        // text written for false values
        private readonly string falseText;
        // text written for values that are not numbers
        private readonly string nanText;
        // text written for positive infinity
        private readonly string infinityText;
        // text written for negative infinity
        private readonly string negativeInfinityText;

        // indicates if the values are trimmed
        private readonly bool trimValues=true;

        // parses parameter: if null returns predefined character, else the first one
        private char FirstCharOr(string value,char fallback)
        {
            // Only the first character counts: "ab" gives 'a'. Null or empty gives the fallback.
            if(value!=null && value.Length>0)
                return value[0];
            return fallback;
        }

        // parses parameter: if null then returns empty array
        private string[] SplitList(string value,string separators)
        {
            // Every character of separators splits, so "a;b,c" with ";," gives three items. Null
            // or empty input gives an empty array, not one empty item.
            if(value!=null && value.Length>=1 && separators!=null && separators.Length>=1)
                return value.Split(separators.ToCharArray());
            return new string[0];
        }

        // gives the quote character
        public char Quote()
        {
            // Fixed at '\0' by the readonly initializer, like the other character fields.
            return quote;
        }

        // gives the escape character
        public char Escape()
        {
            return escape;
        }
        
        // gives the order of the date parts
        public ces.DateOrder Dialect()
        {
            return dialect;
        }


        // gives the separator character
        public char Separator()
        {
            return separator;
        }
        
        // gives the line break character
        public char LineBreak()
        {
            return lineBreak;
        }

        // gives custom text for true values if not <i>null</i>
        public string TrueText()
        {
            // Null means no custom text is set, and the same holds for the other four text
            // accessors.
            return trueText;
        }
        

        // gives custom text for false values if not <i>null</i>
        public string FalseText()
        {
            return falseText;
        }


        // gives custom text for values that are not numbers if not <i>null</i>
        public string NanText()
        {
            return nanText;
        }
        

        // gives custom text for positive infinity if not <i>null</i>
        public string InfinityText()
        {
            return infinityText;
        }
        


        // gives custom text for negative infinity if not <i>null</i>
        public string NegativeInfinityText()
        {
            return negativeInfinityText;
        }


        // indicates if the values are trimmed
        public bool TrimValues()
        {
            // Always true, as the readonly initializer sets it.
            return trimValues;
        }
        


    }
}
