using System;
using System.Globalization;
using System.Text;

namespace ahw
{
	/// <summary>
	/// Base of the numeric format sections (scientific, percent, rounding, exponent, fraction).
	/// It turns the value into a double, applies the section's scale (percent, thousands) and
	/// rounding, and hands the number to the section's writer. qha holds what parsing found: the
	/// position of the decimal point, the number of decimals, grouping and the scale.
	/// The subclasses override the three steps under different names (parse: ParseFormat,
	/// ParsePattern or Parse; round: Scale, RoundValue or RoundSignificant; write: FormatNumber,
	/// FormatValue or Write), so each name here forwards to the next one until one is overridden.
	/// </summary>
	internal abstract class FormatterBase : Conversion2.FormatParserBase
	{
		/// <summary>
		/// Filled while the section is parsed, which happens inside the base constructor; the
		/// initializer runs before that.
		/// </summary>
		protected Display.DisplayOptions2 qha = new Display.DisplayOptions2();

		private fe.FormatKind partKind = fe.FormatKind.NUMBER;

		internal FormatterBase(ColorMarkup.ColorTagParser host, string pattern) : base(host, pattern)
		{
		}

		public override fe.FormatKind GetPartKind()
		{
			return this.partKind;
		}

		protected override void ParseChars(char[] chars, int start, int end)
		{
			this.ParseFormat(chars, start, end);
		}

		protected virtual void ParseFormat(char[] chars, int start, int end)
		{
			this.ParsePattern(chars, start, end);
		}

		protected virtual void ParsePattern(char[] chars, int start, int end)
		{
			this.Parse(chars, start, end);
		}

		/// <summary>
		/// Without an override the section is only scanned, which fills qha.
		/// </summary>
		protected virtual void Parse(char[] chars, int start, int end)
		{
			this.TranslatePattern(chars, start, end, new StringBuilder(end - start));
		}

		/// <summary>
		/// Translates the section into a .NET custom numeric format in buffer, one token at a time
		/// through ParseExponent.
		/// </summary>
		protected void TranslatePattern(char[] chars, int start, int end, StringBuilder buffer)
		{
			while (start < end)
			{
				if (chars[start] == 'E' || chars[start] == 'e')
					this.partKind = fe.FormatKind.SCIENTIFIC;
				start = this.ParseExponent(chars, start, end, buffer);
			}
		}

		/// <summary>
		/// Translates one token and returns the index after it. Digit placeholders after the
		/// decimal point are counted as decimals; '?' becomes '#'; '_' leaves a space for the
		/// character after it and '*' (repeat) is dropped; anything else is written as literal
		/// text.
		/// </summary>
		protected virtual int ParseExponent(char[] chars, int index, int end, StringBuilder buffer)
		{
			char c = chars[index];
			switch (c)
			{
				case '0':
				case '#':
				case '?':
					buffer.Append(c == '?' ? '#' : c);
					if (this.qha.StartIndex() >= 0)
						this.qha.SetLevel(this.qha.Level() + 1);
					return index + 1;
				case '.':
					if (this.qha.StartIndex() < 0)
					{
						this.qha.SetStartIndex(buffer.Length);
						buffer.Append('.');
						return index + 1;
					}
					return this.ReadLiteral(chars, index, end, buffer);
				case ',':
					buffer.Append(',');
					if (this.qha.StartIndex() < 0 && index + 1 < end && (chars[index + 1] == '0' || chars[index + 1] == '#' || chars[index + 1] == '?'))
						this.qha.SetUseGrouping(true);
					return index + 1;
				case '%':
					// .NET multiplies by 100 for the sign itself.
					buffer.Append('%');
					this.partKind = fe.FormatKind.PERCENT;
					return index + 1;
				case '_':
					buffer.Append(' ');
					return Math.Min(index + 2, end);
				case '*':
					return Math.Min(index + 2, end);
				default:
					return this.ReadLiteral(chars, index, end, buffer);
			}
		}

		/// <summary>
		/// Normalizes the section into builder before it is tokenized: an unquoted '%' multiplies
		/// the scale by 100 and stays as an escaped literal, and commas right after the last digit
		/// placeholder of the integer part divide the scale by 1000 each and are dropped. A comma
		/// between digit placeholders turns grouping on. Quoted text and escaped characters are
		/// copied unchanged.
		/// </summary>
		protected void NormalizePattern(char[] pattern, int start, int end, StringBuilder builder)
		{
			bool afterPoint = false;
			while (start < end)
			{
				char c = pattern[start];
				switch (c)
				{
					case '"':
					{
						int close = start + 1;
						while (close < end && pattern[close] != '"')
							close++;
						if (close < end)
							close++;
						builder.Append(pattern, start, close - start);
						start = close;
						continue;
					}
					case '\\':
					case '_':
					case '*':
						builder.Append(pattern, start, Math.Min(2, end - start));
						start += 2;
						continue;
					case '[':
					{
						int close = start + 1;
						while (close < end && pattern[close] != ']')
							close++;
						if (close < end)
							close++;
						builder.Append(pattern, start, close - start);
						start = close;
						continue;
					}
					case '%':
						this.qha.SetScale(this.qha.Scale() * 100d);
						this.partKind = fe.FormatKind.PERCENT;
						builder.Append('\\').Append('%');
						start++;
						continue;
					case '.':
						afterPoint = true;
						break;
					case ',':
					{
						int next = start + 1;
						while (next < end && pattern[next] == ',')
							next++;
						bool digitFollows = next < end && (pattern[next] == '0' || pattern[next] == '#' || pattern[next] == '?');
						if (!afterPoint && !digitFollows)
						{
							for (int i = start; i < next; i++)
								this.qha.SetScale(this.qha.Scale() / 1000d);
							start = next;
							continue;
						}
						if (!afterPoint && digitFollows)
							this.qha.SetUseGrouping(true);
						break;
					}
				}
				builder.Append(c);
				start++;
			}
		}

		/// <summary>
		/// The value as this section shows it: scaled, then rounded.
		/// </summary>
		internal double ScaleAndRound(double value)
		{
			return this.Scale(value * this.qha.Scale());
		}

		protected virtual double Scale(double value)
		{
			return this.RoundValue(value);
		}

		protected virtual double RoundValue(double value)
		{
			return this.RoundSignificant(value);
		}

		protected virtual double RoundSignificant(double value)
		{
			return value;
		}

		internal virtual void FormatNumber(Options5.PlaceholderOptions options, double value, Masking.MaskBuffer result)
		{
			this.FormatValue(options, value, result);
		}

		internal virtual void FormatValue(Options5.PlaceholderOptions options, double value, Masking.MaskBuffer result)
		{
			this.Write(options, value, result);
		}

		/// <summary>
		/// Without an override the number is written in the invariant general format.
		/// </summary>
		internal virtual void Write(Options5.PlaceholderOptions options, double value, Masking.MaskBuffer result)
		{
			result.SetContent(fe.FormatKind.NUMBER, value.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Numbers (and dates, as serials) are scaled, rounded and written; text and booleans are
		/// written as they are. The base call resets the buffer and takes care of error literals
		/// and the color.
		/// </summary>
		public override Masking.MaskBuffer Format(Options5.PlaceholderOptions context, TypeCode typeCode, object value)
		{
			Masking.MaskBuffer result = base.Format(context, typeCode, value);
			if (result.Mode() != fe.FormatKind.None)
				return result;
			double number;
			switch (typeCode)
			{
				case TypeCode.String:
				case TypeCode.Boolean:
				case TypeCode.Char:
					this.AppendValue(value, typeCode, result);
					return result;
				case TypeCode.DateTime:
					number = this.ToSerial((DateTime)value);
					break;
				case TypeCode.Empty:
				case TypeCode.DBNull:
					number = 0d;
					break;
				default:
					number = Convert.ToDouble(value, CultureInfo.InvariantCulture);
					break;
			}
			this.FormatNumber(context, this.ScaleAndRound(number), result);
			return result;
		}
	}
}
