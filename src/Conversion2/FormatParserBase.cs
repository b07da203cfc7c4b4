/*
 * Base for format-section parsers that turn a pattern into a formatter writing into one reused
 * Masking.MaskBuffer. The constructor sets output and formatHost, then hands the pattern to the
 * subclass's ParseChars; when the pattern is null, the host's Text is used instead. Format on an
 * object finds the value's TypeCode and calls the TypeCode overload. That overload resets the
 * buffer, passes error literals through as text and otherwise applies the host's current color;
 * subclasses override it to add content. The static scanners walk pattern characters, treating
 * quoted runs, bracket tags and the two-character escapes started by '\', '*' or '_' as single
 * units.
 */
using System;
using System.Text;

namespace Conversion2
{
    /// <summary>
    /// 格式段解析和格式化的抽象基类。
    /// </summary>
    internal abstract class FormatParserBase : bvg.IFormatBranch
    {
        // 获得格式段的类型。
        public abstract fe.FormatKind GetPartKind();

        // 字符串初始化。
        protected abstract void ParseChars(char[] chars, int start, int length);

        // 颜色标记解析器
        protected ColorMarkup.ColorTagParser formatHost;

        // 数据包
        protected Masking.MaskBuffer output;

        /// <summary>
        /// 构造方法
        /// </summary>
        /// <param name="host">颜色标记解析器</param>
        /// <param name="pattern">字符串</param>
        internal FormatParserBase(ColorMarkup.ColorTagParser host, string pattern)
        {
            //
            // 私有成员初始化
            //
            this.output = new Masking.MaskBuffer();
            //
            // 参数初始化
            //
            this.formatHost = host;
            // A null pattern makes the parser read its pattern text from the host instead.
            if (pattern == null)
            {
                pattern = host.Text;
            }
            char[] chars = pattern.ToCharArray();
            // ParseChars is dispatched to the subclass from this constructor, so it runs before
            // any derived constructor body. Overrides can rely on output and formatHost, set just
            // above, but not on fields a subclass assigns in its own constructor.
            this.ParseChars(chars, 0, chars.Length);
        }

        /// <summary>
        /// 格式化数值并以数据包的形式返回
        /// </summary>
        /// <param name="context">格式化的上下文信息</param>
        /// <param name="value">数据对象</param>
        /// <returns>数据包</returns>
        public virtual Masking.MaskBuffer Format(Options5.PlaceholderOptions context, object value)
        {
            // value must be non-null because its runtime type supplies the TypeCode. A boxed
            // double, for example, takes the TypeCode.Double path of the overload below.
            return this.Format(context, Type.GetTypeCode(value.GetType()), value);
        }

        /// <summary>
        /// Forwards to the virtual object overload, so a subclass override of Format also governs
        /// this entry.
        /// </summary>
        public Masking.MaskBuffer FormatObject(Options5.PlaceholderOptions context, object value)
        {
            return this.Format(context, value);
        }

        /// <summary>
        /// 格式化数值并以数据包的形式返回
        /// </summary>
        /// <param name="context">格式化的上下文信息</param>
        /// <param name="typeCode">数据对象的类型代码</param>
        /// <param name="value">数据对象</param>
        /// <returns>数据包</returns>
        public virtual Masking.MaskBuffer Format(Options5.PlaceholderOptions context, TypeCode typeCode, object value)
        {
            // Every call returns the same buffer. It is reset first, and a result a caller still
            // holds is overwritten by the next call.
            this.output.Reset();
            // The string cast is reached only when typeCode is String, because && short-circuits.
            // An error literal is returned as plain text with no color applied.
            if (typeCode == TypeCode.String && DateSerialization.DateConverter.IsErrorLiteral((string)value))
            {
                this.output.SetContent(fe.FormatKind.Text, value.ToString());
                return this.output;
            }
            // Color is set only when the host holds a non-empty current color.
            if (!Drawing.ColorHelper.IsEmpty(this.formatHost.CurrentColor))
            {
                this.output.SetColor(this.formatHost.CurrentColor);
            }
            return this.output;
        }

        /// <summary>
        /// 将数据对象作为文本写入数据包，布尔值转化为对应的文本
        /// </summary>
        /// <param name="value">数据对象</param>
        /// <param name="typeCode">数据对象的类型代码</param>
        /// <param name="target">数据包</param>
        protected void AppendValue(object value, TypeCode typeCode, Masking.MaskBuffer target)
        {
            if (typeCode == TypeCode.Boolean)
            {
                // A boolean becomes one of two strings from Config2.FeatureFlags.atbh, picked by
                // its value. Any other value uses ToString, so value must be non-null.
                target.SetContent(fe.FormatKind.Text, (bool) value ? Config2.FeatureFlags.atbh(152660) : Config2.FeatureFlags.atbh(152646));
            }
            else
            {
                target.SetContent(fe.FormatKind.Text, value.ToString());
            }
        }

        /// <summary>
        /// 将日期序列号转化为日期
        /// </summary>
        /// <param name="serial">日期序列号</param>
        /// <returns>日期</returns>
        protected DateTime ToDateTime(double serial)
        {
            // Both date helpers pass the host palette's IsEnabled result as the conversion flag. A
            // serial turned into a date and back therefore uses the same flag each way.
            return DateSerialization.DateConverter.FromSerial(serial, this.formatHost.Palette.IsEnabled());
        }

        /// <summary>
        /// 将日期转化为日期序列号
        /// </summary>
        /// <param name="date">日期</param>
        /// <returns>日期序列号</returns>
        protected double ToSerial(DateTime date)
        {
            return DateSerialization.DateConverter.ToSerial(date, this.formatHost.Palette.IsEnabled());
        }

        /// <summary>
        /// 将源数据包的标记追加到目标数据包的标记中
        /// </summary>
        /// <param name="target">目标数据包</param>
        /// <param name="source">源数据包</param>
        /// <param name="offset">偏移量</param>
        protected void AppendOutput(Masking.MaskBuffer target, Masking.MaskBuffer source, int offset)
        {
            // Nothing is appended unless atbg(4212) is true and the source has flags. In that case
            // the target's flag array is replaced by one holding its existing flags followed by
            // the source's.
            if (Config2.FeatureFlags.atbg(4212))
            {
                int count = source.FlagCount();
                if (count > 0)
                {
                    int existing = target.FlagCount();
                    int[] flags = new int[existing + count];
                    if (existing > 0)
                    {
                        Array.Copy(target.Flags(), flags, existing);
                    }
                    target.SetFlags(flags);
                    Array.Copy(source.Flags(), 0, flags, existing, count);
                    for (int i = 0; i < count; i++)
                    {
                        // Each copied flag's shift is moved by offset. With 2 existing target
                        // flags, source shifts 0, 1 and 4, and offset 5, target positions 2, 3 and
                        // 4 get shifts 5, 6 and 9.
                        target.SetShift(existing + i, offset + source.GetShift(i));
                    }
                }
            }
        }

        /// <summary>
        /// 读取一个字符串
        /// </summary>
        /// <param name="chars">当前场景下的字符串</param>
        /// <param name="index">需要分析的第一个字符的位置</param>
        /// <param name="length">当前场景下字符串的总长度</param>
        /// <param name="builder">读取字符串的对象</param>
        /// <returns>分析后返回的第一个字符的位置</returns>
        protected virtual int ReadLiteral(char[] chars, int index, int length, StringBuilder builder)
        {
            // When atbg(4216) is true, the character is skipped without writing anything to
            // builder.
            if (Config2.FeatureFlags.atbg(4216))
            {
                return index + 1;
            }
            switch (chars[index])
            {
                // A quoted run goes to AppendQuotedRun without its quotes, and the index moves
                // past the closing quote. For "ab"c at 0, the call receives 1 and 3 and 4 is
                // returned. An unterminated run ends at length.
                case '"':
                {
                    index++;
                    int start = index;
                    while (index < length && chars[index] != '"')
                    {
                        index++;
                    }
                    Formatting5.FormatUtil.AppendQuotedRun(builder, chars, start, index);
                    return (index < length) ? index + 1 : index;
                }
                case '[':
                    // A bracket tag is parsed by the host color parser, which returns the index
                    // after the tag.
                    return this.formatHost.ParseColorTag(chars, index, length, builder, true);
                case '\\':
                    // A backslash appends the next character single-quoted. A backslash at the end
                    // appends nothing and returns length.
                    index++;
                    if (index < length)
                    {
                        Formatting5.FormatUtil.AppendSingleQuoted(builder, chars[index]);
                        index++;
                    }
                    return index;
                default:
                    // Any other character, including '*' and '_', is appended single-quoted on its
                    // own.
                    Formatting5.FormatUtil.AppendSingleQuoted(builder, chars[index]);
                    return index + 1;
            }
        }

        /// <summary>
        /// 读取一个字符串
        /// </summary>
        /// <param name="chars">当前场景下的字符串</param>
        /// <param name="index">需要分析的第一个字符的位置</param>
        /// <param name="length">当前场景下字符串的总长度</param>
        /// <param name="builder">读取字符串的对象</param>
        /// <returns>分析后返回的第一个字符的位置</returns>
        protected virtual int ReadSegment(char[] chars, int index, int length, StringBuilder builder)
        {
            // Unlike ReadLiteral, the default copies pattern syntax verbatim through SkipToken,
            // quotes and brackets included.
            return FormatParserBase.SkipToken(chars, index, length, builder);
        }

        /// <summary>
        /// 读取一个字符串
        /// </summary>
        /// <param name="chars">当前场景下的字符串</param>
        /// <param name="index">需要分析的第一个字符的位置</param>
        /// <param name="length">当前场景下字符串的总长度</param>
        /// <param name="builder">读取字符串的对象</param>
        /// <returns>分析后返回的第一个字符的位置</returns>
        internal static int SkipToken(char[] chars, int index, int length, StringBuilder builder)
        {
            // When atbg(4220) is true, the index is returned unchanged and nothing is appended.
            if (Config2.FeatureFlags.atbg(4220))
            {
                return index;
            }
            switch (chars[index])
            {
                case '"':
                {
                    // A quoted run is copied with both quotes. For "x"y at 0, the builder gets "x"
                    // and 3 is returned. Without a closing quote, everything up to length is
                    // copied.
                    builder.Append('"');
                    index++;
                    while (index < length)
                    {
                        builder.Append(chars[index]);
                        if (chars[index] == '"')
                        {
                            index++;
                            break;
                        }
                        index++;
                    }
                    break;
                }
                case '*':
                {
                    // '*', '\' and '_' each copy themselves plus the following character. At the
                    // end of the input, only the prefix is copied.
                    builder.Append(chars[index]);
                    index++;
                    if (index < length)
                    {
                        builder.Append(chars[index]);
                        index++;
                        return index;
                    }
                    break;
                }
                case '[':
                {
                    // A bracket tag is copied through its closing ']', or up to length if none
                    // follows.
                    builder.Append('[');
                    index++;
                    while (index < length)
                    {
                        builder.Append(chars[index]);
                        if (chars[index] == ']')
                        {
                            index++;
                            break;
                        }
                        index++;
                    }
                    break;
                }
                case '\\':
                {
                    builder.Append('\\');
                    index++;
                    if (index < length)
                    {
                        builder.Append(chars[index]);
                        index++;
                        return index;
                    }
                    break;
                }
                case '_':
                    builder.Append(chars[index]);
                    index++;
                    if (index < length)
                    {
                        builder.Append(chars[index]);
                        index++;
                        return index;
                    }
                    break;
                case ']':
                case '^':
                default:
                    // ']', '^' and any other character are copied alone, so a stray ']' does not
                    // open a tag.
                    builder.Append(chars[index]);
                    index++;
                    return index;
            }
            return index;
        }

        /// <summary>
        /// 跳过字符串中双引号，中括号元素和反斜杠处理的字符
        /// </summary>
        /// <param name="chars">当前场景下的字符串</param>
        /// <param name="index">需要分析的第一个字符的位置</param>
        /// <param name="length">当前场景下字符串的总长度</param>
        /// <returns>分析后返回的第一个字符的位置</returns>
        internal static int SkipSegment(char[] chars, int index, int length)
        {
            // Uses the same units as SkipToken but copies nothing. When atbg(4224) is false, the
            // returned index lies past the quoted run, bracket tag, escape pair or single
            // character at index.
            if (Config2.FeatureFlags.atbg(4224))
            {
                return index;
            }
            switch (chars[index])
            {
                case '"':
                {
                    index++;
                    while (index < length && chars[index] != '"')
                    {
                        index++;
                    }
                    index++;
                    break;
                }
                case '[':
                {
                    index++;
                    while (index < length && chars[index] != ']')
                    {
                        index++;
                    }
                    index++;
                    break;
                }
                case '*':
                case '\\':
                case '_':
                    index++;
                    if (index < length)
                    {
                        index++;
                    }
                    break;
                default:
                    index++;
                    break;
            }
            return index;
        }

        /// <summary>
        /// 替换引号之外与指定字符相同的字符
        /// </summary>
        /// <param name="chars">当前场景下的字符串</param>
        /// <param name="index">需要分析的第一个字符的位置</param>
        /// <param name="length">当前场景下字符串的总长度</param>
        /// <param name="find">需要替换的字符</param>
        /// <param name="replacement">替换为的字符</param>
        /// <returns>是否进行了替换</returns>
        internal static bool ReplaceUnquoted(char[] chars, int index, int length, char find, char replacement)
        {
            bool replaced = false;
            if (Config2.FeatureFlags.atbg(4228))
            {
                // When atbg(4228) is true, the character at index is tested and replaced
                // regardless of quoting, and scanning starts one position later.
                if (chars[index] == find)
                {
                    replaced = true;
                    chars[index] = replacement;
                }
                index++;
            }
            // Quoted runs and the character after '*', '\' or '_' are never replaced, and those
            // syntax characters themselves are never compared with find. Brackets get no special
            // treatment, so text inside [] is replaced.
            while (index < length)
            {
                char c = chars[index];
                switch (c)
                {
                    case '"':
                    {
                        index++;
                        while (index < length && chars[index] != '"')
                        {
                            index++;
                        }
                        index++;
                        continue;
                    }
                    case '*':
                    case '\\':
                    case '_':
                        index++;
                        if (index < length)
                        {
                            index++;
                        }
                        continue;
                }
                // For 0.0"."\. with find '.' and replacement ',', only position 1 changes, giving
                // 0,0"."\. and a result of true.
                if (c == find)
                {
                    replaced = true;
                    chars[index] = replacement;
                }
                index++;
            }
            return replaced;
        }
    }
}
