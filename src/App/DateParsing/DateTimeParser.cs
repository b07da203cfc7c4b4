/*
 * Recognises a date, a time, or a date and a time together in a cell's text, and on success stores
 * both the value and a number format string that reproduces the text's layout. ParseText walks the
 * characters once. Numbers of the current group go into the three-slot values, starts and ends
 * arrays, while the year, month, day, hour, minute and second fields hold slot indexes until the
 * group closes. Markers, spaces, symbols, designators and the end of text close a group through
 * ResolveDate or ResolveTime, which choose a slot order, validate it, append format codes in text
 * order through the Append helpers, and then replace the indexes with real values. Any shape that
 * cannot be placed makes ParseText return null; otherwise the ParseResult holds a DateTime and the
 * format, which ParseValue and GetDisplayFormat expose.
 */
#pragma warning disable 1591

using System;
using System.Globalization;
using System.Text;

namespace App.DateParsing
{
    /// <summary>
    /// All parse state lives in fields that ParseText reinitialises, so an instance parses one text
    /// at a time and each call replaces what the previous call left in result and format.
    /// </summary>
    internal class DateTimeParser : cbb.ParserBase
    {
        /// <summary>
        /// One result object serves every call; ParseText calls Reset on it before anything else,
        /// including before the early null return for empty text.
        /// </summary>
        private Results.ParseResult result;
        /// <summary>
        /// Receives format codes and quoted literal text in the order the parts appear in the
        /// input; AppendLiteral also reads its last character to merge adjacent quoted runs.
        /// </summary>
        private StringBuilder format;
        /// <summary>
        /// Scratch buffer that the matcher writes the matched designator text into; ParseText
        /// clears it before each attempt and copies it into format as it stands.
        /// </summary>
        private StringBuilder designator;
        private CultureInfo culture;
        private Formatting10.FormatSettings2 settings;
        /// <summary>
        /// All culture-dependent recognition goes through this object; apart from MatchMonthName,
        /// each Match call returns how many characters it recognised at a position, or 0, and
        /// ParseText advances pos by that amount.
        /// </summary>
        private ase.SymbolMatcher matcher;
        private Options6.ParserOptions options;
        /// <summary>
        /// Numeric value of each token in the current group, indexed by slot 0 to 2; a recognised
        /// month name stores its month number here too.
        /// </summary>
        private readonly int[] values;
        /// <summary>
        /// Index of each token's first character in chars; together with ends it gives the token's
        /// width, which decides validity (two- or four-character years) and whether padded or
        /// unpadded format codes are written.
        /// </summary>
        private readonly int[] starts;
        /// <summary>
        /// Index one past each token's last character, so ends[i] - starts[i] is the width and the
        /// characters from ends[i] to starts[i + 1] are the separator later copied into format.
        /// </summary>
        private readonly int[] ends;
        /// <summary>
        /// While a group is open, these six fields hold the slot index their unit is tagged with,
        /// or -1 when untagged; ResolveDate and ResolveTime overwrite them with the actual numbers,
        /// and the last step of ParseText reads them as values.
        /// </summary>
        private int year;
        private int month;
        private int day;
        private int hour;
        private int minute;
        private int second;
        /// <summary>
        /// Unlike the other units this holds an actual value in milliseconds, set only when a
        /// fraction follows the time, and -1 otherwise.
        /// </summary>
        private int millisecond;
        /// <summary>
        /// Number of tokens stored in the current group, from 0 to 3; it returns to 0 each time a
        /// group closes, so slot indexes restart for the next group.
        /// </summary>
        private int count;
        /// <summary>
        /// Set to 0 by ParseText and used as the origin when measuring literal text before the
        /// first token of the text.
        /// </summary>
        private int start;
        private int length;
        /// <summary>
        /// Read and advanced by every branch of ParseText; each branch leaves it on the next unread
        /// character.
        /// </summary>
        private int pos;
        /// <summary>
        /// Filled from the input inside ParseText's first check and read by every helper through
        /// the token positions.
        /// </summary>
        private char[] chars;

        /// <summary>
        /// A null matcher in options is replaced by one for the culture, as NumberParser does.
        /// </summary>
        internal DateTimeParser(CultureInfo culture, Formatting10.FormatSettings2 settings, Options6.ParserOptions options)
        {
            this.result = new Results.ParseResult();
            this.format = new StringBuilder(50);
            this.designator = new StringBuilder(10);
            this.culture = culture;
            this.settings = settings;
            this.options = options;
            this.matcher = options.GetMatcher();
            if (this.matcher == null)
                this.matcher = new Symbols.CultureSymbolMatcher(culture, settings);
            // Each group holds at most three numbers.
            this.values = new int[3];
            this.starts = new int[3];
            this.ends = new int[3];
        }

        /// <summary>
        /// Locals: number accumulates the digits of the token being read, tokenStart marks where
        /// that token began, literalStart where literal text of the open group began, inTime
        /// whether the open group is a time, hasLiteral whether unrecognised text appeared inside
        /// it, dateDone and timeDone whether each group has closed, and meridiem is 0, 1 or 2 for
        /// no designator, the morning one or the afternoon one. Returns null as soon as any rule
        /// fails.
        /// </summary>
        public object ParseText(string text)
        {
            int number;
            int matched;
            int tokenStart;
            int literalStart;

            bool inTime;
            bool hasLiteral;
            bool dateDone;
            bool timeDone;

            byte meridiem;

            char c;

            // Both outputs are cleared before the input checks, so a null return never carries the
            // previous call's format text.
            format.Length = 0;
            result.Reset();

            // The assignment inside the condition fills chars for the rest of the method;
            // short-circuiting keeps ToCharArray off null or empty text, and a leading space
            // rejects the text outright.
            if (text == null || text == "" || (this.chars = text.ToCharArray())[0] == ' ')
            {
                return null;
            }

            start = 0;
            length = chars.Length;
            pos = 0;
            count = 0;
            // -1 marks a unit that no slot is tagged with; checks such as year > -1 && year <
            // count later ask whether a unit was tagged on a slot already stored.
            year = -1;
            month = -1;
            day = -1;
            hour = -1;
            minute = -1;
            second = -1;
            millisecond = -1;

            pos = start;
            number = 0;
            matched = 0;
            tokenStart = 0;
            literalStart = 0;

            inTime = false;
            hasLiteral = false;
            dateDone = false;
            timeDone = false;

            // Stays 0 until a designator is matched; the designator branch runs only while it is
            // 0, so a second designator is not recognised as one.
            meridiem = 0;

            byte unit;

            // Each pass classifies the character at pos; most branches end with continue or
            // return, but a token closed without any marker is stored and then falls through, so
            // the same character is examined again by the space, symbol, designator and literal
            // checks.
            while (pos < length)
            {
                c = chars[pos];

                // Digits only extend the current token; nothing is stored until a non-digit or the
                // end of text closes it.
                if (c >= '0' && c <= '9')
                {
                    // Rejects a digit when both groups are closed, when three tokens are already
                    // stored, or when a later token grows too long: in a time group or after a
                    // year slot a later token may have two digits, otherwise four. With '/' as the
                    // date separator, "2024/123" fails on the 3, since year is slot 0 and slot 1
                    // already holds two digits. The first token of a group is limited only by the
                    // value checks below.
                    if ((dateDone && timeDone) || count > 2 || (count > 0 && pos - tokenStart > ((inTime || (year > -1 && year < count)) ? 1 : 3)))
                    {
                        return null;
                    }

                    // A month symbol tags the next slot as month without storing a token, and that
                    // slot may only be filled by a month name, so a digit there rejects the text.
                    if (!dateDone && month == count)
                    {
                        return null;
                    }

                    number = number * 10 + (c - '0');

                    // In a time group only the first number may exceed 60, which leaves room for
                    // hours above 23, handled when the DateTime is built; later time numbers stop
                    // at 60. Date numbers stop at 9999, the largest value IsValidYear accepts.
                    if (inTime)
                    {
                        if (count > 0 && number > 60)
                        {
                            return null;
                        }
                    }
                    else if (number > 9999)
                    {
                        return null;
                    }

                    pos++;

                    continue;
                }

                // Reached when a non-digit ends a run of digits; the token is tagged by a marker
                // found at pos, or stored untagged further down.
                if (tokenStart < pos)
                {
                    // Date markers are tried only while the date group is still open.
                    if (!dateDone)
                    {
                        unit = 0;

                        // Suffixes are tried in the order year, month, day, then the culture's
                        // date separator; the first one that matches decides the unit, and matched
                        // keeps its length.
                        matched = matcher.MatchYearSuffix(chars, pos);

                        if (matched > 0)
                        {
                            unit = 1;
                        }
                        else if ((matched = matcher.MatchMonthSuffix(chars, pos)) > 0)
                        {
                            unit = 2;
                        }
                        else if ((matched = matcher.MatchDaySuffix(chars, pos)) > 0)
                        {
                            unit = 3;
                        }
                        else if ((matched = matcher.MatchDateSeparator(chars, pos)) > 0)
                        {
                            if (number > 100)
                            {
                                if (pos - tokenStart < 4)
                                {
                                    return null;
                                }

                                unit = 1;
                            }
                            else if (number > 31)
                            {
                                unit = 1;
                            }
                            else if (number > 12)
                            {
                                if (year > -1 && year < count)
                                {
                                    unit = 3;
                                }
                            }
                            else if (year > -1 && year < count)
                            {
                                if (day > -1 && day < count)
                                {
                                    unit = 2;
                                }
                            }
                        }


                        // A date marker was found; if a time group is open it has to be closed
                        // before the token is stored as a date token.
                        if (matched > 0)
                        {
                            // A date marker after a time group closes that group, which needs at
                            // least two time numbers; a single time number followed by a date
                            // marker rejects the text.
                            if (inTime)
                            {
                                if (count > 1)
                                {
                                    if (hasLiteral)
                                    {
                                        ClearTime(literalStart, tokenStart);
                                    }
                                    else
                                    {
                                        ResolveTime(true);
                                    }


                                    // ResolveTime and ClearTime signal failure by leaving minute
                                    // at -1, so minute >= 0 is the success test here and at every
                                    // other group close.
                                    if (minute >= 0)
                                    {
                                        // Copies the text between the last time token and the
                                        // start of this date token into format, then switches to
                                        // the date group with slot counting restarted at 0.
                                        AppendLiteral(ends[(count - 1)], tokenStart, false);

                                        inTime = false;
                                        timeDone = true;

                                        count = 0;
                                        literalStart = tokenStart;
                                        hasLiteral = false;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else
                                {
                                    return null;
                                }
                            }

                            // Binds the unit to the slot about to be stored; tagging the same unit
                            // on two different slots, such as two year suffixes in one group,
                            // rejects the text.
                            switch (unit)
                            {
                                case 1:

                                    if (year < 0)
                                    {
                                        year = count;
                                    }
                                    else if (year != count)
                                    {
                                        return null;
                                    }

                                    break;

                                case 2:

                                    if (month < 0)
                                    {
                                        month = count;
                                    }
                                    else if (month != count)
                                    {
                                        return null;
                                    }

                                    break;

                                case 3:

                                    if (day < 0)
                                    {
                                        day = count;
                                    }
                                    else if (day != count)
                                    {
                                        return null;
                                    }

                                    break;
                            }

                            // ends is taken before the marker is skipped, so the marker text lies
                            // between this token and the next and is later copied into format by
                            // AppendSeparatorAfter.
                            values[count] = number;
                            starts[count] = tokenStart;
                            ends[count] = pos;

                            count++;

                            pos += matched;

                            tokenStart = pos;
                            number = 0;

                            continue;
                        }
                    }

                    // Time markers are tried only while no time group has closed; an untagged time
                    // separator still opens or continues the time group.
                    if (!timeDone)
                    {
                        unit = 0;

                        matched = matcher.MatchHourSuffix(chars, pos);

                        if (matched > 0)
                        {
                            unit = 4;
                        }
                        else if ((matched = matcher.MatchMinuteSuffix(chars, pos)) > 0)
                        {
                            unit = 5;
                        }
                        else if ((matched = matcher.MatchSecondSuffix(chars, pos)) > 0)
                        {
                            unit = 6;
                        }
                        else
                        {
                            matched = matcher.MatchTimeSeparator(chars, pos);
                        }

                        if (matched > 0)
                        {
                            // A time token of three or more characters that starts with 0, such as
                            // "012:30", is rejected.
                            if (pos - tokenStart > 2 && chars[tokenStart] == '0')
                            {
                                return null;
                            }

                            // The first time marker closes an open date group of two or three
                            // tokens and then opens the time group; a date group already closed
                            // means these tokens belong to no group.
                            if (!inTime)
                            {
                                if (count > 1)
                                {
                                    if (dateDone)
                                    {
                                        return null;
                                    }

                                    if (hasLiteral)
                                    {
                                        ClearDate(literalStart, tokenStart);
                                    }
                                    else
                                    {
                                        ResolveDate();
                                    }

                                    if (month >= 0)
                                    {
                                        AppendLiteral(ends[(count - 1)], tokenStart, false);

                                        dateDone = true;

                                        count = 0;
                                        literalStart = tokenStart;
                                        hasLiteral = false;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                                else if (count > 0)
                                {
                                    return null;
                                }

                                inTime = true;
                            }

                            // Same slot-binding rule as for the date units: hour, minute and
                            // second each bind to at most one slot.
                            switch (unit)
                            {
                                case 4:

                                    if (hour < 0)
                                    {
                                        hour = count;
                                    }
                                    else if (hour != count)
                                    {
                                        return null;
                                    }

                                    break;

                                case 5:

                                    if (minute < 0)
                                    {
                                        minute = count;
                                    }
                                    else if (minute != count)
                                    {
                                        return null;
                                    }

                                    break;

                                case 6:

                                    if (second < 0)
                                    {
                                        second = count;
                                    }
                                    else if (second != count)
                                    {
                                        return null;
                                    }

                                    break;
                            }

                            // Stored like the date tokens; ends stops before the marker, so the
                            // time separator becomes format text later.
                            values[count] = number;
                            starts[count] = tokenStart;
                            ends[count] = pos;

                            count++;

                            pos += matched;

                            tokenStart = pos;
                            number = 0;

                            continue;
                        }
                    }

                    // No marker matched: the token is stored untagged, a fourth token or a token
                    // after both groups being rejected. Execution continues into the checks below
                    // with the same character.
                    if (count > 2 || (dateDone && timeDone))
                    {
                        return null;
                    }

                    values[count] = number;
                    starts[count] = tokenStart;
                    ends[count] = pos;

                    count++;
                }

                // A run of spaces is consumed as one unit; what it means depends on how many
                // tokens the group already holds.
                if (c == ' ')
                {
                    int spaceStart = pos;

                    pos++;

                    for (; pos < length; pos++)
                    {
                        if (chars[pos] != ' ')
                        {
                            break;
                        }
                    }

                    // Set only when the spaces end the group; with fewer tokens the group stays
                    // open.
                    bool closeGroup = false;

                    switch (count)
                    {
                        // Before any token of the group, the spaces go straight into format as
                        // literal text.
                        case 0:

                            AppendLiteral(spaceStart, pos, !inTime);

                            break;

                        // One token followed by spaces and then a digit, as in "12 34", is
                        // rejected; spaceStart > tokenStart holds only when digits end right at
                        // the spaces, because markers, names and literals all move tokenStart up
                        // to the spaces' start.
                        case 1:

                            if (spaceStart > tokenStart && pos < length && chars[pos] >= '0' && chars[pos] <= '9')
                            {
                                return null;
                            }

                            break;

                        // Two tokens, the second ending at the spaces and a digit after them,
                        // close the group, so with '/' as the date separator "3/5 10" hands 3 and
                        // 5 to ResolveDate before 10 is read.
                        case 2:

                            if (spaceStart > tokenStart && pos < length && chars[pos] >= '0' && chars[pos] <= '9')
                            {
                                closeGroup = true;
                            }

                            break;

                        // A third token always completes its group at the spaces.
                        case 3:

                            closeGroup = true;

                            break;
                    }

                    // Closing a group: a group with literal text goes through ClearDate or
                    // ClearTime, others through ResolveTime or ResolveDate as inTime says; the
                    // group is kept only if month or minute is set afterwards.
                    if (closeGroup)
                    {
                        if (hasLiteral)
                        {
                            if (!inTime)
                            {
                                // With the date already closed, a literal-bearing group can only
                                // be the time; if the time is also closed the text has a third
                                // group and is rejected.
                                if (dateDone)
                                {
                                    if (timeDone)
                                    {
                                        return null;
                                    }

                                    inTime = true;
                                }
                                else
                                {
                                    // With neither group closed, the group counts as a time only
                                    // if no date unit is tagged and the time is still open;
                                    // otherwise it must pass as a date.
                                    inTime = (!timeDone && month < 0 && day < 0 && year < 0);

                                    ClearDate(literalStart, pos);

                                    if (month >= 0)
                                    {
                                        dateDone = true;
                                        inTime = false;
                                    }
                                    else if (!inTime)
                                    {
                                        return null;
                                    }
                                }
                            }

                            if (inTime)
                            {
                                ClearTime(literalStart, pos);

                                if (minute >= 0)
                                {
                                    inTime = false;

                                    timeDone = true;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                        else if (inTime)
                        {
                            ResolveTime(true);

                            if (minute >= 0)
                            {
                                inTime = false;

                                timeDone = true;
                            }
                            else
                            {
                                return null;
                            }
                        }
                        else
                        {
                            ResolveDate();

                            if (month >= 0)
                            {
                                dateDone = true;
                            }
                            else
                            {
                                return null;
                            }
                        }


                        // The spaces after the last token go into format, then slot counting
                        // restarts for the next group and literal text is measured from here.
                        AppendLiteral(ends[(count - 1)], pos, false);

                        count = 0;
                        literalStart = pos;
                        hasLiteral = false;
                    }

                    // Spaces end any token, so the next character starts a fresh one.
                    tokenStart = pos;
                    number = 0;

                    continue;
                }

                // Year, month and day symbols tag the slot of the next token (the current count)
                // rather than a stored one; inside a time group they use slot 0, because the time
                // group closes and counting restarts before that token arrives.
                if (!dateDone)
                {
                    if ((matched = matcher.MatchYearSymbol(chars, pos)) > 0)
                    {
                        // A unit that is already tagged rejects a second symbol for it; the same
                        // rule holds for month and day below.
                        if (year > -1)
                        {
                            return null;
                        }

                        if (inTime)
                        {
                            year = 0;
                        }
                        else
                        {
                            year = count;
                        }
                    }
                    else if ((matched = matcher.MatchMonthSymbol(chars, pos)) > 0)
                    {
                        if (month > -1)
                        {
                            return null;
                        }

                        if (inTime)
                        {
                            month = 0;
                        }
                        else
                        {
                            month = count;
                        }
                    }
                    else if ((matched = matcher.MatchDaySymbol(chars, pos)) > 0)
                    {
                        if (day > -1)
                        {
                            return null;
                        }

                        if (inTime)
                        {
                            day = 0;
                        }
                        else
                        {
                            day = count;
                        }
                    }


                    if (matched > 0)
                    {
                        // A date symbol after a time group closes that group first, needing two
                        // time numbers exactly as a date suffix does.
                        if (inTime)
                        {
                            if (count > 1)
                            {
                                if (hasLiteral)
                                {
                                    ClearTime(literalStart, pos);
                                }
                                else
                                {
                                    ResolveTime(true);
                                }


                                if (minute >= 0)
                                {
                                    // The literal copied to format runs through the symbol itself,
                                    // and literalStart moves to the symbol so later literal text
                                    // is measured from there.
                                    AppendLiteral(ends[(count - 1)], (pos + matched), false);

                                    inTime = false;
                                    timeDone = true;

                                    count = 0;
                                    literalStart = pos;
                                    hasLiteral = false;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                return null;
                            }
                        }

                        // The symbol is skipped; the next token fills the slot it tagged.
                        pos += matched;

                        tokenStart = pos;
                        number = 0;

                        continue;
                    }
                }

                // Hour, minute and second symbols mirror the date symbols: inside the time group
                // they tag the next slot, outside it they use slot 0 because the open date group
                // is closed first.
                if (!timeDone)
                {

                    if ((matched = matcher.MatchHourSymbol(chars, pos)) > 0)
                    {
                        if (hour > -1)
                        {
                            return null;
                        }

                        if (inTime)
                        {
                            hour = count;
                        }
                        else
                        {
                            hour = 0;
                        }
                    }
                    else if ((matched = matcher.MatchMinuteSymbol(chars, pos)) > 0)
                    {
                        if (minute > -1)
                        {
                            return null;
                        }

                        if (inTime)
                        {
                            minute = count;
                        }
                        else
                        {
                            minute = 0;
                        }
                    }
                    else if ((matched = matcher.MatchSecondSymbol(chars, pos)) > 0)
                    {
                        if (second > -1)
                        {
                            return null;
                        }

                        if (inTime)
                        {
                            second = count;
                        }
                        else
                        {
                            second = 0;
                        }
                    }


                    if (matched > 0)
                    {
                        if (!inTime)
                        {
                            if (count > 1)
                            {
                                if (hasLiteral)
                                {
                                    ClearDate(literalStart, pos);
                                }
                                else
                                {
                                    ResolveDate();
                                }


                                if (month >= 0)
                                {
                                    AppendLiteral(ends[(count - 1)], (pos + matched), false);

                                    dateDone = true;

                                    count = 0;
                                    literalStart = pos;
                                    hasLiteral = false;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else if (count > 0)
                            {
                                return null;
                            }
                            else
                            {
                                // A time symbol before any number is copied into format as a
                                // literal, since it precedes the first time token.
                                AppendLiteral(pos, (pos + matched), false);
                            }

                            inTime = true;
                        }

                        pos += matched;

                        tokenStart = pos;
                        number = 0;

                        continue;
                    }
                }

                // Designators are looked for once per text; the matcher writes the designator text
                // into the cleared buffer, and meridiem records which one matched.
                if (meridiem == 0)
                {
                    designator.Length = 0;

                    if ((matched = matcher.MatchAmDesignator(chars, pos, designator)) > 0)
                    {
                        meridiem = 1;
                    }
                    else if ((matched = matcher.MatchPmDesignator(chars, pos, designator)) > 0)
                    {
                        meridiem = 2;
                    }


                    if (matched > 0)
                    {
                        // A designator after two or three tokens closes their group exactly as
                        // spaces do; after a single token it rejects the text; before any token it
                        // is only written to format.
                        if (count > 1)
                        {
                            if (hasLiteral)
                            {
                                if (!dateDone && !inTime)
                                {
                                    inTime = (!timeDone && month < 0 && day < 0 && year < 0);

                                    ClearDate(literalStart, pos);


                                    if (month >= 0)
                                    {
                                        dateDone = true;
                                        inTime = false;
                                    }
                                    else if (!inTime)
                                    {
                                        return null;
                                    }
                                }

                                if (inTime)
                                {
                                    ClearTime(literalStart, pos);

                                    if (minute >= 0)
                                    {
                                        inTime = false;

                                        timeDone = true;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                            else if (inTime)
                            {
                                ResolveTime(true);

                                if (minute >= 0)
                                {
                                    inTime = false;

                                    timeDone = true;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                            else
                            {
                                ResolveDate();

                                if (month >= 0)
                                {
                                    dateDone = true;
                                }
                                else
                                {
                                    return null;
                                }
                            }


                            AppendLiteral(ends[(count - 1)], pos, false);

                            count = 0;
                            // literalStart is placed after the designator so its characters are
                            // not counted as literal text of the next group.
                            literalStart = (pos + matched);
                            hasLiteral = false;
                        }
                        else if (count > 0)
                        {
                            return null;
                        }

                        // The designator text enters format unchanged, keeping its position
                        // relative to the surrounding codes.
                        format.Append(designator);

                        pos += matched;

                        tokenStart = pos;
                        number = 0;

                        continue;
                    }
                }

                // Inside a time group, '.' or the settings.Quote() character introduces a fraction
                // of a second; any other unrecognised character is literal text.
                if (inTime)
                {
                    if (c == '.' || c == settings.Quote())
                    {
                        // The fraction needs at least two stored time numbers, the last one ending
                        // exactly at this character and being at most 60.
                        if (count < 2 || pos == tokenStart || number > 60)
                        {
                            return null;
                        }

                        if (hasLiteral)
                        {
                            ClearTime(literalStart, pos);
                        }
                        else
                        {
                            // hourFirst is false here, so two numbers before the fraction read as
                            // minutes and seconds: with ':' as the time separator, "12:34.5" gives
                            // minute 12, second 34 and, below, 500 milliseconds. Three numbers
                            // still map to hour, minute and second.
                            ResolveTime(false);
                        }

                        if (minute >= 0)
                        {
                            inTime = false;
                            timeDone = true;

                            // The fraction closes the time group: a dot follows the codes
                            // ResolveTime already wrote, and counting restarts.
                            format.Append('.');

                            count = 0;
                            pos++;
                            tokenStart = pos;
                            number = 0;

                            // At most three digits are read here; any further digit is left for
                            // the main loop.
                            while (pos < Math.Min(length, (tokenStart + 3)))
                            {
                                c = chars[pos];

                                if (c < '0' || c > '9')
                                {
                                    break;
                                }

                                number = number * 10 + (c - '0');

                                pos++;
                            }

                            if (pos > tokenStart)
                            {
                                // The digits are scaled to milliseconds by how many there are: one
                                // digit times 100 (".5" is 500), two times 10 (".25" is 250),
                                // three as they stand; format gets a code of matching precision.
                                switch (pos - tokenStart)
                                {
                                    case 1:

                                        number *= 100;
                                        format.Append('0');

                                        break;

                                    case 2:

                                        number *= 10;
                                        format.Append(Config2.FeatureFlags.GetString(154778));

                                        break;

                                    case 3:

                                        format.Append(Config2.FeatureFlags.GetString(154786));

                                        break;
                                }

                                millisecond = number;
                                number = 0;

                                tokenStart = pos;
                            }

                            // Anything after the fraction is measured as literal text from here.
                            literalStart = pos;

                            hasLiteral = false;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else
                    {
                        hasLiteral = true;

                        pos++;
                        tokenStart = pos;
                        number = 0;

                        continue;
                    }
                }
                else if (dateDone)
                {
                    return null;
                }
                else if (c == ',' || c == settings.Escape())
                {
                    if (count == 2)
                    {
                        if (month < 0)
                        {
                            return null;
                        }

                        if (month >= count || ends[month] - starts[month] < 3)
                        {
                            return null;
                        }

                        day = 1 - month;
                    }
                    else if (count == 1)
                    {
                        if (month < 0)
                        {
                            day = 0;

                            month = 1;
                        }
                        else if (month != 0)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        return null;
                    }


                    // starts[count] temporarily marks the comma so the loop below also checks the
                    // gap after the last token.
                    starts[count] = pos;

                    // The tokens before the comma may be separated only by spaces; any other
                    // character between them rejects the text.
                    for (int i = 0; i < count; i++)
                    {
                        for (int j = ends[i]; j < starts[i + 1]; j++)
                        {
                            if (chars[j] != ' ')
                            {
                                return null;
                            }
                        }
                    }

                    // A stored day slot must hold 1 to 31 here; the limit for the specific month
                    // is applied later by IsValidDay.
                    if (day > -1 && day < count && (values[day] < 1 || values[day] > 31))
                    {
                        return null;
                    }


                    // The comma itself is not written now: it lies between token spans and reaches
                    // format through AppendSeparatorAfter when the group resolves.
                    pos++;

                    tokenStart = pos;
                    number = 0;
                }
                else
                {
                    // Outside a time group, and while fewer than three tokens are stored, an
                    // unrecognised character may start a month name, but only where no month is
                    // tagged or where a month symbol reserved this slot.
                    if (count < 3)
                    {
                        if (month < 0 || month == count)
                        {
                            if ((matched = matcher.MatchMonthName(chars, pos)) != 0)
                            {
                                // The matcher packs its answer: the top four bits give the month
                                // number and the low 28 bits the matched length, so 0x30000003
                                // would mean month 3 over three characters.
                                values[count] = ((matched >> 1) & 0x7FFFFFFF) >> 27;
                                starts[count] = pos;

                                matched &= 0x0FFFFFFF;

                                pos += matched;

                                ends[count] = pos;

                                // Spaces after the name are skipped; if no separator follows them,
                                // pos steps back onto the last space so that space serves as the
                                // separator.
                                if (pos < length && chars[pos] == ' ')
                                {
                                    while (pos < length && chars[pos] == ' ')
                                    {
                                        pos++;
                                    }

                                    if (pos < length && !IsSeparator(chars[pos]))
                                    {
                                        pos--;
                                    }
                                }


                                // The name is accepted only at the end of text or before a
                                // separator; a non-space separator is consumed here, while a space
                                // is left for the space branch.
                                if (pos == length || (pos < length && IsSeparator(chars[pos])))
                                {
                                    month = count;
                                    count++;

                                    if (pos < length && chars[pos] != ' ')
                                    {
                                        pos++;
                                    }

                                    tokenStart = pos;
                                    number = 0;

                                    continue;
                                }

                                // Otherwise the name is discarded and pos rewinds, so the
                                // characters are handled as literal text.
                                pos -= matched;
                            }

                            // A reserved month slot that no name filled rejects the text.
                            if (month == count)
                            {
                                return null;
                            }
                        }
                    }
                    // The first unrecognised character marks the group as holding literals; later
                    // ones reject the text once more than 20 characters lie between the last token
                    // (or the start of text) and this one.
                    if (hasLiteral)
                    {
                        if (pos - (count > 0 ? ends[(count - 1)] : start) > 20)
                        {
                            return null;
                        }
                    }
                    else
                    {
                        hasLiteral = true;
                    }

                    pos++;
                    tokenStart = pos;
                    number = 0;

                    continue;
                }
            }

            // At the end of text a pending token is stored and the open group is closed the same
            // way spaces close one.
            if (count > 0)
            {
                // Tokens left after both groups closed belong to no group.
                if (dateDone)
                {
                    if (timeDone)
                    {
                        return null;
                    }
                }

                // Digits running to the end of text form the last token.
                if (pos > tokenStart)
                {
                    values[count] = number;
                    starts[count] = tokenStart;
                    ends[count] = pos;

                    count++;
                }

                // A single trailing number cannot form a group on its own.
                if (count < 2)
                {
                    return null;
                }

                if (hasLiteral)
                {
                    if (!dateDone && !inTime)
                    {
                        inTime = (!timeDone && month < 0 && day < 0 && year < 0);

                        ClearDate(literalStart, pos);


                        if (month >= 0)
                        {
                            dateDone = true;
                            inTime = false;
                        }
                        else if (!inTime)
                        {
                            return null;
                        }
                    }

                    if (inTime)
                    {
                        ClearTime(literalStart, pos);

                        if (minute >= 0)
                        {
                            inTime = false;

                            timeDone = true;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
                else if (inTime)
                {
                    ResolveTime(true);

                    if (minute >= 0)
                    {
                        inTime = false;

                        timeDone = true;
                    }
                    else
                    {
                        return null;
                    }
                }
                else
                {
                    // Two or three tokens after the date closed, outside a time group, have no
                    // group to join.
                    if (dateDone)
                    {
                        return null;
                    }

                    // Without a year, text may not end with a comma or escape character after the
                    // last token, so "Jan 5," is rejected.
                    if (year < 0)
                    {
                        for (int k = ends[count - 1]; k < pos; k++)
                        {
                            if (chars[k] == ',' || chars[k] == settings.Escape())
                            {
                                return null;
                            }
                        }
                    }

                    ResolveDate();

                    if (month >= 0)
                    {
                        dateDone = true;
                    }
                    else
                    {
                        return null;
                    }
                }


                // Whatever follows the last token up to the end of text, such as trailing spaces
                // or literals, is copied into format.
                AppendLiteral(ends[(count - 1)], pos, false);
            }
            else if (pos > tokenStart)
            {
                return null;
            }

            // A designator needs a minute and an hour of at most 12: 12 with the morning
            // designator becomes 0, an hour below 12 with the afternoon designator gains 12 (3
            // becomes 15), and 12 with the afternoon designator stays 12.
            if (meridiem > 0)
            {
                if (minute >= 0 && hour >= 0 && hour <= 12)
                {
                    if (meridiem == 1)
                    {
                        if (hour == 12)
                        {
                            hour = 0;
                        }
                    }
                    else if (hour < 12)
                    {
                        hour += 12;
                    }
                }
                else
                {
                    return null;
                }
            }

            // Without a month only a time was parsed; it needs a minute and becomes a fraction of
            // a day.
            if (month < 0)
            {
                if (minute < 0)
                {
                    return null;
                }

                double fraction;

                fraction = 0;

                if (hour > -1)
                {
                    fraction = hour;
                }

                // Hours plus minute/60, second/3600 and milliseconds/3,600,000 give hours as a
                // double, for example 6:30:15 gives about 6.504167, and dividing by 24 turns that
                // into the fraction of a day passed to FromSerial.
                fraction += (minute / 60D);

                if (second > -1)
                {
                    fraction += (second / 3600D);
                }

                if (millisecond > -1)
                {
                    fraction += (((double)millisecond) / 3.6E6D);
                }

                result.SetValue(Cells4.CellKind.Date, DateSerialization.DateConverter.FromSerial(fraction / 24, false));
            }
            else if (hour > 23)
            {
                // DateTime rejects an hour above 23, so here the date is built at hour 0 and the
                // hours are added afterwards. For example, 30 o'clock becomes 06:00 on the next
                // day. Minutes and seconds are added the same way, since one of them may be 60.
                result.SetValue(Cells4.CellKind.Date, new DateTime(year, month, (day > -1 ? day : 1), 0, 0, 0, (millisecond > -1 ? millisecond : 0)).AddHours(hour).AddMinutes(minute > -1 ? minute : 0).AddSeconds(second > -1 ? second : 0));
            }
            else
            {
                // A missing hour or millisecond falls back to 0, and minutes and seconds are added
                // to the built DateTime rather than passed to the constructor, as in the branch
                // above.
                result.SetValue(Cells4.CellKind.Date, new DateTime(year, month, (day > -1 ? day : 1), (hour > -1 ? hour : 0), 0, 0, (millisecond > -1 ? millisecond : 0)).AddMinutes(minute > -1 ? minute : 0).AddSeconds(second > -1 ? second : 0));
            }

            // The format text built during parsing is stored beside the value; DescribeOutput
            // returns it.
            result.SetText(format.ToString());

            return result.GetValue();
        }

        /// <summary>
        /// Gives callers the result object itself, holding whatever the last ParseText call left in
        /// it.
        /// </summary>
        internal Results.ParseResult GetOutput()
        {
            return result;
        }

        /// <summary>
        /// Copies chars from from up to to into format, wrapping runs of characters other than '/',
        /// ':', space, ',', '-' and '.' in double quotes, so " at " is written as space, "at" in
        /// quotes, space. With escapeSlash set, a '/' that differs from settings.Separator() is
        /// written with a backslash before it when outside quotes.
        /// </summary>
        private void AppendLiteral(int from, int to, bool escapeSlash)
        {
            // An empty range returns before the trailing quote in format is touched.
            if (from == to)
            {
                return;
            }



            // If format already ends with a quote, that quote is removed and the quoted run
            // reopened, so two adjacent literal pieces become one quoted string instead of two
            // touching ones.
            bool quoted = (format.Length > 0 && format[format.Length - 1] == '"');

            bool inQuotes = quoted;

            if (quoted)
            {
                format.Length--;
            }

            while (from < to)
            {
                switch (chars[from])
                {
                    // Apart from the escape case, a slash closes any open quoted run and is
                    // written bare; an escaped slash met inside a quoted run is just written
                    // inside the quotes.
                    case '/':

                        if (escapeSlash && chars[from] != settings.Separator())
                        {
                            if (!inQuotes)
                            {
                                format.Append('\\');
                            }
                        }
                        else if (inQuotes)
                        {
                            format.Append('"');

                            inQuotes = false;
                        }

                        break;

                    // These punctuation characters and spaces are written bare, closing any open
                    // quoted run first.
                    case ':':
                    case ' ':
                    case ',':
                    case '-':
                    case '.':

                        if (inQuotes)
                        {
                            format.Append('"');

                            inQuotes = false;
                        }

                        break;

                    // Every other character opens a quoted run if none is open.
                    default:

                        if (!inQuotes)
                        {
                            format.Append('"');

                            inQuotes = true;
                        }

                        break;
                }

                format.Append(chars[from]);

                from++;
            }

            // A run still open at the end is closed; the next call may reopen it through the check
            // at the top.
            if (inQuotes)
            {
                format.Append('"');
            }
        }

        /// <summary>
        /// Writes the text between a slot and the next slot, and nothing after the last slot, so
        /// each Append helper emits its code followed by the separator its token had in the input.
        /// </summary>
        private void AppendSeparatorAfter(int index, bool escapeSlash)
        {
            if (index < (count - 1))
            {
                AppendLiteral(ends[index], starts[index + 1], escapeSlash);
            }
        }


        /// <summary>
        /// Turns the time group's slot tags into an assignment: tagged units keep their slots,
        /// untagged numbers are placed in order, WriteTimeFormat checks the arrangement and writes
        /// format codes, and the slot indexes are then replaced by values. hourFirst decides
        /// whether two untagged numbers mean hour and minute or minute and second. Every failure
        /// leaves minute at -1.
        /// </summary>
        private void ResolveTime(bool hourFirst)
        {
            bool assigned;

            // With three numbers, either all three units are tagged, or hour, minute and second
            // are all untagged and taken in text order; partial tags fail.
            if (count > 2)
            {
                if (hour >= 0)
                {
                    assigned = (minute >= 0 && second >= 0);
                }
                else if (minute <= -1 && second <= -1)
                {
                    hour = 0;
                    minute = 1;
                    second = 2;

                    assigned = true;
                }
                else
                {
                    assigned = false;
                }
            }
            else if (count <= 1)
            {
                assigned = false;
            }
            else if (minute >= 0)
            {
                assigned = (hour >= 0 || second >= 0);
            }
            else if (hour < 0 && second < 0)
            {
                if (hourFirst)
                {
                    hour = 0;
                    minute = 1;
                }
                else
                {
                    minute = 0;
                    second = 1;
                }

                assigned = true;
            }
            else
            {
                assigned = false;
            }

            if (!assigned)
            {
                minute = -1;

                return;
            }

            // WriteTimeFormat may still reject the arrangement by setting minute to -1, which the
            // next check catches.
            WriteTimeFormat();

            if (minute < 0)
            {
                return;
            }

            // Each slot index becomes its value; a value of 60 is allowed in one unit only, so
            // "10:60" passes and "60:60" fails.
            int sixties = 0;

            minute = values[minute];

            if (minute == 60)
            {
                sixties++;
            }

            if (hour > -1)
            {
                hour = values[hour];

                if (hour == 60)
                {
                    sixties++;
                }
            }

            if (second > -1)
            {
                second = values[second];

                if (second == 60)
                {
                    sixties++;
                }
            }


            if (sixties > 1)
            {
                minute = -1;
            }
        }

        /// <summary>
        /// Accepts only arrangements where hour, minute and second sit in distinct slots in one of
        /// the listed orders, and writes the codes in slot order so each code is followed by the
        /// separator its token had in the text. For example hour 1, minute 0 and second 2 write
        /// minute, hour, second. An unset hour or second is skipped by AppendHour and AppendSecond;
        /// any other arrangement sets minute to -1.
        /// </summary>
        private void WriteTimeFormat()
        {
            switch (hour)
            {
                case 0:

                    switch (minute)
                    {
                        case 1:

                            if (second > -1 && second != 2)
                            {
                                minute = -1;

                                return;
                            }

                            AppendHour();
                            AppendMinute();
                            AppendSecond();

                            break;

                        case 2:

                            if (second != 1)
                            {
                                minute = -1;

                                return;
                            }

                            AppendHour();
                            AppendSecond();
                            AppendMinute();

                            break;

                        default:

                            minute = -1;

                            return;
                    }

                    break;

                case 1:

                    switch (minute)
                    {
                        case 0:

                            if (second > -1 && second != 2)
                            {
                                minute = -1;

                                return;
                            }

                            AppendMinute();
                            AppendHour();
                            AppendSecond();

                            break;

                        case 2:

                            if (second != 0)
                            {
                                minute = -1;

                                return;
                            }

                            AppendSecond();
                            AppendHour();
                            AppendMinute();

                            break;

                        default:

                            minute = -1;

                            return;
                    }

                    break;

                default:

                    switch (minute)
                    {
                        case 0:

                            if (second != 1)
                            {
                                minute = -1;

                                return;
                            }

                            AppendMinute();
                            AppendSecond();
                            AppendHour();

                            break;

                        case 1:

                            if (second != 0)
                            {
                                minute = -1;

                                return;
                            }

                            AppendSecond();
                            AppendMinute();
                            AppendHour();

                            break;

                        default:

                            minute = -1;

                            return;
                    }

                    break;
            }
        }

        /// <summary>
        /// Chooses the hour code from value and width: above 23 one code, a value below 10 written
        /// with two characters another, otherwise 'h'; the two longer codes come from
        /// Config2.FeatureFlags.
        /// </summary>
        private void AppendHour()
        {
            if (hour < 0)
            {
                return;
            }

            if (values[hour] > 23)
            {
                format.Append(Config2.FeatureFlags.GetString(154796));
            }
            else if (values[hour] < 10 && ends[hour] - starts[hour] > 1)
            {
                format.Append(Config2.FeatureFlags.GetString(154806));
            }
            else
            {
                format.Append('h');
            }

            AppendSeparatorAfter(hour, false);
        }

        /// <summary>
        /// A minute token wider than one character uses the padded code when its value is below 10
        /// or when the seconds are also written with a leading zero; otherwise 'm'. Only called
        /// while minute holds a slot.
        /// </summary>
        private void AppendMinute()
        {
            if (ends[minute] - starts[minute] > 1)
            {
                if (values[minute] < 10 || (second > -1 && values[second] < 10 && ends[second] - starts[second] > 1))
                {
                    format.Append(Config2.FeatureFlags.GetString(154814));



                    AppendSeparatorAfter(minute, false);

                    return;
                }
            }

            format.Append('m');

            AppendSeparatorAfter(minute, false);
        }

        /// <summary>
        /// Mirrors AppendMinute for seconds, taking the minute's padding into account, and writes
        /// nothing when no second slot exists.
        /// </summary>
        private void AppendSecond()
        {
            if (second < 0)
            {
                return;
            }

            if (ends[second] - starts[second] > 1)
            {
                if (values[second] < 10 || (minute > -1 && values[minute] < 10 && ends[minute] - starts[minute] > 1))
                {
                    format.Append(Config2.FeatureFlags.GetString(154822));

                    AppendSeparatorAfter(second, false);

                    return;
                }
            }

            format.Append('s');

            AppendSeparatorAfter(second, false);
        }

        /// <summary>
        /// Turns the date group's slot tags into a year, month and day: untagged slots are guessed
        /// from value ranges, group size, token widths and settings.Dialect(), each guess is
        /// validated before anything is written, codes are appended in slot order, and the indexes
        /// are replaced by values. A rejected guess sets month to -1; success leaves the real
        /// month, a day (1 when none was given) and a resolved year.
        /// </summary>
        private void ResolveDate()
        {
            if (count < 2)
            {
                return;
            }



            // An untagged year is inferred from the first value above 31, since no month or day
            // can be that large: "5/12/2024" puts the year in slot 2.
            if (year < 0)
            {
                int i;

                for (i = 0; i < count; i++)
                {
                    if (values[i] > 31)
                    {
                        break;
                    }
                }

                if (i < count)
                {
                    year = i;
                }
            }

            // Once the year is known, the first other value above 12 must be the day, as in
            // "13/5/2024", where 13 becomes the day.
            if (day < 0 && year > -1)
            {
                int i;

                for (i = 0; i < count; i++)
                {
                    if (i != year && values[i] > 12)
                    {
                        break;
                    }
                }

                if (i < count)
                {
                    day = i;
                }
            }


            switch (count)
            {
                // Two tokens: one is the month, the other a year or a day; a missing day later
                // defaults to 1.
                case 2:

                    switch (year)
                    {
                        // Year first, as in "2024/3": the other slot is the month, written year
                        // then month.
                        case 0:

                            month = 1;

                            // Both units are validated before anything is written, so a failed
                            // guess leaves format unchanged.
                            if (IsValidYear() && IsValidMonth())
                            {
                                AppendYear();
                                AppendMonth();
                            }
                            else
                            {
                                // month = -1 is the failure signal the callers test.
                                month = -1;

                                return;
                            }

                            break;

                        // Year second, as in "3/2024": written month then year.
                        case 1:

                            month = 0;

                            if (IsValidYear() && IsValidMonth())
                            {
                                AppendMonth();
                                AppendYear();
                            }
                            else
                            {
                                month = -1;

                                return;
                            }

                            break;

                        default:

                            switch (month)
                            {
                                // A tagged month in slot 0, such as a month name, takes slot 1 as
                                // the day if it fits that month, otherwise as a year, so "Feb 30"
                                // reads 30 as a two-digit year.
                                case 0:

                                    if (IsValidMonth() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    day = 1;

                                    if (IsValidDay())
                                    {
                                        AppendMonth();
                                        AppendDay();
                                    }
                                    else
                                    {
                                        day = -1;
                                        year = 1;

                                        if (IsValidYear())
                                        {
                                            AppendMonth();

                                            AppendYear();
                                        }
                                        else
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }

                                    break;

                                // The same rule with the month in slot 1, as in "5 Jan", which is
                                // written day then month.
                                case 1:

                                    if (IsValidMonth() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    day = 0;

                                    if (IsValidDay())
                                    {
                                        AppendDay();
                                        AppendMonth();
                                    }
                                    else
                                    {
                                        day = -1;
                                        year = 0;

                                        if (IsValidYear())
                                        {
                                            AppendYear();

                                            AppendMonth();
                                        }
                                        else
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }

                                    break;

                                default:

                                    // With only the day known, the month takes the other slot.
                                    switch (day)
                                    {
                                        case 0:

                                            month = 1;

                                            if (IsValidMonth() && IsValidDay())
                                            {
                                                AppendDay();
                                                AppendMonth();
                                            }
                                            else
                                            {
                                                month = -1;

                                                return;
                                            }

                                            break;

                                        case 1:

                                            month = 0;

                                            if (IsValidMonth() && IsValidDay())
                                            {
                                                AppendMonth();
                                                AppendDay();
                                            }
                                            else
                                            {
                                                month = -1;

                                                return;
                                            }

                                            break;

                                        default:

                                            // Nothing tagged and no year: settings.Dialect()
                                            // decides whether the month comes first, the pair
                                            // swaps if that month is out of range, and if the day
                                            // still does not fit, its slot is read as a year. In
                                            // an MDY dialect "3/15" is March 15; in DMY the first
                                            // guess (15 as month) fails and the swap gives the
                                            // same result.
                                            month = IsMonthBeforeDay() ? 0 : 1;
                                            day = 1 - month;

                                            if (IsValidMonth() == false)
                                            {
                                                day = month;
                                                month = 1 - day;

                                                if (IsValidMonth() == false)
                                                {
                                                    month = -1;

                                                    return;
                                                }
                                            }

                                            if (IsValidDay() == false)
                                            {
                                                // When the day does not fit, its slot is taken as a
                                                // two- or four-character year and the month keeps
                                                // the slot the dialect chose.
                                                year = day;
                                                day = -1;

                                                if (IsValidYear())
                                                {
                                                    if (month == 0)
                                                    {
                                                        AppendMonth();
                                                        AppendYear();
                                                    }
                                                    else
                                                    {
                                                        AppendYear();
                                                        AppendMonth();
                                                    }
                                                }
                                                else
                                                {
                                                    month = -1;

                                                    return;
                                                }
                                            }
                                            else if (month == 0)
                                            {
                                                AppendMonth();
                                                AppendDay();
                                            }
                                            else
                                            {
                                                AppendDay();
                                                AppendMonth();
                                            }

                                            break;
                                    }

                                    break;
                            }

                            break;
                    }

                    break;

                // Three tokens: the year slot decides which pair of slots holds month and day, and
                // each branch fills a missing unit of that pair from the remaining slot.
                case 3:

                    switch (year)
                    {
                        // Year first: month and day use slots 1 and 2, which add up to 3, so a
                        // known one gives the other as 3 minus it; with neither known the dialect
                        // picks, swapping once if the month exceeds 12.
                        case 0:

                            if (IsValidYear() == false)
                            {
                                month = -1;

                                return;
                            }

                            // Stays true when month or day came from tags or the 3-minus rule, so
                            // both still need checking; the dialect path has already checked them.
                            bool checkYearFirst = true;

                            if (month < 0)
                            {
                                if (day < 0)
                                {
                                    month = IsMonthBeforeDay() ? 1 : 2;
                                    day = 3 - month;

                                    if (IsValidMonth() == false)
                                    {
                                        day = month;
                                        month = 3 - day;

                                        if (IsValidMonth() == false)
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }

                                    if (IsValidDay() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    checkYearFirst = false;
                                }
                                else
                                {
                                    month = 3 - day;
                                }
                            }
                            else if (day < 0)
                            {
                                day = 3 - month;
                            }

                            if (checkYearFirst)
                            {
                                if (IsValidMonth() == false || IsValidDay() == false)
                                {
                                    month = -1;

                                    return;
                                }
                            }


                            AppendYear();

                            if (month == 1)
                            {
                                AppendMonth();
                                AppendDay();
                            }
                            else
                            {
                                AppendDay();
                                AppendMonth();
                            }

                            break;

                        // Year in the middle: month and day use slots 0 and 2, so one is 2 minus
                        // the other.
                        case 1:

                            if (IsValidYear() == false)
                            {
                                month = -1;

                                return;
                            }

                            bool checkYearMiddle = true;

                            if (month < 0)
                            {
                                if (day < 0)
                                {
                                    month = IsMonthBeforeDay() ? 0 : 2;
                                    day = 2 - month;

                                    if (IsValidMonth() == false)
                                    {
                                        day = month;
                                        month = 2 - day;

                                        if (IsValidMonth() == false)
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }

                                    if (IsValidDay() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    checkYearMiddle = false;
                                }
                                else
                                {
                                    month = 2 - day;
                                }
                            }
                            else if (day < 0)
                            {
                                day = 2 - month;
                            }

                            if (checkYearMiddle)
                            {
                                if (IsValidMonth() == false || IsValidDay() == false)
                                {
                                    month = -1;

                                    return;
                                }
                            }


                            if (month == 0)
                            {
                                AppendMonth();
                                AppendYear();
                                AppendDay();
                            }
                            else
                            {
                                AppendDay();
                                AppendYear();
                                AppendMonth();
                            }

                            break;

                        // Year last, as in "5/12/2024": month and day share slots 0 and 1, so one
                        // is 1 minus the other, and the year code is written last.
                        case 2:

                            if (IsValidYear() == false)
                            {
                                month = -1;

                                return;
                            }

                            bool checkYearLast = true;

                            if (month < 0)
                            {
                                if (day < 0)
                                {
                                    month = IsMonthBeforeDay() ? 0 : 1;
                                    day = 1 - month;

                                    if (IsValidMonth() == false)
                                    {
                                        day = month;
                                        month = 1 - day;

                                        if (IsValidMonth() == false)
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }

                                    if (IsValidDay() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    checkYearLast = false;
                                }
                                else
                                {
                                    month = 1 - day;
                                }
                            }
                            else if (day < 0)
                            {
                                day = 1 - month;
                            }


                            if (checkYearLast)
                            {
                                if (IsValidMonth() == false || IsValidDay() == false)
                                {
                                    month = -1;

                                    return;
                                }
                            }


                            if (month == 0)
                            {
                                AppendMonth();
                                AppendDay();
                            }
                            else
                            {
                                AppendDay();
                                AppendMonth();
                            }


                            AppendYear();

                            break;

                        // No year was inferred, so every value is 31 or less and the year's slot
                        // is derived from the month and day positions.
                        default:

                            switch (month)
                            {
                                // Month first with the day unknown: a one-character slot 2 cannot
                                // be a year, because IsValidYear wants two or four characters, so
                                // it becomes the day, and so does slot 2 under an MYD dialect;
                                // otherwise slot 1 is the day and slot 2 the year. If that day
                                // fails, day and year swap and both are checked again.
                                case 0:

                                    if (IsValidMonth() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    bool checkMonthFirst = true;

                                    if (day < 0)
                                    {
                                        if ((values[2] < 10 && ends[2] - starts[2] == 1) || settings.Dialect() == ces.DateOrder.MYD)
                                        {
                                            day = 2;
                                        }
                                        else
                                        {
                                            day = 1;
                                        }

                                        year = 3 - day;

                                        // The first year guess must pass; only a failing day leads
                                        // to the swap.
                                        if (IsValidYear() == false)
                                        {
                                            month = -1;

                                            return;
                                        }

                                        if (IsValidDay())
                                        {
                                            checkMonthFirst = false;
                                        }
                                        else
                                        {
                                            day = year;
                                            year = 3 - day;
                                        }
                                    }
                                    else
                                    {
                                        year = 3 - day;
                                    }

                                    if (checkMonthFirst)
                                    {
                                        if (IsValidYear() == false || IsValidDay() == false)
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }


                                    AppendMonth();

                                    if (day == 1)
                                    {
                                        AppendDay();
                                        AppendYear();
                                    }
                                    else
                                    {
                                        AppendYear();
                                        AppendDay();
                                    }

                                    break;

                                case 1:

                                    if (IsValidMonth() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    bool checkMonthMiddle = true;

                                    // Month in the middle: a one-character slot 2 becomes the day;
                                    // otherwise slot 2 is the day only when the dialect puts the
                                    // year before the day and the month token is at most two
                                    // characters wide, else slot 0 is. With 10, a three-letter
                                    // month name and 24, the name's width makes 10 the day and 24
                                    // the year.
                                    if (day < 0)
                                    {
                                        if (values[2] < 10 && ends[2] - starts[2] == 1)
                                        {
                                            day = 2;
                                        }
                                        else
                                        {
                                            day = (IsDayBeforeYear() == false && ends[1] - starts[1] <= 2) ? 2 : 0;
                                        }

                                        year = 2 - day;

                                        if (IsValidYear() == false)
                                        {
                                            month = -1;

                                            return;
                                        }

                                        if (IsValidDay())
                                        {
                                            checkMonthMiddle = false;
                                        }
                                        else
                                        {
                                            day = year;
                                            year = 2 - day;
                                        }
                                    }
                                    else
                                    {
                                        year = 2 - day;
                                    }

                                    if (checkMonthMiddle)
                                    {
                                        if (IsValidYear() == false || IsValidDay() == false)
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }


                                    if (day == 0)
                                    {
                                        AppendDay();
                                        AppendMonth();
                                        AppendYear();
                                    }
                                    else
                                    {
                                        AppendYear();
                                        AppendMonth();
                                        AppendDay();
                                    }

                                    break;

                                case 2:

                                    if (IsValidMonth() == false)
                                    {
                                        month = -1;

                                        return;
                                    }

                                    bool checkMonthLast = true;

                                    // Month last: the dialect decides whether the day precedes the
                                    // year; a failing day swaps the two and both are rechecked.
                                    if (day < 0)
                                    {
                                        day = IsDayBeforeYear() ? 0 : 1;
                                        year = 1 - day;

                                        if (IsValidYear() == false)
                                        {
                                            month = -1;

                                            return;
                                        }

                                        if (IsValidDay())
                                        {
                                            checkMonthLast = false;
                                        }
                                        else
                                        {
                                            day = year;
                                            year = 1 - day;
                                        }
                                    }
                                    else
                                    {
                                        year = 1 - day;
                                    }

                                    if (checkMonthLast)
                                    {
                                        if (IsValidYear() == false || IsValidDay() == false)
                                        {
                                            month = -1;

                                            return;
                                        }
                                    }


                                    if (day == 0)
                                    {
                                        AppendDay();
                                        AppendYear();
                                    }
                                    else
                                    {
                                        AppendYear();
                                        AppendDay();
                                    }

                                    AppendMonth();

                                    break;

                                default:

                                    // Month untagged but day tagged: the day's position and the
                                    // dialect choose the month slot, a one-character slot being
                                    // taken as month since it cannot be a year; if the month
                                    // fails, the month and year slots swap and both are rechecked.
                                    switch (day)
                                    {
                                        case 0:

                                            // Day first: the month takes slot 2 when slot 2 is one
                                            // character or the dialect is DYM, otherwise slot 1,
                                            // and the year takes the remaining slot, 3 minus the
                                            // month's.
                                            if ((values[2] < 10 && ends[2] - starts[2] == 1) || settings.Dialect() == ces.DateOrder.DYM)
                                            {
                                                month = 2;
                                            }
                                            else
                                            {
                                                month = 1;
                                            }

                                            year = 3 - month;

                                            if (IsValidYear() == false)
                                            {
                                                month = -1;

                                                return;
                                            }


                                            if (IsValidMonth() == false)
                                            {
                                                year = month;
                                                month = 3 - year;

                                                if (IsValidYear() == false || IsValidMonth() == false)
                                                {
                                                    month = -1;

                                                    return;
                                                }
                                            }


                                            AppendDay();

                                            if (month == 1)
                                            {
                                                AppendMonth();
                                                AppendYear();
                                            }
                                            else
                                            {
                                                AppendYear();
                                                AppendMonth();
                                            }

                                            break;

                                        case 1:

                                            // Day in the middle: the month takes slot 2 for a
                                            // one-character slot 2 or a YDM dialect, otherwise
                                            // slot 0.
                                            if ((values[2] < 10 && ends[2] - starts[2] == 1) || settings.Dialect() == ces.DateOrder.YDM)
                                            {
                                                month = 2;
                                            }
                                            else
                                            {
                                                month = 0;
                                            }

                                            year = 2 - month;

                                            if (IsValidYear() == false)
                                            {
                                                month = -1;

                                                return;
                                            }


                                            if (IsValidMonth() == false)
                                            {
                                                year = month;
                                                month = 2 - year;

                                                if (IsValidYear() == false || IsValidMonth() == false)
                                                {
                                                    month = -1;

                                                    return;
                                                }
                                            }


                                            if (month == 0)
                                            {
                                                AppendMonth();
                                                AppendDay();
                                                AppendYear();
                                            }
                                            else
                                            {
                                                AppendYear();
                                                AppendDay();
                                                AppendMonth();
                                            }

                                            break;

                                        case 2:

                                            // Day last: a one-character slot 0 or an MYD dialect
                                            // puts the month first, otherwise the year comes
                                            // first.
                                            if ((values[0] < 10 && ends[0] - starts[0] == 1) || settings.Dialect() == ces.DateOrder.MYD)
                                            {
                                                month = 0;
                                            }
                                            else
                                            {
                                                month = 1;
                                            }

                                            year = 1 - month;

                                            if (IsValidYear() == false)
                                            {
                                                month = -1;

                                                return;
                                            }


                                            if (IsValidMonth() == false)
                                            {
                                                year = month;
                                                month = 1 - year;

                                                if (IsValidYear() == false || IsValidMonth() == false)
                                                {
                                                    month = -1;

                                                    return;
                                                }
                                            }


                                            if (month == 0)
                                            {
                                                AppendMonth();
                                                AppendYear();
                                            }
                                            else
                                            {
                                                AppendYear();
                                                AppendMonth();
                                            }

                                            AppendDay();

                                            break;

                                        // Nothing is tagged, so whole orders are tried, starting
                                        // with the dialect's own.
                                        default:

                                            TryDefaultOrders();

                                            break;
                                    }

                                    break;
                            }

                            break;
                    }

                    break;
            }


            // From here the slot indexes become values; the year is resolved last because
            // ResolveYear still reads the year index and the token's width.
            if (month < 0)
            {
                return;
            }

            month = values[month];

            // A missing day means the first of the month.
            if (day < 0)
            {
                day = 1;
            }
            else
            {
                day = values[day];
            }

            year = ResolveYear();
        }

        /// <summary>
        /// True unless the dialect places the day before the month (DMY, YDM or DYM).
        /// </summary>
        private bool IsMonthBeforeDay()
        {
            switch (settings.Dialect())
            {
                case ces.DateOrder.DMY:
                case ces.DateOrder.YDM:
                case ces.DateOrder.DYM:
                    {
                        return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// True unless the dialect places the year before the day (YMD, YDM or MYD).
        /// </summary>
        private bool IsDayBeforeYear()
        {
            switch (settings.Dialect())
            {
                case ces.DateOrder.YMD:
                case ces.DateOrder.YDM:
                case ces.DateOrder.MYD:
                    {
                        return false;
                    }
            }

            return true;
        }

        /// <summary>
        /// Length of the month in the month slot, which must still be an index: February has 28 or
        /// 29 days by the resolved year, months from 8 on follow 31 - m % 2 (9 gives 30, 10 gives
        /// 31), and earlier months follow 30 + m % 2 (4 gives 30, 7 gives 31).
        /// </summary>
        private int DaysInMonth()
        {
            int m;

            m = values[month];

            if (m == 2)
            {
                if (DateTime.IsLeapYear(ResolveYear()))
                {
                    return 29;
                }

                return 28;
            }

            if (m >= 8)
            {
                return 31 - (m % 2);
            }

            return 30 + (m % 2);
        }

        /// <summary>
        /// The tagged year token's value, or the current year when no year is tagged; a token one
        /// or two characters wide gets options.GetMaxLength() added. Callers need year to still
        /// hold a slot index.
        /// </summary>
        private int ResolveYear()
        {
            int y;

            if (year < 0)
            {
                y = DateTime.Today.Year;
            }
            else
            {
                y = values[year];

                if (ends[year] - starts[year] < 3)
                {
                    y += options.GetMaxLength();
                }
            }

            return y;
        }

        /// <summary>
        /// A year needs a value from 0 to 9999 and a width of exactly two or four characters, so
        /// "202" or "5" cannot be a year.
        /// </summary>
        private bool IsValidYear()
        {
            if (values[year] >= 0 && values[year] <= 9999)
            {
                switch (ends[year] - starts[year])
                {
                    case 2:
                    case 4:

                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A month is 1 to 12; a token wider than two characters passes only if it does not start
        /// with '0', which admits month names and rejects "003".
        /// </summary>
        private bool IsValidMonth()
        {
            if (values[month] > 0 && values[month] < 13)
            {
                if (ends[month] - starts[month] <= 2)
                {
                    return true;
                }

                return chars[starts[month]] != '0';
            }

            return false;
        }

        /// <summary>
        /// A day runs from 1 to DaysInMonth and is at most two characters wide, so a month name
        /// never passes as a day.
        /// </summary>
        private bool IsValidDay()
        {
            if (values[day] > 0 && values[day] <= DaysInMonth())
            {
                return ends[day] - starts[day] < 3;
            }

            return false;
        }

        /// <summary>
        /// Tokens wider than two characters and narrower ones get different year codes; slashes in
        /// the following separator are escaped unless they match the culture's separator.
        /// </summary>
        private void AppendYear()
        {
            if (ends[year] - starts[year] > 2)
            {
                format.Append(Config2.FeatureFlags.GetString(154830));
            }
            else
            {
                format.Append(Config2.FeatureFlags.GetString(154842));
            }

            AppendSeparatorAfter(year, true);
        }

        /// <summary>
        /// The month code follows the token width: one character gives 'm', two give the padded
        /// code when the month or the day has a leading zero and 'm' otherwise, while three
        /// characters and wider tokens each have their own code.
        /// </summary>
        private void AppendMonth()
        {
            switch (ends[month] - starts[month])
            {
                default:

                    format.Append(Config2.FeatureFlags.GetString(154850));

                    break;

                case 1:

                    format.Append('m');

                    break;

                case 2:

                    if (values[month] < 10 || (day > -1 && values[day] < 10 && ends[day] - starts[day] > 1))
                    {
                        format.Append(Config2.FeatureFlags.GetString(154862));
                    }
                    else
                    {
                        format.Append('m');
                    }

                    break;

                case 3:

                    format.Append(Config2.FeatureFlags.GetString(154870));

                    break;
            }

            AppendSeparatorAfter(month, true);
        }

        /// <summary>
        /// A one-character day writes 'd'; a wider one uses the padded code when its value is below
        /// 10 or when a two-character month is below 10, otherwise 'd'.
        /// </summary>
        private void AppendDay()
        {
            int s;

            s = ends[day] - starts[day];

            switch (s)
            {
                case 1:

                    format.Append('d');

                    break;

                default:

                    if (values[day] < 10 || (month > -1 && values[month] < 10 && ends[month] - starts[month] == 2))
                    {
                        format.Append(Config2.FeatureFlags.GetString(154880));
                    }
                    else
                    {
                        format.Append('d');
                    }

                    break;
            }

            AppendSeparatorAfter(day, true);
        }

        /// <summary>
        /// Tries settings.Dialect() first, then the other orders in a fixed fallback list for that
        /// dialect, stopping at the first that validates; a dialect outside the listed cases gets
        /// only its own attempt. "05/06/07" in an MDY dialect reads as month, day, year, while
        /// "13/06/07" fails MDY and falls back to DMY.
        /// </summary>
        private void TryDefaultOrders()
        {
            TryOrder(settings.Dialect());

            if (month > -1)
            {
                return;
            }

            switch (settings.Dialect())
            {
                case ces.DateOrder.YMD:

                    TryOrder(ces.DateOrder.MDY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.DMY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YDM);

                    break;

                case ces.DateOrder.DMY:

                    TryOrder(ces.DateOrder.MDY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YMD);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YDM);

                    break;

                case ces.DateOrder.MDY:

                    TryOrder(ces.DateOrder.DMY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YMD);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YDM);

                    break;

                case ces.DateOrder.YDM:

                    TryOrder(ces.DateOrder.DMY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YMD);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.MDY);

                    break;

                case ces.DateOrder.MYD:

                    TryOrder(ces.DateOrder.DYM);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.DMY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.MDY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YMD);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YDM);

                    break;

                case ces.DateOrder.DYM:

                    TryOrder(ces.DateOrder.MYD);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.DMY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.MDY);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YMD);

                    if (month > -1)
                    {
                        return;
                    }

                    TryOrder(ces.DateOrder.YDM);

                    break;
            }
        }

        /// <summary>
        /// Assigns all three slots for one order and keeps it only if year, month and day all
        /// validate, writing the codes in that order; otherwise month becomes -1 and the next
        /// attempt overwrites all three indexes.
        /// </summary>
        private void TryOrder(ces.DateOrder order)
        {
            switch (order)
            {
                case ces.DateOrder.YMD:

                    year = 0;
                    month = 1;
                    day = 2;

                    if (IsValidYear() && IsValidMonth() && IsValidDay())
                    {
                        AppendYear();
                        AppendMonth();
                        AppendDay();
                    }
                    else
                    {
                        month = -1;
                    }

                    break;

                case ces.DateOrder.DMY:

                    day = 0;
                    month = 1;
                    year = 2;

                    if (IsValidYear() && IsValidMonth() && IsValidDay())
                    {
                        AppendDay();
                        AppendMonth();
                        AppendYear();
                    }
                    else
                    {
                        month = -1;
                    }

                    break;

                case ces.DateOrder.MDY:

                    month = 0;
                    day = 1;
                    year = 2;

                    if (IsValidYear() && IsValidMonth() && IsValidDay())
                    {
                        AppendMonth();
                        AppendDay();
                        AppendYear();
                    }
                    else
                    {
                        month = -1;
                    }

                    break;

                case ces.DateOrder.YDM:

                    year = 0;
                    day = 1;
                    month = 2;

                    if (IsValidYear() && IsValidMonth() && IsValidDay())
                    {
                        AppendYear();
                        AppendDay();
                        AppendMonth();
                    }
                    else
                    {
                        month = -1;
                    }

                    break;

                case ces.DateOrder.MYD:

                    month = 0;
                    year = 1;
                    day = 2;

                    if (IsValidYear() && IsValidMonth() && IsValidDay())
                    {
                        AppendMonth();
                        AppendYear();
                        AppendDay();
                    }
                    else
                    {
                        month = -1;
                    }

                    break;

                case ces.DateOrder.DYM:

                    day = 0;
                    year = 1;
                    month = 2;

                    if (IsValidYear() && IsValidMonth() && IsValidDay())
                    {
                        AppendDay();
                        AppendYear();
                        AppendMonth();
                    }
                    else
                    {
                        month = -1;
                    }

                    break;
            }
        }

        /// <summary>
        /// Characters that may follow a month name: space, comma, dash, slash or the
        /// settings.Escape() character.
        /// </summary>
        private bool IsSeparator(char value)
        {
            switch (value)
            {
                case ' ':
                case ',':
                case '-':
                case '/':
                    return true;
            }

            if (value == settings.Escape())
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Leaves month at -1, which the callers read as no date resolved from the group.
        /// </summary>
        private void ClearDate(int from, int to)
        {
            month = -1;
        }

        /// <summary>
        /// Leaves minute at -1, which the callers read as no time resolved from the group.
        /// </summary>
        private void ClearTime(int from, int to)
        {
            minute = -1;
        }

        /// <summary>
        /// Returns the format text held by result, as stored by ParseText on success.
        /// </summary>
        public string DescribeOutput()
        {
            return result.GetText();
        }

        // The cell loaders call the parse and its format through ParserBase.
        internal override object ParseValue(string text)
        {
            return ParseText(text);
        }

        internal override string GetDisplayFormat()
        {
            return DescribeOutput();
        }
    }
}
