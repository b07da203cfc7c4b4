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

        // Reads the separators and the date and time part order of a culture. The character
        // fields hold the decimal separator (quote), the group separator (escape), the date
        // separator and the time separator (lineBreak); the text fields hold the month, day, hour,
        // minute and second codes of the culture's date and time patterns (trueText, falseText,
        // nanText, infinityText, negativeInfinityText).
        internal FormatSettings2(System.Globalization.CultureInfo culture)
        {
            this.culture=culture;
            this.cultureName=culture.Name;
            System.Globalization.NumberFormatInfo numbers=culture.NumberFormat;
            System.Globalization.DateTimeFormatInfo dates=culture.DateTimeFormat;
            this.quote=FirstCharOr(numbers.NumberDecimalSeparator,'.');
            this.escape=FirstCharOr(numbers.NumberGroupSeparator,',');
            this.separator=FirstCharOr(dates.DateSeparator,'/');
            this.lineBreak=FirstCharOr(dates.TimeSeparator,':');
            // The date parts, in pattern order, give the order; each code is the pattern's own
            // part in lower case ("MM" gives "mm"), empty when the pattern has no such part.
            string order="";
            this.trueText="";
            this.falseText="";
            foreach(string part in SplitList(dates.ShortDatePattern,dates.DateSeparator+"/-. "))
            {
                string code=part.Trim().ToLowerInvariant();
                if(code.Length==0) continue;
                char letter=code[0];
                if(letter!='y' && letter!='m' && letter!='d') continue;
                if(order.IndexOf(letter)<0) order+=letter;
                if(letter=='m') this.trueText=code;
                else if(letter=='d') this.falseText=code;
            }
            switch(order)
            {
                case "dmy": this.dialect=ces.DateOrder.DMY; break;
                case "ymd": this.dialect=ces.DateOrder.YMD; break;
                case "ydm": this.dialect=ces.DateOrder.YDM; break;
                case "myd": this.dialect=ces.DateOrder.MYD; break;
                case "dym": this.dialect=ces.DateOrder.DYM; break;
                default: this.dialect=ces.DateOrder.MDY; break;
            }
            this.nanText="";
            this.infinityText="";
            this.negativeInfinityText="";
            foreach(string part in SplitList(dates.LongTimePattern,dates.TimeSeparator+": "))
            {
                string code=part.Trim().ToLowerInvariant();
                if(code.Length==0) continue;
                if(code[0]=='h') this.nanText=code;
                else if(code[0]=='m') this.infinityText=code;
                else if(code[0]=='s') this.negativeInfinityText=code;
            }
        }

        // The number formatter asks for the two separators by these names.

        // The date formatter writes this string in place of a '/' in a pattern.
        internal string GetDateSeparator()
        {
            return this.Separator().ToString();
        }

        // true when the separators already are '.' and ',', so numbers need no rewriting
        internal bool UsesInvariantSeparators()
        {
            return this.Quote()=='.' && this.Escape()==',';
        }

        // gives the quote character
        public char Quote()
        {
            // The decimal separator of the culture (see the constructor).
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
