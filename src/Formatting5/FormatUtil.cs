/*
 * Helpers for building and reading format text, chiefly routines that wrap literal chars in quotes
 * so a format string treats them as text. The quoting routines reopen a quoted run the builder
 * already ends with instead of starting a new one. They pick single or double quotes so a quoted
 * char never closes its own quotes.
 */
using System;

namespace Formatting5
{
	/// <summary>
	/// 处理格式字符串时使用的辅助方法.
	/// </summary>
	internal class FormatUtil
	{
		/// <summary>
		/// 是日期.
		/// </summary>
		/// <param name="value">要检查的对象.</param>
		/// <returns>'<b>true</b>' or '<b>false</b>'.</returns>
		internal static bool IsDateTimeValue(Object value) => ((value is DateTime) ? true : false);

		/// <summary>
		/// 跳过一个日期时间格式字符.
		/// </summary>
		/// <param name="chars">The field.</param>
		/// <param name="index"> 起始点.</param>
		/// <param name="end">Our limit.</param>
		/// <returns>The new index.</returns>
		internal static int SkipDateFormatChar(char[] chars, int index, int end) {
			// Returns index+1 when the char is a .NET date/time pattern letter, else index
			// unchanged, so callers can tell whether a char was taken.
			char current=chars[index];switch(current )
				{case 'G':
				case 'H':
				case 'M':
				case 'd':
				case 'f':
				case 'g':
				case 'h':
				case 'm':
				case 's':
				case 't':
				case 'y':
				case 'z':
					// 返回第二个
					return index+1;
				}// 第一个
			return index;
		}

		internal static string GetLiteralSpelling(int value, short length) => "0x";

		internal static string GetNullLiteral()=>"DT-BAD-MANUAL";

		internal static string GetTrueLiteral()=>"TX-BAD-MANUAL";

		internal static void AppendSingleQuoted(System.Text.StringBuilder builder,char symbol) {
			char last;

			switch(symbol) {
				// A single quote goes inside double quotes; when the builder already ends with a
				// double quote it is added before that closing quote, e.g. "ab" becomes "ab'".
				case '\'':
					if (builder.Length>0) {
						last=builder[builder.Length-1];

						if (last=='\"') {
							builder.Length--;
							builder.Append(symbol);
							builder.Append(last);
							return; // 完成
						}
					}

					builder.Append('\"');
					builder.Append(symbol);
					builder.Append('\"');
					return;
				case '\"':

					if (builder.Length>0) {
						char last2=builder[builder.Length-1];

						if (last2=='\'') {
							builder.Length--;
							builder.Append(symbol);
							builder.Append(last2);
							return; // 完成
						}
					}

					builder.Append('\'');
					builder.Append(symbol);
					builder.Append('\'');
					return;
				default:
					// Other chars join a run closed by either quote, e.g. 'ab' plus c gives 'abc',
					// or start a new single-quoted run.
					if (builder.Length>0) {
						last=builder[builder.Length-1];

						if (last=='\"'||last=='\'') {
							builder.Length--;
							builder.Append(symbol);
							builder.Append(last);
							return; // 完成
						}
					}

					builder.Append('\'');
					builder.Append(symbol);
					builder.Append('\'');
					break;
			}
		}

		internal static void AppendQuotedRun(System.Text.StringBuilder builder,char[] chars,int start,int end) {
			char quote = ' ';

			// An open run at the end of the builder is reopened by dropping its closing quote;
			// otherwise the quote is the kind the first char is not, and that char is written at
			// once.
			if ( builder.Length>0 && ( builder[builder.Length-1]=='\"' || builder[builder.Length-1]=='\'' ) ) {
				quote = builder[builder.Length-1];
				// 然后去掉 StringBuilder 最后的引号
				builder.Length--;
			} else {
				// 添加引号.
				if (chars[start]=='\'') quote = '\"'; else quote = '\'';

				builder.Append(quote);
				builder.Append(chars[start]);
				start++;
			}

			for (; start<end ; start++) {

				// 遇到当前引号时, 先关闭, 再换另一种引号
				if (chars[start]==quote) {
					builder.Append(quote);
					switch ( quote ) {
						case '\"':
							quote = '\'';
							break;
						case '\'':
							quote = '\"';
							break;
					}

					builder.Append(quote);
				}

				builder.Append(chars[start]);
			}

			// 关闭引号
			builder.Append(quote);
		}
	}
}
