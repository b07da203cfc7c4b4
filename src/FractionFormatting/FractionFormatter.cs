/*
 * Formats numbers as slash fractions from an xls fraction code such as "# ??/??". Parse splits the
 * normalized code into an optional integer group, a numerator and a denominator, and builds a
 * sub-formatter for each. It also stores either a fixed denominator or a digit limit in
 * fixedDenominator, and both RoundValue and Write read that field. Write takes a positive value as
 * the denominator and otherwise asks BestDenominator. It writes the integer alone through
 * WriteInteger when the fraction rounds to 0 or to a whole unit, and otherwise joins the parts
 * around '/'. When the code pads with '?', Parse also builds a space-padded integer-only pattern
 * so whole numbers line up with mixed fractions.
 */
using System;
using System.Text;
using ahw;
using fe;

namespace FractionFormatting
{
	/// <summary>
	/// Slash Fraction Formatter
	/// </summary>
	internal class FractionFormatter : FormatterBase
	{
		/// <summary>
		/// Null when no integer group comes before the numerator; Write then folds the whole value
		/// into the numerator, giving an improper fraction.
		/// </summary>
		private FormatterBase integerFormat; //integer part in front of the fraction
		/// <summary>
		/// Set whenever integerFormat is set, so WriteInteger, reached only with an integer part,
		/// always has a formatter.
		/// </summary>
		private FormatterBase integerOnlyFormat; //used when there is no fraction part
		private FormatterBase numeratorFormat; //the part before the '/'
		private Conversion2.FormatParserBase denominatorFormat; //the part after the '/'
		/// <summary>
		/// Example: "?/16" stores 16, while "??/??" stores -2, which BestDenominator turns into a
		/// search over 2 to 99.
		/// </summary>
		private int fixedDenominator; //fixed denominator, or minus the count of denominator digits

		internal FractionFormatter(ColorMarkup.ColorTagParser workbook, string formatString):base(workbook, formatString)
		{
		}

		/// <summary>
		/// translate xls format code to .net format code
		/// </summary>
		protected override void Parse(char[] q, int first, int last)
		{
			StringBuilder sb=new StringBuilder(last-first);
			// The rest of Parse works on the normalized copy, so q, first and last are reset to
			// cover it.
			NormalizePattern (q, first, last, sb);
			q=sb.ToString().ToCharArray();
			first=0;
			last=q.Length;
			sb.Length=0;
			// slash becomes the index just past the integer group, e.g. 1 for "# ?/?"; it stays -1
			// when no gap separates two placeholder groups before '/'.
			int slash=-1;
			int f2=-1;
			int monkeyFirst=-1;
			// hasSlash: '?' padding appears in the numerator or a '?' in the denominator, so an
			// aligned integer-only pattern is needed; hasMonkey: the numerator holds a '?' or the
			// denominator starts with one, so numerator positions are padded in that pattern.
			bool hasSlash=false;
			bool hasMonkey=false;
			while (first<last)
			{
				switch (q[first])
				{
					case '?':
						// A placeholder after a gap means the earlier group was the integer part,
						// and its end becomes the split point.
						if (monkeyFirst>0 && monkeyFirst<first)slash=monkeyFirst;
						hasMonkey=true;
						first++;
						monkeyFirst=first;
						break;
					case '/':
						f2=first;
						if (slash<0)
						{
							hasMonkey=false;
							// With no integer group, '/' ends the scan and no aligned pattern is
							// built.
							first=last;; //illegal format, give up.
						}
						else if (hasMonkey)
						{
							// The numerator already pads, so the denominator need not be scanned.
							hasSlash=true;
							first=last;
						}
						else
						{
							first++;
							monkeyFirst=-1;
							// isConstant turns false if a '0' or '#' comes before the
							// denominator's first '?'.
							bool isConstant=true;
							while (first<last)
							{
								if (q[first]=='?')
								{
									hasSlash=true;
									first++;
									monkeyFirst=first;
								}
								else if (q[first]=='0' || q[first]=='#')
								{
									first++;
									monkeyFirst=first;
									if (!hasSlash)isConstant=false;
								}
								else
								{
									if (monkeyFirst>-1)
									{
										// Digits 1-9 after a placeholder still belong to the
										// denominator; any other character ends it.
										if (q[first]<='9' && q[first]>'0')
										{
											first++;
											monkeyFirst=first;
										}
										else
										{
											first=last;
										}
									}
									else
									{
										first=Conversion2.FormatParserBase.SkipSegment (q, first, last);
									}
								}
							}
							// A denominator led by '?' is padded like a '?' numerator.
							if (hasSlash && isConstant)
								hasMonkey=true;
						}
						break;
					case '#':
					case '0':
						// Same split rule as for '?', but starting a '0'/'#' group clears
						// hasMonkey, so only a '?' in the numerator group counts.
						if (monkeyFirst>0 && monkeyFirst<first)
						{
							slash=monkeyFirst;
							hasMonkey=false;
						}
						first++;
						monkeyFirst=first;
						break;
					default: //other character, ignore
						first=Conversion2.FormatParserBase.SkipSegment (q, first, last);
						break;
				};
			}

			bool isUnformatted=true;
			bool hasConstant=false;
			StringBuilder sbAligned=null;
			bool alignedIsUnformatted=true;
			sb.Length=0;
			monkeyFirst=-1;
			first=0;
			// In the integer group a '#' after any '0' becomes '0', and a '?', a gap, or a fill or
			// pad code marks the pattern as not plain.
			if (slash>-1)
			{
				while (first<slash)
				{
					switch (q[first])
					{
						case '#':
							if (monkeyFirst>-1 && monkeyFirst<first)
							{
								isUnformatted=false;
							}
							sb.Append (hasConstant?'0':'#');
							monkeyFirst=first+1;
							break;
						case '0':
							if (monkeyFirst>-1 && monkeyFirst<first)
							{
								isUnformatted=false;
							}
							hasConstant=true;
							sb.Append('0');
							monkeyFirst=first+1;
							break;
						case '?':
							sb.Append ('?');
							isUnformatted=false;
							monkeyFirst=first+1;
							break;
						case '[':
							first=formatHost.ParseColorTag (q, first, last, sb, false);
							continue;
						case '*':
						// A fill or pad code is copied together with the character it applies to.
						case '_':
							isUnformatted=false;
							sb.Append (q[first]);
							first++;
							if (first>=last) continue;
							sb.Append(q[first]);
							first++;
							continue;
						default:
							first=ReadSegment (q, first, last, sb);
							continue;
					}
					first++;
				}
				// Only the aligned copy gets its last integer position forced to '0' here, so a
				// whole number shows a digit while the mixed form keeps the code's '#'; for "#
				// ?/?" the mixed integer stays "#" and the aligned pattern starts with "0".
				if (hasSlash)
				{
					sbAligned=new StringBuilder(q.Length);
					sbAligned.Append (sb.ToString());
					if (!hasConstant)
						sbAligned[slash-1]='0';
					sbAligned.Append (' ');
					alignedIsUnformatted=isUnformatted;
				}
				else if (!hasConstant)
					sb[slash-1]='0';
				// A plain pattern goes to ScientificFormat and any other to PercentFormat; the
				// numerator and aligned patterns follow the same rule.
				if (isUnformatted)
					integerFormat=new Formatting.Scientific.ScientificFormat (formatHost, sb.ToString());
				else
					integerFormat=new Formatting.Percentage.PercentFormat(formatHost, sb.ToString());
			}
			isUnformatted=true;
			hasConstant=false;

			sb.Length=0;
			monkeyFirst=-1;
			// A numerator '#' before any '0' is dropped and its position is stored as
			// -(position)-2, while a '?' stores the position just after it, so the last
			// placeholder can become the required '0'.
			while (first<f2)
			{
				switch (q[first])
				{
					case '#':
						if (hasConstant)
							sb.Append('0');
						else
							monkeyFirst=-sb.Length-2;
						break;
					case '0':
						hasConstant=true;
						sb.Append('0');
						if (hasMonkey)
						{
							alignedIsUnformatted=false;
							sbAligned.Append(" ");
						}
						break;
					case '?':
						sb.Append('?');
						isUnformatted=false;
						if (hasMonkey)sbAligned.Append (' ');
						monkeyFirst=sb.Length;
						break;
					case '[':
						first=formatHost.ParseColorTag(q, first, last, sb, false);
						continue;
					case '*':
					case '_':
						isUnformatted=false;
						sb.Append (q[first]);
						if (hasMonkey)
						{
							alignedIsUnformatted=false;
							sbAligned.Append (q[first]);
						}
						first++;
						if (first>=last) continue;
						sb.Append (q[first]);
						if (hasMonkey) sbAligned.Append (q[first]);
						first++;
						continue;
					default:
						if (hasMonkey)
						{
							alignedIsUnformatted=false;
							AppendAligned (q, first, last, sbAligned);
						}
						first=ReadSegment (q, first, last, sb);
						continue;
				}
				first++;
			}
			// Without a '0', the last '?' becomes '0', or a '0' is inserted where the last '#'
			// was: "??" gives "?0", "##" gives "0", "?#" gives "?0".
			if (!hasConstant)
			{
				if (monkeyFirst>0)
					sb[monkeyFirst-1]='0';
				else if (monkeyFirst<-1)
					sb.Insert (-monkeyFirst-2, '0');
			}

			if (isUnformatted)
				numeratorFormat=new Formatting.Scientific.ScientificFormat (formatHost, sb.ToString());
			else
				numeratorFormat=new Formatting.Percentage.PercentFormat (formatHost, sb.ToString());

			// Space standing in for the '/' in the aligned pattern.
			if (hasMonkey)
				sbAligned.Append (" ");

			isUnformatted=true;
			hasConstant=false;
			sb.Length=0;
			monkeyFirst=-1;
			fixedDenominator=0;
			int monkeys=0;
			// Step past the '/'.
			first++;
			while (first<last)
			{
				switch (q[first])
				{
					case '#':
						// A placeholder after a gap is written as '0' and is not counted in
						// monkeys.
						if (monkeyFirst>-1 && monkeyFirst<first)
						{
							sb.Append ("0");
						}
						else
						{
							sb.Append(hasConstant?'0':'#');
							monkeys++;
							monkeyFirst=first+1;
						}
						break;
					case '0':
						if (monkeyFirst>-1 && monkeyFirst<first)sb.Append ("0");
						else
						{
							hasConstant=true;
							sb.Append('0');
							monkeys++;
							// Inside a fixed denominator a '0' extends it: "/100" reads 1, then
							// 10, then 100.
							if (fixedDenominator>0)
								fixedDenominator*=10;
							monkeyFirst=first+1;
						}
						if (hasSlash)
						{
							alignedIsUnformatted=false;
							sbAligned.Append (" ");
						}
						break;
					case '?':
						if (monkeyFirst>-1 && monkeyFirst<first)
							sb.Append ("0");
						else
						{
							sb.Append('?');
							monkeys++;
							isUnformatted=false;
							if (hasSlash)sbAligned.Append (' ');
							monkeyFirst=first+1;
						}
						break;
					case '[':
						first=formatHost.ParseColorTag(q, first, last, sb, false);
						continue;
					case '*':
					case '_':
						isUnformatted=false;
						sb.Append (q[first]);
						if (hasSlash)
						{
							alignedIsUnformatted=false;
							sbAligned.Append (q[first]);
						}
						first++;
						if (first>=last) continue;
						sb.Append (q[first]);
						if (hasSlash)sbAligned.Append (q[first]);
						first++;
						continue;
					default:
						// A digit 1-9 at the start of the denominator, or right after another
						// denominator digit, builds the fixed denominator; 48 is the character
						// code of '0'.
						if ((monkeyFirst<0 || monkeyFirst==first) && q[first]>'0' && q[first]<='9')
						{
							if (fixedDenominator<=0)
								fixedDenominator=q[first]-48;
							else
								fixedDenominator=fixedDenominator*10+q[first]-48;
							sb.Append (q[first]);
							monkeyFirst=first+1;
							break;
						}
						if (hasSlash && monkeyFirst>-1)
						{
							alignedIsUnformatted=false;
							AppendAligned (q, first, last, sbAligned);
						}
						first=ReadSegment (q, first, last, sb);
						continue;
				}
				first++;
			}

			// For a fixed denominator sb holds its digits and goes to CompositeFormat; otherwise
			// the placeholder pattern is used.
			if (fixedDenominator==0)
			{
				if (isUnformatted)
					denominatorFormat=new Formatting.Scientific.ScientificFormat (formatHost, sb.ToString());
				else
					denominatorFormat=new Rounding.RoundingFormatter (formatHost, sb.ToString());
				sb.Length=0;
			}
			else
				denominatorFormat=new Formatting.Composite.CompositeFormat (formatHost, sb.ToString());

			// A negative value makes RoundValue and Write call BestDenominator, with monkeys as
			// the digit count.
			if (fixedDenominator==0)fixedDenominator=-monkeys;

			// With padding, whole numbers use the aligned pattern; otherwise they reuse the
			// integer pattern.
			if (hasSlash)
			{
				if (alignedIsUnformatted)
				{
					integerOnlyFormat=new Formatting.Scientific.ScientificFormat (formatHost, sbAligned.ToString());
					return;
				}

				integerOnlyFormat=new Formatting.Percentage.PercentFormat (formatHost, sbAligned.ToString());
				return;
			}

			if (integerFormat!=null)integerOnlyFormat=integerFormat;
		}

		/// <summary>
		/// process the string starting in 'first' which is after a '/' upto 'last'. The text
		/// is copied into the sb so that it will be in numerator/denominator combo.
		/// </summary>
		private void AppendAligned(char[] q, int first, int last, StringBuilder sb)
		{
			// Each literal character is written with a '_' before it, which in xls codes reserves
			// the character's width without printing it. Only the local first moves, so the caller
			// still consumes the segment with ReadSegment.
			switch (q[first])
			{
				case '\\'://it get printed like '\"', append '_' so it will print as '_"'
					sb.Append ('_');
					first++;
					if (first>=last)break;
					sb.Append (q[first]);
					first++;
					break;
				// Quoted text: every character up to the closing quote is padded this way.
				case '"':
					first++;
					while (first<last)
					{
						if (q[first]=='"')break;
						sb.Append ('_');
						sb.Append (q[first]);
						first++;
					}
					first++;
					break;
				default:
					sb.Append ('_');
					sb.Append (q[first]);
					first++;
					break;
			}
		}

		protected override double RoundValue (double value)
		{
			if (value==0.0)
				return 0; //avoid div by 0
			bool negative=false;
			if (value<0.0)
			{
				negative=true;
				value=-value;
			}
			int denominator;
			// Rounds the magnitude half up to a multiple of 1/denominator. Example with "# ?/?":
			// 2.75 has fraction 0.75, BestDenominator gives 4, and floor(2.75*4+0.5)/4 = 2.75.
			if (fixedDenominator>0 )
				denominator=fixedDenominator;
			else
				denominator=BestDenominator(value-System.Math.Floor(value));
			value= System.Math.Floor(value*denominator+0.5)/denominator;
			if (negative)return -value;
			return value;
		}

		internal override void Write(Options5.PlaceholderOptions format, double value, Masking.MaskBuffer vd)
		{
			StringBuilder sb=new StringBuilder ();
			bool negative=false;
			// Work on the magnitude; the sign is written once, before the integer if there is one
			// and otherwise before the numerator.
			if (value<0.0)
			{
				negative=true;
				value=-value;
			}
			double integer=System.Math.Floor (value);
			if (integerFormat!=null) //there is integer part of the formatted number
			{
				// With an integer part only the fractional part goes into the fraction.
				value-=integer;
				if (value==0.0)//integer value, skip fraction part
				{
					WriteInteger (format, negative?-integer:integer, vd, sb);
					return;
				}
			}
			double n;
			int denominator;
			//deal with denominator
			if (fixedDenominator>0) //fixed denominator format code
			{
				n=value*fixedDenominator;
				// A numerator of 32767.5 or more is not shown, and the placeholder symbol is
				// written instead; without an integer part n covers the whole value.
				if (n>=(Int16.MaxValue+0.5))
				{
					vd.SetSingleSymbol (format.Placeholder());
					return;
				}
				else
				{
					if (integerFormat!=null)
					{
						int i=(int)(n+0.5);
						if (i==0) //minimal fraction, skip fraction part
						{
							WriteInteger (format, negative?-integer:integer, vd, sb);
							return;
						}
						else if (i==fixedDenominator) //fraction part rounded up, 
						{
							// Example with "# ?/8": 2.97 gives n of about 7.76 and i=8, so 3 is
							// written alone, or -3 for a negative input.
							WriteInteger (format, negative?-integer-1:integer+1, vd, sb);
							return;
						}
					}
				}
				denominator=fixedDenominator;
			}
			else
			{
				if (value==0.0) //when 'integer' format, 0 gets displayed as 0/1
				{
					n=0;
					denominator=1;
				}
				else
				{
					// The denominator always comes from the fractional part, but n multiplies the
					// value that reaches this point, so without an integer part 2.75 under "?/?"
					// becomes 11/4.
					denominator=BestDenominator (integerFormat!=null?value:value-integer);
					n=value*denominator;
				}
				int i=(int)(n+0.5);
				if (i==0)
				{
					if (integerFormat!=null) //not the 'integer' format, skip fraction part
					{
						WriteInteger (format, negative?-integer:integer, vd, sb);
						return;
					}
					// Without an integer part, a fraction that rounds to zero is shown over 1.
					denominator=1;
				}
				else if (i==denominator)
				{
					if (integerFormat!=null) //should use integer++;
					{
						WriteInteger (format, negative?-integer-1:integer+1, vd, sb);
						return;
					}
					// When n rounds to exactly the denominator, the result is shown as 1/1.
					n=1.0;
					denominator=1;
				}
			}

			Masking.MaskBuffer vd2;
			// The integer carries the sign, so negative is cleared before the numerator is
			// formatted.
			if (integerFormat!=null)
			{
				if (negative)sb.Append ('-');
				vd2=integerFormat.Format (format, TypeCode.Double, integer);
				// Each sub-result goes to AppendOutput with the length of the text written so far,
				// and then its characters are appended.
				AppendOutput (vd, vd2, sb.Length);
				if (vd2.Chars()!=null) sb.Append (vd2.Chars());
				negative=false;
			}

			vd2=numeratorFormat.Format (format, TypeCode.Double, negative?-n:n);
			AppendOutput (vd, vd2, sb.Length);
			if (vd2.Chars()!=null) sb.Append (vd2.Chars());
			sb.Append ('/');
			if (denominatorFormat!=null)
			{
				// The denominator is formatted as an Int32.
				vd2=denominatorFormat.Format (format, TypeCode.Int32, denominator);
				AppendOutput (vd, vd2, sb.Length);
				if (vd2.Chars()!=null) sb.Append (vd2.Chars());
			}
			vd.SetCharsContent (FormatKind.CHARARRAY, sb.ToString().ToCharArray());
		}

		private void WriteInteger(Options5.PlaceholderOptions format, double integer, Masking.MaskBuffer vd, StringBuilder sb)
		{
			// In every call shown sb is still empty here, so the output is the integer alone in
			// the integer-only pattern.
			Masking.MaskBuffer vd2=integerOnlyFormat.Format (format, TypeCode.Double, integer);
			AppendOutput (vd, vd2, sb.Length);
			if (vd2.Chars()!=null)sb.Append (vd2.Chars());
			vd.SetCharsContent (FormatKind.CHARARRAY, sb.ToString().ToCharArray());
		}

		/// <summary>
		/// return the denominator that produces the closest match for the value
		///		for the "up to 1 digit, 2 digits etc" format code.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private int BestDenominator(double value)
		{
			// Tries each denominator from 2 up to below 10 to the power of the digit count and
			// keeps the one whose multiple of value is closest to a whole number. The strict <
			// keeps the smallest on ties. With one digit the range is 2-9, and 0.75 picks 4
			// because 0.75*4 is exactly 3. If the range is empty, 2 is returned.
			int upper=(int)System.Math.Pow(10, -fixedDenominator);
			int best=2;
			double dt=1;
			for (int o=2; o<upper; o++)
			{
				double d=value*o;
				d-=System.Math.Floor(d);
				if (d<0.5)
				{
					if (d<dt)
					{
						dt=d;
						best=o;
					}
				}
				else
				{
					// Distance to the next whole number above.
					d=1-d;
					if (d<dt)
					{
						dt=d;
						best=o;
					}
				}
			}
			return best;
		}
	}
}
