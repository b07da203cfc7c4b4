/*
 * Implements spreadsheet date functions on serial numbers and DateTime values: differences in
 * days, months or years, weekday and week numbers, parts of a date, adding and counting workdays
 * with optional holidays and weekend masks, and building date serials from year, month and day
 * values. Serials are converted with SpreadsheetUtils.DoubleToDate and DateToDouble, and a flag
 * picks the 1904 date system, so both directions of one calculation need the same flag. Failures
 * are returned as bcm.ErrorValue values (DIV0 or NAL) inside the object result, not thrown. The
 * weekend-code methods turn a code into a seven-character mask and pass it to the mask methods.
 * WorkdaysByWeekendMask calls NetworkdaysByWeekendMask repeatedly until the counted workdays reach
 * the target.
 */
using cow;
using System;

namespace cow
{
    class DateFunctions
    {
        /// <summary>
        /// Returns a span as a double, or an error value. The unit is matched after ToUpper, so any
        /// letter case works. DIV0 comes back for a reversed range or an unknown unit. The
        /// calendar-based units wrap their serial-to-date conversion in try/catch and return NAL if
        /// it throws.
        /// </summary>
        internal static object DateDifference(double startSerial, double endSerial, string unit, bool date1904)
        { 
            // Rejecting a reversed range before the unit switch means every branch below can
            // assume end >= start.
            if (endSerial < startSerial) return bcm.ErrorValue.DIV0;

            object result;
            switch (unit.ToUpper())
            {
                case "DIFFERENCEDAY":
                    // Ceiling counts a partial day as a whole one: start 1.0 and end 3.25 give
                    // 2.25, which becomes 3.
                    double days = Math.Ceiling(endSerial - startSerial);
                    if (days < 0) return bcm.ErrorValue.DIV0;
                    return days;
                case "DIFFERENCEMONTH":
                    try 
                    { 
                        System.DateTime startDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(startSerial, date1904);
                        DateTime endDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(endSerial, date1904);
                        
                        // The last month counts only if the end day-of-month has reached the start
                        // day-of-month. Example: 31 January to 15 March of one year gives 0*12 + 3
                        // - 1 - 1 = 1.
                        int adjust = endDate.Day < startDate.Day ? -1 : 0;　//日付が小さければ満月ではないので-1
                        result = (double)((endDate.Year - startDate.Year) * 12 + endDate.Month - startDate.Month + adjust);
                    }
                    catch 
                    {
                        result = bcm.ErrorValue.NAL;               
                    }
                    break;
                case "DIFFERENCEYEAR":
                    try
                    {
                        System.DateTime startDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(startSerial, date1904);
                        DateTime endDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(endSerial, date1904);
                        
                        int adjust = 0;
                        // The year is counted only once the anniversary month and day are reached.
                        // Example: 15 June to 14 June three years later gives 3 - 1 = 2, and to 15
                        // June gives 3.
                        if (startDate.Month > endDate.Month) adjust = -1;
                        else if (startDate.Month == endDate.Month && startDate.Day > endDate.Day) adjust = -1;

                        result = (double)(endDate.Year - startDate.Year + adjust);
                    }
                    catch
                    {
                        result = bcm.ErrorValue.NAL;
                    }
                    break;
                case "DIFFERENCEMONTHDAY":
                    try
                    {
                        System.DateTime startDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(startSerial, date1904);
                        DateTime endDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(endSerial, date1904);
                        // Counts months left over after whole years, so the result stays in 0 to
                        // 11. Example: 20 November to 10 February of the year after next gives 2 -
                        // 11 - 1 = -10, and adding 12 gives 2.
                        int adjust = endDate.Day < startDate.Day ? -1 : 0; //「日」については日の大きいから小さいの場合は-1
                        int months = endDate.Month - startDate.Month + adjust;
                        if (months < 0) months += 12;
                        result = (double)months;
                    }
                    catch
                    {
                        result = bcm.ErrorValue.NAL;
                    }
                    break;
                case "DIFFERENCEYEARYEAR":
                    try
                    {
                        System.DateTime startDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(startSerial, date1904);
                        DateTime endDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(endSerial, date1904);
                        
                        int adjust = 0;
                        if (startDate.Month > endDate.Month) adjust = -1;
                        else if (startDate.Month == endDate.Month && startDate.Day > endDate.Day) adjust = -1;
                        // Uses the same anniversary rule as the year branch. The start is then
                        // moved forward by that many whole years, and the days still left before
                        // the end are returned.
                        int years = endDate.Year - startDate.Year + adjust;

                        // AddYears clamps an invalid day, so 29 February moved into a non-leap
                        // year lands on 28 February.
                        startDate = startDate.AddYears(years);
                        // The raw endSerial is used here, not endDate, so any fractional time part
                        // of the end serial stays in the result.
                        result = endSerial-App.Spreadsheet3.SpreadsheetUtils.DateToDouble(startDate,date1904);
                    }
                    catch
                    {
                        result = bcm.ErrorValue.NAL;
                    }
                    break;
                case "DIFFERENCEMONTHMONTH":
                    try
                    {
                        //月数を先に求めて後にその月数を足した月数の日数も考慮に入れる
                        System.DateTime startDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(startSerial, date1904);
                        DateTime endDate = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(endSerial, date1904);
                        int adjust = endDate.Day < startDate.Day ? -1 : 0;
                        // Whole months, including years, with the same day-of-month rule. Example:
                        // 31 January to 15 March in a non-leap year gives 1 month. AddMonths then
                        // clamps 31 January to 28 February, and the result is the 15 days from 28
                        // February to 15 March.
                        int months = (endDate.Year - startDate.Year)*12 + endDate.Month - startDate.Month + adjust;

                        startDate = startDate.AddMonths(months);
                        
                        result = endSerial - App.Spreadsheet3.SpreadsheetUtils.DateToDouble(startDate, date1904);
                    }
                    catch
                    {
                        result = bcm.ErrorValue.NAL;
                    }
                    break;
                default:
                    return bcm.ErrorValue.DIV0;
            }
            return result;
        }

        /// <summary>
        /// DayOfWeek is 0 for Sunday through 6 for Saturday. Return type 2 gives Monday 1 to Sunday
        /// 7, and type 3 gives Monday 0 to Sunday 6. Every other value gives Sunday 1 to Saturday
        /// 7.
        /// </summary>
        internal static object WeekdayNumber(int returnType, System.DateTime date)
        {

            int dayOfWeek =(int)date.DayOfWeek;

            switch (returnType)
            {
                case 2:
                    if (dayOfWeek == 0) return 7.0;
                    return (double) dayOfWeek;
                case 3:
                    // For type 3, Sunday becomes -1 here and is returned as 6.
                    dayOfWeek--;
                    if (dayOfWeek < 0) return 6.0;
                    return (double) dayOfWeek;
                default:
                    return (double) (dayOfWeek + 1);
            }
        }

        /// <summary>
        /// Part 0 gives the day, 1 the month, 2 the year, 3 seconds (rounded), 4 minutes and 5
        /// hours. Any other part gives NAL. Error values are passed through unchanged. A string is
        /// read as date text or as a numeric serial. Any other value is converted with
        /// ConvertToDouble.
        /// </summary>
        internal static object DatePart(int part,object value,apt.CalcContext context)
        {
            // Now is only a placeholder. Each path that reads date afterwards first sets it and
            // sets parsed, or else ends at the zero-serial defaults.
            DateTime date = DateTime.Now;
            double serial=0;
            bool parsed = false;
            if (value != null)
            {
                if (value is bcm.ErrorValue)
                    return value;
                if (value is string)
                {
                    string text = (string)value;
                    // Only for this language id is the text first tried as a date. A parse failure
                    // is swallowed, and the numeric and text paths below still get a chance.
                    if (context.GetLanguageId() == anj.LanguageId.DAY)
                    { 
                        try
                        { 
                            date = System.DateTime.Parse(text);
                            parsed = true;
                        }
                        catch { }
                    }
                    if (!parsed)
                    {
                        // Text that looks like a number is taken as a serial. If Double.Parse
                        // throws, the text is tried as a date, and NAL is returned if that also
                        // fails.
                        if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber(text))
                        {
                            try
                            {
                                serial = Double.Parse(text);
                                // The same bounds apply as on the non-string path: negative
                                // serials and serials above 2958465.99 give DIV0. A zero serial
                                // leaves parsed false and falls through to the defaults.
                                if (serial < 0)
                                    return bcm.ErrorValue.DIV0;
                                if (serial != 0)
                                {
                                    if (serial > 2958465.99)
                                        return bcm.ErrorValue.DIV0;
                                    date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(serial, context.Is1904DateSystem());
                                    parsed = true;
                                }
                            }
                            catch
                            {
                                try
                                {
                                    date = System.DateTime.Parse(text);
                                    parsed = true;
                                }
                                catch
                                {
                                    return bcm.ErrorValue.NAL;
                                }
                            }
                        }
                        else
                        { 
                           try
                            {
                               date = System.DateTime.Parse(text);
                               parsed = true;
                            }
                            catch
                            {
                                return bcm.ErrorValue.NAL;
                            }
                        }

                    }
                }
                else
                { 
                    // Non-string values go through ConvertToDouble. An error it returns is passed
                    // back to the caller rather than being cast.
                    value = App.Formulas3.FormulaHelpers.ConvertToDouble(value, context.Is1904DateSystem());
                    if (value is bcm.ErrorValue)
                        return value;

                    serial = (double)value;
                    if (serial < 0) return bcm.ErrorValue.DIV0;
                    if (serial != 0)
                    {
                        if (serial > 2958465.99) return bcm.ErrorValue.DIV0;

                        date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(serial, context.Is1904DateSystem());
                        parsed = true;
                    }
                }
            }

            // A null value or a zero serial returns fixed results without any date conversion: day
            // 0, month 1, year 1900, and 0 for seconds, minutes and hours.
            if (!parsed && serial == 0)
            {
                switch (part)
                {
                    case 0: return 0.0;
                    case 1: return 1.0;
                    case 2: return (double)1900;
                    case 3: return 0.0;
                    case 4: return 0.0;
                    case 5: return 0.0;
                    default: return bcm.ErrorValue.NAL;                 
                }
            }

            switch (part)
            {
                case 0: return (double)date.Day;
                case 1: return (double)date.Month;
                case 2: return (double)date.Year;
                // Rounds to the nearest second by adding one when milliseconds exceed 500. For
                // example, 12 s 600 ms gives 13 and 59 s 700 ms gives 60.
                case 3: return (double)date.Second + (date.Millisecond > 500 ? 1 : 0);
                case 4: return (double)date.Minute;
                case 5: return (double)date.Hour;
                default: return bcm.ErrorValue.NAL;
            }
        }

        /// <summary>
        /// Counts the week of the year for date. weekStart is a DayOfWeek index (0 = Sunday) chosen
        /// by returnType. Return types not listed keep 0, so their weeks start on Sunday.
        /// </summary>
        internal static double WeekNumber(System.DateTime date,int returnType)
        {
            int dayOfYear, firstDayOfWeek,weekStart;
            DateTime janFirst;
            TimeSpan elapsed;

            janFirst = new System.DateTime(date.Year, 1, 1);

            elapsed = date - janFirst;
            // Truncating TotalDays ignores the time of day, so 1 January at any hour is day 1.
            dayOfYear = ((int)elapsed.TotalDays) + 1;
            firstDayOfWeek = (int)janFirst.DayOfWeek;
            weekStart = 0;
            switch (returnType)
            {

                case 21:
                    weekStart = 1;
                    break;

                case 17:
                case 18:
                case 19:
                case 20:
                    weekStart = 0;
                    break;

                case 13:
                    weekStart = 3;
                    break;
                case 15:
                    weekStart = 5;
                    break;
                case 2:
                    weekStart = 1;
                    break;
                case 12:
                    weekStart = 2;
                    break;
                case 14:
                    weekStart = 4;
                    break;
                case 11:
                    weekStart = 1;
                    break;
                case 16:
                    weekStart = 6;
                    break;
            }

            int offset = 0;
            // offset is the number of days from 1 January to the next weekStart day strictly after
            // it, always 1 to 7. Example: 1 January on a Thursday (4) with a Monday start (1)
            // gives 7 - 3 = 4.
            if (weekStart == firstDayOfWeek) offset = 7;
            else if (weekStart < firstDayOfWeek) offset = 7 - (firstDayOfWeek - weekStart);
            else offset = weekStart - firstDayOfWeek;

            // After the shift, days before the first weekStart day are zero or negative. C#
            // integer division truncates toward zero, so they fall in week 1.
            dayOfYear = dayOfYear - offset;
            int week = (int)(dayOfYear / 7) + 1;
            // Example with 1 January a Sunday and weekStart 0, so offset 7: day 1 gives -6 and
            // week 1. Day 8 gives 1, then 0 + 1 plus 1 for the remainder, so week 2. Day 14 gives
            // 7 and week 2, and day 15 gives 8 and week 3.
            if (dayOfYear > 0 && dayOfYear % 7 != 0) week++;
            return week;
        }

        /// <summary>
        /// Returns true when both serials are the same day, or when the span is at most 7 days and
        /// the start weekday index is strictly below the end's (Sunday = 0). In those cases the
        /// range lies within one Sunday-to-Saturday week. Example: Tuesday to Thursday is true,
        /// Friday to Monday is false.
        /// </summary>
        internal static bool IsWeekdayOrderInRange(System.DateTime start,System.DateTime end,double startSerial,double endSerial)
        {
            if (startSerial == endSerial) return true;
            if (endSerial - startSerial > 7) return false;
            int startDay = (int)start.DayOfWeek;
            int endDay = (int)end.DayOfWeek;
            if (startDay >= endDay) return false;
            return true;
        }

        /// <summary>
        /// Moves forward by days working days on a Saturday/Sunday weekend, adding 2 calendar days
        /// whenever the move crosses a weekend. The only caller passes the remainder of a division
        /// by 5, so days is 0 to 4.
        /// </summary>
        internal static System.DateTime AddWorkdaysForward(System.DateTime date,int days)
        {
            switch (date.DayOfWeek)
            {
                case System.DayOfWeek.Sunday:
                    if (days > 5) date=date.AddDays(days + 2);
                    else date = date.AddDays(1 + days);
                    break;
                case System.DayOfWeek.Friday:
                    date = date.AddDays(days + 2);
                    break;
                case System.DayOfWeek.Saturday:
                    date = date.AddDays(days + 2);
                    break;
                default:
                    // Example: Wednesday (3) is 3 days from Saturday. Adding 3 crosses the
                    // weekend, so 3 + 2 = 5 lands on Monday. Adding 2 gives Friday.
                    int daysToSaturday = 6 - (int)date.DayOfWeek;
                    if (daysToSaturday <= days)
                    {
                        date= date.AddDays(days + 2);
                    }
                    else
                    {
                        date= date.AddDays(days);
                    }
                    break;
            }
            return date;
        }

        /// <summary>
        /// Mirrors AddWorkdaysForward backward. Saturday first steps back one day to Friday. Sunday
        /// and Monday always add the 2 weekend days.
        /// </summary>
        internal static System.DateTime AddWorkdaysBackward(System.DateTime date,int days)
        {
            switch (date.DayOfWeek)
            { 
                case System.DayOfWeek.Saturday:
                    date = date.AddDays(-(days + 1));
                    break;
                case System.DayOfWeek.Sunday:
                    date= date.AddDays(-(days + 2));
                    break;
                case System.DayOfWeek.Monday:
                    date= date.AddDays(-(days + 2));
                    break;
                default:
                    // The DayOfWeek index is also the distance back to Sunday. Example: Wednesday
                    // (3) minus 3 reaches Sunday, so it goes back 5 to Friday. Minus 2 gives
                    // Monday.
                    int dayOfWeek = (int)date.DayOfWeek;
                    if (dayOfWeek <= days)
                    {
                        date = date.AddDays(-(days + 2));
                    }
                    else
                    {
                        date = date.AddDays(-(days));
                    }
                    break;
            }
            return date;
        }

        /// <summary>
        /// An int is cast to ana.WeekendCode and mapped to a seven-character mask with '1' marking
        /// weekend days. Any non-int argument is cast to string and used as the mask directly. A
        /// code not listed returns the int 0 rather than a date.
        /// </summary>
        internal static object WorkdaysByWeekendCode(System.DateTime start,int days,object weekend,System.DateTime[] holidays)
        {
            ana.WeekendCode code;

            if (weekend is int)
            {
                ana.WeekendCode value = (ana.WeekendCode)weekend;
                code = value;
            }
            else
            {
                return WorkdaysByWeekendMask(start, days, (string)weekend, holidays);
            }
            switch (code)
            {
                case ana.WeekendCode.MON:
                    return WorkdaysByWeekendMask(start, days, "1000000", holidays);
                case ana.WeekendCode.TUE:
                    return WorkdaysByWeekendMask(start, days, "0100000", holidays);
                case ana.WeekendCode.WED:
                    return WorkdaysByWeekendMask(start, days, "0010000", holidays);
                case ana.WeekendCode.THU:
                    return WorkdaysByWeekendMask(start, days, "0001000", holidays);
                case ana.WeekendCode.FRI:
                    return WorkdaysByWeekendMask(start, days, "0000100", holidays);            
                case ana.WeekendCode.SAT:
                    return WorkdaysByWeekendMask(start, days, "0000010", holidays);
                case ana.WeekendCode.SUN:
                    return WorkdaysByWeekendMask(start, days, "0000001", holidays);                
                case ana.WeekendCode.WEEK_MON:
                    return WorkdaysByWeekendMask(start, days, "1111100", holidays);
                case ana.WeekendCode.WEEK_TUE:
                    return WorkdaysByWeekendMask(start, days, "1111010", holidays);
                case ana.WeekendCode.WEEK_WED:
                    return WorkdaysByWeekendMask(start, days, "1110110", holidays);
                case ana.WeekendCode.WEEK_THU:
                    return WorkdaysByWeekendMask(start, days, "1101110", holidays);
                case ana.WeekendCode.WEEK_FRI:
                    return WorkdaysByWeekendMask(start, days, "1011110", holidays);
                case ana.WeekendCode.WEEK_SAT:
                    return WorkdaysByWeekendMask(start, days, "0111110", holidays);
                case ana.WeekendCode.WEEK_SUN:
                    return WorkdaysByWeekendMask(start, days, "1111111", holidays);
                default:
                    return 0;
            };
        }

        /// <summary>
        /// Returns start moved by days working days, as a boxed DateTime. The mask needs at least
        /// seven characters. Character 0 maps to Monday through character 5 for Saturday, and
        /// character 6 maps to Sunday, because the array is indexed by DayOfWeek with Sunday = 0.
        /// </summary>
        internal static object WorkdaysByWeekendMask(System.DateTime start,int days,string mask,System.DateTime[] holidays)
        {
            int weekendCount = 0;
            bool[] weekend = new bool[7];

            String pattern = mask;
    
            if (pattern[0] == '1')
            {
                weekendCount += 1;
                weekend[1] = true;
            }


            if (pattern[1] == '1')
            {
                weekendCount += 1;
                weekend[2] = true;
            }

            if (pattern[2] == '1')
            {
                weekendCount += 1;
                weekend[3] = true;
            }

            if (pattern[3] == '1')
            {
                weekendCount += 1;
                weekend[4] = true;
            }

            if (pattern[4] == '1')
            {
                weekendCount += 1;
                weekend[5] = true;
            }

            if (pattern[5] == '1')
            {
                weekendCount += 1;
                weekend[6] = true;
            }

            if (pattern[6] == '1')
            {
                weekendCount += 1;
                weekend[0] = true;
            }

            DateTime from = start;
            // The first guess treats every calendar day as a working day. The loop below then
            // moves the end forward by however many working days are still missing.
            DateTime to = start.AddDays(days);
            double remaining = days;
            double counted = 0;
            double step = 0;
            if (days > 0)
            {
                // The counting call includes both ends of the range, so a working start day would
                // use up one requested day. Raising the target by one cancels that out. Example: 3
                // days from a working Monday aims for a count of 4.
                if (weekend[(int)from.DayOfWeek] == false) remaining += 1;
            }
            else
            {
                if (weekend[(int)from.DayOfWeek] == false) remaining -= 1;
            }
            while (true)
            {
                // false is passed as the 1904 flag, which only affects the serial difference used
                // for the inclusive day count.
                counted = (double)NetworkdaysByWeekendMask(from, to, pattern, holidays, false);
                if (counted == 0)
                {
                    to = to.AddDays(step);
                    break;
                }
                // step is the shortfall still to cover. The next window starts at the old end,
                // which is counted again, so remaining is lowered by the count and raised by 1. If
                // that shared day is a weekend day, it is taken off remaining first.
                step = remaining - counted;
                from = to;
                if (weekend[(int)from.DayOfWeek] == true) remaining -= 1;
                to = to.AddDays(step);
                remaining = remaining - counted + 1;
                // The loop stops once the window's count covers what remains, or on an empty
                // count, where to is advanced by the last step.
                if (step <= 0) break;
            }
            return to;
        }
        /// <summary>
        /// Adds working days on a Saturday/Sunday weekend. Every 5 working days become 7 calendar
        /// days, and the remainder goes through AddWorkdaysForward. Example: 12 days gives 2 weeks
        /// (14 days) plus 2 more working days. Zero and negative days take the backward branch.
        /// </summary>
        internal static object AddWorkdays(System.DateTime start, int days, System.DateTime[] holidays)
        {
            if (days > 0)
            {
                int weeks = (int)days / 5;
                int rest = (int)days % 5;
                System.DateTime result = start.AddDays(weeks * 7);
                result = AddWorkdaysForward(result, rest);

                if (holidays != null)
                {
                    // Only holidays on weekdays count. Each is checked once, against result as
                    // already extended by the holidays before it in the array.
                    for (int i = 0; i < holidays.Length; i++)
                    {
                        if (holidays[i].DayOfWeek == System.DayOfWeek.Sunday || holidays[i].DayOfWeek == System.DayOfWeek.Saturday) continue;
                        if (holidays[i] > start && holidays[i] <= result)
                        {
                            // Pushes result one working day later: Friday to Monday (+3), Saturday
                            // to Monday (+2), Sunday to Monday (+1), and any other day to the next
                            // day.
                            if (result.DayOfWeek == System.DayOfWeek.Friday)
                                result = result.AddDays(3);
                            else if (result.DayOfWeek == System.DayOfWeek.Saturday)
                                result = result.AddDays(2);
                            else if (result.DayOfWeek == System.DayOfWeek.Sunday)
                                result = result.AddDays(1);
                            else
                                result = result.AddDays(1);
                        }
                    }
                }

                return result;
            }
            else
            {
                // Negates days so the same week and remainder split works backward. A holiday
                // counts here when it falls after the result and on or before start.
                int weeks = (int)-(days) / 5;
                int rest = (int)-(days) % 5;
                System.DateTime result = start.AddDays(-(weeks * 7));
                result = AddWorkdaysBackward(result, rest);

                if (holidays != null)
                {
                    for (int i = 0; i < holidays.Length; i++)
                    {
                        if (holidays[i].DayOfWeek == System.DayOfWeek.Sunday || holidays[i].DayOfWeek == System.DayOfWeek.Saturday) continue;
                        if (holidays[i] > result && holidays[i] <= start)
                        {
                            // Pulls result one working day earlier: Saturday to Friday (-1),
                            // Sunday to Friday (-2), Monday to the previous Friday (-3), and any
                            // other day to the previous day.
                            if (result.DayOfWeek == System.DayOfWeek.Saturday)
                                result = result.AddDays(-1);
                            else if (result.DayOfWeek == System.DayOfWeek.Sunday)
                                result = result.AddDays(-2);
                            else if (result.DayOfWeek == System.DayOfWeek.Monday)
                                result = result.AddDays(-3);
                            else
                                result = result.AddDays(-1);
                        }
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Uses the same code-to-mask mapping as WorkdaysByWeekendCode, but counts working days and
        /// passes date1904 through. An unknown code returns the int 0.
        /// </summary>
        internal static object NetworkdaysByWeekendCode(System.DateTime start, System.DateTime end, object weekend, System.DateTime[] holidays, bool date1904)
        {
            ana.WeekendCode code;
            if (weekend is int)
            {
                ana.WeekendCode value = (ana.WeekendCode)weekend;
                code = value;
            }
            else
            {
                return NetworkdaysByWeekendMask(start, end, (string)weekend, holidays, date1904);
            }
            switch (code)
            {
                case ana.WeekendCode.MON:
                    return NetworkdaysByWeekendMask(start, end, "1000000", holidays, date1904);
                case ana.WeekendCode.TUE:
                    return NetworkdaysByWeekendMask(start, end, "0100000", holidays, date1904);
                case ana.WeekendCode.WED:
                    return NetworkdaysByWeekendMask(start, end, "0010000", holidays, date1904);
                case ana.WeekendCode.THU:
                    return NetworkdaysByWeekendMask(start, end, "0001000", holidays, date1904);
                case ana.WeekendCode.FRI:
                    return NetworkdaysByWeekendMask(start, end, "0000100", holidays, date1904);                
                case ana.WeekendCode.SAT:
                    return NetworkdaysByWeekendMask(start, end, "0000010", holidays, date1904);
                case ana.WeekendCode.SUN:
                    return NetworkdaysByWeekendMask(start, end, "0000001", holidays, date1904);                
                case ana.WeekendCode.WEEK_MON:
                    return NetworkdaysByWeekendMask(start, end, "1111100", holidays, date1904);                    
                case ana.WeekendCode.WEEK_TUE:
                    return NetworkdaysByWeekendMask(start, end, "1111010", holidays, date1904);                
                case ana.WeekendCode.WEEK_WED:
                    return NetworkdaysByWeekendMask(start, end, "1110110", holidays, date1904);                
                case ana.WeekendCode.WEEK_THU:
                    return NetworkdaysByWeekendMask(start, end, "1101110", holidays, date1904);                    
                case ana.WeekendCode.WEEK_FRI:
                    return NetworkdaysByWeekendMask(start, end, "1011110", holidays, date1904);                    
                case ana.WeekendCode.WEEK_SAT:
                    return NetworkdaysByWeekendMask(start, end, "0111110", holidays, date1904);                
                case ana.WeekendCode.WEEK_SUN:
                    return NetworkdaysByWeekendMask(start, end, "1111111", holidays, date1904);                    
                default:
                    return 0;
            };
        }

        /// <summary>
        /// Counts working days in the inclusive range from start to end, skipping days marked in
        /// the mask and subtracting weekday holidays. If end comes before start, the dates are
        /// swapped and the count is negated.
        /// </summary>
        internal static object NetworkdaysByWeekendMask(System.DateTime start, System.DateTime end, string mask, System.DateTime[] holidays, bool date1904)
        {
            // The int cast drops the time of day, so days is a whole-day inclusive count: Monday
            // to Friday gives 4 + 1 = 5.
            double startSerial = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(start, date1904);
            double endSerial = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(end, date1904);
            int days = (int)(endSerial - startSerial + 1);
            bool negative = false;
            if (days < 0)
            {
                days = -days;
                negative = true;
                System.DateTime swapDate = start;
                start = end;
                end = swapDate;

                double swapSerial = startSerial;
                startSerial = endSerial;
                endSerial = swapSerial;
                days = (int)(endSerial - startSerial + 1);
            }

            int weekendCount = 0;
            string pattern = mask;
            bool[] weekend = new bool[7];

            // Here pattern[i] marks weekend[i] directly, with the array indexed by DayOfWeek (0 =
            // Sunday).
            for (int i = 0; i <= 6; i++)
            {
                if (pattern[i] == '1')
                {
                    weekendCount += 1;
                    weekend[i] = true;
                }
            }

            // Removes the days from start through that week's Saturday. Those days are counted by
            // the switch below.
            days -= 7 - (int)start.DayOfWeek;
            double count = 0;

            switch ((int)start.DayOfWeek)
            {
                case 5:
                    count += 2 - weekendCount;
                    if (weekend[6]) count += 1;
                    if (weekend[0]) count += 1;
                    if (weekend[1]) count += 1;
                    if (weekend[2]) count += 1;
                    if (weekend[3]) count += 1;
                    break;
                case 6:
                    count += 1 - weekendCount;
                    if (weekend[6]) count += 1;
                    if (weekend[0]) count += 1;
                    if (weekend[1]) count += 1;
                    if (weekend[2]) count += 1;
                    if (weekend[3]) count += 1;
                    if (weekend[4]) count += 1;
                    break;
                case 0:
                    count += 7 - weekendCount;
                    break;
                case 1:
                    count += 6 - weekendCount;
                    if (weekend[6]) count += 1;
                    break;
                case 2:
                    count += 5 - weekendCount;
                    if (weekend[6]) count += 1;
                    if (weekend[0]) count += 1;
                    break;
                case 3:

                    count += 4 - weekendCount;
                    if (weekend[6]) count += 1;
                    if (weekend[0]) count += 1;
                    if (weekend[1]) count += 1;
                    break;
                case 4:

                    count += 3 - weekendCount;
                    if (weekend[6]) count += 1;
                    if (weekend[0]) count += 1;
                    if (weekend[1]) count += 1;
                    if (weekend[2]) count += 1;
          
                    break;
             }

            // Removes the days from Sunday through end. Those days are counted next, which leaves
            // only whole weeks in days.
            days -= (int)end.DayOfWeek + 1;
                    if (!weekend[6]) count += 1;
                    for (int i = 1;
                         i <= (int)end.DayOfWeek;
                         i++)
                    {
                        if (!weekend[i - 1]) count += 1;
                    }
            // Each whole week between the two partial weeks adds 7 minus the number of weekend
            // days. Example: a 21-day range from Sunday to Saturday leaves 21 - 7 - 7 = 7, which
            // is one full week.
            count += (int)(days) / 7 * (7 - weekendCount);

            if (holidays != null)
            {
                for (int i = 0; i < holidays.Length; i++)
                {
                    // Holidays are filtered by their calendar Saturday or Sunday, not by the mask.
                    // A holiday equal to start is not subtracted, because the test is strictly
                    // after start.
                    if (holidays[i].DayOfWeek == System.DayOfWeek.Sunday || holidays[i].DayOfWeek == System.DayOfWeek.Saturday) continue;
                    if (holidays[i] > start && holidays[i] <= end) count--;
                }
            }
            if (negative) return -count;
            return count;
        }
        
        /// <summary>
        /// Counts working days on a Saturday/Sunday weekend in the inclusive range, with the same
        /// swap-and-negate handling for a reversed range as the mask version.
        /// </summary>
        internal static object Networkdays(System.DateTime start, System.DateTime end, System.DateTime[] holidays, bool date1904)
        {
            double startSerial = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(start, date1904);
            double endSerial = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(end, date1904);

            int days = (int)(endSerial - startSerial + 1);
            bool negative = false;

            if (days < 0)
            {
                days = -days;

                negative = true;

                System.DateTime swapDate = start;
                start = end;
                end = swapDate;

                double swapSerial = startSerial;
                startSerial = endSerial;
                endSerial = swapSerial;
                days = (int)(endSerial - startSerial + 1);
            }

            // When both ends lie in one Sunday-to-Saturday week, the inclusive day count minus a
            // Sunday start and a Saturday end is the answer. Holidays are not applied on this
            // path. Example: Sunday to Wednesday gives 4 - 1 = 3.
            if (IsWeekdayOrderInRange(start,end,startSerial,endSerial))
            {
                if (start.DayOfWeek == System.DayOfWeek.Sunday) days--;
                if (end.DayOfWeek == System.DayOfWeek.Saturday) days--;
                if (negative) return -days;
                return days;
            }
            else
            {
                // Removes the days from start through Saturday and counts their working days. A
                // Sunday or Monday start gives 5, and any other start gives 6 minus its index, so
                // Tuesday gives 4.
                days -= 7 - (int)start.DayOfWeek;
                double count = 0;

                switch ((int)start.DayOfWeek)
                {
                    case 0:
                    case 1:
                        count += 5;
                        break;
                    default:
                        count += 6 - (int)start.DayOfWeek;
                        break;
                }

                // Removes the days from Sunday through end. An end on Sunday adds 0, an end on
                // Saturday adds 5, and any other end adds its index, so Tuesday adds 2.
                days -= (int)end.DayOfWeek + 1;
                int endDay = (int)end.DayOfWeek;

                if (endDay == 0) { }
                else if (endDay == 6) count += 5;
                else count += (int)end.DayOfWeek;

                // Example: Wednesday to the Tuesday 13 days later gives 14 days. 14 - 4 = 10 with
                // 3 counted, then 10 - 3 = 7 with 2 counted, and one full week adds 5, for a total
                // of 10.
                count += (int)(days / 7) * 5;

                if (holidays != null) //祝日があるかないか
                {
                    for (int i = 0; i < holidays.Length; i++)
                    {
                        if (holidays[i].DayOfWeek == System.DayOfWeek.Sunday || holidays[i].DayOfWeek == System.DayOfWeek.Saturday) continue;
                        if (holidays[i] > start && holidays[i] <= end) count--;
                    }
                }

                if (negative) return -count;
                return count;
            }
        }

        /// <summary>
        /// Builds a date serial for each cell from three parallel jagged arrays of years, months
        /// and days. The column count comes from the first row of years, so every row of all three
        /// arrays needs at least that many entries. Errors stay in their own cells.
        /// </summary>
        internal static object BuildDateGrid(object[] args, agw.Workbook2 workbook)
        {
            object[][] years = (object[][])args[0];
            object[][] months = (object[][])args[1];
            object[][] days = (object[][])args[2];

            object[][] result = new object[years.Length][];
            int columns = years[0].Length;

            for (int row = 0; row < years.Length; row++)
            {
                result[row] = new object[columns];
                for (int column = 0; column < columns; column++)
                {
                    result[row][column] = MakeDate(new object[3] { years[row][column], months[row][column], days[row][column] }, workbook);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Converts the year, month and day arguments to a date serial. Each argument is read by
        /// its runtime type: a double is truncated, a DateTime gives its matching component,
        /// numeric text is parsed, an int is used as is, and a bool gives 1 or 0. Any other type
        /// gives NAL. A null argument throws at GetType.
        /// </summary>
        internal static object MakeDate(object[] args, agw.Workbook2 workbook)
        {
            string text;
            int[] parts = new int[3];
            
            for (int i = 0; i < 3; i++)
            {
                switch (Type.GetTypeCode(args[i].GetType()))
                {
                    case TypeCode.Double:
                        parts[i] = (int)(Conversions2.ValueConverter.ToDouble(args[i]));
                        break;
                    case TypeCode.DateTime:
                        switch (i)
                        {
                            case 0:
                                parts[0] = ((DateTime)args[0]).Year;
                                break;
                            case 1:
                                parts[1] = ((DateTime)args[1]).Month;
                                break;
                            case 2:
                                parts[2] = ((DateTime)args[2]).Day;
                                break;
                        }
                        break;
                    case TypeCode.String:
                        text = (string)args[i];
                        if (App.Spreadsheet.WorkbookUtilities.IsFormattedNumber(text))
                            parts[i] = (int)(Double.Parse(text));
                        else
                            return bcm.ErrorValue.NAL;
                        break;
                    case TypeCode.Int32:
                        parts[i] = (int)(args[i]);
                        break;
                    case TypeCode.Boolean:
                        if ((bool)args[i]) parts[i] = 1;
                        else parts[i] = 0;
                        break;
                    default:                       
                        return bcm.ErrorValue.NAL;
                }
            }
            // A negative year gives DIV0 before the 1900 shift can apply.
            if (parts[0] < 0) return bcm.ErrorValue.DIV0;

            int year = parts[0];                     
            // Years below 1900 are shifted: 99 becomes 1999, and 1899 becomes 3799.
            if (year < 1900) year += 1900;

            int month = parts[1];
            int day = parts[2];
            try
            {
                DateTime minValue = DateTime.MinValue;                  
                // Adding the parts to MinValue in turn, instead of using the DateTime constructor,
                // lets month and day roll over. Month 14 becomes February of the next year, and
                // day 0 becomes the last day of the previous month. A result out of DateTime's
                // range throws and is caught below as DIV0.
                DateTime withYears = minValue.AddYears(year - 1);
                DateTime withMonths = withYears.AddMonths(month - 1);
                DateTime date = withMonths.AddDays(day - 1);

                // Parts that roll back before 1900 are rejected. Example: year 1900 with month 0
                // lands in December 1899 and gives DIV0.
                if (date.Year < 1900) return bcm.ErrorValue.DIV0;
                return App.Spreadsheet3.SpreadsheetUtils.DateToDouble(date, workbook.GetSettings().Is1904DateSystem());
            }
            catch
            {
                return bcm.ErrorValue.DIV0;
            }

        }
    }
}
