/*
 * Formats a value by splicing it between literal text sections taken from a pattern, where each
 * '@' marks a place for the value. ParseChars splits the pattern once into sections plus flag
 * records, each a '*' or '_' with the char after it, its section and its offset. FormatInternal
 * then picks a path by the value's type code. Text values are copied into every '@' slot by
 * FormatText and CopySection, which share writePos and flagIndex, reset at the start of each call.
 * Numbers print only the first section with a sign when there is no '@', and otherwise use the
 * palette's general format.
 */
using System;
using System.Collections;

namespace Formatting.Composite
{
	/// <summary>
	/// 由多个文字节组成的格式, 节之间用 '@' 分隔, 值插入到节之间.
	/// </summary>
	internal class CompositeFormat : Conversion2.FormatParserBase
	{
		/// <summary>
		/// One entry per '@'-separated section, so a pattern with n '@' gives n+1 entries; an empty
		/// section is null, not an empty array.
		/// </summary>
		private char[][] sections; // 原文
		/// <summary>
		/// Sum of the non-null section lengths, e.g. 'a@bc' gives 3.
		/// </summary>
		private int literalLength;	// 总长度
		/// <summary>
		/// flagSections, flagOffsets and flags are parallel and in pattern order, so section
		/// numbers never decrease; all stay null when the pattern has no flag.
		/// </summary>
		private int[] flagSections;
		private int[] flagOffsets; // 偏移值
		private int[] flags;
		/// <summary>
		/// Output position and next flag to place, shared by FormatText and CopySection during one
		/// call.
		/// </summary>
		private int writePos;
		private int flagIndex;

		internal CompositeFormat(ColorMarkup.ColorTagParser host, string pattern):base(host,pattern)  {
		}

		internal int[] GetArgOffsets()=>flags;

		internal int GetLiteralLength()=>literalLength;

		internal bool IsSingleSegment()=>(sections.Length<2); // 只有1节

		protected override void ParseChars(char[] chars,int start,int end) {
			// 保存各节的ArrayList
			ArrayList alist = new ArrayList(3);

			ArrayList flagSectionList=null, flagOffsetList=null, flagList=null;

			// 添加一个字符一次
			System.Text.StringBuilder buffer = new System.Text.StringBuilder(end-start);

			while (start < end) {

				switch ( (chars[start]) ) {

					// Copies quoted chars verbatim; the closing quote is passed over by the
					// start++ at the loop end, and an unclosed quote takes the rest of the
					// pattern.
					case '\"': // 引号中的文字.
						start++;
						while (start<end) {
							if (chars[start]=='\"') break;

							buffer.Append(chars[start]);
							start++;
						}
						break;
					case '[': // 颜色标记.
						// ParseColorTag returns the index after the tag, so continue skips the
						// shared increment.
						start = formatHost.ParseColorTag(chars,start,end,null,true);
						continue;
					case '\\':
						start++;
						// A trailing backslash with nothing after it is dropped.
						if (start >= end) break;
						buffer.Append(chars[start]);
						break;
					case '@':
						// 结束当前节
						if ( buffer.Length>0 ) {
							alist.Add(buffer.ToString());
							buffer.Length=0;
						} else {
							alist.Add(null);
						}
						break;
					case '*':
					case '_':

						// A flag char at the very end has no partner and is dropped; otherwise the
						// flag is tied to the current section (alist.Count) and its offset in it,
						// and the partner char is consumed, not copied to the text.
						if (start+1>=end) break;

						if (flagSectionList==null) {
							flagSectionList = new ArrayList(3);
							flagOffsetList = new ArrayList(3);
							flagList = new ArrayList(3);
						}

						flagSectionList.Add(alist.Count);
						flagOffsetList.Add(buffer.Length);

						flagList.Add( Masking.MaskBuffer.MakeFlag(chars[start]=='*', buffer.Length, chars[start+1]) );

						start++;
						break;
					default:
						buffer.Append(chars[start]);
						break;
				}

				start++;
			}

			// The last section is always added, so the count is one more than the number of '@'.
			if (buffer.Length>0) alist.Add(buffer.ToString());
			else alist.Add(null);

			// 现在设置数值
			sections = new char[alist.Count][];

			literalLength = 0;
			for (int i=0;i<sections.Length;i++) {

				Object o = alist[i];
				if (o==null) continue;

				sections[i]=((String)o).ToCharArray();
				literalLength+=sections[i].Length;
			}

			if (flagList!=null) {
				flags = new int[ flagList.Count ];
				flagSections = new int[ flags.Length ];
				flagOffsets = new int[ flags.Length ];

				for (int i=0;i<flags.Length;i++) {
					flagSections[i] = (int)flagSectionList[i];
					flagOffsets[i] = (int)flagOffsetList[i];
					flags[i] = (int)flagList[i];
				}
			}
		}

		public override Masking.MaskBuffer Format(Options5.PlaceholderOptions options,TypeCode typeCode,Object value) => FormatInternal(options, typeCode, value, false);

		/// <summary>
		/// 按值的类型格式化; <paramref name="sectionOnly"/> 为 true 时只输出节文字.
		/// </summary>
		internal Masking.MaskBuffer FormatInternal(Options5.PlaceholderOptions options,TypeCode typeCode,Object value,bool sectionOnly) {
			// A non-EMPTY result from the base is returned as is.
			Masking.MaskBuffer eval = base.Format (options,typeCode,value);
			if (eval.Mode()!=fe.FormatKind.EMPTY) return eval;

			switch (typeCode) {
				case TypeCode.Int32: FormatNumber(options,(double)((int)value),eval, sectionOnly); break;
				case TypeCode.Double: FormatNumber(options,(double)value,eval, sectionOnly); break;

				case TypeCode.DateTime:

					FormatNumber(options,ToSerial((DateTime)value),eval, sectionOnly);
					break;

				// Decimal and any other type use their ToString text; Boolean text is upper-cased,
				// e.g. 'TRUE'.
				case TypeCode.Decimal:
				default:
					FormatText(options,value.ToString(),eval, sectionOnly); 
					break;

				case TypeCode.Boolean:
					FormatText(options,value.ToString().ToUpper(),eval, sectionOnly); 
					break;
			}

			return eval;
		}

		private void FormatNumber(Options5.PlaceholderOptions options,double number,Masking.MaskBuffer result,bool sectionOnly) {
			// Without '@' only the single section is shown, with '-' for negatives; with '@' the
			// sections are dropped and the palette's general format gives the text, or an empty
			// string when only sections are wanted.
			if (IsSingleSegment()) { 
				WriteSign(result,(number<0)); 
				return; 
			}
			
			SetPlainText(result, sectionOnly ? "":formatHost.Palette.GetGeneralFormat().Format(options,TypeCode.Double,number).Text()); 
		}

		private void FormatText(Options5.PlaceholderOptions options,string text,Masking.MaskBuffer result,bool sectionOnly) {
			if (IsSingleSegment()) {
				if (sectionOnly) {
					WriteSign(result, false);
					return;
				}

				SetPlainText(result, text);
				return;
			}

			if (flags!=null) result.SetFlags(flags);

			char[] chars = text.ToCharArray();

			// 创建一片文字
			char[] ch = new char[literalLength+chars.Length*(sections.Length-1)];

			// The buffer holds all literals plus one copy of the value per '@', e.g. 'a@b@c' with
			// 'xy' needs 3 + 2*2 = 7 chars, giving 'axybxyc'.
			writePos=0;
			flagIndex=0;

			CopySection(ch, 0, result);

			for (int i=1;i<sections.Length;i++) {

				// 先插入值
				Array.Copy(chars, 0, ch, writePos, chars.Length);
				writePos+=chars.Length;

				CopySection(ch,i,result);
			}

			result.SetCharsContent(fe.FormatKind.STRING,ch);
		}

		private void SetPlainText(Masking.MaskBuffer result,string text) {
			// Flags and color are cleared so nothing from the pattern applies to the replacement
			// text.
			result.SetFlags(null);
			result.SetColor(System.Drawing.Color.Empty);
			result.SetContent(fe.FormatKind.STRING,text);
		}

		private void WriteSign(Masking.MaskBuffer result,bool negative) {
			if (flags!=null) {
				result.SetFlags(flags);

				// A prepended '-' moves every flag one place right.
				for (int i=0;i<flags.Length;i++) result.SetShift(i, negative ? 1+flagOffsets[i]:flagOffsets[i]);
			}

			char[] cha;
			// 设置数值
			if (negative) {
				if (sections[0] == null) {
					char[] array= new char[1];
					array[0]='-';
					cha = array;
				} else {
					cha=new char[sections[0].Length+1];
					Array.Copy(sections[0], 0, cha, 1, sections[0].Length);
					cha[0]='-';
				}
			} else {
				if (sections[0] == null) cha = new char[0];
				else cha = sections[0];
			}

			result.SetCharsContent(fe.FormatKind.STRING,cha);
		}

		private void CopySection(char[] target,int sectionIndex,Masking.MaskBuffer result) {
			// Places this section's flags at writePos plus their offset; the loop stops at the
			// first flag of a later section, which works because flags are stored in section
			// order.
			if (flags!=null) for (; flagIndex<flagSections.Length; flagIndex++) {
				if (flagSections[flagIndex]!=sectionIndex) break;

				result.SetShift(flagIndex, writePos+flagOffsets[flagIndex]);
			}

			char[] sec = sections[sectionIndex];
			if (sec != null) {
				Array.Copy(sec, 0, target, writePos, sec.Length);
				writePos+= sec.Length;
			}
		}

		public override fe.FormatKind GetPartKind()=>fe.FormatKind.STRING;
	}
}
