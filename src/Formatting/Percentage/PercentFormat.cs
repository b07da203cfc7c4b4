/*
 * Rounds values away from zero to the precision from qha.Level(), marks where the decimal
 * separator falls in the formatted digits, and commits each parsed pattern segment according to
 * whether it holds a point.
 */
namespace Formatting.Percentage
{
	/// <summary>
	/// 百分比格式.
	/// </summary>
	internal class PercentFormat : Engines.NumericPatternFormatter
	{
		
		
		internal PercentFormat(ColorMarkup.ColorTagParser host,string pattern):base(host,pattern) {
		}

		protected override double Scale(double value)
		{
			if (value == 0) return 0;
			return Numerics2.DoubleUtil.RoundAwayFromZero(value, qha.Level());
		}

		/// <summary>
		/// 标记小数点的位置.
		/// </summary>
		protected override char[] InsertSeparators(char[] chars,int[] starts,int[] lengths) {
			int p=0;
			for (;p<chars.Length;p++)
				if (chars[p]==DecimalSeparator()) break;
			
			// Only the first separator is recorded, as entry 1; the chars are returned unchanged.
			if ( p!=chars.Length) {
				starts[1]=p;
				lengths[1]=1;
			}

			return chars;
		}

		/// <summary>
		/// 解析格式片段
		/// </summary>
		protected override void AppendSegment(char[] chars,int start,int end,Buffering2.TextRunBuffer buffer) {

			// StartIndex is cleared first, so a value still below zero after the tokens are read
			// is taken as 'no decimal point'.
			qha.SetStartIndex ( -1);

			for (; start<end; start = ParseToken (chars, start, end,buffer));

			if (qha.StartIndex()<0) { // 没小数点
				buffer.CommitBlock(true,buffer.OutputBuffer().Length);  
			} else {
				buffer.CommitBlock(false,qha.StartIndex()+1);
			}
		}
	}
}
