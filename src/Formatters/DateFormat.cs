using System;


namespace Formatters {

	/// <summary>
	/// 日期时间格式.
	/// </summary>
	internal class DateFormat : DateFormatting.DateFormatterBase {
		
		private static readonly DateTime MaxSerialDate = DateTime.MaxValue.AddMilliseconds(-500);


		private System.Globalization.CultureInfo culture;
		private string pattern;// 默认图样

		/// <summary>
		/// Builds the formatter for a date pattern. With normalize set, the pattern's date codes are
		/// rewritten to .NET codes first; otherwise only its literals are resolved. The culture is
		/// the host's.
		/// </summary>
		internal DateFormat(ColorMarkup.ColorTagParser parser,string text,bool normalize):base(parser,text) {
			if (text==null) text=parser.Text;
			this.culture=parser.GetPalette().Culture();
			this.pattern=BuildPattern(text,normalize);
		}

		protected override void ParseChars(char[] chars,int start,int end) {}

		/// <summary>
		/// 由格式文字生成图样.
		/// </summary>
		/// <param name="text">The 原文.</param>
		/// <param name="normalize">Normalize or not.</param>
		/// <returns>生成的图样.</returns>
		private string BuildPattern (string text,bool normalize) {
			char[] w = text.ToCharArray();
			System.Text.StringBuilder sb = new System.Text.StringBuilder(w.Length);

			if (normalize) AppendFormatted(w,0,w.Length,sb);
			else {
				// Each ReadLiteral call returns the next index and must move forward, or this loop
				// does not end.
				int i = 0;
				while (i<w.Length)
					i = ReadLiteral(w,i,w.Length,sb);
			}
			return sb.ToString();
		}

		/// <summary>
		/// 处理日期时间值
		/// </summary>
		internal override Masking.MaskBuffer ConvertDateTime (Options5.PlaceholderOptions options,DateTime date,double serial,bool round) {
			if (round) {
				// Adding 500 ms to a date past MaxSerialDate would go beyond DateTime.MaxValue, so
				// such dates skip rounding and fall back to the placeholder fill when the base
				// class gives nothing.
				if (date.CompareTo(MaxSerialDate)>0) {
					Masking.MaskBuffer tck = base.ConvertDateTime(options,date,serial,round);

					if (tck.Mode()==fe.FormatKind.EMPTY) tck.SetSingleSymbol (options.Placeholder()); // fill the 场

					return tck;
				}

				// Adding half a second makes the seconds display round instead of truncate; for
				// example, 12:00:00.600 shows as 12:00:01.
				date=date.AddMilliseconds(500); // 四舍五入到秒.
			}

			Masking.MaskBuffer eval = base.ConvertDateTime (options,date,serial,round);
			if (eval.Mode()!=fe.FormatKind.EMPTY) return eval;
			
			// The .NET pattern is used only when the base class produced nothing.
			eval.SetContent (fe.FormatKind.DATE,date.ToString(pattern,culture));
			return eval;
		}
	}
}
