/*
 * Filters dates either by a named period or by comparison with a column average, chosen by kind.
 * ApplyPeriod must run before matching for the week and average kinds. It stores serial day
 * numbers for a Sunday-to-Saturday week in lowerBound and upperBound, or stores the range mean in
 * lowerBound. MatchesDate tests a DateTime value and MatchesCell tests a cell's number. Both turn
 * the input into a serial number, handle the average kinds directly, then convert back to a
 * DateTime and compare its parts with the current local time. The other period kinds read no
 * stored bounds.
 */
using bk = Cells4;
namespace DateFilters
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class DateFilter
    {
        /// <summary>
        /// The kind None makes every input match, and so does any kind that neither match method
        /// lists.
        /// </summary>
        private bvj.Alignment kind;
        /// <summary>
        /// Holds the week start serial or the average. ApplyPeriod stores a boxed double here,
        /// which the (double) unboxing in the match methods needs. A null value or another boxed
        /// type throws at that cast.
        /// </summary>
        private object lowerBound;
        /// <summary>
        /// Holds the week end serial, which only the week kinds read.
        /// </summary>
        private object upperBound;

        internal DateFilter()
        {
        }

        /// <summary>
        /// Copies the kind and both bounds, so results already computed by ApplyPeriod carry over
        /// to the copy.
        /// </summary>
        internal void CopyFrom(DateFilter other)
        {
            this.kind = other.kind;
            this.upperBound = other.upperBound;
            this.lowerBound = other.lowerBound;
        }

        // The record readers set the kind and the two stored values by these names.

        internal void SetOperator(bvj.Alignment value)
        {
            this.Kind = value;
        }

        /// <summary>
        /// The readers' first value goes to LowerBound and the second, through SetSecondValue, to
        /// UpperBound.
        /// </summary>
        internal void SetValue(object value)
        {
            this.LowerBound = value;
        }

        internal void SetSecondValue(object value)
        {
            this.UpperBound = value;
        }

        // Getter forms for the packet writers.
        internal bvj.Alignment GetKind() { return this.Kind; }

        internal object GetUpperBound() { return this.UpperBound; }

        public bvj.Alignment Kind
        {
            get
            {
                return this.kind;
            }
            set
            {
                this.kind = value;
            }
        }

        public object LowerBound
        {
            get
            {
                return this.lowerBound;
            }
            set
            {
                this.lowerBound = value;
            }
        }

        public object UpperBound
        {
            get
            {
                return this.upperBound;
            }
            set
            {
                this.upperBound = value;
            }
        }

        /// <summary>
        /// Fills the bounds needed by the week and average kinds and leaves them alone for every
        /// other kind. The bounds are fixed at the moment of the call, so matching later uses that
        /// moment's week.
        /// </summary>
        internal void ApplyPeriod(Spreadsheet5.Worksheet2 sheet, int column, int firstRow, int lastRow)
        {
            switch (this.kind)
            {
                case bvj.Alignment.ThisWeek:
                    System.DateTime now = System.DateTime.Now;
                    // The int cast drops the time of day. For a Wednesday with serial 45000.6, the
                    // serial becomes 45000 and DayOfWeek is 3, so the bounds are 44997 (Sunday) to
                    // 45003 (Saturday).
                    double nowNumber = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(now, sheet.GetPageSetup().GetWorkbook().GetSettings().Is1904DateSystem());
                    this.lowerBound = nowNumber - (int)now.DayOfWeek;
                    this.upperBound = nowNumber + 6 - (int)now.DayOfWeek;
                    return;
                case bvj.Alignment.NextWeek:
                    System.DateTime today = System.DateTime.Now;
                    // Moves seven days ahead before the same Sunday-based calculation, so the
                    // bounds cover the whole following week.
                    System.DateTime nextWeek = today.AddDays(7.0);
                    double nextWeekNumber = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(nextWeek, sheet.GetPageSetup().GetWorkbook().GetSettings().Is1904DateSystem());
                    this.lowerBound = nextWeekNumber - (int)nextWeek.DayOfWeek;
                    this.upperBound = nextWeekNumber + 6 - (int)nextWeek.DayOfWeek;
                    return;
                case bvj.Alignment.AboveAverage:
                case bvj.Alignment.BelowAverage:
                    // quick calculation of average
                    int count = 0;
                    double sum = 0;
                    for (int row = firstRow; row <= lastRow; row++)
                    {
                        Evaluation2.Cell cell = sheet.FindCell(row, column);
                        if (cell != null)
                            if (cell.GetValueKind() == bk.CellKind.DateTime || cell.GetValueKind() == bk.CellKind.Numeric)
                            {
                                sum += cell.GetDoubleValue();
                                count++;
                            }
                    }

                    // Only lowerBound is set, because both average kinds read the same mean.
                    this.lowerBound = sum / count;
                    return;
                case bvj.Alignment.LastWeek:
                    System.DateTime current = System.DateTime.Now;
                    // Moves seven days back, so the bounds cover the whole previous week.
                    System.DateTime lastWeek = current.AddDays(-7.0);
                    double lastWeekNumber = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(lastWeek, sheet.GetPageSetup().GetWorkbook().GetSettings().Is1904DateSystem());
                    this.lowerBound = lastWeekNumber - (int)lastWeek.DayOfWeek;
                    this.upperBound = lastWeekNumber + 6 - (int)lastWeek.DayOfWeek;
                    return;
            }
        }

        /// <summary>
        /// Tests a raw value against the period, using date1904 to choose the date system for
        /// serial conversions.
        /// </summary>
        internal bool MatchesDate(object value, bool date1904)
        {
            if (this.kind == bvj.Alignment.None)
            {
                return true;
            }

            // A non-null value that is not a DateTime never matches. A null value continues as
            // serial 0.
            if (value != null && !(value is System.DateTime))
            {
                return false;
            }

            double number = value == null ? 0 : App.Spreadsheet3.SpreadsheetUtils.DateToDouble((System.DateTime)value, date1904);
            switch (this.kind)
            {
                // Both comparisons are strict, so a value exactly equal to the average matches
                // neither kind.
                case bvj.Alignment.AboveAverage:
                    return number > (double)this.LowerBound;
                case bvj.Alignment.BelowAverage:
                    return number < (double)this.LowerBound;
            }

            // Converts the serial back to a date and reads the clock once, so every part compared
            // below refers to the same now.
            System.DateTime date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(number, date1904);
            System.DateTime now = System.DateTime.Now;
            switch (this.kind)
            {
                case bvj.Alignment.LastWeek:
                case bvj.Alignment.NextWeek:
                case bvj.Alignment.ThisWeek:
                    // The date is truncated to a whole day and compared with inclusive bounds, so
                    // any time on Saturday still falls in the week.
                    double day = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(date, date1904);
                    return day >= (double)this.lowerBound && day <= (double)this.upperBound;
                case bvj.Alignment.NextYear:
                    // NextYear holds when the date's year is one more than the current year.
                    return date.Year - 1 == now.Year;
                // The quarter kinds test the month only, so matching dates can be from any year.
                case bvj.Alignment.Q1:
                    return date.Month >= 1 && date.Month <= 3;
                case bvj.Alignment.Q2:
                    return date.Month >= 4 && date.Month <= 6;
                case bvj.Alignment.Q3:
                    return date.Month >= 7 && date.Month <= 9;
                case bvj.Alignment.Q4:
                    return date.Month >= 10 && date.Month <= 20;
                case bvj.Alignment.ThisMonth:
                    if (date.Year == now.Year)
                    {
                        return date.Month == now.Month;
                    }

                    return false;
                case bvj.Alignment.ThisQuarter:
                    if (date.Year == now.Year)
                    {
                        // Month divided by 3 and rounded up gives the quarter: month 5 gives
                        // ceil(1.67) = 2, and month 6 gives 2, so both are in the same quarter.
                        return System.Math.Ceiling(date.Month / (float)3) == System.Math.Ceiling(now.Month / (float)3);
                    }

                    return false;
                case bvj.Alignment.ThisYear:
                    return date.Year == now.Year;
                case bvj.Alignment.Today:
                    return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
                case bvj.Alignment.Tomorrow:
                    // Subtracting a day and finding today means the date is tomorrow.
                    date = date.AddDays(-1);
                    return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
                // YearToDate spans the current year up to and including today's day number. The
                // time of day is not compared.
                case bvj.Alignment.YearToDate:
                    if (date.Year == now.Year)
                    {
                        if (date.Month < now.Month)
                        {
                            return true;
                        }
                        else if (date.Month == now.Month)
                        {
                            return date.Day <= now.Day;
                        }
                    }

                    return false;
                case bvj.Alignment.Yesterday:
                    // Adding a day and finding today means the date is yesterday.
                    date = date.AddDays(1);
                    return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
                // Handles the previous month in the same year, and December of last year when now
                // is January.
                case bvj.Alignment.LastMonth:
                    if (date.Year == now.Year)
                    {
                        return date.Month + 1 == now.Month;
                    }
                    else if (date.Year + 1 == now.Year)
                    {
                        if (date.Month == 12)
                        {
                            return now.Month == 1;
                        }
                    }

                    return false;
                // Crosses the year boundary too: a date in month 11 of last year is quarter 4, so
                // it matches when now is in month 2, which is quarter 1.
                case bvj.Alignment.LastQuarter:
                    if (date.Year == now.Year)
                    {
                        return System.Math.Ceiling(date.Month / (float)3) + 1 == System.Math.Ceiling(now.Month / (float)3);
                    }
                    else if (date.Year + 1 == now.Year)
                    {
                        if (System.Math.Ceiling(date.Month / (float)3) == 4)
                        {
                            return System.Math.Ceiling(now.Month / (float)3) == 1;
                        }
                    }

                    return false;
                case bvj.Alignment.LastYear:
                    return date.Year + 1 == now.Year;
                // The named-month kinds test the month alone, for any year.
                case bvj.Alignment.January:
                    return date.Month == 1;
                case bvj.Alignment.October:
                    return date.Month == 10;
                case bvj.Alignment.November:
                    return date.Month == 11;
                case bvj.Alignment.December:
                    return date.Month == 12;
                case bvj.Alignment.February:
                    return date.Month == 2;
                case bvj.Alignment.March:
                    return date.Month == 3;
                case bvj.Alignment.April:
                    return date.Month == 4;
                case bvj.Alignment.May:
                    return date.Month == 5;
                case bvj.Alignment.June:
                    return date.Month == 6;
                case bvj.Alignment.July:
                    return date.Month == 7;
                case bvj.Alignment.August:
                    return date.Month == 8;
                case bvj.Alignment.September:
                    return date.Month == 9;
                // Handles the next month in the same year, and January of next year when now is
                // December.
                case bvj.Alignment.NextMonth:
                    if (date.Year == now.Year)
                    {
                        return date.Month - 1 == now.Month;
                    }
                    else if (date.Year - 1 == now.Year)
                    {
                        if (date.Month == 1)
                        {
                            return now.Month == 12;
                        }
                    }

                    return false;
                // Handles the next quarter in the same year, and quarter 1 of next year when now
                // is in quarter 4.
                case bvj.Alignment.NextQuarter:
                    if (date.Year == now.Year)
                    {
                        return System.Math.Ceiling(date.Month / (float)3) - 1 == System.Math.Ceiling(now.Month / (float)3);
                    }
                    else if (date.Year - 1 == now.Year)
                    {
                        if (System.Math.Ceiling(date.Month / (float)3) == 1)
                        {
                            return System.Math.Ceiling(now.Month / (float)3) == 4;
                        }
                    }

                    return false;
            }

            // Kinds not listed above accept every value.
            return true;
        }

        /// <summary>
        /// Cell version of MatchesDate with the same period logic, so change both together. Only
        /// Numeric and DateTime cells qualify, and a null cell counts as serial 0.
        /// </summary>
        internal bool MatchesCell(Evaluation2.Cell cell, bool date1904)
        {
            if (this.kind == bvj.Alignment.None)
            {
                return true;
            }

            if (cell != null)
                if (cell.GetValueKind() != bk.CellKind.Numeric && cell.GetValueKind() != bk.CellKind.DateTime)
                {
                    return false;
                }

            // The cell's double is used directly as the serial, with no DateTime conversion,
            // before the average test.
            double number = cell == null ? 0 : cell.GetDoubleValue();
            switch (this.kind)
            {
                case bvj.Alignment.AboveAverage:
                    return number > (double)this.LowerBound;
                case bvj.Alignment.BelowAverage:
                    return number < (double)this.LowerBound;
            }

            System.DateTime date = App.Spreadsheet3.SpreadsheetUtils.DoubleToDate(number, date1904);
            System.DateTime now = System.DateTime.Now;
            switch (this.kind)
            {
                case bvj.Alignment.LastWeek:
                case bvj.Alignment.NextWeek:
                case bvj.Alignment.ThisWeek:
                    double day = (int)App.Spreadsheet3.SpreadsheetUtils.DateToDouble(date, date1904);
                    return day >= (double)this.lowerBound && day <= (double)this.upperBound;
                case bvj.Alignment.NextYear:
                    return date.Year - 1 == now.Year;
                case bvj.Alignment.Q1:
                    return date.Month >= 1 && date.Month <= 3;
                case bvj.Alignment.Q2:
                    return date.Month >= 4 && date.Month <= 6;
                case bvj.Alignment.Q3:
                    return date.Month >= 7 && date.Month <= 9;
                case bvj.Alignment.Q4:
                    return date.Month >= 10 && date.Month <= 20;
                case bvj.Alignment.ThisMonth:
                    if (date.Year == now.Year)
                    {
                        return date.Month == now.Month;
                    }

                    return false;
                case bvj.Alignment.ThisQuarter:
                    if (date.Year == now.Year)
                    {
                        return System.Math.Ceiling(date.Month / (float)3) == System.Math.Ceiling(now.Month / (float)3);
                    }

                    return false;
                case bvj.Alignment.ThisYear:
                    return date.Year == now.Year;
                case bvj.Alignment.Today:
                    return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
                case bvj.Alignment.Tomorrow:
                    date = date.AddDays(-1);
                    return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
                case bvj.Alignment.YearToDate:
                    if (date.Year == now.Year)
                    {
                        if (date.Month < now.Month)
                        {
                            return true;
                        }
                        else if (date.Month == now.Month)
                        {
                            return date.Day <= now.Day;
                        }
                    }

                    return false;
                case bvj.Alignment.Yesterday:
                    date = date.AddDays(1);
                    return date.Year == now.Year && date.Month == now.Month && date.Day == now.Day;
                case bvj.Alignment.LastMonth:
                    if (date.Year == now.Year)
                    {
                        return date.Month + 1 == now.Month;
                    }
                    else if (date.Year + 1 == now.Year)
                    {
                        if (date.Month == 12)
                        {
                            return now.Month == 1;
                        }
                    }

                    return false;
                case bvj.Alignment.LastQuarter:
                    if (date.Year == now.Year)
                    {
                        return System.Math.Ceiling(date.Month / (float)3) + 1 == System.Math.Ceiling(now.Month / (float)3);
                    }
                    else if (date.Year + 1 == now.Year)
                    {
                        if (System.Math.Ceiling(date.Month / (float)3) == 4)
                        {
                            return System.Math.Ceiling(now.Month / (float)3) == 1;
                        }
                    }

                    return false;
                case bvj.Alignment.LastYear:
                    return date.Year + 1 == now.Year;
                case bvj.Alignment.January:
                    return date.Month == 1;
                case bvj.Alignment.October:
                    return date.Month == 10;
                case bvj.Alignment.November:
                    return date.Month == 11;
                case bvj.Alignment.December:
                    return date.Month == 12;
                case bvj.Alignment.February:
                    return date.Month == 2;
                case bvj.Alignment.March:
                    return date.Month == 3;
                case bvj.Alignment.April:
                    return date.Month == 4;
                case bvj.Alignment.May:
                    return date.Month == 5;
                case bvj.Alignment.June:
                    return date.Month == 6;
                case bvj.Alignment.July:
                    return date.Month == 7;
                case bvj.Alignment.August:
                    return date.Month == 8;
                case bvj.Alignment.September:
                    return date.Month == 9;
                case bvj.Alignment.NextMonth:
                    if (date.Year == now.Year)
                    {
                        return date.Month - 1 == now.Month;
                    }
                    else if (date.Year - 1 == now.Year)
                    {
                        if (date.Month == 1)
                        {
                            return now.Month == 12;
                        }
                    }

                    return false;
                case bvj.Alignment.NextQuarter:
                    if (date.Year == now.Year)
                    {
                        return System.Math.Ceiling(date.Month / (float)3) - 1 == System.Math.Ceiling(now.Month / (float)3);
                    }
                    else if (date.Year - 1 == now.Year)
                    {
                        if (System.Math.Ceiling(date.Month / (float)3) == 1)
                        {
                            return System.Math.Ceiling(now.Month / (float)3) == 4;
                        }
                    }

                    return false;
            }

            return true;
        }
    }
}
