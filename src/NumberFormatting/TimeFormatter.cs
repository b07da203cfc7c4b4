/*
 * Formats date and time values from xls time codes, including elapsed [h]/[m]/[s], fractional
 * seconds and AM/PM markers. ParseChars splits the code into an ordered list of parts: runs of
 * .NET date pattern letters become DateFormat parts, runs of fill and pad codes become
 * CompositeFormat parts, and each special token gets its own formatter, with any literal text
 * before it as its prefix. ParseChars also picks a rounding offset from the number of
 * fractional-second digits. Once an AM/PM marker is seen, it switches 'H' to 'h' in the pattern
 * parts. ConvertDateTime adds the offset, runs the base conversion, then joins every part's output
 * into one string.
 */
using System;
using System.Collections;
using System.Text;
using bvg;
using fe;

namespace NumberFormatting
{
	internal class TimeFormatter:DateFormatting.DateFormatterBase
	{
		/// <summary>
		/// Filled by ParseChars in code order and read in that order by ConvertDateTime.
		/// </summary>
		private IFormatBranch[] parts; //parsed format code
		private bool hasElapsed; //has elapsed time code
		private bool allowsNegative; //returned by AllowsNegative
		/// <summary>
		/// Added before formatting so that truncated seconds round: 500 with no fraction digits, 50
		/// for one, 5 for two and 0 for three or more.
		/// </summary>
		private int roundingMilliseconds;//millisecond rounding offset
		/// <summary>
		/// DateTime.MaxValue minus the offset; adding the offset to a later value would overflow
		/// AddMilliseconds.
		/// </summary>
		private DateTime maxRoundable; //last value that can take the rounding offset

		internal TimeFormatter(ColorMarkup.ColorTagParser workbook, string formatString):base(workbook, formatString)
		{
		}

		/// <summary>
		/// return the formatted result in a MaskBuffer. 
		/// </summary>
		internal override Masking.MaskBuffer ConvertDateTime(Options5.PlaceholderOptions context, DateTime validDateTime, double xlsJulianDate, bool includeFormat)
		{
			Masking.MaskBuffer vd=null;
			// Rounding is applied only when the full format is requested and at least one part
			// allows negative values.
			if (includeFormat && roundingMilliseconds!=0 && this.AllowsNegative())
			{
				// A value too close to DateTime.MaxValue to round is left to the base conversion,
				// and a date result is replaced by the placeholder symbol.
				if (validDateTime.CompareTo(maxRoundable)>0)
				{
					vd=base.ConvertDateTime (context, validDateTime, xlsJulianDate, includeFormat);
					if (vd.Mode()==FormatKind.DATETIME)vd.SetSingleSymbol (context.Placeholder ());
					return vd;
				}
				validDateTime=validDateTime.AddMilliseconds (roundingMilliseconds);
			}

			vd=base.ConvertDateTime (context, validDateTime, xlsJulianDate, false);
			// A result the base conversion does not leave in DATETIME mode is returned unchanged.
			if (vd.Mode()!=FormatKind.DATETIME)return vd;
			StringBuilder sb=new StringBuilder();
			int o;
			for (o=0; o<parts.Length; o++)
			{
				FormatKind partKind;
				// BOOLEAN-kind parts are the CompositeFormat fill and pad runs, formatted with
				// 0.0; every other part formats the same rounded date.
				if ((partKind= parts[o].GetPartKind())==FormatKind.BOOLEAN)
				{
					Masking.MaskBuffer vd2=((Formatting.Composite.CompositeFormat)parts[o]).Format (context, TypeCode.Double, 0.0);
					AppendOutput (vd, vd2, sb.Length);
					if (vd2.Chars()!=null)sb.Append (vd2.Chars());
				}
				else
				{
					Masking.MaskBuffer vd2=((DateFormatting.DateFormatterBase)parts[o]).ConvertDateTime(context, validDateTime, xlsJulianDate, false);
					if (vd2.Chars()!=null)sb.Append (vd2.Chars());
				}
			}

			vd.SetContent (FormatKind.STRING, sb.ToString());
			return vd;
		}

		/// <summary>
		/// translate xls format code to .net format code
		/// </summary>
		protected override void ParseChars(char[] q, int first, int last)
		{
			hasElapsed=false;
			allowsNegative=false;
			roundingMilliseconds = 500;
			// lastIsA: sb holds a run of date pattern letters; lastIsB: sb holds fill or pad
			// codes. Switching from one to the other flushes sb as a pattern string or a
			// CompositeFormat.
			bool lastIsA=false;
			bool lastIsB=false;
			// Collects pattern strings and formatter objects in code order.
			ArrayList ws=new ArrayList(3);
			StringBuilder sb=new StringBuilder (last-first);
			AppendPattern (q, first, last, sb);
			q=sb.ToString().ToCharArray ();
			sb.Length=0;
			first=0;
			last=q.Length;
			while (first<last)
			{
				switch (q[first])
				{
					case '*':
					case '_':
						// A pattern run ends here and is stored as a string.
						if (lastIsA)
						{
							ws.Add (sb.ToString());
							sb.Length=0;
							lastIsA=false;
						}
						lastIsB=true;
						sb.Append (q[first]);
						first++;
						if (first>=last) break;
						sb.Append (q[first]);
						first++;
						break;
					case '.':
						// A '.' right after 's' and followed by '0's is fractional seconds:
						// "ss.00" gives a two-digit part and a 5 ms offset. Any other '.' stays
						// literal text.
						if (first>0 && q[first-1]=='s')
						{
							first++;
							int digits=first;
							while (first<last)
							{
								if (q[first]!='0')break;
								first++;
							}
							if (first>digits)
							{
								AddPart (ws, sb, lastIsA, lastIsB, new Fractions.FractionalSecondsFormatter (formatHost, null, null, first-digits));
								lastIsA=false;
								lastIsB=false;
								switch (first-digits)
								{
									case 1:
										roundingMilliseconds=Math.Min (50, roundingMilliseconds);
										break;
									case 2:
										roundingMilliseconds=Math.Min (5, roundingMilliseconds);
										break;
									default:
										roundingMilliseconds=0;
										break;
								}
								break;
							}
						}
						else
							first++;
						sb.Append ('.');
						break;
					case 'A':
					case 'a':
						if (first+2<q.Length)
						{
							char next=q[first+1];
							if (next=='/')
							{
								if ((q[first+2]=='p') || (q[first+2]=='P')) //"A/P"
								{
									AddPart (ws, sb, lastIsA, lastIsB, new Designators.AmPmFormatter (formatHost, null, null, new String (q, first, 1), new String (q, first+2, 1)));
									lastIsA=false;
									lastIsB=false;
									first+=3;
									// Flag 128 records an AM/PM marker, so the pattern parts later
									// switch to the 12-hour 'h'.
									SetFlag (128, true);
									break;
								}
							}
							else if (next=='M' || next=='m')
							{
								if (q[first+2]=='/' && first+4<q.Length
									&& ((q[first+3]=='p') || (q[first+3]=='P'))
									&& ((q[first+4]=='m') || (q[first+4]=='M'))) //"AM/PM"
								{
									AddPart (ws, sb, lastIsA, lastIsB, new Designators.AmPmFormatter (formatHost, null, null, new String (q, first, 2), new String (q, first+3, 2)));
									lastIsA=false;
									lastIsB=false;
									SetFlag (128, true);
									first+=5;
									break;
								}
							}
							else if (next=='A' || next=='a')
							{
								int o;
								for (o=first+2; o<q.Length; o++)
								{
									char c;
									if ((c=q[o])!='A' && c!='a')
									{
										break;
									}
								}
								// Three or more 'a' form one PatternFormatter, and its flag is set
								// for four or more.
								if (o-first>2)
								{
									AddPart (ws, sb, lastIsA, lastIsB, new Formatting8.PatternFormatter(formatHost, null, null, o-first>3));
									lastIsA=false;
									lastIsB=false;
									first=o;
									break;
								}
							}
						}
						// Any other 'A' or 'a' is read as literal text.
						first=ReadSegment (q, first, q.Length, sb);
						break;
					case '上':
						// Matches a two-character AM marker, '/' and a two-character PM marker
						// taken from DateConstants.
						if (first+4<q.Length && q[first+1] == DateSystem.DateConstants.AmMarkers[1]
							&& q[first+2] == '/'
							&& q[first+3] == DateSystem.DateConstants.PmMarkers[0]
							&& q[first+4] == DateSystem.DateConstants.PmMarkers[1])
						{
							AddPart (ws, sb, lastIsA, lastIsB, new Designators.AmPmFormatter (formatHost, null, null, new String (q, first, 2), new String (q, first+3, 2)));
							lastIsA=false;
							lastIsB=false;
							SetFlag (128, true);
							first+=5;
							break;
						}
						sb.Append (q[first]);
						first++;
						break;
					case '[':
						// [h], [m] or [s] starts an elapsed-time part, and m is its unit: 0 hours,
						// 1 minutes, 2 seconds.
						if (first+1<last)
						{
							int m=-1;
							switch (q[first+1])
							{
								case 'S':
								case 's':
									m=2;
									break;
								case 'M':
								case 'm':
									m=1;
									break;
								case 'H':
								case 'h':
									m=0;
									break;
							}
							if (m>-1)
							{
								hasElapsed=true;
								first+=2;
								int h=first;
								while (first<last)
								{
									if (q[first]==']')break;
									first++;
								}
								++first;
								// first-h is the number of unit letters: for "[hh]" h points at
								// the second 'h' and first ends past ']', giving 2.
								AddPart (ws, sb, lastIsA, lastIsB, new Offsets4.OffsetFormatter (formatHost, null, null, m, first-h));
								lastIsA=false;
								lastIsB=false;
								break;
							}
						}
						// Any other bracket is read as a color tag.
						first=formatHost.ParseColorTag (q, first, last, sb, false);
						break;
					case 'M':
						int start=first;
						first++;
						while (first<last)
						{
							if (q[first]!='M')break;
							first++;
						}
						// Exactly five 'M' make the month-letter part; any other run stays pattern
						// letters.
						if (first-start==5)
						{
							AddPart (ws, sb, lastIsA, lastIsB, new Months.MonthLetterFormatter (formatHost, null, null));
							lastIsA=false;
							lastIsB=false;
						}
						else
						{
							if (lastIsB)
							{
								AddComposite (ws, sb);
								lastIsB=false;
							}
							lastIsA=true;
							while (start<first)
							{
								sb.Append ('M');
								start++;
							}
						}
						break;
					case 'G':
					case 'H':
					case 'd':
					case 'g':
					case 'h':
					case 'm':
					case 'y':
					case 's':
						// Pattern letters extend the current run, and a pending fill or pad run is
						// flushed first.
						if (lastIsB)
						{
							AddComposite (ws, sb);
							lastIsB=false;
						}
						lastIsA=true;
						sb.Append (q[first]);
						first++;
						break;
					default:
						// Literal text joins the current run; with no run it waits in sb as a
						// prefix or suffix.
						first=ReadSegment (q, first, last, sb);
						break;
				}
			}
			if (lastIsA)
				ws.Add (sb.ToString());
			else if (lastIsB)
			{
				AddComposite (ws, sb);
				lastIsB=false;
				lastIsA=false;
			}
			else if (sb.Length>0)
			{
				// When neither flag is set, the last entry is the formatter AddPart added, so
				// trailing literal text becomes its suffix.
				if (ws.Count>0)
					((PrefixSuffix.PrefixedFormatter)(ws[ws.Count-1])).SetSuffix (StripQuotes(sb));
				else
					ws.Add (sb.ToString());
			}
			if (ws.Count>0)
			{
				parts=new IFormatBranch[ws.Count];
				for (int o=0; o<parts.Length; o++)
				{
					if (ws[o] is string)
					{
						string s=(string)(ws[o]);
						char[] cs=s.ToCharArray ();
						// With AM/PM, 'H' is replaced by 'h', otherwise 'h' by 'H', so .NET uses
						// the matching 12- or 24-hour clock.
						if (HasFlag (128))
						{
							if (Conversion2.FormatParserBase.ReplaceUnquoted (cs, 0, cs.Length, 'H', 'h'))s=new String (cs);
						}
						if (!HasFlag (128))
						{
							if (Conversion2.FormatParserBase.ReplaceUnquoted(cs, 0, cs.Length, 'h', 'H'))s=new String (cs);
						}
						parts[o]=new Formatters.DateFormat (formatHost, s, false);
						// Any pattern-letter part lets the whole formatter accept negative values,
						// and other STRING-kind parts decide for themselves.
						allowsNegative=true;
					}
					else
					{
						parts[o]=(IFormatBranch)ws[o];
						if (!allowsNegative && parts[o].GetPartKind()==FormatKind.STRING)allowsNegative=((DateFormatting.DateFormatterBase)parts[o]).AllowsNegative();
					}
				}
			}

			if (roundingMilliseconds>0)
			{
				maxRoundable=DateTime.MaxValue.AddMilliseconds(-roundingMilliseconds);
			}
		}

		/// <summary>
		/// Flushes what sb holds before adding p: a pattern run as a string, a fill or pad run as a
		/// CompositeFormat, or plain literal text as p's prefix.
		/// </summary>
		private void AddPart(ArrayList ws, StringBuilder sb, bool lastIsA, bool lastIsB, PrefixSuffix.PrefixedFormatter p)
		{
			if (lastIsA)
			{
				ws.Add (sb.ToString());
				sb.Length=0;
			}
			else if (lastIsB)
				AddComposite (ws, sb);
			else if (sb.Length>0)
				p.SetPrefix (StripQuotes(sb));
			ws.Add (p);
		}

		private void AddComposite(ArrayList ws, StringBuilder sb)
		{
			Formatting.Composite.CompositeFormat b=new Formatting.Composite.CompositeFormat (formatHost, sb.ToString());
			sb.Length=0;
			ws.Add (b);
		}

		/// <summary>
		/// strip any '"' in the sb and put it in a string
		/// </summary>
		/// <param name="sb"></param>
		/// <returns></returns>
		private string StripQuotes(StringBuilder sb)
		{
			// Drops each backslash and keeps the character after it, and drops quote pairs while
			// keeping their text, so a quoted ab becomes ab; sb is cleared on return.
			int o=0;
			while (o<sb.Length)
			{
				switch (sb[o])
				{
					case '\\':
						sb.Remove (o, 1);
						break;
					case '"':
						sb.Remove (o, 1);
						while (o<sb.Length)
						{
							if (sb[o]=='"')
							{
								sb.Remove (o, 1);
								// Cancels the o++ below so the character that followed the closing
								// quote is checked next.
								o--;
								break;
							}
							o++;
						}
						break;
				}
				o++;
			}
			string s=sb.ToString();
			sb.Length=0;
			return s;
		}

		/// <summary>
		/// True when the code has an elapsed-time part.
		/// </summary>
		public override bool UsesZone()
		{
			return hasElapsed;
		}

		public override bool AllowsNegative()
		{
			return allowsNegative;
		}

		public override FormatKind GetPartKind()
		{
			return FormatKind.STRING;
		}
	}
}
