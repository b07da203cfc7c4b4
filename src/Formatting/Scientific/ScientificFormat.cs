/*
 * Formats numbers in e-notation with a .NET custom pattern translated from the format text, using
 * the host culture. ParseExponent upper-cases the exponent mark and records in exponentIndex where
 * the point or 'E' sits. ParseFormat then derives a shorter pattern when that position is past 1.
 * FormatNumber picks the short pattern for values whose exponent is small enough and adds back a
 * decimal separator the result lacks.
 */
using System;
using System.Globalization;

namespace Formatting.Scientific {
	/// <summary>
	/// 科学计数法格式.
	/// </summary>
	internal class ScientificFormat : ahw.FormatterBase {
		private System.Globalization.CultureInfo culture;

		/// <summary>
		/// 使用的格式模板
		/// </summary>
		private string pattern;

		/// <summary>
		/// 指数标记的位置
		/// </summary>
		private int exponentIndex;

		/// <summary>
		/// 小数点符号
		/// </summary>
		private char decimalSeparator;

		/// <summary>
		/// 较短数值使用的模板
		/// </summary>
		private string shortPattern;

		internal ScientificFormat(ColorMarkup.ColorTagParser host,string text):base(host,text) {
			ReadOptions(formatHost.Palette);
		}

		protected override void ParseFormat(char[] chars,int start,int end) {
			exponentIndex = -1;	// #.00e0
			System.Text.StringBuilder buffer=new System.Text.StringBuilder(end-start+1);

			TranslatePattern(chars,start,end,buffer);

			pattern=buffer.ToString();

			if (exponentIndex>1) {
				if (qha.StartIndex() > -1) {
					shortPattern = "#" + pattern.Substring(pattern.IndexOf('.'));
				} else {
					shortPattern = "e" +pattern.Substring(pattern.IndexOf('E'));
				}
			}
		}

		protected override int ParseExponent(char[] chars,int index,int end,System.Text.StringBuilder buffer) {

			switch (chars[index]) {
				case '.': 
					// Before any 'E', the point's buffer position p is stored as -p-2, e.g. -3 for
					// p = 1, keeping -1 free for 'nothing seen'.
					if (exponentIndex==-1) exponentIndex=-buffer.Length-2;

					index = base.ParseExponent(chars,index,end,buffer);
					break;

				case 'e':
				case 'E':

					if (exponentIndex>=0) {
						index = base.ParseExponent(chars,index,end,buffer);
						break;
					}

					// exponentIndex becomes the position of 'E', or, when a point came first, the
					// point's position decoded from -p-2; any later 'E' is left to the base.
					if (exponentIndex==-1) exponentIndex=buffer.Length;
					else exponentIndex=-exponentIndex-2; 

					// 转成大写
					buffer.Append('E');

					++index;
					break;

				default: index = base.ParseExponent(chars,index,end,buffer); break;
			}

			return index;
		}

		protected override double Scale(double value)
		{
			if (value == 0) return 0;
			return Numerics2.DoubleUtil.RoundAwayFromZero(value, qha.Level());
		}

		internal override void FormatNumber(Options5.PlaceholderOptions options,double value,Masking.MaskBuffer result) {
			string val=null;

			if (exponentIndex>1 && value!=0) {
				int exponent = (int)Math.Log10(Math.Abs(value));

				// Uses the short pattern when the power of ten, e.g. 3 for 1234, is within
				// exponentIndex.
				if (Math.Abs(exponent) <= exponentIndex)
					val = value.ToString(shortPattern,culture);
			}

			if (val==null) val=value.ToString(pattern,culture);

			// When the pattern has a point but the output lacks one, it is put before 'E', or at
			// the end when no exponent was parsed.
			if ( qha.StartIndex() > -1 && val.IndexOf(decimalSeparator) < 0 ) {
				if (exponentIndex > -1) {

					// 在指数标记前插入小数点
					int loc = val.IndexOf('E');

					val = val.Substring(0, loc) + decimalSeparator + val.Substring(loc);

				} else {
					val = val+decimalSeparator;
				}
			}

			result.SetContent(fe.FormatKind.NUMBER,val);
		}

		/// <summary>
		///  读格式选项
		/// </summary>
		private void ReadOptions(Formatting4.LocaleFormatter locale) {
			culture=locale.Culture();
			decimalSeparator=locale.LocaleData().Quote();
		}
	}
}
