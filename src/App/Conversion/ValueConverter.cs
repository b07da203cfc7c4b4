/*
 * Converts values between the spreadsheet model and the text forms written or read elsewhere:
 * lengths in px, pt and cm, cell references between "sheet!cell" and "sheet.cell" forms, colors to
 * and from hex text, fractions of a day to and from duration strings such as "PT01H30M",
 * percentages, and chart, line and border enum values to and from strings. The class has no
 * fields, so every method works only on its arguments, plus a workbook's DPI or styles, or a page
 * setup's print titles, where one is passed in. Length parsing goes through ParseInvariantDouble,
 * so '.' is the decimal separator whatever the thread culture. Several lookups return text from
 * Config2.FeatureFlags.atbh by numeric key instead of a literal.
 */
using hn = Codes3;
using bap = Errors2;
using System;
using System.Text;
using System.Drawing;
using System.Collections;
using System.Globalization;
using System.Management;

namespace App.Conversion
{
	using Formatting2 = global::Formatting2;

	internal class ValueConverter
	{
		internal static bool IsNullOrEmpty( string value )
		{
			return value == null || value == "";
		}

		/// <summary>
		/// Rounds half up by adding 0.5 before the int cast, e.g. "1cm" at 96 dpi is about 28.35
		/// pt, then 28.35 * 96 / 72 = 37.8, plus 0.5 gives 38.3, which truncates to 38; the cast
		/// truncates toward zero, so negative lengths do not round the same way.
		/// </summary>
		internal static int ToPixels( double dpi, string length )
		{
			double rasio = ParseLengthToPoints( dpi, length );

			return ( int ) ( ( rasio * dpi ) / 72 + 0.5 );
		}

		/// <summary>
		/// Returns points, and 0 for null or empty text; text ending in a digit is taken as already
		/// in points, otherwise the last two characters are read as the unit.
		/// </summary>
		internal static double ParseLengthToPoints( double dpi, string length )
		{
			if ( length != null && length != "" )
			{
				char suffix = length [ length.Length - 1 ];
				if ( suffix >= '0' && suffix <= '9' )
				{
					return ParseInvariantDouble( length );
				}
				// Text whose last character is not a digit must be at least two characters long,
				// or Substring throws.
				string unit = length.Substring( length.Length - 2 ) ;
				length = length.Substring( 0, length.Length - 2 ) ;
				double number = ParseInvariantDouble( length );
				// A unit other than px, pt or cm falls through the switch, and the number is
				// returned unchanged as if it were points.
				switch ( unit )
				{
					// Pixels to points at the given dpi, e.g. "96px" at 96 dpi gives 72.
					case "px": number = number * 72 / dpi;
						break;
					case "pt":
						break;
					// 2.54 cm per inch and 72 points per inch, so "2.54cm" gives 72.
					case "cm": number = number * 72 / 2.54 ;
						break;
				}
				return number;
			}
            return 0;
		}

		/// <summary>
		/// Turns dotted references into '!' form, e.g. "[$Sheet1.A1:.B2]" loses its brackets, then
		/// "$Sheet1.A1" becomes "Sheet1!A1" and ".B2" becomes "B2", giving "Sheet1!A1:B2".
		/// </summary>
		internal static string NormalizeQualifiedName( string name )
		{
			// The name must be non-empty, and a leading '[' is taken to pair with a last character
			// that is dropped too.
			if ( name [ 0 ] == '[' )
			{
				name = name.Substring( 1, name.Length - 2 ) ;
			}
			int index = name.IndexOf( ':' );
			if ( index != -1 )
			{
				// $sheet.cell:$sheet.cell
				string [] names = name.Split( ':' );
				StringBuilder sb = new StringBuilder();
				for ( int i = 0; i < names.Length; i++ )
				{
					// Each colon-separated part must be non-empty, or indexing [0] throws.
					if ( names [ i ] [ 0 ] == '$' )
						names [ i ] = names [ i ].Substring( 1 );
					index = names [ i ].IndexOf( '.' );
					// A part that starts with '.' has no sheet, so only that dot is removed;
					// otherwise every dot in the part becomes '!'.
					if ( index == 0 )
						names [ i ] = names [ i ].Substring( 1 );
					else
						names [ i ] = names [ i ].Replace( '.', '!' );
					sb.Append( names [ i ] );
					if ( i != names.Length - 1 )
						sb.Append( ':' );
				}

				return sb.ToString();
			}

			// sheet.cell
			string [] name1 = name.Split( '.' );
			// Without a colon the text must hold at least one dot, or name1[1] throws; anything
			// after a second dot is not used, e.g. "$S.A1" gives "S!A1".
			if ( name1 [ 0 ] [ 0 ] == '$' )
				name1 [ 0 ] = name1 [ 0 ].Substring( 1 );
			return name1 [ 0 ] + "!" + name1 [ 1 ];
		}

		/// <summary>
		/// Intersects two closed ranges: (1,5) and (3,9) give [3,5], touching ranges (1,3) and
		/// (3,5) give [3,3], and (1,2) and (3,4) give null because 3 &gt; 2.
		/// </summary>
		internal static int [] ClampRange( int start1, int end1, int start2, int end2 )
		{
			int max = start1 < start2 ? start2 : start1;
			int min = end1 > end2 ? end2 : end1;
            if (max > min)
                return null;


            int[] ints = new int[2];
            ints[0] = max;
            ints[1] = min;
            return ints;
        }

		/// <summary>
		/// Both outs stay -1 when the print-title rows text is null, empty or does not split into
		/// exactly two parts at ':'; otherwise each end goes through
		/// SpreadsheetUtils.ParseColumnLetters.
		/// </summary>
		internal static void ParseNameRange( App.Printing.PageSetup pageSetup, out int first, out int last )
		{
			last = -1; first = -1;
            string range = pageSetup.GetPrintTitleRows();
			if ( range != null && range != "" )
			{
				// A leading '=' is dropped and then a leading '$' on each side, so "=$A:$C" passes
				// "A" and "C"; each side must be non-empty.
				if ( range [ 0 ] == '=' ) range = range.Substring( 1 );
				string [] ss = range.Split( ':' );
                if (ss.Length != 2) {
                    return;
                }
				if ( ss [ 0 ] [ 0 ] == '$' )
					ss [ 0 ] = ss [ 0 ].Substring( 1 );
				first = App.Spreadsheet3.SpreadsheetUtils.ParseColumnLetters( ss [ 0 ] );
				if ( ss [ 1 ] [ 0 ] == '$' )
					ss [ 1 ] = ss [ 1 ].Substring( 1 );
				last = App.Spreadsheet3.SpreadsheetUtils.ParseColumnLetters( ss [ 1 ] );
			}
		}

		/// <summary>
		/// Reads the print-title columns text and turns 1-based numbers into 0-based ones, e.g.
		/// "=$1:$3" gives first 0 and last 2; both stay -1 on empty text or a part count other than
		/// two.
		/// </summary>
		internal static void ParseIndexRange( App.Printing.PageSetup pageSetup, out int first, out int last )
		{
			last = -1; first = -1;
            string range = pageSetup.GetPrintTitleColumns();
			if ( range != null && range != "" )
			{
				if ( range [ 0 ] == '=' ) range = range.Substring( 1 );
				string [] ss = range.Split( ':' );
                if (ss.Length != 2) {
                    return;
                }
				if ( ss [ 0 ] [ 0 ] == '$' )
					ss [ 0 ] = ss [ 0 ].Substring( 1 );
				// int.Parse throws when a side is not a plain number.
				first = int.Parse( ss [ 0 ] ) - 1;
				if ( ss [ 1 ] [ 0 ] == '$' )
					ss [ 1 ] = ss [ 1 ].Substring( 1 );
				last = int.Parse( ss [ 1 ] ) - 1;
			}
		}

		/// <summary>
		/// Example with sheetName "S": "=(Sheet1!A1:B2,C3)" loses '=' and the parentheses, then the
		/// items become "Sheet1.A1:S.B2" and "S.C3", joined by a space; null or empty input is
		/// returned as it is.
		/// </summary>
		internal static string ConvertCommaListToSpaced( string list, string sheetName )
		{
			if ( list != null && list != "" )
			{
				if ( list [ 0 ] == '=' ) list = list.Substring( 1 );
				// The opening '(' is assumed to pair with the last character, which is removed
				// with it.
				if ( list [ 0 ] == '(' ) list = list.Substring( 1, list.Length - 2 );
				string [] ss = list.Split( ',' );
				StringBuilder sb = new StringBuilder();
				for ( int i = 0; i < ss.Length; i++ )
				{
					AppendQualifiedReference( sb, ss [ i ], sheetName );
					if ( i != ss.Length - 1 ) sb.Append( ' ' );
				}

				return sb.ToString();
			}
			else
				return list;
		}

		/// <summary>
		/// Appends nothing for null or empty text; each side of the first ':' is written on its
		/// own, so a side without '!' gets sheetName even when the other side names a sheet.
		/// </summary>
		internal static void AppendQualifiedReference( StringBuilder sb, string reference, string sheetName )
		{
			if ( reference != null && reference != "" )
			{
				if ( reference [ 0 ] == '=' ) reference = reference.Substring( 1 );
				string [] ss = reference.Split( ':' );
				// An explicit sheet keeps its name with '!' turned into '.'; otherwise sheetName
				// and '.' are put in front.
				if ( ss [ 0 ].IndexOf( '!' ) != -1 ) sb.Append( ss [ 0 ].Replace( '!', '.' ) );
				else
				{
					sb.Append( sheetName );
					sb.Append( '.' );
					sb.Append( ss [ 0 ] );
				}
				// Only the first two colon parts are written; any further parts are dropped.
				if ( ss.Length > 1 )
				{
					sb.Append( ':' );
					if ( ss [ 1 ].IndexOf( '!' ) != -1 )
					{
						sb.Append( ss [ 1 ].Replace( '!', '.' ) );
						// Returning here skips the sheetName prefix below, which is only for a
						// second part without a sheet.
						return;
					}
					sb.Append( sheetName );
					sb.Append( '.' );
					sb.Append( ss [ 1 ] );
				}
			}
		}

		/// <summary>
		/// Each of R, G and B goes through FormatIntPadded after '#'; alpha is not written.
		/// </summary>
		internal static string ColorToHexString( Color color )
		{
			return "#" + Formatting2.InvariantFormat.FormatIntPadded( color.R ) + Formatting2.InvariantFormat.FormatIntPadded( color.G ) + Formatting2.InvariantFormat.FormatIntPadded( color.B );
		}

		/// <summary>
		/// The same three components as ColorToHexString, behind "F" instead of '#'.
		/// </summary>
		internal static string ColorToHexFormatted( Color color )
		{
			return "F" + Formatting2.InvariantFormat.FormatIntPadded( color.R ) + Formatting2.InvariantFormat.FormatIntPadded( color.G ) + Formatting2.InvariantFormat.FormatIntPadded( color.B );
		}

		/// <summary>
		/// Lower-cases with the current culture; "thin" and "thick" pass through, one keyword from
		/// atbh maps to another atbh string, and anything else gives null, while a null keyword
		/// throws.
		/// </summary>
		internal static string MapKeywordToValue( string keyword )
		{
			string lower = keyword.ToLower();
			switch ( lower )
			{
			case "thin" : return "thin";
			case "thick" : return "thick";
			default :
				if ( lower == Config2.FeatureFlags.atbh( 180206 ) ) return Config2.FeatureFlags.atbh( 180224 );
				return null;
			}
		}

		internal static Color ParseHexColor( string hex )
		{
			// The '#' is optional, and the text must be non-empty.
			if ( hex [ 0 ] == '#' ) hex = hex.Substring( 1 );
			int i = int.Parse( hex, NumberStyles.HexNumber );
			// Up to six hex digits get alpha forced to 0xFF, so "#FF0000" is opaque red; eight
			// digits keep their own alpha, e.g. "80FF0000" has alpha 0x80, and the HexNumber parse
			// accepts values above int.MaxValue as negative ints.
			if ( hex.Length <= 6 ) i |= unchecked( ( int ) 0xFF000000 );
			return Color.FromArgb( i );
		}

		/// <summary>
		/// The invariant culture keeps '.' as the decimal separator and no group separators
		/// whatever the thread culture; the three methods below use the same culture.
		/// </summary>
		internal static string FormatDecimal( double value )
		{
			return value.ToString( CultureInfo.InvariantCulture );
		}

		internal static string FormatInt( int value )
		{
			return value.ToString( CultureInfo.InvariantCulture );
		}
		internal static string FormatShort( short value )
		{
			return value.ToString( CultureInfo.InvariantCulture );
		}

		internal static string FormatDoubleInvariant( double value )
		{
			return value.ToString( CultureInfo.InvariantCulture );
		}

		/// <summary>
		/// Throws FormatException on text that is not a number and ArgumentNullException on null,
		/// so callers such as ParseLengthToPoints pass these on.
		/// </summary>
		internal static double ParseInvariantDouble( string text )
		{
			return double.Parse( text, CultureInfo.InvariantCulture );
		}
		/// <summary>
		/// None gives null; the medium group and any value not listed give an empty string.
		/// </summary>
		internal static string DescribeKind( ajs.BorderLineStyle style )
		{
			switch ( style )
			{
				case ajs.BorderLineStyle.None : return null;
				case ajs.BorderLineStyle.Thick : return "left";
				case ajs.BorderLineStyle.Double : return "center";
				case ajs.BorderLineStyle.Dotted :
				case ajs.BorderLineStyle.Hair : return "right";
				case ajs.BorderLineStyle.Thin :
				case ajs.BorderLineStyle.Dashed :
				case ajs.BorderLineStyle.DashDot :
				case ajs.BorderLineStyle.DashDotDot : return "justify";
				case ajs.BorderLineStyle.Medium :
				case ajs.BorderLineStyle.MediumDashed :
				case ajs.BorderLineStyle.MediumDashDot :
				case ajs.BorderLineStyle.MediumDashDotDot :
				case ajs.BorderLineStyle.SlantDashDot : return "";
				default : return "";
			}
		}

		/// <summary>
		/// true gives "right" and false gives "left".
		/// </summary>
		internal static string BoolToText( bool value )
		{
			if ( value ) return "right";
			return "left";
		}

		/// <summary>
		/// Splits on ';' but skips over spans in [...] or "...", which stay whole with their
		/// brackets and quotes, e.g. a;"b;c";[d;e] gives a, "b;c" and [d;e].
		/// </summary>
		internal static string [] SplitQuotedList( string text )
		{
			ArrayList al = new ArrayList();
			int from = 0;
			for ( int i = 0; i < text.Length; i++ )
			{
				switch ( text [ i ] )
				{
					case '[' :
						// A '[' or '"' that is the last character starts no span; an unclosed span
						// runs to the end, so the rest stays one item.
						if ( i == text.Length - 1 ) break;
						i++;
						for ( ; i < text.Length; i++ )
							if ( text [ i ] == ']' ) break;
						break;
					case ';' :
						// A ';' with nothing before it since the previous split adds an empty
						// item, so ";;" gives two empty strings.
						if ( i - from > 0 )
							al.Add( text.Substring( from, i - from ) );
						else
							al.Add( "" );
						from = i + 1;
						break;
					case '\"' :
						if ( i != text.Length - 1 )
						{
							i++;
							for ( ; i < text.Length; i++ )
								if ( text [ i ] == '\"' ) break;
						}
						break;
				}
			}
			// Text after the last ';' becomes the final item; a trailing ';' adds no empty item
			// after it.
			if ( from < text.Length )
				al.Add( text.Substring( from ) );
			string [] ss = new string [ al.Count ];
			for ( int i = 0; i < al.Count; i++ )
				ss [ i ] = ( string ) al [ i ];
			return ss;
		}

		/// <summary>
		/// Digits build up a number n, and each H, M or S adds n divided by hours, minutes or
		/// seconds per day and then resets n; other characters such as 'P' and 'T' are skipped,
		/// e.g. "PT12H30M" gives 12/24 + 30/1440, about 0.5208.
		/// </summary>
		internal static double ParseTimeOfDayFraction( string text )
		{
			double dd = 0;
			int n = 0;
			for ( int i = 0; i < text.Length; i++ )
			{
				switch ( text [ i ] )
				{
					// The divisors are float literals, so each term is worked out in float before
					// it is added to the double total.
					case 'H' : dd = dd + n / 24f; n = 0; break;
					case 'M' : dd = dd + n / 1440f; n = 0; break;
					case 'S' : dd = dd + n / 86400f; n = 0; break;
					case '0' :
					case '1' :
					case '2' :
					case '3' :
					case '4' :
					case '5' :
					case '6' :
					case '7' :
					case '8' :
					case '9' : n = n * 10 + text [ i ] - '0'; break;
				}
			}
			return dd;
		}

		/// <summary>
		/// Turns a fraction of a day into a duration string, e.g. 0.0625 gives 1.5 hours, written
		/// "PT01H30M"; zero gives "PT0S", and negative values get "-PT" and use the absolute value.
		/// </summary>
		internal static string FormatTimeOfDay( double value )
		{
			StringBuilder sb = new StringBuilder();
			if ( value != 0 )
			{
				string str = null;
				if ( value > 0 ) str = "PT"; else { str = "-PT"; value = -value; }
				sb.Append( str );
				// Hours are not wrapped, so 1.5 days gives "PT36H".
				value *= 24;
				double d = Math.Floor( value );
				double d1 = value - d;
				// 10 - d > 0 means d is below 10, which gets a leading '0'.
				if ( 10 - d > 0 ) sb.Append( 0 );
				sb.Append( ( int ) d );
				// The string stops at the first unit with no remainder left, so 0.5 gives "PT12H"
				// with no minutes or seconds.
				if ( d1 == 0 ) { sb.Append( "H" ); return sb.ToString(); }
				d1 *= 60;
				double d2 = Math.Floor( d1 );
				double d3 = d1 - d2;
				sb.Append( "H" );
				if ( 10 - d2 > 0 ) sb.Append( 0 );
				sb.Append( ( int ) d2 );
				if ( d3 == 0 ) { sb.Append( "M" ); return sb.ToString(); }
				// Seconds are floored, so any part of a second is dropped.
				d3 *= 60;
				double d4 = Math.Floor( d3 );
				sb.Append( "M" );
				if ( 10 - d4 > 0 ) sb.Append( 0 );
				sb.Append( ( int ) d4 );
				sb.Append( "S" );
				return sb.ToString();
			}
			return "PT0S";
		}

		/// <summary>
		/// FormatDifKindShort and ParseDifKindShort undo each other for Column, Line, EmptyCell and
		/// Cell; any other value or string throws FormulaException with InvalidArgument.
		/// </summary>
		internal static string FormatDifKindShort( rv.LineStyle kind )
		{
			switch ( kind )
			{
				case rv.LineStyle.Column : return "column";
				case rv.LineStyle.Line : return "line";
				case rv.LineStyle.EmptyCell : return "empty";
				case rv.LineStyle.Cell : return "cell";
			}
			throw new bap.FormulaException( hn.ErrorCode.InvalidArgument, "ValueConverter.FormatDifKindShort없는 참조형식" );
		}

		internal static rv.LineStyle ParseDifKindShort( string text )
		{
			switch ( text )
			{
				case "empty" : return rv.LineStyle.EmptyCell;
				case "cell" : return rv.LineStyle.Cell;
				case "line" : return rv.LineStyle.Line;
				case "column" : return rv.LineStyle.Column;
			}
			throw new bap.FormulaException( hn.ErrorCode.InvalidArgument, "ValueConverter.ParseDifKindShort없는 참조문자열" );
		}

		/// <summary>
		/// FormatDifKindLong and ParseDifKindLong undo each other, mapping Line to "there_backward"
		/// and Cell to "there_forward"; values and strings not listed throw FormulaException with
		/// InvalidArgument.
		/// </summary>
		internal static string FormatDifKindLong( rv.LineStyle kind )
		{
			switch ( kind )
			{
				case rv.LineStyle.Line : return "there_backward";
				case rv.LineStyle.Absolute : return "absolute";
				case rv.LineStyle.Relative : return "relative";
				case rv.LineStyle.Cell : return "there_forward";
			}
			throw new bap.FormulaException( hn.ErrorCode.InvalidArgument, "ValueConverter.FormatDifKindLong없는 상대형식" );
		}

		internal static rv.LineStyle ParseDifKindLong( string text )
		{
			switch ( text )
			{
				case "relative" : return rv.LineStyle.Relative;
				case "there_forward" : return rv.LineStyle.Cell;
				case "there_backward" : return rv.LineStyle.Line;
				case "absolute" : return rv.LineStyle.Absolute;
			}
			throw new bap.FormulaException( hn.ErrorCode.InvalidArgument, "ValueConverter.ParseDifKindLong없는 상대문자열" );
		}

		/// <summary>
		/// Drops the last character and parses the rest as an int with the current culture, so
		/// "45%" gives 0.45, while "12.5%" throws.
		/// </summary>
		internal static double ParsePercentage( string text )
		{
			return int.Parse( text.Substring( 0, text.Length - 1 ) ) / 100.0;
		}

		internal static string FormatPercentage( double value )
		{
			// Uses the current culture, e.g. 0.25 gives "25%" and 0.125 gives "12.5%".
			return ( value * 100 ).ToString() + "%";
		}

		/// <summary>
		/// Only the exact lower-case text "none" gives false; null and any other case of it give
		/// true.
		/// </summary>
		internal static bool IsNotNoneValue( string value )
		{
			if ( value == "none" ) return false;
			return true;
		}

		internal static string BoolToOnOff( bool value )
		{
			if ( value ) return "mso-yfti-firstrow:yes";
			return "mso-yfti-firstrow:no";
		}
		internal static string StripLeadingPrefix( string value )
		{
			// Only a "mso-" at the very start is removed, e.g. "mso-foo" becomes "foo"; anything
			// else is returned unchanged.
			int index = value.IndexOf( "mso-" );
			if ( index == 0 )
			{
				return value.Substring( 4 );
			}
			return value;
		}

		/// <summary>
		/// Returns three slots: slot 0 and slot 1 come from the workbook's Worksheets() object, and slot 2
		/// is a list of SourceItem. That list holds each number-format id above zero once, sorted
		/// ascending, with the code of the first style that used it. For ids 5, 3, 5, 0 the list
		/// becomes 3, 5.
		/// </summary>
		public static object [] BuildSerializedState( agw.Workbook2 workbook )
		{
			// This runs before the reads below, which take their values from the same Worksheets()
			// object.
			workbook.Worksheets().PrepareForExport();
			object [] oo = new object [ 3 ];
			oo [ 0 ] = workbook.Worksheets().Fonts();
			Workbook.CellList mcs = workbook.Worksheets().Styles();
			oo [ 1 ] = workbook.Worksheets().Styles();
			ArrayList al = new ArrayList();
			oo [ 2 ] = al;
			for ( int i = 0; i < mcs.Count; i++ )
			{
				Formatting3.CellStyle r = mcs.GetStyle( i );
				r.GetNumberFormat( out int formatId, out string formatCode );
				// Format ids of zero or below are skipped.
				if ( formatId > 0 )
				{
					// The list is kept sorted, so the scan stops at an equal id, which means the
					// id is already listed, or at the first larger id, which is where the new item
					// goes.
					bool go = false;
					int j;
					for ( j = 0; j < al.Count; j++ )
					{
						bhs.SourceItem cell = ( bhs.SourceItem ) al [ j ];
						if ( cell.agge == formatId )
						{
							go = true;
							break;
						}
						if ( cell.agge > formatId )
							break;
					}
					if ( !go )
					{
						bhs.SourceItem c = new bhs.SourceItem();
						c.agge = formatId;
						c.aggf = formatCode;
						// j equals the count when every listed id is smaller, so the new item is
						// appended instead of inserted.
						if ( j >= al.Count ) al.Add( c );
						else
							al.Insert( j, c );
					}
				}
			}

			return oo;
		}

		/// <summary>
		/// Returns null unless the raw data has more than two bytes; otherwise a new
		/// ResultDispatcher over the workbook formats the whole buffer from offset 0.
		/// </summary>
		public static string DecodeStreamToText( afe.Workbook2 workbook, App.Records2.PokemonRecord record )
		{
			if ( record.GetRawData() != null && record.GetRawData().Length > 2 )
			{
				Dispatch.ResultDispatcher em = new Dispatch.ResultDispatcher( workbook );
				byte [] bb = record.GetRawData();
				return em.FormatResult( -1, bb, 0, 0, false );
			}
			return null;
		}

		/// <summary>
		/// Groups chart codes by the tag text returned; the surface and the histogram groups take
		/// their text from atbh, and codes not listed get "&lt;v:shape", the same as the bar, line,
		/// radar, cone, cylinder and pyramid group.
		/// </summary>
		public static string GetCategoryLabel( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.ColumnClustered :
				case ckw.ActionCode.ColumnStacked :
				case ckw.ActionCode.ColumnStacked100 :
				case ckw.ActionCode.ColumnClustered3D :
				case ckw.ActionCode.ColumnStacked3D :
				case ckw.ActionCode.ColumnStacked1003D :
					return "<v:rect";
				case ckw.ActionCode.Column3D :
				case ckw.ActionCode.ColumnPerspective :
					return "<v:oval";
				case ckw.ActionCode.Pie :
				case ckw.ActionCode.Pie3D :
					return "<v:line";
				case ckw.ActionCode.Area :
				case ckw.ActionCode.AreaStacked :
				case ckw.ActionCode.AreaStacked100 :
				case ckw.ActionCode.Area3D :
				case ckw.ActionCode.AreaStacked3D :
				case ckw.ActionCode.AreaStacked1003D :
				case ckw.ActionCode.Area3DPerspective :
					return "<v:curve";
				case ckw.ActionCode.XYScatter :
				case ckw.ActionCode.XYScatterLines :
				case ckw.ActionCode.XYScatterLinesNoMarkers :
				case ckw.ActionCode.XYScatterSmooth :
				case ckw.ActionCode.XYScatterSmoothNoMarkers :
				case ckw.ActionCode.Bubble :
					return "<v:imagedata";
				case ckw.ActionCode.BarClustered :
				case ckw.ActionCode.BarStacked :
				case ckw.ActionCode.BarStacked100 :
				case ckw.ActionCode.BarClustered3D :
				case ckw.ActionCode.BarStacked3D :
				case ckw.ActionCode.BarStacked1003D :
				case ckw.ActionCode.Line :
				case ckw.ActionCode.LineStacked :
				case ckw.ActionCode.LineStacked100 :
				case ckw.ActionCode.LineMarkers :
				case ckw.ActionCode.Line3D :
				case ckw.ActionCode.LineMarkersStacked :
				case ckw.ActionCode.LineMarkersStacked100 :
				case ckw.ActionCode.Radar :
				case ckw.ActionCode.RadarMarkers :
				case ckw.ActionCode.RadarFilled :
				case ckw.ActionCode.CylinderBarClustered :
				case ckw.ActionCode.CylinderBarStacked :
				case ckw.ActionCode.CylinderBarStacked100 :
				case ckw.ActionCode.CylinderCol :
				case ckw.ActionCode.ConeColClustered :
				case ckw.ActionCode.ConeColStacked :
				case ckw.ActionCode.ConeColStacked100 :
				case ckw.ActionCode.ConeBarClustered :
				case ckw.ActionCode.ConeBarStacked :
				case ckw.ActionCode.ConeBarStacked100 :
				case ckw.ActionCode.ConeCol :
				case ckw.ActionCode.PyramidColClustered :
				case ckw.ActionCode.PyramidColStacked :
				case ckw.ActionCode.PyramidColStacked100 :
				case ckw.ActionCode.PyramidBarClustered :
				case ckw.ActionCode.PyramidBarStacked :
				case ckw.ActionCode.PyramidBarStacked100 :
				case ckw.ActionCode.PyramidCol :
					return "<v:shape";
				case ckw.ActionCode.Doughnut :
				case ckw.ActionCode.DoughnutExploded :
				case ckw.ActionCode.PieExploded :
					return "<v:group";
				case ckw.ActionCode.StockHLC :
				case ckw.ActionCode.StockOHLC :
				case ckw.ActionCode.StockVHLC :
				case ckw.ActionCode.StockVOHLC :
				case ckw.ActionCode.StockHL :
					return "<v:shapetype";
				case ckw.ActionCode.SurfaceContour :
				case ckw.ActionCode.SurfaceContourWireframe :
				case ckw.ActionCode.SurfaceWireframe :
				case ckw.ActionCode.Surface3D :
					return Config2.FeatureFlags.atbh( 181356 );
				case ckw.ActionCode.Histogram :
				case ckw.ActionCode.BoxWhisker :
				case ckw.ActionCode.Waterfall :
				case ckw.ActionCode.Funnel :
					return Config2.FeatureFlags.atbh( 181382 );
				default : return "<v:shape";
			}
		}

		/// <summary>
		/// true only for the stacked and 100-stacked codes listed and RadarFilled; clustered, pie,
		/// XY, stock and any other codes give false.
		/// </summary>
		public static bool IsCategoryEnabled( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.ColumnStacked :
				case ckw.ActionCode.ColumnStacked100 :
				case ckw.ActionCode.ColumnStacked3D :
				case ckw.ActionCode.ColumnStacked1003D :
				case ckw.ActionCode.BarStacked :
				case ckw.ActionCode.BarStacked100 :
				case ckw.ActionCode.BarStacked3D :
				case ckw.ActionCode.BarStacked1003D :
				case ckw.ActionCode.LineStacked :
				case ckw.ActionCode.LineStacked100 :
				case ckw.ActionCode.LineMarkersStacked :
				case ckw.ActionCode.RadarFilled :
				case ckw.ActionCode.CylinderBarStacked :
				case ckw.ActionCode.CylinderBarStacked100 :
				case ckw.ActionCode.ConeColStacked :
				case ckw.ActionCode.ConeColStacked100 :
				case ckw.ActionCode.ConeBarStacked :
				case ckw.ActionCode.ConeBarStacked100 :
				case ckw.ActionCode.AreaStacked :
				case ckw.ActionCode.AreaStacked100 :
				case ckw.ActionCode.AreaStacked3D :
				case ckw.ActionCode.AreaStacked1003D :
				case ckw.ActionCode.PyramidColStacked :
				case ckw.ActionCode.PyramidColStacked100 :
				case ckw.ActionCode.PyramidBarStacked :
				case ckw.ActionCode.PyramidBarStacked100 :
					return true;
			}
			return false;
		}

		/// <summary>
		/// true only for the horizontal bar codes of the plain, cylinder, cone and pyramid
		/// families.
		/// </summary>
		public static bool IsCategoryRestricted( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.BarClustered :
				case ckw.ActionCode.BarStacked :
				case ckw.ActionCode.BarStacked100 :
				case ckw.ActionCode.BarClustered3D :
				case ckw.ActionCode.BarStacked3D :
				case ckw.ActionCode.BarStacked1003D :
				case ckw.ActionCode.CylinderBarClustered :
				case ckw.ActionCode.CylinderBarStacked :
				case ckw.ActionCode.CylinderBarStacked100 :
				case ckw.ActionCode.ConeBarClustered :
				case ckw.ActionCode.ConeBarStacked :
				case ckw.ActionCode.ConeBarStacked100 :
				case ckw.ActionCode.PyramidBarClustered :
				case ckw.ActionCode.PyramidBarStacked :
				case ckw.ActionCode.PyramidBarStacked100 :
					return true;
			}
			return false;
		}

		/// <summary>
		/// true for the 100-stacked codes listed and for RadarFilled.
		/// </summary>
		public static bool IsCategoryCompact( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.ColumnStacked100 :
				case ckw.ActionCode.ColumnStacked1003D :
				case ckw.ActionCode.BarStacked100 :
				case ckw.ActionCode.BarStacked1003D :
				case ckw.ActionCode.LineStacked100 :
				case ckw.ActionCode.LineMarkersStacked100 :
				case ckw.ActionCode.RadarFilled :
				case ckw.ActionCode.CylinderBarStacked100 :
				case ckw.ActionCode.ConeColStacked100 :
				case ckw.ActionCode.ConeBarStacked100 :
				case ckw.ActionCode.AreaStacked100 :
				case ckw.ActionCode.AreaStacked1003D :
				case ckw.ActionCode.PyramidColStacked100 :
				case ckw.ActionCode.PyramidBarStacked100 :
					return true;
			}
			return false;
		}

		/// <summary>
		/// true only for the five XY scatter codes and Bubble.
		/// </summary>
		public static bool IsAuxiliaryCategory( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.XYScatter :
				case ckw.ActionCode.XYScatterLines :
				case ckw.ActionCode.XYScatterLinesNoMarkers :
				case ckw.ActionCode.XYScatterSmooth :
				case ckw.ActionCode.XYScatterSmoothNoMarkers :
				case ckw.ActionCode.Bubble :
					return true;
			}
			return false;
		}

		/// <summary>
		/// true only for the cone codes, both column and bar.
		/// </summary>
		public static bool IsAdjustmentCategory( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.ConeColClustered :
				case ckw.ActionCode.ConeColStacked :
				case ckw.ActionCode.ConeColStacked100 :
				case ckw.ActionCode.ConeBarClustered :
				case ckw.ActionCode.ConeBarStacked :
				case ckw.ActionCode.ConeBarStacked100 :
				case ckw.ActionCode.ConeCol :
					return true;
			}
			return false;
		}

		/// <summary>
		/// Of the stock codes, only StockOHLC and StockVHLC give true.
		/// </summary>
		public static bool IsSpecialCategory( ckw.ActionCode code )
		{
			switch ( code )
			{
				case ckw.ActionCode.StockOHLC :
				case ckw.ActionCode.StockVHLC :
					return true;
			}
			return false;
		}

		/// <summary>
		/// index is not read; Custom gives "pageFormat" and every other value gives "alphaA".
		/// </summary>
		public static string DescribeKindWithIndex( fr.BorderStyle2 kind, int index )
		{
			switch ( kind )
			{
				case fr.BorderStyle2.Letter : return "alphaA";
				case fr.BorderStyle2.Legal : return "alphaA";
				case fr.BorderStyle2.Executive : return "alphaA";
				case fr.BorderStyle2.A3 : return "alphaA";
				case fr.BorderStyle2.A4 : return "alphaA";
				case fr.BorderStyle2.A5 : return "alphaA";
				case fr.BorderStyle2.B4 : return "alphaA";
				case fr.BorderStyle2.B5 : return "alphaA";
				case fr.BorderStyle2.Envelope9 : return "alphaA";
				case fr.BorderStyle2.Envelope10 : return "alphaA";
				case fr.BorderStyle2.Custom : return "pageFormat";
				default : return "alphaA";
			}
		}

		/// <summary>
		/// Takes 96 pixels per inch, so 96 gives 2.54.
		/// </summary>
		public static double PixelsToCentimeters( double pixels ) { return pixels / 96 * 2.54; }

		/// <summary>
		/// The ratio is rounded to four places, with midpoints going to the even digit, and it is
		/// not multiplied by 100, e.g. count 1 and total 3 give "0.3333%"; a zero total gives an
		/// infinite or NaN value as text.
		/// </summary>
		internal static string FormatFractionWithUnit( double total, int count ) { return FormatDecimal( Math.Round( count / total, 4 ) ) + "%"; }

		/// <summary>
		/// Points are 72 per inch at the workbook's DPI, so 96 px at 96 dpi gives 72.
		/// </summary>
		public static double ConvertPixelsToPoints( afe.Workbook2 workbook, int pixels ) { return pixels * 72f / workbook.GetDpi(); }

		public static double PointsToCentimeters( afe.Workbook2 workbook, double points )
		{
			// Points become device pixels at the workbook DPI plus 0.5 without truncation, and
			// that count is then read as 96-dpi pixels, e.g. 72 pt at 96 dpi gives 96.5 px, about
			// 2.553 cm.
			double d = ( ( points * workbook.GetDpi() / 72.0 ) + 0.5 );
			return d / 96.0 * 2.54;
		}

		/// <summary>
		/// The cast cuts the length to whole 96-dpi pixels before converting, so 1 cm becomes 37
		/// px, which is 27.75 pt when GetDpi() is 96.
		/// </summary>
		public static double ConvertCentimetersToPoints( afe.Workbook2 workbook, double centimeters )
		{
			int i = ( int ) ( centimeters * 96 / 2.54 );
			return ConvertPixelsToPoints( workbook, i );
		}
		/// <summary>
		/// Returns the same truncated 96-dpi pixel count that ConvertCentimetersToPoints uses, as a
		/// double, e.g. 1 cm gives 37; the workbook is not read.
		/// </summary>
		public static double RoundToPixels( afe.Workbook2 workbook, double centimeters )
		{
			int i = ( int ) ( centimeters * 96 / 2.54 );
			return ( i );
		}

		public static double CentimetersToInches( double centimeters ) { return centimeters / 2.54; }
		public static double InchesToCentimeters( double inches ) { return inches * 2.54; }
		/// <summary>
		/// Adds 0.005 and truncates after scaling by 100, e.g. 1.236 gives 1.24; truncation is
		/// toward zero, so -1.236 gives -1.23, and the text uses the current culture.
		/// </summary>
		public static string FormatRoundedTwoDecimals( double value ) { return ( ( int ) ( ( value + 0.005 ) * 100 ) / 100.0 ).ToString(); }
		/// <summary>
		/// The sheet's Position and the series offset, each with ToString, joined by a comma.
		/// </summary>
		public static string FormatPositionPair( br.ChartSeries series ) { return series.GetSheet().Position().ToString() + "," + series.GetOffset().ToString(); }

		/// <summary>
		/// Top and any value not listed give "top"; four of the values take their text from atbh.
		/// </summary>
		public static string DescribeDnrKind( xd.ChartKind kind )
		{
			switch ( kind )
			{
				case xd.ChartKind.Automatic : return "auto";
				case xd.ChartKind.Bottom : return "bottom";
				case xd.ChartKind.Center : return "center";
				case xd.ChartKind.Justify : return Config2.FeatureFlags.atbh( 181716 );
				case xd.ChartKind.Text : return Config2.FeatureFlags.atbh( 181728 );
				case xd.ChartKind.Distributed : return Config2.FeatureFlags.atbh( 181740 );
				case xd.ChartKind.Middle : return Config2.FeatureFlags.atbh( 181752 );
				case xd.ChartKind.Top :
				default : return "top";
			}
		}

		/// <summary>
		/// The first eight values map to fixed edge and grid strings, the rest to atbh strings, and
		/// a value not listed falls to a separate atbh key.
		/// </summary>
		public static string DescribeDnqKind( aqd.ElementKind kind )
		{
			switch ( kind )
			{
				case aqd.ElementKind.left : return "Edges_leftUpper";
				case aqd.ElementKind.right : return "Edges_rightLower";
				case aqd.ElementKind.top : return "Edges_rightUpper";
				case aqd.ElementKind.bottom : return "Edges_leftLower";
				case aqd.ElementKind.diagDown : return "diagDown";
				case aqd.ElementKind.diagUp : return "Edges_leftUpper,diagUp,Edges_rightLower";
				case aqd.ElementKind.horizontal : return "Grid_left,horiz";
				case aqd.ElementKind.vertical : return "Grid_top,vert";
				case aqd.ElementKind.outline : return Config2.FeatureFlags.atbh( 181964 );
				case aqd.ElementKind.inside : return Config2.FeatureFlags.atbh( 181974 );
				case aqd.ElementKind.insideHorizontal : return Config2.FeatureFlags.atbh( 181988 );
				case aqd.ElementKind.insideVertical : return Config2.FeatureFlags.atbh( 182006 );
				case aqd.ElementKind.diagonal : return Config2.FeatureFlags.atbh( 182024 );
				case aqd.ElementKind.start : return Config2.FeatureFlags.atbh( 182036 );
				case aqd.ElementKind.end : return Config2.FeatureFlags.atbh( 182056 );
				case aqd.ElementKind.none : return Config2.FeatureFlags.atbh( 182092 );
			}
			return Config2.FeatureFlags.atbh( 181794 );
		}

		/// <summary>
		/// The match is case-sensitive, and unknown or null text gives ThickSolid, the same as
		/// "thick".
		/// </summary>
		public static bdb.DataKind ParseDmeKind( string text )
		{
			switch ( text )
			{
				case "thin" : return bdb.DataKind.SingleSolid;
				case "thick" : return bdb.DataKind.ThickSolid;
				case "double" : return bdb.DataKind.Double;
			}
			return bdb.DataKind.ThickSolid;
		}

		/// <summary>
		/// The match is case-sensitive; unknown or null text gives xlHairline.
		/// </summary>
		internal static amn.AxisReference ParseDmgKind( string text )
		{
			switch ( text )
			{
				case "thin" : return amn.AxisReference.xlThin;
				case "medium" : return amn.AxisReference.xlMedium;
				case "thick" : return amn.AxisReference.xlThick;
			}
			return amn.AxisReference.xlHairline;
		}

		/// <summary>
		/// Every dot becomes '!' first; two equal halves collapse to one, e.g. "S.A1:S.A1" gives
		/// "S!A1", while other text, including text with more than one ':', comes back with only
		/// the dots changed.
		/// </summary>
		public static string CollapseDuplicatePair( string reference )
		{
			reference = reference.Replace( '.', '!' );
			string [] ss = reference.Split( ':' );
			if ( ss.Length == 2 && ss [ 0 ] == ss [ 1 ] )
				return ss [ 0 ];
			return reference;
		}
	}
}
