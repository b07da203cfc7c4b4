/*
 * Recognizes one color-markup tag at a time in a character array, starting from the index of the
 * tag's first character, and returns the index just past the tag's closing ']'. ParseColorTag
 * accepts English color names, numbered ColorNN tags resolved through the palette, a few CJK color
 * tags, and $ field tags. A matched color is kept in CurrentColor, and a field's hex code is kept
 * in ColorCode. Both persist across calls until a later tag overwrites them, so a caller reads
 * them after each call. Field names go to the caller's StringBuilder through AppendField, and any
 * tag that fails to match is skipped up to its ']' by SkipPastTag.
 */
using System.Globalization;
using System.Text;

using System.Drawing;

namespace ColorMarkup
{
    class ColorTagParser
    {
        public ColorTagParser()
        {
            // CurrentColor reads Color.Empty until some call matches a color tag; skipped tags and
            // $ tags never reset it.
            this.currentColor = Color.Empty;
        }

        string text = null;
        /// <summary>
        /// Stored and returned as given; ParseColorTag works on the array passed to it and does not
        /// read this property.
        /// </summary>
        internal string Text
        {
            get
            {
                return this.text;
            }
            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Consulted only by the ColorNN branch, where its Context() result decides which color
        /// table maps the number.
        /// </summary>
        Formatting4.LocaleFormatter palette = null;
        /// <summary>
        /// The same as Palette.
        /// </summary>
        internal Formatting4.LocaleFormatter GetPalette()
        {
            return this.palette;
        }

        internal Formatting4.LocaleFormatter Palette
        {
            get
            {
                return this.palette;
            }
            set
            {
                this.palette = value;
            }
        }

        /// <summary>
        /// Overwritten by each matched color tag and left as is by every other outcome.
        /// </summary>
        Color currentColor = Color.Empty;
        internal Color CurrentColor
        {
            get
            {
                return this.currentColor;
            }
        }

        /// <summary>
        /// Starts at zero and is set only from the code part of a $name-code] tag.
        /// </summary>
        short colorCode = 0;
        internal short ColorCode
        {
            get
            {
                return this.colorCode;
            }
        }


        /// <summary>
        /// chars[index] is the tag's first character and must lie before end, an exclusive bound;
        /// builder and escape matter only to the $ branch. Every name branch checks that the whole
        /// tag, closing ']' included, lies before end before reading it, so a tag cut short by end
        /// falls back to SkipPastTag.
        /// </summary>
        internal int ParseColorTag(char[] chars, int index, int end, StringBuilder builder, bool escape)
        {
            switch (chars[index])
            {
                case 'B':
                case 'b':
                    {
                        // Blue] and Black] both need index+4 in range; the extra character of
                        // Black] is checked in its own branch below.
                        if ((index + 4) >= end)
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        // index advances through the tag from here on, so a mismatch below skips
                        // to ']' from the advanced position.
                        index++;	//l
                        if (chars[index] != 'l' && chars[index] != 'L')
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        index++;
                        // index is now on the third letter: for "Blue]" starting at 0, index is 2,
                        // ']' sits at 4 and the call returns 5; for "Black]" it returns 6.
                        switch (chars[index])
                        {
                            case 'U':
                            case 'u':
                                {
                                    if ((index + 2) >= end
                                        || (chars[(index + 1)] != 'e' && chars[(index + 1)] != 'E')
                                        || chars[(index + 2)] != ']')
                                    {
                                        return SkipPastTag(chars, index, end);
                                    }
                                    this.currentColor = Color.Blue;
                                    return (index + 3);
                                }
                            case 'A':
                            case 'a':
                                {
                                    if ((index + 3) >= end
                                        || (chars[(index + 1)] != 'c' && chars[(index + 1)] != 'C')
                                        || (chars[(index + 2)] != 'k' && chars[(index + 2)] != 'K')
                                        || chars[(index + 3)] != ']')
                                    {
                                        return SkipPastTag(chars, index, end);
                                    }
                                    this.currentColor = Color.Black;
                                    return (index + 4);
                                }
                            default:
                                {
                                    return SkipPastTag(chars, index, end);
                                }
                        }	//switch
                    }
                case 'C':
                case 'c':
                    {
                        // index+4 is enough for Cyan]; Color needs more characters, which its own
                        // branch checks.
                        if ((index + 4) >= end)
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        switch (chars[(index + 1)])
                        {
                            case 'Y':
                            case 'y':
                                {
                                    if (chars[(index + 2)] != 'a' && chars[(index + 2)] != 'A'
                                        || (chars[(index + 3)] != 'n' && chars[(index + 3)] != 'N')
                                        || chars[(index + 4)] != ']')
                                    {
                                        return SkipPastTag(chars, index, end);
                                    }
                                    this.currentColor = Color.Cyan;
                                    return (index + 5);
                                }
                            case 'O':
                            case 'o':
                                {
                                    // The shortest form, Color plus one digit plus ']', ends at
                                    // index+6, which is also the farthest place the optional
                                    // second digit can sit, so this one check covers both digit
                                    // reads.
                                    if ((index + 6) >= end
                                        || (chars[(index + 2)] != 'l' && chars[(index + 2)] != 'L')
                                        || (chars[(index + 3)] != 'o' && chars[(index + 3)] != 'O')
                                        || (chars[(index + 4)] != 'r' && chars[(index + 4)] != 'R'))
                                    {
                                        return SkipPastTag(chars, index, end);
                                    }
                                    // index now points at the first digit.
                                    index += 5;	//color
                                    if (chars[index] < '0'
                                        || chars[index] > '9')
                                    {
                                        return SkipPastTag(chars, index, end);
                                    }
                                    // One or two decimal digits are read: for "Color12]" starting
                                    // at 0, colorNumber becomes 1 and then 12, index lands on ']'
                                    // at 7, and the call returns 8.
                                    int colorNumber = chars[index] - '0';
                                    index++;
                                    if (chars[index] >= '0'
                                        && chars[index] <= '9')
                                    {
                                        colorNumber = colorNumber * 10 + chars[index] - '0';
                                        index++;
                                    }
                                    // index < end guards the ']' read after a second digit. Only 1
                                    // to 56 are accepted, so Color0] or Color57] leave the color
                                    // unchanged and skip to the next ']'. Color123] fails too,
                                    // because its third digit is not ']'.
                                    if (index < end
                                        && chars[index] == ']'
                                        && colorNumber > 0
                                        && colorNumber < 57)
                                    {
                                        // When Context() yields an object, its GetColor maps the
                                        // number; otherwise the static IndexedPalette does.
                                        if (this.palette.Context() != null)
                                        {
                                            this.currentColor = this.palette.Context().GetColor(colorNumber);
                                        }
                                        else
                                        {
                                            this.currentColor = Drawing.Palettes.IndexedPalette.GetIndexedColor(colorNumber);
                                        }
                                        return (index + 1);
                                    }
                                    else
                                    {
                                        return SkipPastTag(chars, index, end);
                                    }
                                }
                            default:
                                {
                                    return SkipPastTag(chars, index, end);
                                }
                        }	//switch
                    }
                // This case and the single-letter cases after it match only the uppercase first
                // letter; their later letters accept either case.
                case 'G':
                    {
                        // The index+5 bound is tested first, so the ']' test at index+5 never
                        // reads past end; Green] returns index+6.
                        if ((index + 5) >= end
                            || chars[(index + 5)] != ']'
                            || (chars[(index + 1)] != 'r' && chars[(index + 1)] != 'R')
                            || (chars[(index + 2)] != 'e' && chars[(index + 2)] != 'E')
                            || (chars[(index + 3)] != 'e' && chars[(index + 3)] != 'E')
                            || (chars[(index + 4)] != 'n' && chars[(index + 4)] != 'N'))
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        this.currentColor = Color.Green;
                        return (index + 6);
                    }
                case 'R':
                    {
                        // Same pattern as Green: Red] spans four characters, so a match returns
                        // index+4.
                        if ((index + 3) >= end
                            || chars[(index + 3)] != ']'
                            || (chars[(index + 1)] != 'e' && chars[(index + 1)] != 'E')
                            || (chars[(index + 2)] != 'd' && chars[(index + 2)] != 'D'))
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        this.currentColor = Color.Red;
                        return (index + 4);
                    }
                case 'M':
                    {
                        if ((index + 7) >= end
                            || chars[(index + 7)] != ']'
                            || (chars[(index + 1)] != 'a' && chars[(index + 1)] != 'A')
                            || (chars[(index + 2)] != 'g' && chars[(index + 2)] != 'G')
                            || (chars[(index + 3)] != 'e' && chars[(index + 3)] != 'E')
                            || (chars[(index + 4)] != 'n' && chars[(index + 4)] != 'N')
                            || (chars[(index + 5)] != 't' && chars[(index + 5)] != 'T')
                            || (chars[(index + 6)] != 'a' && chars[(index + 6)] != 'A'))
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        this.currentColor = Color.Magenta;
                        return (index + 8);
                    }
                case 'W':
                    {
                        if ((index + 5) >= end
                            || chars[(index + 5)] != ']'
                            || (chars[(index + 1)] != 'h' && chars[(index + 1)] != 'H')
                            || (chars[(index + 2)] != 'i' && chars[(index + 2)] != 'I')
                            || (chars[(index + 3)] != 't' && chars[(index + 3)] != 'T')
                            || (chars[(index + 4)] != 'e' && chars[(index + 4)] != 'E'))
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        this.currentColor = Color.White;
                        return (index + 6);
                    }
                case 'Y':
                    {
                        if ((index + 6) >= end
                            || chars[(index + 6)] != ']'
                            || (chars[(index + 1)] != 'e' && chars[(index + 1)] != 'E')
                            || (chars[(index + 2)] != 'l' && chars[(index + 2)] != 'L')
                            || (chars[(index + 3)] != 'l' && chars[(index + 3)] != 'L')
                            || (chars[(index + 4)] != 'o' && chars[(index + 4)] != 'O')
                            || (chars[(index + 5)] != 'w' && chars[(index + 5)] != 'W'))
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        this.currentColor = Color.Yellow;
                        return (index + 7);
                    }
                // $name] appends the quoted name to builder, while $name-code] appends the name
                // and stores the hex code in ColorCode.
                case '$':
                    {
                        int position = (index + 1);	//$+
                        int start = position;	//name
                        bool plainField = true;
                        // Scans to ']' or end. Without a ']' the method returns end: any name
                        // already closed by '-' has been appended, but a plain name is never
                        // appended.
                        while (position < end)
                        {
                            char current = chars[position];
                            if (current == ']')
                            {
                                if (plainField)	//$name]
                                {
                                    AppendField(builder, chars, start, position, escape);
                                }
                                else if (start < position)	//$name-code]
                                {
                                    int code;
                                    // The code is read as hexadecimal, so $Name-1F] gives 31; text
                                    // that does not parse leaves ColorCode as it was.
                                    if (int.TryParse(new string(chars, start, (position - start)), NumberStyles.HexNumber, CultureInfo.CurrentCulture, out code))
                                    {
                                        // Only the low 16 bits are kept, so 1FFFF is stored with
                                        // the bits of FFFF.
                                        this.colorCode = (short)(code & 0xFFFF);
                                    }
                                }
                                return (position + 1);
                            }
                            // Each '-' appends the segment before it and starts a new segment. In
                            // $a-b-1F], both a and b are appended, and only 1F is parsed as the
                            // code.
                            if (current == '-')
                            {
                                AppendField(builder, chars, start, position, escape);
                                position++;	//-
                                start = position;	//code
                                plainField = false;
                            }
                            else
                            {
                                position++;
                            }
                        }	//while
                        return position;
                    }
                // Any other first character is tried as a CJK color tag: either two characters
                // followed by ']', or the three-character form checked in the else branch.
                default:
                    {
                        // Both forms need index+2 in range; the three-character form also checks
                        // index+3 below.
                        if ((index + 2) >= end)
                        {
                            return SkipPastTag(chars, index, end);
                        }
                        if (chars[(index + 2)] == ']')
                        {
                            // A color character followed by 色 selects the color in the switch; a
                            // first character not listed is skipped to ']'.
                            if (chars[(index + 1)] == '色')
                            {
                                switch (chars[index])
                                {
                                    case '绿':
                                        {
                                            this.currentColor = Color.Green;
                                            return (index + 3);
                                        }
                                    case '红':
                                        {
                                            this.currentColor = Color.Red;
                                            return (index + 3);
                                        }
                                    case '白':
                                        {
                                            this.currentColor = Color.White;
                                            return (index + 3);
                                        }
                                    case '黑':
                                        {
                                            this.currentColor = Color.Black;
                                            return (index + 3);
                                        }
                                    case '黄':
                                        {
                                            this.currentColor = Color.Yellow;
                                            return (index + 3);
                                        }
                                    case '蓝':
                                        {
                                            this.currentColor = Color.Blue;
                                            return (index + 3);
                                        }
                                    default:
                                        {
                                            return SkipPastTag(chars, index, end);
                                        }
                                }	//switch
                            }
                            // The only other two-character tag is the 洋红 pair, which gives
                            // magenta; any other pair is skipped.
                            if (chars[index] != '洋'
                                || chars[(index + 1)] != '红')
                            {
                                return SkipPastTag(chars, index, end);
                            }
                            this.currentColor = Color.Magenta;
                            return (index + 3);
                        }
                        else
                        {
                            // Only 蓝绿色] is accepted here; it maps to cyan and the call returns
                            // index+4.
                            if ((index + 3) >= end
                                || chars[(index + 3)] != ']'
                                || chars[(index + 2)] != '色'
                                || chars[index] != '蓝'
                                || chars[(index + 1)] != '绿')
                            {
                                return SkipPastTag(chars, index, end);
                            }
                            this.currentColor = Color.Cyan;
                            return (index + 4);
                        }
                    }
            }	//switch
        }

        /// <summary>
        /// Every failed match ends here. It moves from index to the next ']' and returns the
        /// position after it, or end when no ']' remains, so parsing resumes after the bad tag. For
        /// "Bxx]ab" from 0 with end 6, it returns 4.
        /// </summary>
        private static int SkipPastTag(char[] chars, int index, int end)
        {
            while (index < end
                && chars[index] != ']')
            {
                index++;
            }
            if (index < end)
            {
                return (index + 1);
            }
            return index;
        }

        /// <summary>
        /// Writes chars from start up to, but not including, end as one field. Nothing is written
        /// for an empty range or a null builder. With escape false, the run is wrapped in double
        /// quotes as is, so Name becomes "Name". With escape true, the writing is left to
        /// FormatUtil.AppendQuotedRun.
        /// </summary>
        private void AppendField(StringBuilder builder, char[] chars, int start, int end, bool escape)
        {
            if (start < end
                && builder != null)
            {
                if (escape)
                {
                    Formatting5.FormatUtil.AppendQuotedRun(builder, chars, start, end);
                }
                else
                {
                    builder.Append('\"');
                    builder.Append(chars, start, (end - start));
                    builder.Append('\"');
                }
            }
        }
    }
}
