/*
 * Date arithmetic for spreadsheet-style functions. EndOfMonth works directly on DateTime values.
 * Days360 and AverageYearLength take serial date numbers, convert them through
 * SpreadsheetUtils.DoubleToDate under the 1900 or 1904 system, and return a count as a double. The
 * methods share no state and can be called in any order.
 */
using System;

namespace Calc.Dates
{
    internal class DateFunctions
    {
        public DateFunctions()
        {
        }

        /// <summary>
        /// Steps to the first day of the following month, shifts by months, then backs off one day,
        /// so the result is always a month's last day. For example, 15 Jan 2021 with months 1 goes
        /// to 1 Feb, then 1 Mar, then 28 Feb 2021, and months -1 gives 31 Dec 2020.
        /// </summary>
        public static DateTime EndOfMonth(DateTime date,int months)
        {
            DateTime rslt;
            if (date.Month != 12)
                rslt = new DateTime(date.Year,date.Month + 1,1);
            else
                rslt = new DateTime(date.Year + 1,1,1);
            return rslt.AddMonths(months).AddDays(- 1);
        }
        /// <summary>
        /// Counts days on a 30-day-month basis. Whole years count as 360 after the end date is
        /// moved into the start year, and then the month-and-day remainder is added. For example,
        /// 31 Jan to 15 Mar of one year gives (3-1)*30+15-31 = 44, plus one for a start day of 31,
        /// so 45.
        /// </summary>
        internal static double Days360(double arg,double args,bool european,bool use1904)
        {
            double ret = 0.0;
            if (arg == 60)
            {
                arg++;
                ret++;
            }
            DateTime sd = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(arg,use1904);
            DateTime ed = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(args,use1904);
            bool endIsLeapDay = false;
            if (ed.Day == 29 && ed.Month == 2 && DateTime.IsLeapYear(ed.Year))
                endIsLeapDay = true;
            int yd = ed.Year - sd.Year;
            // AddYears turns 29 Feb into 28 Feb in a non-leap year, so endIsLeapDay is captured
            // first and the branches below add a day back in the cases they test.
            ed = ed.AddYears(sd.Year - ed.Year);
            if (ed < sd)
            {
                ed = ed.AddYears(1);
                ret = ret + (360 * (yd - 1));
                if (endIsLeapDay)
                    ret++;
            }
            else
            {
                ret = ret + (360 * yd);
                if (endIsLeapDay)
                {
                    if (!DateTime.IsLeapYear(ed.Year))
                        ret++;
                }
            }
            // Crossing a year boundary, 15 Nov 2020 to 10 Feb 2021 gives (2-1)*30+10 = 40 plus
            // (13-11)*30-15 = 45, so 85.
            if (ed.Year > sd.Year)
            {
                ret = ret + ((ed.Month - 1) * 30);
                ret = ret + ed.Day;
                if (ed.Day == 31)
                {
                    // Without the european flag, an end day of 31 is reduced only when the start
                    // day is 30 or 31; with it, always.
                    if (!european)
                    {
                        if (sd.Day == 30 || sd.Day == 31)
                            ret--;
                    }
                    else
                        ret--;
                }
                ret = ret + ((13 - sd.Month) * 30 - sd.Day);
                if (sd.Day == 31)
                    ret++;
            }
            else
            {
                ret = ret + (((ed.Month - sd.Month) * 30) + ed.Day - sd.Day);
                switch (sd.Day)
                {
                    // Outside the european method, a start on the last day of February counts as
                    // the 30th: 28 Feb of a non-leap year other than 1900 takes off 2, and 29 Feb
                    // of a leap year takes off 1.
                    case 28:
                        if (!european && sd.Month == 2 && sd.Year != 1900 && (!DateTime.IsLeapYear(sd.Year)))
                            ret = ret - 2;
                        break;
                    case 29:
                        if (!european && sd.Month == 2 && DateTime.IsLeapYear(sd.Year))
                            ret--;
                        break;
                    case 31:
                        ret++;
                        break;
                }
                if (ed.Day == 31)
                {
                    if (!european)
                    {
                        if (sd.Day == 30 || sd.Day == 31)
                            ret--;
                    }
                    else
                        ret--;
                }
            }
            return ret;
        }
        /// <summary>
        /// Averages the lengths of every calendar year from the start year through the end year
        /// inclusive, so 2020 and 2021 give 731 days over 2 years, 365.5.
        /// </summary>
        internal static double AverageYearLength(double arg,double args,bool use1904)
        {
            DateTime sd = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(arg,use1904);
            DateTime ed = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(args,use1904);
            int si = sd.Year;
            int ei = ed.Year;
            int yd = ei - si + 1;
            sd = new DateTime(si,1,1);
            ed = new DateTime(ei + 1,1,1);
            TimeSpan ts = ed - sd;
            int td = (int)ts.TotalDays;
            double ret = (double)td/(double)yd;
            return ret;
        }
    }
}
