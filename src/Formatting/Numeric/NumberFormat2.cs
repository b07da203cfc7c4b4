/*
 * Formats a number in the general style so it fits a column width, choosing plain digits or
 * e-notation and as many significant digits as fit. Format turns Int32, Double and DateTime (as
 * its serial) into a double for FormatDouble. FormatDouble splits off the sign, formats optional
 * prefix and suffix sections, gets the width and calls FormatDigits. FormatDigits handles three
 * ranges (at least 9999.5, below 1, in between) and returns null when the value cannot fit. A null
 * digit string, a masked affix, a width below 1 or a blocked negative fills the field with the
 * placeholder symbol.
 */
using System;

namespace Formatting.Numeric
{
	/// <summary>
	/// 按可用宽度输出有效数字的常规数值格式.
	/// </summary>
	internal class NumberFormat2 : Conversion2.FormatParserBase
	{
		/// <summary>
		/// 每个宽度可容纳的数值上限 (含四舍五入).
		/// </summary>
		private static readonly double[] RoundingLimits =
			{	0.95,
				9.5,
				99.5,
				999.5,
				9999.5,
				99999.5,
				999999.5,
				9999999.5,
				99999999.5,
				999999999.5,
				9999999999.5,
				99999999999.5,
				999999999999.5,
				9999999999999.5,
				99999999999999.5,
				999999999999999.5,
				1e16
			};

		private bvg.IFormatBranch prefixBranch, suffixBranch;

		/// <summary>
		/// 小数点符号.
		/// </summary>
		private char decimalSeparator;

		/// <summary>
		/// When either this or padNegative is set, a negative value with affixes fills the field
		/// with the placeholder.
		/// </summary>
		private bool blockNegative;

		private bool padNegative;

		/// <summary>
		/// 是否有前缀或后缀节.
		/// </summary>
		private bool hasAffixes;


		/// <summary>
		/// The general format, with an optional prefix and suffix section around the number. The
		/// decimal separator comes from the host's locale.
		/// </summary>
		internal NumberFormat2(ColorMarkup.ColorTagParser host,bvg.IFormatBranch prefix,bvg.IFormatBranch suffix):base(host,"") {
			prefixBranch=prefix;
			suffixBranch=suffix;
			hasAffixes=(prefix!=null || suffix!=null);
			ReadDecimalSeparator(host.Palette);
		}

		protected override void ParseChars(char[] chars,int start,int end) {}

		public override Masking.MaskBuffer Format(Options5.PlaceholderOptions options,TypeCode typeCode,Object value) {
			Masking.MaskBuffer eval = base.Format (options,typeCode,value);
			if (eval.Mode()!=fe.FormatKind.EMPTY) return eval;

			switch ( typeCode ) {
				case TypeCode.Int32: 
					FormatDouble(options,(double)((int)value),eval);
					break;
				case TypeCode.Double: 
					FormatDouble(options,(double)value,eval);
					break;
				case TypeCode.Decimal:
				default: 
					// Decimal and other types go to AppendValue instead of the width logic.
					AppendValue (value, typeCode, eval);
					break;

				case TypeCode.DateTime:
					FormatDouble(options,ToSerial((DateTime)value),eval);
					break;
			}

			return eval;
		}

		private void FormatDouble(Options5.PlaceholderOptions options,double value,Masking.MaskBuffer result) {
			// 判断数值为 + 或 -
			bool negative;
			if (value<0) {
				negative=true;
				value = -value;
			} else negative=false;

			Masking.MaskBuffer prefix=null;
			Masking.MaskBuffer suffix=null;

			if (hasAffixes)
			{
				if (negative)
				{
					if (blockNegative || padNegative)
					{
						result.SetSingleSymbol (options.Placeholder()); // 填满场
						return;
					}
				}

				if (prefixBranch != null) 
				{
					// Affixes are formatted with the magnitude; the sign is added once in front of
					// the whole result.
					prefix=prefixBranch.Format(options, TypeCode.Double, value);

					if (prefix.IsMasked())
					{
						result.SetSingleSymbol (options.Placeholder()); // 填满场
						return;
					}
				}

				if (suffixBranch != null) 
				{
					suffix=suffixBranch.Format(options, TypeCode.Double, value);

					if (suffix.IsMasked())
					{
						result.SetSingleSymbol (options.Placeholder()); // 填满场
						return;
					}
				}
			}

			int width;

			// Without a provider the width comes from the palette's Version() value; with one, the
			// provider's GetColumnWidth gets the combined affix text and whether the value is
			// negative.
			if (options.Provider()==null) width=formatHost.Palette.Version();
			else {
				System.Text.StringBuilder specChars = null;

				if (hasAffixes)
				{
					specChars = new System.Text.StringBuilder();

					if (prefix!=null)
						specChars.Append(prefix.FormatText(0,false));

					if (suffix!=null)
						specChars.Append(suffix.FormatText(0,false));
				}

				width = options.Provider().GetColumnWidth( specChars == null ? null : specChars.ToString(), negative );
			}

			if (width<1)
			{
				result.SetSingleSymbol (options.Placeholder()); // 填满场
				return;
			}

			string outNum2=null;
			if (value==0)
				outNum2="0";
			else
				outNum2=FormatDigits(options,value,width);
			
			if (outNum2==null)
			{
				result.SetSingleSymbol (options.Placeholder()); // 填满场
				return;
			}

			char[] outNum=outNum2.ToCharArray();

			if (hasAffixes)
			{
				// Layout is '-', prefix, digits, suffix; AppendOutput gets the offset where each
				// affix starts, e.g. 1 for a prefix after '-'.
				char[] combined = new char[ (negative?1:0)+((prefix==null || prefix.Chars()==null)?0:prefix.Chars().Length ) + outNum.Length+ ((suffix==null || suffix.Chars()==null)?0:suffix.Chars().Length )];

				int offset=0;

				if (negative) {
					combined[0] = '-';
					offset=1;
				}

				if (prefix!=null) {
					AppendOutput (result, prefix, offset);

					char[] chars = prefix.Chars();

					if (chars!=null) {
						System.Array.Copy(chars, 0, combined, offset, chars.Length);
						offset+=chars.Length;
					}
				}

				System.Array.Copy(outNum, 0, combined, offset, outNum.Length);
				offset+=outNum.Length;

				if (suffix!=null) {
					AppendOutput (result, suffix, offset);
					char[] chars = suffix.Chars();

					if (chars!=null) {
						System.Array.Copy(chars, 0, combined, offset, chars.Length);
						offset+=chars.Length;
					}
				}

				outNum = combined;
			} else if (negative) {
				// 在数值前插入'-'
				char[] chars = new char[outNum.Length+1];
				chars[0]='-';

				System.Array.Copy(outNum, 0, chars, 1, outNum.Length);
				outNum = chars;
			}

			result.SetCharsContent(fe.FormatKind.NUMBER,outNum);
		}

		private string FormatDigits(Options5.PlaceholderOptions options, double value, int width) {
			int exponent;

			if (value==0) return "0";
			// Large values need at least 5 chars; exponent is the count of digits before the point
			// minus one, e.g. 4 for 12345.
			if ( value >= 9999.5 ) {
				if (width<5) return null;

				System.Text.StringBuilder buffer = new System.Text.StringBuilder(width);

				exponent = (int)Math.Log10( value );

				// For widths 1 to 16, RoundingLimits[width] is the smallest value whose rounded
				// integer part needs more than width digits, e.g. 9999.5 for width 4. At or above
				// it e-notation keeps width-6 digits after the point (width-7 for a three-digit
				// exponent), leaving room for the point, 'e', sign and exponent. Example:
				// 123456789 at width 8 keeps 2, scales to 123 and gives '1.23e+08'.
				if (value >= RoundingLimits[width]) {
					// 去掉符号、小数点和指数所占位置
					width-=(exponent>99?7:6);

					if (width>0) value/=Math.Pow(10,exponent - width);
					else value/=Math.Pow(10,exponent);

					buffer.Append( (long)(value+0.5) );
					// A rounding carry, e.g. 9.996 becoming 1000 with two kept digits, gives one
					// extra digit, so the exponent goes up; the trailing zeros are then trimmed.
					if ( buffer.Length>(width>0?width+1:1) ) ++exponent;

					// 修剪末尾数字
					TrimTrailingZeros(buffer, 0);

					AppendExponent(buffer,exponent);
				} else {
					// Fixed notation scales to width-1 digits, leaving one char for the point;
					// e.g. 12345.678 at width 8 becomes 1234568 and then '12345.68'. A carry such
					// as 99999.96 to 1000000 at width 7 raises the exponent, giving '100000'.
					if (width>exponent+2) value*=Math.Pow(10,width-(exponent+2));

					buffer.Append((long)(value+0.5));
					if ( buffer.Length > (width>=exponent+2 ? width-1:width) ) ++exponent;

					TrimTrailingZeros(buffer,exponent);

					// 插入小数点.
					if (buffer.Length>exponent+1)
						buffer.Insert(exponent+1, decimalSeparator);
				}

				return buffer.ToString();
			}

			if ( value < 1.0 ) {
				// exponent is the place of the first significant digit after the point, e.g. 2 for
				// 0.05.
				exponent=-(int)Math.Floor(Math.Log10( value ));

				if (exponent>=width-1) {
					// Too small for plain digits: widths below 5 return the
					// Config2.FeatureFlags.atbh text, wider ones use e-notation with a negative
					// exponent, and a rounding carry lowers its size by one.
					if (width<5) return Config2.FeatureFlags.atbh(154466);

					System.Text.StringBuilder scientific = new System.Text.StringBuilder(width);

					width-=( exponent>99 ? 7 : 6 );

					if (width > 0) value*=Math.Pow(10,width + exponent);
					else value*=Math.Pow(10,exponent);

					scientific.Append((long)(value+0.5));

					if (scientific.Length>(width>0?width+1:1))
						--exponent;

					TrimTrailingZeros(scientific,0);

					AppendExponent(scientific, -exponent);

					return scientific.ToString();
				}

				System.Text.StringBuilder fraction = new System.Text.StringBuilder(width);

				// When width is at least 5 but not 6 and the first significant digit is at the
				// fourth place or later, the digits are scaled to width-6 places and shown plainly
				// when zeros and digits fit, else in e-notation. Example: 0.000567 at width 7
				// gives 57, 2 < 3 fits, so '0.00057'.
				if (width>=5 && exponent>=4 && width!=6) {
					// At exponent 4 a value whose rounding carries, e.g. 0.000999 at width 7
					// giving 100, is written as '0.001'.
					if (exponent==4) {
						long scaled=(long)(value * Math.Pow(10,width - 2) + 0.5);
						string digits=scaled.ToString();

						if (digits.Length>width-5) {
							AppendLeadingZeros(fraction, 3);

							fraction.Append(digits[0]);
							return fraction.ToString();
						}
					}

					if (width>6)
						value*=Math.Pow(10,width+exponent-6);
					else value*=Math.Pow(10,exponent);

					fraction.Append( (long)(value+0.5) );

					bool shifted = false;
					if ( fraction.Length>width-5 ) {
						--exponent;
						shifted = true;
					}

					TrimTrailingZeros(fraction, 0);

					if (!shifted && fraction.Length < width - exponent) {
						string significant = fraction.ToString();
						fraction.Length=0;

						AppendLeadingZeros(fraction, exponent);

						fraction.Append(significant);
					} else {
						AppendExponent(fraction,-exponent);
					}

					return fraction.ToString();
				}

				// Otherwise the value is written as '0.' plus exponent-1 zeros followed by width-2
				// scaled digits, e.g. 0.05 at width 5 gives '0.050', trimmed to '0.05'.
				AppendLeadingZeros(fraction,exponent);
				int start=fraction.Length;

				fraction.Append( (long)(value*Math.Pow(10,width-2)+0.5) );

				// A carry adds a digit: with leading zeros one of them is removed (0.0999 at width
				// 5 becomes '0.100', then '0.1'), and with none the '0.' goes (0.9999 becomes
				// '1000', then '1').
				if (fraction.Length-start>width-1-exponent) {
					if(exponent>1) {
						fraction.Remove(start-1,1);
						start-=2;
					} else {
						fraction.Remove(0,2);
						start=0;
					}
				}

				TrimTrailingZeros(fraction,start);

				return fraction.ToString();
			}

			// Between 1 and 9999.5, overrun is the number of digits before the point minus one;
			// e.g. 3.14159 at width 5 scales to 3142 and gives '3.142'.
			if ( value >= RoundingLimits[width] ) {
				return null;
			}
			int overrun;
			if (value>=1000)
				overrun=3;
			else if (value>=100) overrun=2;
			else if (value>=10) overrun=1;
			else overrun=0;

			if (width>overrun+2) value*=Math.Pow(10,width-overrun-2);

			System.Text.StringBuilder buffer2 = new System.Text.StringBuilder(width);

			buffer2.Append((long)(value+0.5));

			if (buffer2.Length> (width>=overrun+2 ? width-1:width) ) ++overrun;

			// 修剪末尾数字
			TrimTrailingZeros(buffer2, overrun);

			// 插入小数点
			if (buffer2.Length>overrun+1)
				buffer2.Insert(overrun+1,decimalSeparator);
			return buffer2.ToString();
		}

		/// <summary>
		/// 去掉末尾的 0.
		/// </summary>
		/// <param name="builder"></param>
		/// <param name="lowerBound">Lower bound (assume lowerBound>=0).</param>
		private void TrimTrailingZeros(System.Text.StringBuilder builder, int lowerBound) {
			// Stops at lowerBound, so the chars up to it, such as the integer digits, are never
			// removed.
			int i = builder.Length - 1; 
			for (; i > lowerBound; i--) if (builder[i] != '0') break;

			builder.Length = i + 1;
		}

		private void AppendLeadingZeros(System.Text.StringBuilder builder,int count) {
			// Writes '0.' and count-1 zeros, e.g. '0.00' for 3.
			builder.Append('0');
			builder.Append(decimalSeparator);

			for (int i=1;i<count;i++) builder.Append('0');
		}

		/// <summary>
		/// 添加科学计数法的指数部分.
		/// </summary>
		private void AppendExponent(System.Text.StringBuilder builder,int exponent) {
			// Gives forms like '1.23e+08' or '5e-07': the exponent has a sign and at least two
			// digits.
			if (builder.Length>1) builder.Insert(1,decimalSeparator); // 第一位后加小数点

			builder.Append("e");

			if (exponent>=0) builder.Append('+');
			else {
				builder.Append('-');
				exponent=-exponent;
			}

			if (exponent<10) builder.Append('0');
			builder.Append(exponent);
		}

		public override fe.FormatKind GetPartKind()=>fe.FormatKind.GENERAL;

		private void ReadDecimalSeparator(Formatting4.LocaleFormatter locale)=>decimalSeparator=locale.LocaleData().Quote();
	}
}
