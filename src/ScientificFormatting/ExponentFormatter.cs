/*
 * Formats numbers in scientific notation from xls codes such as "0.00E+00". AppendSegment
 * translates the code and sets the mantissa length, the rounding precision and whether the
 * exponent needs an added '+'. InsertSeparators and RoundSignificant read those fields to place
 * the separator and exponent spans and to round values.
 */
using System;

namespace ScientificFormatting
{
	internal class ExponentFormatter:Engines.NumericPatternFormatter
	{
		///<summary>mantissa length at the 'E'</summary>
		private int mantissaLength;

		///<summary>to record the precision for value eveluation</summary>
		private int precision;
	
		///<summary>whether to insert a plus sign after 'E'</summary>
		private bool insertPlus;

		internal ExponentFormatter(ColorMarkup.ColorTagParser bcf, string s):base(bcf, s)
		{
		}

		protected override double RoundSignificant (double value)
		{
			if (value==0.0) return 0d;
			bool negative=false;
			if (value<0.0)
			{
				negative=true;
				value=-value;
			}
			// Scales to a mantissa from 1 up to below 10: 12345 gives exp 4 and 1.2345, which is
			// rounded to precision and multiplied back by 10^4.
			int exp=(int)(System.Math.Floor(System.Math.Log10 (value)));
			double mods=System.Math.Pow (10, exp);
			value/=mods;
			//add a little 'rounding' to avoid the float point to display rounding error.
			//without this, 1.23E4 isn't rounded correctly to 1.2E4.
			value+=5E-15;
			value=Numerics2.DoubleUtil.RoundAwayFromZero (value, precision);
			value*=mods;
			if (negative)return -value;
			return value;
		}

		protected override char[] InsertSeparators(char[] q, int[] offset, int[] length)
		{
			// Index 1 of offset and length describes the decimal separator and index 2 the
			// exponent marker; a missing separator gets length 0 at the marker or at the end.
			offset[1]=-1;
			int o;
			for (o=0; o<q.Length; o++)
			{
				if (q[o]==DecimalSeparator())
				{
					offset[1]=o;
					length[1]=1;
				}
				else if ((q[o]=='e') || (q[o]=='E'))
				{
					break;
				}
			}
			// With no exponent marker, both spans are empty at the end of the pattern.
			if (o>=q.Length)
			{
				if (offset[1]<0)
				{
					offset[1]=q.Length;
					length[1]=0;
				}
				offset[2]=q.Length;
				length[2]=0;
				return q;
			}

			if (offset[1]<0)
			{
					offset[1]=o;
					length[1]=0;
			}
			offset[2]=o;
			if (o+1<q.Length)
			{
				// An explicit sign after the marker belongs to the exponent span.
				if ((q[o+1]=='-'))
				{
					length[2]=2;
				}
				else if ((q[o+1]=='+'))
				{
					length[2]=2;
				}
				else
				{
					// With no sign and insertPlus set, a '+' is inserted after the marker and
					// offset[3] is set to the new length.
					if (insertPlus)
					{
						char[] q2=new char[q.Length+1];
						Array.Copy (q, 0, q2, 0, o+1);
						q2[o+1]='+';
						Array.Copy (q, o+1, q2, o+2, q.Length-o-1);
						q=q2;
						length[2]=2;
						offset[3]=q.Length;
					}
					else
					{
						length[2]=1;
					}
				}
			}
			return q;
		}

		protected override void AppendSegment(char[] q, int first, int last, Buffering2.TextRunBuffer context)
		{
			// insertPlus starts true and is cleared only by a '-' right after the 'E'.
			insertPlus=true;
			precision=qha.Level();
			qha.SetStartIndex(-1);
			qha.SetEndIndex(-1);
			while (first<last)
			{
				char c=q[first];
				if ((c=='E') || (c=='e'))
				{
					// Only the first 'E' starts the exponent; later ones are copied as literal
					// input.
					if (qha.EndIndex()<0)
					{
						if (qha.StartIndex()<0)
						{
							mantissaLength=context.OutputBuffer().Length;
							context.CommitBlock (true, mantissaLength);
							context.CommitBlock (true, mantissaLength);
						}
						else
						{
							mantissaLength=qha.StartIndex();
							context.CommitBlock (false, qha.StartIndex()+1);
						}
						qha.SetEndIndex(context.OutputBuffer().Length);
						context.OutputBuffer().Append('E');
						bool firstnumdigit = false;
						bool plusallowed=true;
						first++;
						// In the exponent a '0' makes every later '#' or '?' a '0'.
						while (first < last)
						{
							switch (q[first])
							{
								case '?':
									context.MarkPosition(false);
									context.FlushSegment();
									context.OutputBuffer().Append(firstnumdigit?'0':'#');
									break;
								// One sign is taken as the exponent sign; a second one is parsed
								// as an ordinary token.
								case '+':
									if (plusallowed)
										plusallowed=false;
									else
									{
										first=ParseToken (q, first, last, context);
										continue;
									}
									break;
								case '-':
									if (plusallowed)
									{
										plusallowed=false;
										insertPlus=false;
									}
									else
									{
										first=ParseToken (q, first, last, context);
										continue;
									}
									break;
								// A '.' in the exponent puts a decimal separator in the input and
								// consumes the rest of the code, skipping '#'.
								case '.':
									context.InputBuffer().Append (DecimalSeparator());
									first++;
									while(first<last)
									{
										if (q[first]=='#')first++;
										else first=ReadSegment(q, first, last, context.InputBuffer());
									}
									continue;
								default:
									first=ParseToken (q, first, last, context);
									continue;
								case '0':
									context.FlushSegment();
									firstnumdigit=true;
									context.OutputBuffer().Append('0');
									break;
								case '#':
									context.FlushSegment();
									context.OutputBuffer().Append(firstnumdigit?'0':'#');
									break;
							}
							first++;
						}
					}
					else
					{
						context.InputBuffer().Append (q[first]);
						first++;
					}
				}
				else
					first=ParseToken (q, first, last, context);
			}
			// After the final commit, each '#' past the recorded 'E' is removed and an empty
			// exponent gets a '0', so "0.0E+#" ends its exponent with a single '0'.
			context.CommitBlock (true, context.OutputBuffer().Length);

			//strip out trailing '#'
			for (int o=context.OutputBuffer().Length-1; o>qha.EndIndex(); o--)
				if (context.OutputBuffer()[o]=='#')context.OutputBuffer().Remove(o, 1);

			//must have at least one digit
			if (qha.EndIndex()+1==context.OutputBuffer().Length)
				context.OutputBuffer().Append('0');
		}
	}
}
