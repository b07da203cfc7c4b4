/*
 * Turns a format string into format branch objects. ParseTypeName walks the string once and splits
 * it at ';' into at most four sections. For each section it copies, and sometimes rewrites, tokens
 * into a builder while recording the section's kind, whether the simple variant still applies, and
 * where the decimal mark is. CreateFormat then uses that per-section state to pick the branch
 * class. Each section is cached in the formatter's lookup table under its raw text, and Reset
 * clears the state between sections. Two or more sections are merged into a ConditionalFormat,
 * using bracket conditions or sign-based defaults.
 */
namespace TypeNameParsing
{
	using System;
	using System.Drawing;
	using System.Text;
	using bvg;
	using fe;
	using mt;
	using BitTests;
	using ColorMarkup;
	using Conditions;
	using Conversion2;
	using DateSystem;
	using Formatters;
	using Formatting.Composite;
	using Formatting.Conditional;
	using Formatting.Numeric;
	using Formatting.Percentage;
	using Formatting.Scientific;
	using Formatting4;
	using Formatting5;
	using FractionFormatting;
	using NumberFormatting;
	using Numerics2;
	using ScientificFormatting;

	/// <summary>
	/// Parse state lives in fields that ParseTypeName and CreateFormat share, so concurrent calls
	/// on one instance would interleave that state.
	/// </summary>
	internal class TypeNameParser
	{
		// Private attributes
		private LocaleFormatter formatter;
		/// <summary>
		/// Read once from the formatter and compared with primary language ids to decide how 'G',
		/// 'J' and 'T' are rewritten.
		/// </summary>
		private short cultureId;

		/// <summary>
		/// Starts as General and is promoted by the first token that decides it; e.g. '#' turns
		/// General into Number, and a later '/' turns Number into Fraction.
		/// </summary>
		private FormatKind kind;
		private FormatParserBase generalPrefix;
		private FormatParserBase generalSuffix;
		/// <summary>
		/// Cleared by constructs such as fill '*', padding '_', '%', a second decimal mark,
		/// out-of-order digit placeholders, elapsed-time brackets and fractional seconds; once
		/// false it stays false for the section.
		/// </summary>
		private bool isSimple;
		/// <summary>
		/// Set by the first 'General' keyword in a section; CreateFormat then wraps the section in
		/// a NumberFormat2.
		/// </summary>
		private bool generalSeen;
		/// <summary>
		/// Set in a fraction section once a digit, '#', '0' or '?' follows the slash; without it
		/// the section is built with the number classes.
		/// </summary>
		private bool hasDenominator;
		/// <summary>
		/// This is an index into the builder, not the source, because CreateFormat reads it against
		/// the rewritten text.
		/// </summary>
		private int decimalPosition; // position of the last dot/decimal mark found (default -1)

		// Constructors
		internal TypeNameParser( LocaleFormatter formatter )
		{
			kind = FormatKind.General;
			isSimple = true;
			decimalPosition = -1;

			this.formatter = formatter;
			cultureId = formatter.CultureId();
		}

		// Private methods
		private void Reset()
		{
			// Restores the constructor defaults and drops the General prefix and suffix, so each
			// section after ';' is classified on its own.
			kind = FormatKind.General;
			isSimple = true;
			generalSeen = false;
			hasDenominator = false;
			decimalPosition = -1;

			generalPrefix = null;
			generalSuffix = null;
		}

		/// <summary>
		/// Returns the lone branch for a one-section string, otherwise a ConditionalFormat; with
		/// cache set, newly built branches and the combined result are added to the formatter's
		/// lookup table.
		/// </summary>
		internal IFormatBranch ParseTypeName( string format , bool cache )
		{
			char[] chars = format.ToCharArray();
			IFormatBranch branch = null;
			// conditions[i] stays null unless section i has a bracketed comparison.
			IFormatBranch[] branches = new IFormatBranch[ 4 ];
			ComparisonCondition[] conditions = new ComparisonCondition[ 4 ];
			int count = 0;
			ColorTagParser colorParser = this.CreateColorParser();
			StringBuilder builder = new StringBuilder( chars.Length );

			// Marks where the raw text of the current section begins; that raw slice, not the
			// rewritten builder, is the cache key.
			int sectionStart = 0;
			int pos = 0;
			while ( pos < chars.Length )
			{
				switch ( chars[ pos ] )
				{
					case '"':
					case '\\':
						// SkipToken copies quoted text and escapes and returns the position after
						// them, so their content never affects classification.
						pos = FormatParserBase.SkipToken( chars , pos , chars.Length , builder );
						continue;
					// The character after a fill or padding mark is copied literally by the shared
					// append at the bottom of the loop; at end of input there is nothing left to
					// copy.
					case '*':
					case '_':
						isSimple = false;
						builder.Append( chars[ pos ] );
						pos++;
						if ( pos >= chars.Length ) continue;
						break;
					case '%':
						isSimple = false;
						break;
					case '.':
						// The first decimal mark records where it lands in the builder; a second
						// one rules out the simple form.
						if ( decimalPosition > -1 ) isSimple = false;
						else decimalPosition = builder.Length;
						break;
					case '#':
					case '0':
						switch ( kind )
						{
							case FormatKind.Date:
								break;
							case FormatKind.Number:
								isSimple = false;
								break;
							case FormatKind.Fraction:
								hasDenominator = true;
								break;
							case FormatKind.General:
								// While still simple, the first placeholder in a General section
								// consumes the whole run of digits, commas and dots here. In the
								// integer part, '#' after '0' ("0#") breaks simplicity; in the
								// decimal part, '0' after '#' (".#0") does. Trace "#0.0#": '0'
								// marks an integer zero, '.' sets decimalPosition to 2, and the
								// next '0' marks a decimal zero, so the run stays simple.
								kind = FormatKind.Number;
								if ( isSimple )
								{
									bool atStart = pos == 0;
									bool noIntegerZero = true;
									bool noDecimalZero = true;
									bool sawAnchor = false;
									if ( chars[ pos ] == '0' )
									{
										if ( decimalPosition > -1 ) noDecimalZero = false;
										else
										{
											noIntegerZero = false;
											sawAnchor = true;
										}
									}
									else if ( decimalPosition > -1 ) sawAnchor = true;

									builder.Append( chars[ pos ] );
									pos++;
									bool scanning = true;
									while ( scanning && pos < chars.Length )
										switch ( chars[ pos ] )
										{
											case ',':
												builder.Append( chars[ pos ] );
												pos++;
												break;
											case '.':
												if ( decimalPosition > -1 ) isSimple = false;
												else
												{
													decimalPosition = builder.Length;
													sawAnchor = false;
												}
												builder.Append( chars[ pos ] );
												pos++;
												break;
											case '0':
												if ( decimalPosition > -1 )
												{
													noDecimalZero = false;
													if ( sawAnchor ) isSimple = false;
												}
												else
												{
													sawAnchor = true;
													noIntegerZero = false;
												}
												builder.Append( chars[ pos ] );
												pos++;
												break;
											case '#':
												if ( decimalPosition > -1 ) sawAnchor = true;
												else if ( sawAnchor ) isSimple = false;
												builder.Append( chars[ pos ] );
												pos++;
												break;
											default:
												scanning = false;
												break;
										}

									// A run that lacks an integer zero, or has decimals but no
									// decimal zero, stays simple only if it is the entire string;
									// atStart means pos 0 of the whole string, so "#.##" alone
									// stays simple while "$#.##" does not.
									if ( isSimple && ( noIntegerZero || ( decimalPosition > -1 && noDecimalZero ) ) && ( !atStart || pos < chars.Length ) )
										isSimple = false;

									// The run was already copied, so the shared append is skipped.
									continue;
								}
								break;
						}
						break;
					case '/':
						if ( kind == FormatKind.Number )
						{
							kind = FormatKind.Fraction;
							break;
						}
						// Outside a number, a slash framed by the two-character markers from
						// DateConstants makes the section a date.
						if ( pos > 1 && pos + 2 < chars.Length &&
							chars[ pos - 2 ] == DateConstants.AmMarkers[ 0 ] && chars[ pos - 1 ] == DateConstants.AmMarkers[ 1 ] &&
							chars[ pos + 1 ] == DateConstants.PmMarkers[ 0 ] && chars[ pos + 2 ] == DateConstants.PmMarkers[ 1 ] )
						{
							kind = FormatKind.Date;
							isSimple = false;
						}
						break;
					case ';':
						// On ';' the finished section is looked up by its raw text and built only
						// on a miss; then the builder, color parser and fields are reset for the
						// next section.
						colorParser.Text = new string( chars , sectionStart , pos - sectionStart );

						branch = null;
						if ( formatter.LookupTable() != null )
						{
							object cached = formatter.LookupTable()[ colorParser.Text ];
							if ( cached != null ) branch = (IFormatBranch) cached;
						}

						if ( branch == null )
						{
							branch = CreateFormat( builder.ToString() , colorParser );
							if ( cache ) formatter.LookupTable().Add( colorParser.Text , branch );
						}

						builder.Length = 0;
						colorParser = this.CreateColorParser();
						Reset();
						branches[ count ] = branch;
						count++;
						// After the fourth section parsing stops, so text past a fourth ';' is
						// dropped.
						if ( count >= branches.Length )
						{
							pos = chars.Length;
							continue;
						}
						pos++;
						sectionStart = pos;
						continue;
					case '?':
						// '?' counts as a denominator in a fraction and starts a non-simple number
						// in a General section; in any other kind it changes nothing.
						if ( kind == FormatKind.Fraction ) hasDenominator = true;
						else if ( kind == FormatKind.General )
						{
							kind = FormatKind.Number;
							isSimple = false;
						}
						break;
					case '@':
						// Text sections reach the default case in CreateFormat, which builds a
						// CompositeFormat.
						kind = FormatKind.Text;
						break;

					case 'A':
					// "a/p" and "am/pm" in any case make the section a date and are copied as
					// read. A run of three a's yields "aaa", four or more yield "aa" followed by
					// "am/pm", and two leave the kind unchanged. In other cases the next character
					// is left for the main loop.
					case 'a':
						builder.Append( chars[ pos ] );
						pos++;
						if ( pos >= chars.Length )
						{
							builder.Append( chars[ pos - 1 ] );
							continue;
						}
						switch ( chars[ pos ] )
						{
							case '/':
								builder.Append( '/' );
								pos++;
								if ( pos < chars.Length && ( chars[ pos ] == 'p' || chars[ pos ] == 'P' ) )
								{
									kind = FormatKind.Date;
									isSimple = false;
									builder.Append( chars[ pos ] );
									pos++;
								}
								continue;
							case 'M':
							case 'm':
								if ( pos + 3 < chars.Length && chars[ pos + 1 ] == '/' &&
									( chars[ pos + 2 ] == 'p' || chars[ pos + 2 ] == 'P' ) &&
									( chars[ pos + 3 ] == 'm' || chars[ pos + 3 ] == 'M' ) )
								{
									kind = FormatKind.Date;
									isSimple = false;
									builder.Append( chars , pos , 4 );
									pos += 4;
								}
								continue;
							case 'A':
							case 'a':
								builder.Append( chars[ pos ] );
								pos++;
								int repeats = 0;
								while ( pos < chars.Length && ( chars[ pos ] == 'A' || chars[ pos ] == 'a' ) )
								{
									pos++;
									repeats++;
								}
								if ( repeats > 0 )
								{
									kind = FormatKind.Date;
									isSimple = false;
									if ( repeats > 1 )
										builder.Append( "am/pm" );
									else
										builder.Append( 'a' );
								}
								continue;
							default:
								continue;
						}

					case 'D':
					case 'd':
					case 'H':
					case 'h':
					case 'Y':
					case 'y':
						// These letters only claim a General section; they never override a
						// number, fraction or scientific classification.
						if ( kind == FormatKind.General ) kind = FormatKind.Date;
						break;

					case 'E':
					case 'e':
						// After placeholders 'E' switches to scientific, and after a decimal mark
						// it is copied literally; otherwise a run of E's becomes the year token
						// "yyyy".
						if ( kind == FormatKind.Number )
						{
							kind = FormatKind.Scientific;
							break;
						}
						if ( decimalPosition > -1 ) break;
						kind = FormatKind.Date;
						builder.Append( "yyyy" );
						pos++;
						while ( pos < chars.Length && ( chars[ pos ] == 'E' || chars[ pos ] == 'e' ) ) pos++;
						continue;

					case 'G':
					case 'g':
						// The case-insensitive word General is consumed without being copied.
						// Builder text before its first occurrence becomes generalPrefix and the
						// builder restarts, so what follows becomes the suffix in CreateFormat.
						if ( pos + 6 < chars.Length && ( chars[ pos + 1 ] == 'e' || chars[ pos + 1 ] == 'E' )
							&& ( chars[ pos + 2 ] == 'n' || chars[ pos + 2 ] == 'N' ) && ( chars[ pos + 3 ] == 'e' || chars[ pos + 3 ] == 'E' )
							&& ( chars[ pos + 4 ] == 'r' || chars[ pos + 4 ] == 'R' ) && ( chars[ pos + 5 ] == 'a' || chars[ pos + 5 ] == 'A' )
							&& ( chars[ pos + 6 ] == 'l' || chars[ pos + 6 ] == 'L' ) )
						{
							if ( ! generalSeen )
							{
								if ( builder.Length > 0 )
								{
									generalPrefix = CreateFormat( builder.ToString() , colorParser );
									builder.Length = 0;
								}
								kind = FormatKind.General;
								generalSeen = true;
							}
							pos += 7;
							continue;
						}
						// Otherwise 'G' is a date token: one 'd' per letter for cultures whose
						// primary language matches 16, else the whole run of g's is replaced by
						// FormatUtil.GetLiteralSpelling for that run length.
						if ( LocaleMapper.IsSamePrimaryLanguage( 16 , cultureId ) )
						{
							kind = FormatKind.Date;
							builder.Append( 'd' );
							pos++;
							continue;
						}
						{
							int start = pos;
							pos++;
							while ( pos < chars.Length && ( chars[ pos ] == 'g' || chars[ pos ] == 'G' ) ) pos++;

							kind = FormatKind.Date;
							builder.Append( FormatUtil.GetLiteralSpelling( pos - start , cultureId ) );
						}
						continue;

					case 'J':
						// For cultures matching primary language 7, 'J' becomes 'y' and 'T'
						// becomes 'd'; elsewhere both are copied literally.
						if ( LocaleMapper.IsSamePrimaryLanguage( 7 , cultureId ) )
						{
							kind = FormatKind.Date;
							builder.Append( 'y' );
							pos++;
							continue;
						}
						break;
					case 'T':
						if ( LocaleMapper.IsSamePrimaryLanguage( 7 , cultureId ) )
						{
							kind = FormatKind.Date;
							builder.Append( 'd' );
							pos++;
							continue;
						}
						break;

					case 'M':
					case 'm':
						{
							// While the simple form is still possible, the whole run of M's is
							// copied and a run of exactly five rules that form out; once
							// non-simple, one letter is consumed per pass.
							if ( kind == FormatKind.General ) kind = FormatKind.Date;

							builder.Append( chars[ pos ] );
							pos++;
							if ( ! isSimple ) continue;
							int run = 1;
							while ( pos < chars.Length )
							{
								char next = chars[ pos ];
								if ( next != 'M' && next != 'm' ) break;
								builder.Append( chars[ pos ] );
								pos++;
								run++;
							}
							if ( run != 5 ) continue;
							isSimple = false;
							continue;
						}

					case 'S':
					case 's':
						// The run of s's and spaces is copied; a following '.' with zeros adds
						// fractional seconds and clears isSimple.
						if ( kind == FormatKind.General ) kind = FormatKind.Date;

						builder.Append( chars[ pos ] );
						pos++;
						while ( pos < chars.Length && ( chars[ pos ] == 's' || chars[ pos ] == 'S' || chars[ pos ] == ' ' ) )
						{
							builder.Append( chars[ pos ] );
							pos++;
						}
						if ( pos < chars.Length && chars[ pos ] == '.' )
						{
							builder.Append( chars[ pos ] );
							pos++;
							while ( pos < chars.Length && chars[ pos ] == '0' )
							{
								isSimple = false;
								pos++;
								builder.Append( '0' );
							}
						}
						continue;

					case '[':
						{
							pos++;
							// A '[' at the end of input is dropped.
							if ( pos >= chars.Length ) continue;

							DataType comparison = DataType.Undefined;
							switch ( chars[ pos ] )
							{
								case 'H':
								case 'M':
								case 'S':
								case 'h':
								case 'm':
								case 's':
									// [h], [m] and [s] are elapsed-time tokens; only '[' and the
									// letter are copied here, and the rest, such as ']', goes
									// through the main loop.
									kind = FormatKind.Date;
									isSimple = false;
									builder.Append( '[' );
									builder.Append( chars[ pos ] );
									pos++;
									continue;
								case '<':
									// An operator with nothing after it leaves the comparison
									// Undefined.
									pos++;
									if ( pos < chars.Length )
										switch ( chars[ pos ] )
										{
											case '=':
												comparison = DataType.Less_Equal;
												pos++;
												break;
											case '>':
												comparison = DataType.Not_Equal;
												pos++;
												break;
											default:
												comparison = DataType.Less;
												break;
										}
									break;
								case '=':
									comparison = DataType.Equal;
									pos++;
									break;
								case '>':
									pos++;
									if ( pos < chars.Length )
									{
										if ( chars[ pos ] == '=' )
										{
											comparison = DataType.Greater_Equal;
											pos++;
										}
										else comparison = DataType.Greater;
									}
									break;
								default:
									// Any other bracket goes to the color parser, which copies
									// what it needs and returns the resume position; two specific
									// color codes force a date, matching the check at the top of
									// CreateFormat.
									pos = colorParser.ParseColorTag( chars , pos , chars.Length , builder , false );
									short colorCode = colorParser.ColorCode;
									if ( colorCode == -3072 || colorCode == -2048 )
										kind = FormatKind.Date;
									continue;
							}
							// The value runs up to ']' and is parsed invariantly; unparsable text
							// is ignored, so "[>=abc]" yields Greater_Equal 0, and a missing ']'
							// also leaves 0.0.
							int valueStart = pos;

							double value = 0.0;
							while ( pos < chars.Length && chars[ pos ] != ']' ) pos++;

							if ( pos < chars.Length )
							{
								try
								{
									value = DoubleUtil.ParseInvariantDouble( new string( chars , valueStart , pos - valueStart ).Trim() );
								}
								catch
								{
								}
								pos++;
							}

							// count still indexes the current section, so the condition attaches
							// to the branch built at the next ';' or at the end.
							conditions[ count ] = new ComparisonCondition( comparison , value );
							continue;
						}

					default:
						// Any digit after the slash, such as the 4 in "# ?/4", counts as a
						// denominator.
						if ( !hasDenominator && kind == FormatKind.Fraction && chars[ pos ] >= '0' && chars[ pos ] <= '9' )
							hasDenominator = true;
						break;
				}
				// Every case that breaks rather than continues has its character copied here.
				builder.Append( chars[ pos ] );
				pos++;
			}
			// The last section has no trailing ';', so it is built here unless four sections are
			// already taken; a lone section is keyed by the whole format string.
			if ( count < branches.Length )
			{
				colorParser.Text = count == 0 ? format : new string( chars , sectionStart , pos - sectionStart );

				branch = null;
				if ( formatter.LookupTable() != null )
				{
					object val = formatter.LookupTable()[ colorParser.Text ];
					if ( val != null ) branch = (IFormatBranch) val;
				}

				if ( branch == null )
				{
					branch = CreateFormat( builder.ToString() , colorParser );
					if ( cache ) formatter.LookupTable().Add( colorParser.Text , branch );
				}

				branches[ count ] = branch;
				count++;
			}

			if ( count > 1 )
			{
				int unconditionedIndex = -1;
				int unconditionedCount = 0;
				for ( int i = 0 ; i < count ; i++ )
					if ( conditions[ i ] == null )
					{
						unconditionedIndex = i;
						unconditionedCount++;
					}

				branch = null;
				// Every section has an explicit condition, so the arrays are cut to count and
				// there is no fallback branch.
				if ( unconditionedCount == 0 )
				{
					if ( count < branches.Length )
					{
						// Trimming
						IFormatBranch[] trimmedBranches = new IFormatBranch[ count ];
						ComparisonCondition[] trimmedConditions = new ComparisonCondition[ count ];
						Array.Copy( branches , 0 , trimmedBranches , 0 , count );
						Array.Copy( conditions , 0 , trimmedConditions , 0 , count );
						branches = trimmedBranches;
						conditions = trimmedConditions;
					}
				}
				else if ( unconditionedCount == 1 )
				{
					// The single unconditioned section becomes the fallback and is removed from
					// both arrays, with order kept; for "[<0]A;B;[>100]C", B is the fallback and A
					// and C keep their conditions.
					branch = branches[ unconditionedIndex ];

					IFormatBranch[] trimmedBranches = new IFormatBranch[ count - 1 ];
					ComparisonCondition[] trimmedConditions = new ComparisonCondition[ count - 1 ];
					if ( unconditionedIndex > 0 )
					{
						Array.Copy( branches , 0 , trimmedBranches , 0 , unconditionedIndex );
						Array.Copy( conditions , 0 , trimmedConditions , 0 , unconditionedIndex );
					}
					if ( unconditionedIndex < count - 1 )
					{
						Array.Copy( branches , unconditionedIndex + 1 , trimmedBranches , unconditionedIndex , count - unconditionedIndex - 1 );
						Array.Copy( conditions , unconditionedIndex + 1 , trimmedConditions , unconditionedIndex , count - unconditionedIndex - 1 );
					}
					branches = trimmedBranches;
					conditions = trimmedConditions;
				}
				else
				{
					// With two or more unconditioned sections, sign rules replace any explicit
					// conditions; two sections split into >= 0 and < 0.
					switch ( count )
					{
						case 2:
							branches =
								new IFormatBranch[]
								{
									branches[ 0 ] , branches[ 1 ]
								};
							conditions =
								new ComparisonCondition[]
								{
									new ComparisonCondition( DataType.Greater_Equal , 0.0d ) , 
									new ComparisonCondition( DataType.Less          , 0.0d )
								};
							break;
						case 3:
							// A third text section that is not a single segment becomes the
							// fallback and the first two split on sign; otherwise the three
							// sections cover > 0, < 0 and = 0.
							if ( branches[ 2 ].GetPartKind() == FormatKind.Text
								&& ! ( (CompositeFormat) branches[ 2 ] ).IsSingleSegment() )
							{
								branch = branches[ 2 ];
								branches =
									new IFormatBranch[]
									{
										branches[ 0 ] , branches[ 1 ]
									};
								conditions =
									new ComparisonCondition[]
									{
										new ComparisonCondition( DataType.Greater_Equal , 0.0d ) , 
										new ComparisonCondition( DataType.Less          , 0.0d )
									};
							}
							else
							{
								if ( branches.Length > 3 )
								{
									// Trimming
									branches =
										new IFormatBranch[]
										{
											branches[ 0 ] , branches[ 1 ] , branches[ 2 ]
										};
								}
								conditions =
									new ComparisonCondition[]
									{
										new ComparisonCondition( DataType.Greater , 0.0d ) , 
										new ComparisonCondition( DataType.Less    , 0.0d ) , 
										new ComparisonCondition( DataType.Equal   , 0.0d )
									};
							}
							break;

						case 4: // If there are 4 sections, the fourth one is for text
							branch = branches[ 3 ];
							conditions =
								new ComparisonCondition[]
								{
									new ComparisonCondition( DataType.Greater , 0.0d ) , 
									new ComparisonCondition( DataType.Less    , 0.0d ) , 
									new ComparisonCondition( DataType.Equal   , 0.0d )
								};
							branches =
								new IFormatBranch[]
								{
									branches[ 0 ] , branches[ 1 ] , branches[ 2 ]
								};
							break;
						default:
							break;
					}
				}

				// The combined branch gets a fresh color parser holding the full string and is
				// cached under that full string.
				colorParser = this.CreateColorParser();
				colorParser.Text = format;

				branch = new ConditionalFormat( colorParser , branches , conditions , branch );
				if ( cache ) formatter.LookupTable().Add( format , branch );
			}
			return branch;
		}

		private ColorTagParser CreateColorParser()
		{
			ColorTagParser parser = new ColorTagParser();
			parser.Palette = formatter;
			return parser;
		}

		private FormatParserBase CreateFormat( string format , ColorTagParser colorParser )
		{
			// These two color codes always yield a DateFormat, whatever kind was detected.
			switch ( colorParser.ColorCode )
			{
				case -3072:
				case -2048:
					return new DateFormat( colorParser , format , false );
			}

			if ( generalSeen )
			{
				// Text after the keyword becomes the suffix through a recursive call with
				// generalSeen cleared; a bare General with no prefix and no color returns the
				// formatter's shared general format.
				if ( format.Length > 0 )
				{
					generalSeen = false;
					generalSuffix = CreateFormat( format , colorParser );
				}
				else
				{
					if ( generalPrefix == null && Color.Empty.Equals( colorParser.CurrentColor ) )
						return formatter.GetGeneralFormat();
				}

				return new NumberFormat2( colorParser , generalPrefix , generalSuffix );
			}

			// A decimal mark alone is enough to treat a General section as a number.
			if ( decimalPosition > -1 && kind == FormatKind.General ) kind = FormatKind.Number;
			switch ( kind )
			{
				case FormatKind.Number:
					// The simple number form needs a placeholder right before and after the
					// decimal mark in the rewritten text: "0.00" qualifies, but "0." and ".5" do
					// not.
					if ( isSimple && decimalPosition > -1 )
					{
						if ( decimalPosition == 0 || decimalPosition == format.Length - 1
							|| ! IsDigitPlaceholder( format[ decimalPosition - 1 ] ) )
							isSimple = false;
						else if ( ! IsDigitPlaceholder( format[ decimalPosition + 1 ] ) ) isSimple = false;
					}
					if ( isSimple ) return new ScientificFormat( colorParser , format );
					return new PercentFormat( colorParser , format );
				case FormatKind.Date:
					if ( isSimple )
					{
						// Lowercase 'h' outside quotes becomes 'H', and the string is rebuilt only
						// when ReplaceUnquoted reports a change.
						char[] array = format.ToCharArray();
						if ( FormatParserBase.ReplaceUnquoted( array , 0 , array.Length , 'h' , 'H' ) ) format = new string( array );
						return new DateFormat( colorParser , format , true );
					}
					return new TimeFormatter( colorParser , format );
				case FormatKind.Fraction:
					// A fraction with no denominator falls back to the same choice as a number.
					if ( hasDenominator ) return new FractionFormatter( colorParser , format );
					if ( isSimple ) return new ScientificFormat( colorParser , format );
					return new PercentFormat( colorParser , format );
				case FormatKind.Scientific:
					return new ExponentFormatter( colorParser , format );
				default:
					return new CompositeFormat( colorParser , format );
			}
		}

		private bool IsDigitPlaceholder( char value )
		{
			return value == '0' || value == '#';
		}
	}
}
