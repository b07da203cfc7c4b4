/*
 * Translates a date pattern into .NET custom date format text and formats values as dates. Format
 * sends doubles and ints to FromSerial, DateTime values to FromDateTime, and every other type to
 * the base formatter. Both date paths end in ConvertDateTime, which subclasses override to write
 * their own part. AppendPattern walks the pattern once, rewriting characters and setting bits in
 * the shared flags field. It also keeps a pending run of one or two M letters whose meaning (month
 * or minutes) is decided by what comes after it.
 */
using System;

namespace DateFormatting{
    // Description: represents instances of dates 
    internal abstract class DateFormatterBase:Conversion2.FormatParserBase
    {
        // flags
        private short flags;

        internal DateFormatterBase(ColorMarkup.ColorTagParser parser,string pattern):base(parser,pattern)
        {
        }

        // creates tag based on value type
        public override Masking.MaskBuffer Format(Options5.PlaceholderOptions options,TypeCode typeCode,object value)
        {
            // choose TypeCode
            switch(typeCode)
            {
                // Double and Int32 values are day serials. Both go through the same double path,
                // so an int of 3 is treated like 3.0.
                case TypeCode.Double:
                    return FromSerial(options,(double)value);
                case TypeCode.DateTime:
                    return FromDateTime(options,(System.DateTime)value);
                case TypeCode.Int32:
                    return FromSerial(options,(int)value);
                default:
                    // Values of other types are written as they are by AppendValue, but only when
                    // the base formatter reports InvalidToken. Any other result is returned
                    // unchanged.
                    Masking.MaskBuffer result=base.Format(options,typeCode,value);
                    if(result.Mode()!=fe.FormatKind.InvalidToken)
                        return result;

                    AppendValue(value,typeCode,result);

                    return result;
            }
        }


        // creates the tag based on the date and the number of days
        internal virtual Masking.MaskBuffer ConvertDateTime(Options5.PlaceholderOptions options,System.DateTime date,double serial,bool validate)
        {
            // A result from the base formatter other than InvalidToken wins, and the date is not
            // formatted here.
            Masking.MaskBuffer result=base.Format(options,TypeCode.DateTime,date);
            if(result.Mode()!=fe.FormatKind.InvalidToken)
                return result;

            // replace the result by the placeholder if the value is negative
            if(serial<0.00 && AllowsNegative())
            {
                // A serial below zero is shown as the single placeholder symbol when
                // AllowsNegative is true. For example, -1.5 gives the placeholder.
                result.SetSingleSymbol(options.Placeholder());
                return result;
            }
            return result;
        }

        // creates the date tag from a date
        private Masking.MaskBuffer FromDateTime(Options5.PlaceholderOptions options,System.DateTime date)
        {
            // The serial is rebuilt from the date only for subclasses whose UsesZone returns true.
            // For other subclasses it is passed as 0.
            return ConvertDateTime(options,date,UsesZone()?ToSerial(date):0d,true);
        }

        // creates the date tag from a number of days
        private Masking.MaskBuffer FromSerial(Options5.PlaceholderOptions options,double serial)
        {
            // values after the last supported date are replaced by the placeholder
            if(serial>2958465.999994)
            {
                // Serials above this bound skip date conversion. The double is formatted by the
                // base class and then replaced by the placeholder.
                Masking.MaskBuffer result=base.Format(options,TypeCode.Double,serial);
                result.SetSingleSymbol(options.Placeholder());
                return result;
            }

            // The serial becomes a DateTime only when AllowsNegative is true and the serial is not
            // negative. Otherwise DateTime.MinValue is passed and the serial itself carries the
            // value.
            return ConvertDateTime(options,(AllowsNegative()&&!(serial<0.00))?ToDateTime(serial):System.DateTime.MinValue,serial,true);
        }

        // translates the pattern and copies runs of 'A' characters as quoted text
        protected void AppendFormatted(char[] chars,int start,int end,System.Text.StringBuilder output)
        {
            // remember the line Length
            int length=output.Length;

            // translate the whole string
            AppendPattern(chars,start,end,output);

            // test the sequences of 'A' characters
            chars=output.ToString().Substring(length).ToCharArray();
            // The translated text is copied out and cut from the builder, so the second pass can
            // write it back with A runs quoted and literals rewritten.
            output.Length=length;
            
            start=0;
            end=chars.Length;

            while(start<end)
            {
                char c=chars[start];
                if(c=='A' || c=='a')
                {
                    // A run of A or a characters that SkipDateFormatChar moves past is written as
                    // one quoted run. A character it does not move past falls through to
                    // ReadLiteral.
                    int next=Formatting5.FormatUtil.SkipDateFormatChar(chars,start,end);
                    if(next>start)
                    {
                        Formatting5.FormatUtil.AppendQuotedRun(output,chars,start,next);
                        start=next;
                        continue;
                    }
                }
                // ReadLiteral returns the index after what it consumed. For example, it replaces
                // '/' with the culture's date separator.
                start=ReadLiteral(chars,start,end,output);
            }
        }

        // translates the pattern to the .NET date format
		protected void AppendPattern(char[] chars,int start,int end,System.Text.StringBuilder output)
		{
			// -1 means no M run is pending. Otherwise it is the output index of a one or two
			// letter M run that is still waiting to be read as month or minutes.
			int monthStart=-1;   // position of the M run in the output
			char previous=' '; // previous date part
            // Lets only one M run become minutes after seconds. Once minutes are written, a later
            // M run after seconds stays a month.
            bool minutesSeen=false; // indicates if minutes were already written

            // go trough arguments
			while(start<end)
			{
				// parse character
				char c=chars[start];
				switch(c)
				{
					// The letter after '[' marks an elapsed duration of minutes or hours.
					// ReadSegment then copies the bracketed text itself.
					case '[': // [h], [m], [s] durations
						if(start+1<end)
						{
							char next=chars[start+1];
							if(next=='M' || next=='m')
							{
								minutesSeen=true;
								SetFlag(16,true);
							}
							else if(next=='H' || next=='h')
							{
								previous=next;
								SetFlag(8,true);
							}
						}
						start=ReadSegment(chars,start,end,output);
						continue;

					case 'A':
					case 'a':
						output.Append(c);
						break;

					// The B letter becomes a year only for one primary language of the palette
					// culture. For any other culture it is copied unchanged.
					case 'B':
					case 'b':
						if(BitTests.LocaleMapper.IsSamePrimaryLanguage(30,formatHost.GetPalette().CultureId()))
						{
							output.Append('y');
							SetFlag(1,true);
							break;
						}
						output.Append(c);
						break;

					case 'D':
					case 'd':
						if(monthStart>-1)
							SetFlag(2,true);
						monthStart=-1;
						output.Append('d');
						previous='d';
						SetFlag(4,true);
						break;

					// The whole run of E letters is replaced by a single string, so "eeee" writes
					// that string once and sets the year bit.
					case 'E':
					case 'e':
						output.Append(Config2.FeatureFlags.atbh(154614));
						SetFlag(1,true);
						start++;
						while(start<end && (chars[start]=='e' || chars[start]=='E'))
							start++;
						continue;

					case 'G':
					case 'g':
						if(BitTests.LocaleMapper.IsSamePrimaryLanguage(16,formatHost.GetPalette().CultureId()))
						{
							output.Append('d');
							SetFlag(4,true);
							break;
						}
						SetFlag(256,true);
						output.Append(c);
						break;

					case 'H':
					case 'h':
						if(monthStart>-1)
							SetFlag(2,true);
						monthStart=-1;
						previous=c;
						output.Append(c);
						SetFlag(8,true);
						break;

					case 'J':
						if(BitTests.LocaleMapper.IsSamePrimaryLanguage(7,formatHost.GetPalette().CultureId()))
						{
							output.Append('y');
							SetFlag(1,true);
							break;
						}
						output.Append(c);
						break;

					case 'T':
						if(BitTests.LocaleMapper.IsSamePrimaryLanguage(7,formatHost.GetPalette().CultureId()))
						{
							output.Append('d');
							SetFlag(4,true);
							break;
						}
						output.Append(c);
						break;

					case '\u0e14':
						if(BitTests.LocaleMapper.IsSamePrimaryLanguage(30,formatHost.GetPalette().CultureId()))
						{
							output.Append('M');
							SetFlag(2,true);
							break;
						}
						output.Append(c);
						break;

					case 'Y':
					case 'y':
						if(monthStart>-1)
							SetFlag(2,true);
						monthStart=-1;
						output.Append('y');
						previous='y';
						SetFlag(1,true);
						break;

					// This replacement applies only to cultures of two primary languages.
					// Elsewhere the R is copied as it is.
					case 'R':
					case 'r':
						if(!BitTests.LocaleMapper.IsSamePrimaryLanguage(17,formatHost.GetPalette().CultureId()) && !BitTests.LocaleMapper.IsSamePrimaryLanguage(2052,formatHost.GetPalette().CultureId()))
						{
							output.Append(c);
							break;
						}
						output.Append(Config2.FeatureFlags.atbh(154662));
						SetFlag(1,true);
						start++;
						while(start<end && (chars[start]=='r' || chars[start]=='R'))
							start++;
						continue;

					case 'S':
					case 's':
						// a preceding M run means minutes
						if(monthStart>-1)
						{
							// A pending M run followed by seconds means minutes. The M letters
							// written from monthStart are lowered to m until a non-M character is
							// reached, so "mm:ss" ends as "mm:ss" with the minutes bit set.
							for(int i=output.Length;monthStart<i;monthStart++)
							{
								if(output[monthStart]!='M')
									break;
								output[monthStart]='m';
								SetFlag(16,true);
							}
							monthStart=-1;
							minutesSeen=true;
						}

						previous='s';
						output.Append('s');
						SetFlag(32,true);
						break;

					case 'M':
					case 'm':
						// look for am/pm and copy it
						if(start>0 && start+3<end && chars[start+1]=='/')
						{
							// An M that follows A and is followed by "/PM" completes an AM/PM
							// marker. The A was already copied, so the remaining four characters
							// "M/PM" are copied and the AM/PM bit is set.
							if((chars[start-1]=='a' || chars[start-1]=='A') && (chars[start+2]=='p' || chars[start+2]=='P') && (chars[start+3]=='m' || chars[start+3]=='M'))
							{
								output.Append(chars,start,4);
								start+=4;

								SetFlag(128,true);
								continue;
							}
						}
						
						// count the number of occurences of M or m values
						monthStart=start;
						// Moves past the whole run of M and m letters. After this loop monthStart
						// holds the run length, so "mmm" gives 3.
						start++;
						for(;start<end;start++)
						{
							char current=chars[start];
							if(current!='M' && current!='m')
								break;
						}
						monthStart=start-monthStart;

						switch(monthStart)
						{
							case 1:
							case 2:
							{
								char symbol='M';
								bool resolved=false;

								// minutes after seconds or hours
								switch(previous)
								{
									// One or two M letters after seconds or hours are written as
									// minutes. For example, "h:mm" writes "h:mm". Without such a
									// part before them, they stay M and their output start is kept
									// as pending.
									case 's':
										if(!minutesSeen)
										{
											symbol='m';
											minutesSeen=true;
											SetFlag(16,true);
										}
										resolved=true;
										break;
									case 'H':
									case 'h':
										symbol='m';
										minutesSeen=true;
										resolved=true;
										SetFlag(16,true);
										break;
								}

								for(int i=0;i<monthStart;i++)
									output.Append(symbol);

								if(resolved)
								{
									monthStart=-1;
									continue;
								}

								// remember the start position of the run
								monthStart=output.Length-monthStart;
								continue;
							}
							// Runs of three, of five, and of any other length outside one to five
							// are each replaced by a fixed string and marked as month name parts.
							// A run of four takes the default branch.
							case 3:
								monthStart=-1;
								output.Append(Config2.FeatureFlags.atbh(154626));
								SetFlag(2,true);
								SetFlag(64,true);
								continue;

							case 5:
								monthStart=-1;
								output.Append(Config2.FeatureFlags.atbh(154648));
								SetFlag(2,true);
								SetFlag(64,true);
								continue;

							default:
								monthStart=-1;
								output.Append(Config2.FeatureFlags.atbh(154636));
								SetFlag(2,true);
								SetFlag(64,true);
								continue;
						}

					default:
						start=ReadSegment(chars,start,end,output);
						continue;
				} // switch

				start++;
			} // while
            
            // An M run still pending at the end of the pattern is taken to be a month.
            if(monthStart>-1)
                SetFlag(2,true);
		}


        protected override int ReadSegment(char[] chars,int start,int end,System.Text.StringBuilder output)
		{
			// A run that SkipDateFormatChar moves past is escaped one backslash per character, so
			// each character is kept as literal text.
			int next=Formatting5.FormatUtil.SkipDateFormatChar(chars,start,end);
			if(next>start)
			{
				for(;start<next;start++)
				{
					output.Append('\\');
					output.Append(chars[start]);
				}

				return start;
			}
			return base.ReadSegment(chars,start,end,output);
		}



        protected override int ReadLiteral(char[] chars,int start,int end,System.Text.StringBuilder output)
        {
            int next=Formatting5.FormatUtil.SkipDateFormatChar(chars,start,end);
            if(next>start)
            {
                output.Append(chars,start,next-start);
                return next;
            }

            char c=chars[start];
            // A slash is written as the date separator of the palette culture, not as a '/'.
            if(c=='/')
            {
                output.Append(formatHost.GetPalette().LocaleData().GetDateSeparator());
                start++;
            }
            else
                start=base.ReadLiteral(chars,start,end,output);

            return start;
        }


		// indicates if the number of days is computed from dates
		public virtual bool UsesZone()
		{
			// False here, so FromDateTime passes a serial of 0. Subclasses that need the serial
			// return true.
			return false;
		}
		
        // indicates if negative values are replaced by the placeholder
        public virtual bool AllowsNegative()
        {
            // True here. Subclasses returning false get DateTime.MinValue from FromSerial and are
            // never given the negative-value placeholder.
            return true;
        }


		// specifies that the part produces values
        public override fe.FormatKind GetPartKind()
		{
			return fe.FormatKind.Value;
		}

		// returns the true value if the flags are set to the true value
		internal bool HasFlag(short mask)
		{
            return ((flags&mask)!=0);
		}

        // boolean value that specifies if the feature should be added to the flags
		protected void SetFlag(short mask,bool value)
		{
            // Passing false clears the masked bits instead of setting them. For example,
            // SetFlag(16,false) clears only the minutes bit.
            if(value)
			    flags|=mask;
            else
                flags&=(short)~mask;
		}

	}
}
