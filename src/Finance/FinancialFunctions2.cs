/*
 * Computes spreadsheet-style financial results: day counts under five bases numbered 0 to 4,
 * coupon schedule dates, prices, yields and durations of coupon bonds, bills and discounted
 * securities, depreciation amounts, and loan and annuity time-value formulas. Most internal entry
 * points check their arguments and return a boxed double or DateTime, or an ErrorValue such as Num
 * or Div0 when an input is out of range, while the time-value methods return plain doubles without
 * checks. Day counts go through DayCount, which dispatches on the basis to 30/360, European
 * 30/360, actual or no-leap-day counting, and YearBasisDays supplies the matching year length.
 * Coupon dates come from stepping back from maturity by 12/frequency months until settlement is
 * reached, and several entry points call one another and cast the boxed result, relying on having
 * validated the same arguments first. The class holds no state, and yields that need iteration are
 * handed to separate solver classes.
 */
using System;
using bcm;

namespace Finance
{
    internal class FinancialFunctions2
    {
        /// <summary>
        /// Rounds half away from zero, unlike Math.Round's default banker's rounding: 2.5 gives 3,
        /// -2.5 gives -3 and 304.5 gives 305. Zero takes the else branch and yields a zero result.
        /// </summary>
        private static double Round(double value)
        {
            if (value > 0)
                return Math.Floor(value + 0.5);
            else
                return Math.Ceiling(value - 0.5);
        }

        /// <summary>
        /// Whole calendar days from start to end. TimeSpan.Days truncates, so time-of-day parts
        /// never add a day, and the result is negative when end precedes start.
        /// </summary>
        private static double ActualDays(DateTime start, DateTime end)
        {
            TimeSpan span = end.Subtract(start);

            return span.Days;
        }

        /// <summary>
        /// 30/360 count with no end-of-month adjustments: every month counts 30 days and every year
        /// 360. For example, Jan 31 to Mar 1 of one year gives 2*30 + (1-31) = 30.
        /// </summary>
        private static double Days360Raw(DateTime start, DateTime end)
        {
            int years = end.Year - start.Year;
            int months = end.Month - start.Month;
            int days = end.Day - start.Day;
            return years * 360d + months * 30d + days;
        }

        /// <summary>
        /// Counts actual days as if no year had a February 29: each whole year counts 365, then the
        /// actual days from the start's month and day, placed in the end year, up to the end date
        /// are added.
        /// </summary>
        private static double ActualDaysNoLeap(DateTime start, DateTime end)
        {
            DateTime from = start;
            DateTime to = end;
            // Feb 29 is clamped to Feb 28 on both ends, so the anchor built below can always be
            // created in the end year; new DateTime throws for Feb 29 in a non-leap year.
            if (start.Day > 28 && start.Month == 2)
                from = new DateTime(from.Year, from.Month, 28);

            if (end.Day > 28 && end.Month == 2)
                to = new DateTime(to.Year, to.Month, 28);
            // The anchor can fall after the end date, giving a negative correction. For 2019-03-15
            // to 2021-01-10: 2*365 + ActualDays(2021-03-15, 2021-01-10) = 730 - 64 = 666.
            DateTime anchor = new DateTime(to.Year, from.Month, from.Day);
            return (to.Year - from.Year) * 365 + ActualDays(anchor, to);
        }

        /// <summary>
        /// US-style 30/360 count. Method 0 applies the day-31 end rule only when the start day is
        /// 30 or 31, while method 1 always moves an end day of 31, and an end on the last day of
        /// February, to 30. For 2021-01-31 to 2021-03-31 with method 0 both days become 30, giving
        /// 2*30 + 0 = 60.
        /// </summary>
        private static double Days360(DateTime start, DateTime end, byte method)
        {
            int endDay = end.Day;
            int startDay = start.Day;

            if (IsLastDayOfFebruary(end))
                if (IsLastDayOfFebruary(start) || method == 1)
                    endDay = 30;

            // Tests the original start.Day, not startDay, so a start on the last day of February
            // does not by itself trigger the end-day-31 rule here.
            if (endDay == 31 && start.Day >= 30 || endDay == 31 && method == 1)
                endDay = 30;

            if (start.Day == 31)
                startDay = 30;

            // A start on Feb 28 in a common year or Feb 29 in a leap year counts as day 30, so
            // 2021-02-28 to 2021-03-31 with method 0 gives 30 + (31 - 30) = 31.
            if (IsLastDayOfFebruary(start)) startDay = 30;

            return (end.Year - start.Year) * 360d + (end.Month - start.Month) * 30d + (endDay - startDay);
        }

        /// <summary>
        /// European 30/360: only a day 31 on either end becomes 30, and February month ends are
        /// left alone, so 2021-01-31 to 2021-02-28 gives 30 + (28 - 30) = 28.
        /// </summary>
        private static double Days360European(DateTime start, DateTime end)
        {
            int endDay = end.Day;
            int startDay = start.Day;
            if (startDay == 31) startDay = 30;
            if (endDay == 31) endDay = 30;
            return Days360Raw(new DateTime(start.Year, start.Month, startDay), new DateTime(end.Year, end.Month, endDay));
        }

        private static bool IsLastDayOfFebruary(DateTime date)
        {
            if (date.Month == 2 && IsLastDayOfMonth(date)) return true;
            return false;
        }

        private static bool IsLastDayOfMonth(DateTime date)
        {
            // Compares against the real length of the month, so Feb 28 counts in 2021 but Feb 29
            // is needed in 2024.
            int lastDay = DaysInMonth(date.Year, date.Month);
            if (lastDay == date.Day) return true;
            return false;
        }

        /// <summary>
        /// Basis 1 returns the actual length of the date's own year. Every other basis goes to
        /// YearBasisDays with the same date twice, which yields 360 or 365 without reaching its
        /// actual-day branch.
        /// </summary>
        private static double DaysInYear(DateTime date, int basis)
        {
            if (basis == 1)
            {
                if (IsLeapYear(date.Year))
                    return 366;
                else return 365;
            }
            return YearBasisDays(date, date, basis);
        }

        /// <summary>
        /// Gregorian rule on a double year: divisible by 4 but not by 100, or divisible by 400, so
        /// 1900 is not a leap year and 2000 is.
        /// </summary>
        private static bool IsLeapYear(double year)
        {
            if (year % 4 == 0 &&
                year % 100 != 0 ||
                year % 400 == 0)
                return true;
            return false;
        }

        /// <summary>
        /// Length of the year used to turn day counts into fractions of a year. Bases 0, 2 and 4
        /// use 360 and basis 3 uses 365. The default label shares the case 0 body, so any
        /// unrecognised basis also gets 360.
        /// </summary>
        private static double YearBasisDays(DateTime start, DateTime end, int basis)
        {
            double years;
            switch (basis)
            {
                default:
                case 0:
                    return 360;
                case 2:
                    return 360;
                case 3:
                    return 365;
                case 4:
                    return 360;
                // Basis 1 spanning at most one year uses 365 or 366 depending on HasLeapDay;
                // longer spans average the actual calendar years from start.Year through end.Year
                // inclusive.
                case 1:
                    if (IsWithinOneYear(start, end))
                        return HasLeapDay(start, end) ? 366 : 365;
                    years = end.Year - start.Year + 1;
                    break;
            }
            // Averages over whole calendar years. For 2019-06-01 to 2021-06-01 years is 3 and
            // totalDays runs from 2019-01-01 to 2022-01-01, so the result is 1096 / 3, about
            // 365.33.
            double totalDays = ActualDays(new DateTime(start.Year, 1, 1), new DateTime(end.Year + 1, 1, 1));
            return totalDays / years;
        }

        /// <summary>
        /// Day count between two dates for a basis: 0 uses US 30/360, 1 uses actual days and 4 uses
        /// European 30/360. The actual flag only matters for bases 2 and 3, where 1 selects actual
        /// days; every call in this class passes 1. A basis outside 0 to 4 yields 0.
        /// </summary>
        private static double DayCount(DateTime start, DateTime end, byte actual, int basis)
        {
            double result = 0;
            switch (basis)
            {
                case 0:
                    result = Days360(start, end, 0);
                    break;
                case 1:
                    result = ActualDays(start, end);
                    break;
                case 2:
                    if (actual == 1)
                        result = ActualDays(start, end);
                    else
                        result = Days360(start, end, 0);
                    break;
                case 3:
                    if (actual == 1)
                        result = ActualDays(start, end);
                    else
                        result = ActualDaysNoLeap(start, end);
                    break;
                case 4:
                    result = Days360European(start, end);
                    break;
            }

            return result;
        }

        /// <summary>
        /// True when both dates share a year, or when end is in the following year on a month and
        /// day no later than the start's. 2020-03-01 to 2021-03-01 qualifies, while 2020-03-01 to
        /// 2021-03-02 does not.
        /// </summary>
        private static bool IsWithinOneYear(DateTime start, DateTime end)
        {
            if (start.Year != end.Year && (!(end.Year == start.Year + 1 && (start.Month > end.Month || start.Month == end.Month && start.Day >= end.Day))))
                return false;
            return true;
        }

        /// <summary>
        /// True for any span inside a single leap year, whether or not it covers February, for an
        /// end on Feb 29, or when SpansLeapFebruary finds a leap February inside the span.
        /// </summary>
        private static bool HasLeapDay(DateTime start, DateTime end)
        {
            if (start.Year == end.Year && IsLeapYear(start.Year) || end.Month == 2 && end.Day == 29 ||
                SpansLeapFebruary(start, end))
                return true;
            return false;
        }

        /// <summary>
        /// Within one leap year the span counts only if it starts by February and ends after it.
        /// Across two adjacent years it counts if the first year is leap and the start is in
        /// January or February, or the second year is leap and the end is after February. Spans of
        /// more than one calendar year boundary return false.
        /// </summary>
        private static bool SpansLeapFebruary(DateTime start, DateTime end)
        {
            if (start.Year == end.Year && IsLeapYear(start.Year))
            {
                if (start.Month <= 2 && end.Month > 2) return true;
                return false;
            }

            if (start.Year == end.Year) return false;

            if (end.Year != start.Year + 1) return false;

            if (IsLeapYear(start.Year))
            {
                if (start.Month <= 2) return true;
                return false;
            }

            if (IsLeapYear(end.Year))
            {
                if (end.Month > 2) return true;
                return false;
            }

            return false;
        }

        /// <summary>
        /// Walks from end by stepMonths until the date is no later than start and returns that
        /// date, which is the coupon date on or before start. With a negative step and end before
        /// start the input is already past, so start itself comes back.
        /// </summary>
        private static DateTime StepToCouponOnOrBefore(DateTime start, DateTime end, int stepMonths, int basis, double months, bool lastDayInMonth)
        {
            bool passed;
            if (stepMonths > 0) passed = start < end;
            else passed = end < start;
            if (passed) return start;
            DateTime current = end;
            // For settlement 2021-05-10, maturity 2023-03-15 and a step of -6, the walk visits
            // 2022-09-15, 2022-03-15, 2021-09-15 and stops at 2021-03-15. A settlement that falls
            // exactly on a schedule date is returned unchanged.
            while (current > start)
            {
                current = AddCouponStep(current, stepMonths, basis, lastDayInMonth);
                // Reaching or passing end again can only happen when the step does not move the
                // date backward, and then start is returned instead of looping.
                if (current >= end)
                {
                    current = start;
                    break;
                }
            }
            return current;
        }

        /// <summary>
        /// Same walk as StepToCouponOnOrBefore, but returns the date visited just before the final
        /// step, which is the first schedule date strictly after start. With the earlier example it
        /// returns 2021-09-15, and if start is itself 2021-09-15 it returns 2022-03-15.
        /// </summary>
        private static DateTime StepToCouponAfter(DateTime start, DateTime end, int stepMonths, int basis, double months, bool lastDayInMonth)
        {
            bool passed;
            if (stepMonths > 0)
                passed = start < end;
            else
                passed = end < start;
            if (passed) return start;
            DateTime current = end;
            // Starts at end so that a start within one step of maturity returns maturity itself.
            DateTime previous = end;

            while (current > start)
            {
                previous = current;
                current = AddCouponStep(current, stepMonths, basis, lastDayInMonth);
                if (current >= end) break;
            }
            return previous;
        }

        /// <summary>
        /// Previous coupon date on the schedule that runs back from maturity. stepMonths is -12 for
        /// frequency 1, -6 for 2 and -3 for 4; frequency must already be validated, since 0 would
        /// divide by zero.
        /// </summary>
        private static DateTime PreviousCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            bool lastDayInMonth = false;
            int daysInMonth = DaysInMonth(settlement.Year, settlement.Month);
            if (daysInMonth == settlement.Day) lastDayInMonth = true;
            int stepMonths = -12 / frequency;
            return StepToCouponOnOrBefore(settlement, maturity, stepMonths, basis, 0, lastDayInMonth);
        }

        /// <summary>
        /// Actual days in the coupon period that contains settlement, always counted as basis 1.
        /// For settlement 2021-05-10 and maturity 2023-03-15 with frequency 2, that is 2021-03-15
        /// to 2021-09-15, 184 days.
        /// </summary>
        private static double ActualCouponDays(DateTime settlement, DateTime maturity, int frequency)
        {
            DateTime previous = PreviousCouponDate(settlement, maturity, frequency, 1);
            DateTime next = NextCouponDate(settlement, maturity, frequency, 1);
            return ActualDays(previous, next);
        }

        /// <summary>
        /// Next coupon date strictly after settlement on the schedule that runs back from maturity,
        /// using the same step size as PreviousCouponDate.
        /// </summary>
        private static DateTime NextCouponDate(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            bool lastDayInMonth = false;
            int daysInMonth = DaysInMonth(settlement.Year, settlement.Month);
            if (daysInMonth == settlement.Day) lastDayInMonth = true;
            int stepMonths = -12 / frequency;
            return StepToCouponAfter(settlement, maturity, stepMonths, basis, 0, lastDayInMonth);
        }

        /// <summary>
        /// Finds the day before the first of the next month, so February 2024 gives 29. December is
        /// answered directly because month 13 cannot be constructed.
        /// </summary>
        private static int DaysInMonth(int year, int month)
        {
            if (month != 12)
            {
                DateTime firstOfNext = new DateTime(year, month + 1, 1);
                return firstOfNext.AddDays(-1).Day;
            }
            return 31;
        }

        /// <summary>
        /// The result depends only on date and stepMonths. DateTime.AddMonths clamps to the target
        /// month's length, so 2021-08-31 stepped by -6 gives 2021-02-28, and later steps continue
        /// from day 28.
        /// </summary>
        private static DateTime AddCouponStep(DateTime date, int stepMonths, int basis, bool lastDayInMonth)
        {
            return date.AddMonths(stepMonths);
        }

        /// <summary>
        /// Accrued interest on a security whose first coupon period differs from the regular one:
        /// par * rate / frequency times the elapsed fraction of the coupon period, plus an extra
        /// fraction when issue lies before the quasi-coupon start.
        /// </summary>
        static internal object OddFirstCouponPrice(DateTime issue, DateTime firstInterest, DateTime settlement, double rate, double par, int frequency, int basis)
        {
            if (rate <= 0 || !(par > 0)) return ErrorValue.Num;
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (basis < 0 || basis > 4) return ErrorValue.Num;
            // Issue must precede settlement. Frequency is limited to 1, 2 or 4 above, which also
            // keeps the divisions by frequency below well defined.
            if (issue >= settlement) return ErrorValue.Num;
            int periodsPerYear = frequency;
            int months = 12 / periodsPerYear;
            int stepMonths = -months;
            DateTime couponStart;
            // After the first coupon, the schedule is walked back from settlement to the coupon
            // date on or before firstInterest; otherwise couponStart is one regular period before
            // firstInterest.
            if (settlement > firstInterest) couponStart = PreviousCouponDate(firstInterest, settlement, periodsPerYear, basis);
            else couponStart = AddCouponStep(firstInterest, stepMonths, basis, false);

            // Accrual runs from the later of issue and couponStart. For issue 2021-01-15,
            // settlement 2021-03-15, firstInterest 2021-07-15, frequency 2 and basis 0,
            // couponStart equals issue, days is 60 and the fraction is 60/180, so par 1000 and
            // rate 0.06 give 1000 * 0.06 / 2 / 3 = 10.
            DateTime accrualStart = issue > couponStart ? issue : couponStart;
            double days = DayCount(accrualStart, settlement, 1, basis);
            object periodDays = CouponPeriodLength(couponStart, firstInterest, periodsPerYear, basis);
            // CouponPeriodLength returns Num when couponStart equals firstInterest; that error is
            // returned as is.
            if (periodDays is ErrorValue) return periodDays;
            double period = (double)periodDays;
            double fraction = days / period;
            // Only reached when issue precedes couponStart, so accrualStart equals couponStart
            // there and the ternary below selects method 1.
            if (couponStart > issue)
            {
                if (basis == 0)
                {
                    byte method = issue > accrualStart ? (byte)0 : (byte)1;
                    days = Days360(issue, accrualStart, method) - 1;
                }
                else
                    days = DayCount(issue, accrualStart, 1, basis);
                // The same arguments passed the error check above, so these casts receive doubles.
                // Basis 3 uses a fixed 365/frequency, and the remaining non-zero bases subtract 2
                // days from the period length.
                if (basis == 0) period = (double)CouponPeriodLength(couponStart, firstInterest, periodsPerYear, basis);
                else
                    if (basis == 3) period = 365d / periodsPerYear;
                else period = (double)CouponPeriodLength(couponStart, firstInterest, periodsPerYear, basis) - 2;
                fraction += days / period;
            }
            return par * rate / periodsPerYear * fraction;
        }

        /// <summary>
        /// Simple interest earned from settlement to maturity: par * rate * days / yearDays. Par
        /// 1000, rate 0.05 and 180 days on basis 0 give 1000 * 0.05 * 180 / 360 = 25.
        /// </summary>
        static internal object DiscountedPrice(DateTime settlement, DateTime maturity, double rate, double par, int basis)
        {
            if (rate > 0 && par > 0 && settlement < maturity && basis >= 0 && basis <= 4)
            {
                double days = DayCount(settlement, maturity, 1, basis);
                double yearDays = YearBasisDays(settlement, maturity, basis);
                return par * rate * days / yearDays;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// For the actual-day bases 1 and 3 only, a leap-year date of Feb 28 or 29 becomes Feb 28,
        /// so Feb 29 counts like Feb 28. Other bases and other dates pass through unchanged.
        /// </summary>
        private static DateTime AdjustLeapFebruary(DateTime date, int basis)
        {
            if (basis != 1 && basis != 3) return date;
            if (IsLeapYear(date.Year) && date.Month == 2 && date.Day >= 28)
                return new DateTime(date.Year, date.Month, 28);
            return date;
        }

        /// <summary>
        /// Multiplier for the degressive rate, chosen by useful life in years: 1.5 for 3 to 4, 2
        /// for 5 to 6, 2.5 above 6, and 1 otherwise. Callers pass a rounded-up whole number of
        /// years.
        /// </summary>
        static private double DepreciationCoefficient(double life)
        {
            if (life >= 3 && life <= 4) return 1.5;
            if (life >= 5 && life <= 6) return 2;
            if (life > 6) return 2.5;
            return 1;
        }

        /// <summary>
        /// Degressive depreciation for one period. The first period is prorated by days from
        /// purchase to the end of the first period, and later periods apply an increased rate to
        /// the remaining value, with the last two periods handled by DegressiveDepreciationStep.
        /// </summary>
        static internal object AccumulatedDepreciation(double cost, DateTime purchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
        {
            if (cost < 0 || salvage < 0 || salvage >= cost || period < 0 ||
                purchased >= firstPeriod || rate < 0) return ErrorValue.Num;
            if (basis == 2) return ErrorValue.Num;
            double life = 1d / rate;
            // Life is 1/rate, so rates giving a life below 3 years or strictly between 4 and 5
            // years are rejected.
            if ((life > 0 && life < 3) || (life > 4 && life < 5)) return ErrorValue.Num;
            double lifeYears = Math.Ceiling(1d / rate);
            // Periods past the rounded-up life depreciate nothing, as does a cost equal to
            // salvage.
            if (cost == salvage || !(period <= lifeYears)) return 0;
            double coefficient = DepreciationCoefficient(lifeYears);
            double adjustedRate = rate * coefficient;
            double yearDays = DaysInYear(purchased, basis);
            DateTime from = AdjustLeapFebruary(purchased, basis);
            DateTime to = AdjustLeapFebruary(firstPeriod, basis);
            double days = DayCount(from, to, 1, basis);
            // Prorated first-period charge. Cost 1000, rate 0.25 (life 4, coefficient 1.5,
            // adjusted rate 0.375), basis 0 and a purchase 180 days before the first period end
            // give 180 / 360 * 0.375 * 1000 = 187.5.
            double firstDepreciation = days / yearDays * adjustedRate * cost;
            double depreciation;
            // A zero-day first period charges a full year instead, and one period fewer is
            // scheduled because no partial first period exists.
            if (firstDepreciation == 0) depreciation = cost * adjustedRate; else depreciation = firstDepreciation;
            double periods;
            if (firstDepreciation == 0)
                periods = lifeYears;
            else
                periods = lifeYears + 1;
            double remaining = cost - salvage;
            double amount;
            if (depreciation > remaining)
                amount = remaining;
            else
                amount = depreciation;
            // The first charge is capped at cost - salvage and rounded half away from zero, so
            // 187.5 becomes 188; that rounded value is the result for period 0.
            double rounded = Round(amount);
            if (period == 0d) return rounded;
            // Continuing the example, period 1 starts from a value of 1000 - 188 = 812 and returns
            // Round(812 * 0.375) = Round(304.5) = 305.
            return DegressiveDepreciationStep(1, 0, adjustedRate, cost - rounded, periods, period, salvage);
        }

        static private bool NearlyEqual(double a, double b)
        {
            // Tolerance for comparing period counts that are doubles.
            double eps = 0.0001;
            if (Math.Abs(a - b) < eps) return true;
            return false;
        }

        /// <summary>
        /// Recurses once per period, each call charging one period against value, until period
        /// passes targetPeriod, then returns the last charge rounded. Depth grows with
        /// targetPeriod, which callers keep within the rounded-up life.
        /// </summary>
        static private double DegressiveDepreciationStep(double period, double amount, double rate, double value, double periods, double targetPeriod, double salvage)
        {
            if (period > targetPeriod) return Round(amount);
            period++;
            double remainingPeriods = periods - period;
            // When two periods remain, half of the value is charged and the rate is set to 1, so
            // the following period charges all that is left.
            double next = NearlyEqual(remainingPeriods, 2) ? value * 0.5 : value * rate;
            rate = NearlyEqual(remainingPeriods, 2) ? 1 : rate;
            // The check uses the value before this period's charge; once value is below salvage
            // the charge becomes 0.
            if (value < salvage)
                amount = value - salvage < 0 ? 0 : value - salvage;
            else
                amount = next;
            value -= amount;
            return DegressiveDepreciationStep(period, amount, rate, value, periods, targetPeriod, salvage);
        }

        /// <summary>
        /// Straight-line depreciation for one period, with the first period prorated from purchase
        /// to the end of the first period. Unlike AccumulatedDepreciation it applies no
        /// coefficient, accepts any life and does not round.
        /// </summary>
        static internal object DepreciationAmount(double cost, DateTime purchased, DateTime firstPeriod, double salvage, double period, double rate, int basis)
        {
            if (cost >= 0 && salvage >= 0 && salvage < cost && period >= 0 &&
                purchased < firstPeriod && rate >= 0 && basis != 2)
            {
                double lifeYears = Math.Ceiling(1 / rate);
                double yearDays = DaysInYear(purchased, basis);
                DateTime from = AdjustLeapFebruary(purchased, basis);
                DateTime to = AdjustLeapFebruary(firstPeriod, basis);
                double days = DayCount(from, to, 1, basis);
                double firstDepreciation = days / yearDays * rate * cost;
                double depreciation;
                // A zero-day first period charges a full year and schedules lifeYears periods;
                // otherwise one extra period is scheduled. Cost 1000, salvage 100, rate 0.25 and
                // half a year on basis 0 give 125 for period 0 and 5 periods.
                if (firstDepreciation == 0) depreciation = cost * rate; else depreciation = firstDepreciation;
                double periods;
                if (firstDepreciation == 0) periods = lifeYears; else periods = lifeYears + 1;
                double remaining = cost - salvage;
                double amount;
                if (depreciation > remaining) amount = remaining; else amount = depreciation;
                double result;
                if (cost != salvage && period <= periods)
                {
                    if (period == 0d) result = amount;
                    else
                    {
                        // Each later period charges rate * cost, capped by what remains above
                        // salvage after the first charge. With the example, left starts at 1000 -
                        // 100 - 125 = 775, so periods 1 to 3 give 250, period 4 gives 25 and
                        // period 5 gives 0.
                        double fullDepreciation = rate * cost;
                        double left = cost - salvage - amount;
                        result = LinearDepreciationStep(1, fullDepreciation, left, period);
                    }
                }
                else result = 0;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Recurses once per period up to targetPeriod. The carried charge is capped to what is
        /// left, so once capped it never rises again, and left never drops below 0.
        /// </summary>
        static private double LinearDepreciationStep(double period, double depreciation, double left, double targetPeriod)
        {
            if (period > targetPeriod) return depreciation;
            depreciation = depreciation > left ? left : depreciation;
            double rest = left - depreciation;
            left = rest < 0 ? 0 : rest;
            return LinearDepreciationStep(period + 1, depreciation, left, targetPeriod);
        }

        /// <summary>
        /// Macaulay duration in years of a bond with face 100, after checking frequency,
        /// non-negative coupon and yield, date order and basis.
        /// </summary>
        static internal object MacaulayDuration(DateTime settlement, DateTime maturity, double coupon, double yld, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (coupon >= 0 && yld >= 0 && settlement < maturity && basis >= 0 && basis <= 4)
                return DurationCore(settlement, maturity, coupon, yld, frequency, basis, false);
            return ErrorValue.Num;
        }

        /// <summary>
        /// Duration from DurationCore divided by 1 + yld / frequency, with the same checks as
        /// MacaulayDuration.
        /// </summary>
        static internal object ModifiedDuration(DateTime settlement, DateTime maturity, double coupon, double yld, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (coupon >= 0 && yld >= 0 && settlement < maturity && basis >= 0 && basis <= 4)
                return DurationCore(settlement, maturity, coupon, yld, frequency, basis, true);
            return ErrorValue.Num;
        }

        /// <summary>
        /// Days from the previous coupon date to settlement, using the counting rule of the basis.
        /// Bases 1, 2 and 3 all count actual days, so settlement 2021-05-10 with a previous coupon
        /// on 2021-03-15 gives 56.
        /// </summary>
        static internal object AccruedDays(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (settlement >= maturity || basis < 0 || basis > 4)
                return ErrorValue.Num;
            double result = 0;

            switch (basis)
            {
                case 0:
                    result = Days360(PreviousCouponDate(settlement, maturity, frequency, basis), settlement, 0);
                    break;
                case 1:
                    result = ActualDays(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                    break;
                case 2:
                    result = ActualDays(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                    break;
                case 3:
                    result = ActualDays(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                    break;
                case 4:
                    result = Days360European(PreviousCouponDate(settlement, maturity, frequency, basis), settlement);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Days in the coupon period containing settlement: 360/frequency for bases 0, 2 and 4,
        /// 365/frequency for basis 3, and the actual days between the surrounding coupon dates for
        /// basis 1. Basis 3 with frequency 4 gives 91.25.
        /// </summary>
        static internal object CouponPeriodLength(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (settlement >= maturity || basis < 0 || basis > 4)
                return ErrorValue.Num;
            double result = 0;

            switch (basis)
            {
                case 0:
                    result = 360d / frequency;
                    break;
                case 1:
                    result = ActualCouponDays(settlement, maturity, frequency);
                    break;
                case 2:
                    result = 360d / frequency;
                    break;
                case 3:
                    result = 365d / frequency;
                    break;
                case 4:
                    result = 360d / frequency;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Days from settlement to the next coupon date under the basis. Bases 1 to 3 count actual
        /// days and basis 4 uses European 30/360.
        /// </summary>
        static internal object DaysToNextCoupon(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (settlement >= maturity || basis < 0 || basis > 4)
                return ErrorValue.Num;
            double result = 0;
            switch (basis)
            {
                case 0:
                    {
                        DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
                        DateTime next = NextCouponDate(settlement, maturity, frequency, basis);
                        // Basis 0 takes the period length with method 1 and the elapsed days with
                        // method 0. With coupons 2021-03-15 and 2021-09-15 and settlement
                        // 2021-05-10, that is 180 - 55 = 125.
                        double periodDays = Days360(previous, next, 1);
                        double accruedDays = Days360(previous, settlement, 0);
                        result = periodDays - accruedDays;
                        break;
                    }
                case 1:
                    result = ActualDays(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                    break;
                case 2:
                    result = ActualDays(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                    break;
                case 3:
                    result = ActualDays(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                    break;
                case 4:
                    result = Days360European(settlement, NextCouponDate(settlement, maturity, frequency, basis));
                    break;
            }
            return result;
        }

        /// <summary>
        /// DayCount clamped so a negative count becomes 0.
        /// </summary>
        static private double PositiveDayCount(DateTime start, DateTime end, int basis)
        {
            double days = DayCount(start, end, 1, basis);
            if (days > 0) return days;
            return 0d;
        }

        /// <summary>
        /// Method-1 Days360 clamped so a negative count becomes 0.
        /// </summary>
        static private double PositiveDays360(DateTime start, DateTime end)
        {
            double days = Days360(start, end, 1);
            if (days > 0) return days;
            return 0d;
        }

        /// <summary>
        /// Basis 0 uses the method-1 30/360 count here, not DayCount's method 0.
        /// </summary>
        static private double PeriodDayCount(DateTime start, DateTime end, int basis)
        {
            if (basis == 0) return PositiveDays360(start, end);
            else return PositiveDayCount(start, end, basis);
        }

        /// <summary>
        /// Counts how many steps of stepMonths, starting from end, still land before start, by
        /// stepping until the date reaches or passes start and subtracting one. With a positive
        /// step, start before end returns 0 at once.
        /// </summary>
        static private double CouponStepsBetween(DateTime start, DateTime end, int stepMonths, int basis, bool inclusive)
        {
            bool lastDay = start.Day == DaysInMonth(start.Year, start.Month);
            bool alignToMonthEnd;
            // A start on day 29 or 30 of a month other than February that is not the month's last
            // day takes the month-end flag from end; otherwise the flag reflects whether start is
            // a month end. The flag is passed on to AddCouponStep.
            if (!lastDay && start.Month != 2 && start.Day > 28 && start.Day < DaysInMonth(start.Year, start.Month))
                alignToMonthEnd = end.Day == DaysInMonth(end.Year, end.Month);
            else alignToMonthEnd = lastDay;
            bool passed;
            if (stepMonths > 0) passed = start < end;
            else passed = end < start;
            double count = 0;
            if (passed) return count;
            // For end 2021-02-10, start 2021-09-15 and a step of 6, the walk reaches 2021-08-10
            // and then 2022-02-10, so count is 2 and the result is 1. Starting exactly one period
            // before start gives 0.
            for (DateTime current = end; current < start; count++)
                current = AddCouponStep(current, stepMonths, basis, alignToMonthEnd);
            return count - 1;
        }

        /// <summary>
        /// Price per 100 face of a security with an odd last coupon period, given a yield.
        /// Settlement must fall between lastInterest and maturity.
        /// </summary>
        static internal object OddPeriodPriceInclusive(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yld, int redemption, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (rate >= 0 && yld >= 0 && redemption >= 0 && maturity > settlement &&
                settlement > lastInterest && basis >= 0 && basis <= 4)
                return OddLastPeriodValue(settlement, maturity, lastInterest, rate, yld, redemption,
                    frequency, basis, true);
            return ErrorValue.Num;
        }

        /// <summary>
        /// Yield of a security with an odd last coupon period, given its price; the checks mirror
        /// OddPeriodPriceInclusive, with price in place of yield.
        /// </summary>
        static internal object OddPeriodPriceExclusive(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double price, int redemption, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (price >= 0 && rate >= 0 && redemption >= 0 && maturity > settlement &&
                settlement > lastInterest && basis >= 0 && basis <= 4)
                return OddLastPeriodValue(settlement, maturity, lastInterest, rate, price, redemption, frequency,
                    basis, false);
            return ErrorValue.Num;
        }

        /// <summary>
        /// Splits the odd last period into quasi-coupon periods of regular length starting at
        /// lastInterest, and sums, each as a fraction of a regular period, the part that pays
        /// coupon, the part accrued before settlement and the part between settlement and maturity.
        /// computePrice selects whether yieldOrPrice is a yield or a price.
        /// </summary>
        static private object OddLastPeriodValue(DateTime settlement, DateTime maturity, DateTime lastInterest, double rate, double yieldOrPrice, int redemption, int frequency, int basis, bool computePrice)
        {
            double periodsPerYear = frequency;
            int months = 12 / frequency;
            // Counts whole quasi periods from the schedule date on or before lastInterest up to
            // maturity; months between dates on one schedule are a multiple of the step, so the
            // count is whole.
            double periods = (double)CouponPeriodsElapsed(lastInterest, maturity, frequency, basis);
            DateTime current = lastInterest;
            double sumLength = 0;
            double sumAccrued = 0;
            double sumDays = 0;
            double index = 1;
            while (index <= periods)
            {
                DateTime next = AddCouponStep(current, months, basis, false);
                double periodLength = PeriodDayCount(current, next, basis);
                double length;
                // Only the last quasi period is cut short, ending at maturity rather than at a
                // full period.
                if (index < periods) length = periodLength;
                else length = PeriodDayCount(current, maturity, basis);
                double accrued;
                if (next < settlement)
                    accrued = length;
                else if (current < settlement)
                    accrued = PositiveDayCount(current, settlement, basis);
                else accrued = 0;
                // The days term is the overlap of [settlement, maturity] with this quasi period,
                // and is 0 when they do not overlap.
                DateTime from = settlement > current ? settlement : current;
                DateTime to = maturity < next ? maturity : next;
                double days = PositiveDayCount(from, to, basis);
                current = next;
                sumLength += length / periodLength;
                sumAccrued += accrued / periodLength;
                sumDays += days / periodLength;
                index++;
            }
            // Example with frequency 2, basis 0, lastInterest 2021-03-15, maturity 2021-08-15,
            // settlement 2021-05-15, rate 0.06 and redemption 100: one quasi period of 180 days
            // gives sums 150/180, 60/180 and 90/180, a coupon of 3 and a total of 102.5.
            double couponPerPeriod = 100 * rate / periodsPerYear;
            double total = sumLength * couponPerPeriod + redemption;
            if (computePrice)
            {
                // Discounting over the settlement-to-maturity fraction uses simple interest. With
                // yield 0.05 the example gives 102.5 / 1.0125 - 1, about 100.2346.
                double discount = sumDays * yieldOrPrice / periodsPerYear + 1;
                double accruedInterest = sumAccrued * couponPerPeriod;
                return total / discount - accruedInterest;
            }
            // Inverse of the price formula: the price plus accrued interest is the amount paid,
            // and the gain to total is scaled to a yearly rate by frequency / sumDays.
            double dirtyPrice = sumAccrued * couponPerPeriod + yieldOrPrice;
            double scale = periodsPerYear / sumDays;
            return (total - dirtyPrice) / dirtyPrice * scale;
        }

        /// <summary>
        /// Value after subtracting simple discount interest from par. Par 100, rate 0.09 and 90
        /// days on basis 0 give 100 - 0.09 * 100 * 90 / 360 = 97.75.
        /// </summary>
        static internal object BillDiscountValue(DateTime settlement, DateTime maturity, double rate, double par, int basis)
        {
            if (rate > 0 && par > 0 && basis >= 0 && basis <= 4 &&
                settlement < maturity)
            {
                double yearDays = YearBasisDays(settlement, maturity, basis);
                double days = DayCount(settlement, maturity, 1, basis);
                double value = par - rate * par * days / yearDays;
                return value;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Bond-equivalent yield of a bill with a discount rate, for maturities up to one year
        /// after settlement; settlement equal to maturity is accepted.
        /// </summary>
        static internal object BillEquivalentYield(DateTime settlement, DateTime maturity, double rate)
        {
            if (rate > 0 && settlement <= maturity &&
                settlement.AddYears(1) >= maturity)
            {
                double result = 0;
                double days = ActualDays(settlement, maturity);
                // Terms longer than 182 days solve a quadratic in the price, using a 366-day year
                // only when the term is exactly 366 days.
                if (days > 182)
                {
                    double price = (100d - rate * 100d * days / 360d) / 100d;
                    double yearDays = 0d;
                    if (days == 366) yearDays = 366; else yearDays = 365;
                    double x = Math.Pow(days / yearDays, 2) - (2 * days / yearDays - 1) * (1 - 1 / price);
                    double root = Math.Sqrt(x);
                    double divisor = 2 * days / yearDays - 1;
                    result = 2 * (root - days / yearDays) / divisor;
                }
                else result = 365 * rate / (360 - rate * days);
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Price per 100 face from a discount rate on a 360-day year: rate 0.09 over 90 days gives
        /// 100 * (1 - 0.0225) = 97.75.
        /// </summary>
        static internal object BillPriceFromDiscountRate(DateTime settlement, DateTime maturity, double rate)
        {
            if (rate > 0 && settlement <= maturity && settlement.AddYears(1) >= maturity)
            {
                double result = 0;
                double days = ActualDays(settlement, maturity);
                result = 100 * (1 - rate * days / 360);
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Yield on a 360-day year from price per 100 face: price 97.75 over 90 days gives 2.25 /
        /// 97.75 * 360 / 90, about 0.0921.
        /// </summary>
        static internal object BillYieldFromPrice(DateTime settlement, DateTime maturity, double price)
        {
            if (price > 0 && settlement < maturity && settlement.AddYears(1) >= maturity)
            {
                double result = 0;
                double days = ActualDays(settlement, maturity);
                result = (100 - price) / price * 360 / days;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Yearly return from price to redemption by simple interest: (redemption - price) / price
        /// scaled by yearDays / days.
        /// </summary>
        static internal object YieldSpreadPerYear(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
        {
            if (price > 0 && redemption > 0 && basis >= 0 &&
                basis <= 4 && settlement < maturity)
            {
                double yearDays = YearBasisDays(settlement, maturity, basis);
                double days = DayCount(settlement, maturity, 1, basis);
                double result = (redemption - price) / price * yearDays / days;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Builds the date-based solver with the inputs and a starting guess of 0.05, solves at
        /// 0.05, and turns any ErrorValue from it into ErrorValue.Value. No arguments are checked
        /// here.
        /// </summary>
        static internal object IterativeYieldSolve(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon,
            double rate, double price, int redemption, int frequency, int basis)
        {
            DateSolver.EventTimeSolver solver = new DateSolver.EventTimeSolver(settlement, maturity, issue, firstCoupon, rate, redemption, frequency, basis, price, 0.05);
            object result = solver.SolveAt(0.05);
            if (result is ErrorValue) return ErrorValue.Value;
            return result;
        }

        /// <summary>
        /// Price per 100 face of a bond with an odd first coupon period, given the yield. Requires
        /// issue &lt; settlement &lt; firstCoupon &lt; maturity.
        /// </summary>
        static internal object MultiPeriodBondYield(DateTime settlement, DateTime maturity, DateTime issue, DateTime firstCoupon,
            double rate, double yld, int redemption, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (rate < 0 || yld < 0 || redemption < 0 || maturity <= firstCoupon || firstCoupon <= settlement ||
                settlement <= issue || basis < 0 || basis > 4)
                return ErrorValue.Num;

            int months = 12 / frequency;
            int stepMonths = -months;
            // These casts receive doubles because frequency, basis and settlement < maturity were
            // checked above.
            double periodLength = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
            double periods = (double)CouponPeriodsElapsed(settlement, maturity, frequency, basis);
            double periodsPerYear = frequency;
            double firstPeriodDays = PositiveDayCount(issue, firstCoupon, basis);

            // A short first period, with fewer days from issue to firstCoupon than a regular
            // period, is valued directly; otherwise the long first period is split into
            // quasi-coupon periods.
            if (firstPeriodDays < periodLength)
            {
                double daysToFirst = PositiveDayCount(settlement, firstCoupon, basis);
                double accruedDays = PositiveDayCount(issue, settlement, basis);
                double factor = yld / periodsPerYear + 1;
                double fraction = daysToFirst / periodLength;
                // Redemption is discounted over periods - 1 whole periods plus the fraction of a
                // period left until the first coupon.
                double redemptionDiscount = Math.Pow(factor, periods - 1 + fraction);
                double redemptionValue = redemption / redemptionDiscount;
                // The first coupon is prorated by the days from issue to firstCoupon over a
                // regular period and discounted by the fraction alone; the loop below starts at i
                // = 2 because of this.
                double firstCouponValue = 100 * rate / periodsPerYear * firstPeriodDays / periodLength / Math.Pow(factor, fraction);
                double coupons = 0d;
                for (int i = 2; i <= periods; i++)
                {
                    double couponValue = 100 * rate / periodsPerYear / Math.Pow(factor, i - 1 + fraction);
                    coupons += couponValue;
                }
                double couponRate = rate / periodsPerYear;
                // Accrued interest runs from issue to settlement as a fraction of a regular
                // period.
                double accruedInterest = accruedDays / periodLength * couponRate * 100;

                return redemptionValue + firstCouponValue + coupons - accruedInterest;
            }
            else
            {
                // Quasi-coupon periods on firstCoupon's schedule that cover the span from issue;
                // the loop walks them backward from firstCoupon, so n == 1 is the earliest one.
                double quasiPeriods = (double)CouponPeriodsElapsed(issue, firstCoupon, frequency, basis);
                DateTime periodEnd = firstCoupon;
                double sumLength = 0;
                double sumAccrued = 0;
                for (double n = quasiPeriods; n >= 1; n--)
                {
                    DateTime periodStart = AddCouponStep(periodEnd, stepMonths, basis, false);
                    double normalLength;
                    // Basis 1 measures each quasi period in actual days; other bases reuse the
                    // regular period length.
                    if (basis == 1)
                        normalLength = PositiveDayCount(periodStart, periodEnd, basis);
                    else
                        normalLength = periodLength;
                    double countedLength;
                    // Only the earliest quasi period is counted from issue rather than in full,
                    // and accrual counts the overlap of [issue, settlement] with each quasi
                    // period.
                    if (n > 1) countedLength = normalLength; else countedLength = PositiveDayCount(issue, periodEnd, basis);
                    DateTime from = issue > periodStart ? issue : periodStart;
                    DateTime to = settlement < periodEnd ? settlement : periodEnd;
                    double accruedDays = PositiveDayCount(from, to, basis);
                    periodEnd = periodStart;
                    sumLength += countedLength / normalLength;
                    sumAccrued += accruedDays / normalLength;
                }
                double daysToNext = 0;
                // Bases 0, 1 and 4 take the regular period length minus the days since the
                // previous quasi-coupon date; bases 2 and 3 count actual days to the next one.
                // Settlement precedes firstCoupon here, so both casts receive a DateTime.
                if (basis != 2 && basis != 3)
                {
                    DateTime previous = (DateTime)LastCouponDateChecked(settlement, firstCoupon, frequency, basis);
                    double accruedDays = DayCount(previous, settlement, 1, basis);
                    daysToNext = periodLength - accruedDays;
                }
                else
                {
                    DateTime next = (DateTime)NextCouponDateChecked(settlement, firstCoupon, frequency, basis);
                    daysToNext = PositiveDayCount(settlement, next, basis);
                }
                // Whole quasi periods between settlement's next quasi-coupon date and firstCoupon;
                // remainingPeriods counts the regular coupons after firstCoupon.
                double wholePeriods = CouponStepsBetween(firstCoupon, settlement, months, basis, true);
                double remainingPeriods = (double)CouponPeriodsElapsed(firstCoupon, maturity, frequency, basis);
                double factor = yld / periodsPerYear + 1;
                double fraction = daysToNext / periodLength;
                // Exponents are in periods: redemption after fraction + wholePeriods +
                // remainingPeriods, the odd first coupon after wholePeriods + fraction, and
                // regular coupon i one period later each.
                double discount = Math.Pow(factor, fraction + wholePeriods + remainingPeriods);
                double redemptionValue = redemption / discount;
                double firstCouponValue = 100 * rate / periodsPerYear * sumLength / Math.Pow(factor, wholePeriods + fraction);
                double coupons = 0;
                for (int i = 1; i <= remainingPeriods; i++)
                {
                    double couponValue = 100 * rate / periodsPerYear / Math.Pow(factor, i + wholePeriods + fraction);
                    coupons += couponValue;
                }

                double accruedInterest = 100 * rate / periodsPerYear * sumAccrued;

                return redemptionValue + firstCouponValue + coupons - accruedInterest;
            }
        }

        /// <summary>
        /// Price per 100 face of a regular coupon bond from its yield: each coupon and the
        /// redemption are discounted by compound periods starting from the fraction left in the
        /// current period, minus accrued interest.
        /// </summary>
        static internal object BondPriceFromYield(DateTime settlement, DateTime maturity, double rate, double yld, int redemption, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (rate >= 0 && yld >= 0 && redemption > 0 && settlement < maturity &&
                basis >= 0 && basis <= 4)
            {
                // The casts receive a double and a DateTime because frequency, basis and date
                // order were checked above. CouponPeriodsElapsed yields a whole count.
                double periods = (double)CouponPeriodsElapsed(settlement, maturity, frequency, basis);
                DateTime previous = (DateTime)LastCouponDateChecked(settlement, maturity, frequency, basis);
                double accruedDays = DayCount(previous, settlement, 1, basis);
                double periodLength = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
                double daysToNext = periodLength - accruedDays;
                double coupon = 100 * rate / frequency;
                double accruedInterest = coupon * accruedDays / periodLength;
                double redemptionValue = redemption / Math.Pow(1 + yld / frequency, periods - 1 + daysToNext / periodLength);
                double coupons = 0;
                double price = 0;
                for (int k = 1; k <= periods; k++)
                    coupons += coupon / Math.Pow(1 + yld / frequency, k - 1 + daysToNext / periodLength);
                // With one period left, simple interest discounts redemption plus the final
                // coupon. Rate 0.06, frequency 2, yield 0.05, redemption 100 and half a period
                // left give 103 / 1.0125 - 1.5, about 100.2284.
                if (periods == 1)
                    price = (redemption + coupon) / (1 + daysToNext / periodLength * yld / frequency) - accruedInterest;
                else
                    price = redemptionValue + coupons - accruedInterest;
                return price;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Price per 100 face of a security that pays all interest at maturity: the maturity value,
        /// issue-to-maturity interest on 100, is discounted by simple interest over settlement to
        /// maturity, and accrued interest from issue to settlement is subtracted.
        /// </summary>
        static internal object AccruedDiscountPrice(DateTime settlement, DateTime maturity, DateTime issue, double rate, double yld, int basis)
        {
            if (rate >= 0 && yld >= 0 && settlement < maturity && basis >= 0 && basis <= 4)
            {
                // Year length is taken over issue to settlement for every day count here.
                double yearDays = YearBasisDays(issue, settlement, basis);
                double issueToMaturity = DayCount(issue, maturity, 1, basis);
                double issueToSettlement = DayCount(issue, settlement, 1, basis);
                double settlementToMaturity = issueToMaturity - issueToSettlement;
                // With basis 0, 360 days issue to maturity, 90 days issue to settlement, rate 0.06
                // and yield 0.05: 106 / (1 + 270 / 360 * 0.05) - 1.5, about 100.6687.
                double numerator = 100 + issueToMaturity / yearDays * rate * 100;
                double denominator = (1 + settlementToMaturity / yearDays * yld);
                double accruedInterest = issueToSettlement / yearDays * rate * 100;
                double result = numerator / denominator - accruedInterest;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Inverse of AccruedDiscountPrice: yield from price for a security paying interest at
        /// maturity. The numerator is the maturity value minus the price paid including accrued
        /// interest, both per unit face.
        /// </summary>
        static internal object DiscountedYield(DateTime settlement, DateTime maturity, DateTime issue, double rate, double price, int basis)
        {
            if (rate >= 0 && price > 0 && settlement < maturity && basis >= 0 && basis <= 4)
            {
                double yearDays = YearBasisDays(issue, settlement, basis);
                double issueToMaturity = DayCount(issue, maturity, 1, basis);
                double issueToSettlement = DayCount(issue, settlement, 1, basis);
                double settlementToMaturity = issueToMaturity - issueToSettlement;
                double gain = issueToMaturity / yearDays * rate + 1 - price / 100 - issueToSettlement / yearDays * rate;
                double cost = price / 100 + issueToSettlement / yearDays * rate;
                // With the AccruedDiscountPrice example's price of 100.6687, gain is about
                // 0.038313, cost about 1.021687, and scale 360 / 270 brings the yield back to
                // 0.05.
                double scale = yearDays / settlementToMaturity;
                double result = gain / cost * scale;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Yield of a regular coupon bond from its price. One period or less uses a closed
        /// simple-interest form; more periods go to the yield solver with a starting guess of 0.05.
        /// </summary>
        static internal object CouponAdjustedYield(DateTime settlement, DateTime maturity, double rate, double price, double redemption, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (rate >= 0 && price > 0 && redemption > 0 && settlement < maturity && basis >= 0 && basis <= 4)
            {
                double periods = (double)CouponPeriodsElapsed(settlement, maturity, frequency, basis);
                DateTime previous = (DateTime)LastCouponDateChecked(settlement, maturity, frequency, basis);
                double accruedDays = DayCount(previous, settlement, 1, basis);
                double periodLength = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
                double daysToNext = periodLength - accruedDays;
                double result;
                // Closed form for the last period: the gain from the price paid including accrued
                // interest to redemption plus the final coupon, annualized over the days left.
                // Price 100.2284 in the BondPriceFromYield example returns 0.05.
                if (periods <= 1)
                {
                    double gain = redemption / 100 + rate / frequency - (price / 100 + accruedDays /
                        periodLength * rate / frequency);
                    double cost = price / 100 + accruedDays / periodLength * rate / frequency;
                    result = gain / cost * frequency * periodLength / daysToNext;
                    return result;
                }

                // Redemption is truncated to int for the solver, and any ErrorValue it returns
                // becomes ErrorValue.Value.
                Finance2.YieldSolver solver = new Finance2.YieldSolver(settlement, maturity, rate, (int)redemption, frequency, basis, price, 0.05);

                object solved = solver.SolveYield(0.05);
                if (solved is ErrorValue) return ErrorValue.Value;

                return solved;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Duration as the present-value-weighted average time of the cash flows, in periods,
        /// divided by frequency to give years. Callers validate first, so the three casts receive
        /// doubles.
        /// </summary>
        static private double DurationCore(DateTime settlement, DateTime maturity, double coupon, double yld, int frequency, int basis, bool modified)
        {
            double accruedDays = (double)AccruedDays(settlement, maturity, frequency, basis);
            double periodLength = (double)CouponPeriodLength(settlement, maturity, frequency, basis);
            double periods = (double)CouponPeriodsElapsed(settlement, maturity, frequency, basis);
            double daysToNext = periodLength - accruedDays;
            double fraction = daysToNext / periodLength;
            // Time to redemption in periods: the fraction left in the current period plus the
            // whole periods after it. A settlement on a coupon date makes the fraction 1.
            double lastExponent = fraction + periods - 1;
            double factor = yld / frequency + 1;
            double lastDiscount = Math.Pow(factor, lastExponent);
            double weightedRedemption = lastExponent * 100 / lastDiscount;
            double redemptionValue = 100 / lastDiscount;
            double weightedCoupons = 0;
            double couponValues = 0;
            for (int n = 1; n <= periods; n++)
            {
                double exponent = n - 1 + fraction;
                double discount = Math.Pow(factor, exponent);
                double couponValue = 100 * coupon / frequency / discount;
                weightedCoupons += couponValue * exponent;
                couponValues += couponValue;
            }
            double weighted = weightedRedemption + weightedCoupons;
            double total = redemptionValue + couponValues;
            // With one period left and half of it remaining, every cash flow sits at 0.5 periods,
            // so the Macaulay result with frequency 2 is 0.5 / 2 = 0.25 years.
            if (modified) return weighted / total / frequency / factor;
            return weighted / total / frequency;
        }

        /// <summary>
        /// Checked wrapper that returns the boxed previous coupon date or ErrorValue.Num.
        /// </summary>
        static internal object LastCouponDateChecked(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (settlement < maturity && basis >= 0 && basis <= 4)
                return PreviousCouponDate(settlement, maturity, frequency, basis);
            return ErrorValue.Num;
        }

        /// <summary>
        /// Checked wrapper that returns the boxed next coupon date or ErrorValue.Num.
        /// </summary>
        static internal object NextCouponDateChecked(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (settlement < maturity && basis >= 0 && basis <= 4)
                return NextCouponDate(settlement, maturity, frequency, basis);
            return ErrorValue.Num;
        }

        /// <summary>
        /// Number of coupon periods from the previous coupon date up to maturity, found from the
        /// month difference. Settlement 2021-05-10, maturity 2023-03-15 and frequency 2 give a
        /// previous coupon of 2021-03-15, 24 months and 24 * 2 / 12 = 4 periods.
        /// </summary>
        static internal object CouponPeriodsElapsed(DateTime settlement, DateTime maturity, int frequency, int basis)
        {
            double months;
            switch (frequency)
            {
                case 1: break;
                case 2: break;
                case 4: break;
                default: return ErrorValue.Num;
            }
            if (settlement >= maturity || basis < 0) return ErrorValue.Num;
            if (basis <= 4)
            {
                DateTime previous = PreviousCouponDate(settlement, maturity, frequency, basis);
                months = (maturity.Year - previous.Year) * 12 + (maturity.Month - previous.Month);
                return months * frequency / 12d;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Future value with cash paid out as negative and received as positive; type 1 moves
        /// payments to the start of each period, adding one period of growth. A zero rate is
        /// linear: present value -1000 and ten payments of -100 give 2000.
        /// </summary>
        static internal double FutureValue(double rate, double periods, double payment, double presentValue, double type)
        {
            double result = 0;
            if (rate == 0)
                result = -presentValue - payment * periods;
            else
            {
                double growth = Calc.MathOps.Power(1 + rate, periods);
                result = -presentValue * growth;
                result -= payment * (1 + type * rate) * (growth - 1) / rate;
            }
            return result;
        }

        /// <summary>
        /// Present value under the same sign rules as FutureValue. Rate 0.1, two periods, payment
        /// -100 and no future value give 100 * 2.1 / 1.21, about 173.55.
        /// </summary>
        static internal double PresentValue(double rate, double periods, double payment, double futureValue, double type)
        {
            double result = 0;
            if (rate == 0)
            {
                result = -futureValue - payment * periods;
                return result;
            }
            result = -futureValue;
            double growth = Math.Pow(1 + rate, periods);
            // When the growth factor overflows, the future value term vanishes and the result is
            // the perpetuity limit of the payment stream.
            if (double.IsInfinity(growth)) result = -payment * (1 + rate * type) / rate;
            else
            {
                result -= payment * (1 + type * rate) * ((growth - 1) / rate);
                result /= growth;
            }
            return result;
        }

        /// <summary>
        /// Rolls the balance forward period by period and returns the principal part (payment plus
        /// that period's interest) of the count-th payment. Rate 0.1, two periods and 1000 borrowed
        /// give a payment of about -576.19 and -476.19 for count 1, -523.81 for count 2.
        /// </summary>
        static internal double CumulativePrincipal(double rate, double count, double periods, double presentValue, double futureValue, double type)
        {
            double payment = Payment(rate, periods, presentValue, futureValue, type);
            double result = payment;
            double interest = 0;
            // For payments at the start of a period, the first payment is applied to the balance
            // before any interest and one fewer period is iterated; a count that reaches 0 returns
            // the payment itself.
            if (type == 1)
            {
                count--;
                presentValue += payment;
            }
            for (int i = 0; i < count; i++)
            {
                interest = presentValue * rate;
                result = payment + interest;
                presentValue += result;
            }
            return result;
        }

        /// <summary>
        /// Same balance roll as CumulativePrincipal, but returns the negated interest of the
        /// count-th payment: -100 for count 1 and about -52.38 for count 2 with the same loan.
        /// </summary>
        static internal double CumulativeInterest(double rate, double count, double periods, double presentValue, double futureValue, double type)
        {
            double payment = Payment(rate, periods, presentValue, futureValue, type);
            double principal = 0;
            double interest = 0;
            if (type == 1)
            {
                count--;
                presentValue += payment;
            }
            for (int i = 0; i < count; i++)
            {
                interest = presentValue * rate;
                principal = payment + interest;
                presentValue += principal;
            }
            return -interest;
        }

        /// <summary>
        /// Level payment that takes presentValue to futureValue. Rate 0.1, two periods and 1000
        /// borrowed give -1210 / 2.1, about -576.19, and a zero rate splits the total evenly over
        /// the periods.
        /// </summary>
        static internal double Payment(double rate, double periods, double presentValue, double futureValue, double type)
        {
            double payment = 0;
            if (rate == 0)
            {
                payment = -(futureValue + presentValue) / periods;
                return payment;
            }
            double growth = Math.Pow(1 + rate, periods);
            // When the growth factor overflows, the future value no longer matters and the payment
            // is the interest on the present value, divided by one period of growth for
            // start-of-period payments.
            if (double.IsInfinity(growth))
            {
                payment = -presentValue * rate / (1 + rate * type);
                return payment;
            }
            payment = -futureValue;
            payment = (payment - presentValue * growth) / ((1 + type * rate) * ((growth - 1) / rate));
            return payment;
        }

        /// <summary>
        /// A zero rate already fits when the undiscounted flows sum to zero, so 0 is returned
        /// without iterating; otherwise the calculator solves from the given guess.
        /// </summary>
        static internal object RateByIteration(double periods, double payment, double presentValue, double futureValue, double type, double guess)
        {
            if (presentValue + futureValue + payment * periods == 0) return 0.0;
            Workbook.Financial.FinancialCalculator calculator = new Workbook.Financial.FinancialCalculator();
            return calculator.Solve(periods, payment, presentValue, futureValue, type, guess);
        }

        /// <summary>
        /// Solves for the number of periods as a logarithm with base 1 + rate. Rate 0.1, payment
        /// -576.19, present value 1000 and no future value give a ratio of 1.21 and so 2 periods; a
        /// non-positive ratio makes Math.Log return NaN.
        /// </summary>
        static internal double NumberOfPeriods(double rate, double payment, double presentValue, double futureValue, double type)
        {
            double ratio = 0;
            if (rate == 0) return -(presentValue + futureValue) / payment;
            ratio = (payment * (1 + rate * type) / rate - futureValue) / (presentValue + payment * (1 + rate * type) / rate);
            return Math.Log(ratio, 1 + rate);
        }

        /// <summary>
        /// Fixed declining-balance depreciation for one period, with month giving the months used
        /// in the first year. Period 0 returns 0 and a fractional first period scales the
        /// first-year charge.
        /// </summary>
        static internal object DecliningBalanceDepreciation(double cost, double salvage, double life, double period, double month)
        {
            // An extra partial year after the life is allowed only when the first year was
            // partial, that is when month is not 12.
            if (period > life + 1) return ErrorValue.Num;
            if (period > life && month == 12) return ErrorValue.Num;
            if (cost == 0) return 0d;
            // Rate derived from the salvage-to-cost ratio and rounded to three decimals. Cost
            // 10000, salvage 1000 and life 5 give 0.369, so period 1 is 3690 and period 2 is
            // (10000 - 3690) * 0.369, about 2328.39.
            double rate = 1 - Math.Pow(salvage / cost, 1 / life);
            rate = Math.Floor(rate * 1000 + 0.5) / 1000;
            double depreciation = cost * rate * month / 12;
            if (period <= 1) return depreciation * period;
            // The loop accumulates total depreciation through the period before the requested one;
            // the result charges the rate on what remains.
            for (int i = 2; i < period; i++) depreciation += (cost - depreciation) * rate;
            if (period > life) return (cost - depreciation) * rate * (12 - month) / 12;
            return (cost - depreciation) * rate;
        }

        /// <summary>
        /// Declining-balance depreciation with a factor, where no period takes the balance below
        /// salvage. Cost 1000, salvage 100, life 5 and factor 2 give rate 0.4, 400 for period 1 and
        /// 240 for period 2.
        /// </summary>
        static internal object LimitedDepreciation(double cost, double salvage, double life, double period, double factor)
        {
            if (period >= life + 1) return ErrorValue.Num;
            double rate = factor / life;
            double accumulated = 0;
            double depreciation = 0;
            // A fractional period is rounded half up to pick the whole period computed; the return
            // then scales that charge by the difference, so period 1.4 gives 400 - 400 * 0.4 =
            // 240.
            int wholePeriods = (int)(period + 0.5);
            for (int i = 1; i <= wholePeriods; i++)
            {
                depreciation = Math.Min((cost - accumulated) * rate, cost - accumulated - salvage);
                accumulated += depreciation;
            }
            return depreciation - depreciation * (period - wholePeriods);
        }

        /// <summary>
        /// Total of the same capped declining-balance charges for each whole period i with
        /// startPeriod &lt; i, up to endPeriod rounded half up. With the LimitedDepreciation
        /// example, start 0 and end 2 give 640, and start 1 and end 2 give 240.
        /// </summary>
        static internal double CumulativeDepreciation(double cost, double salvage, double life, double startPeriod, double endPeriod, double factor, bool noSwitch)
        {
            if (endPeriod > life + 1) return 0.0;
            double rate = factor / life;
            double accumulated = 0;
            double total = 0;
            double depreciation = 0;
            int wholePeriods = (int)(endPeriod + 0.5);
            for (int i = 1; i <= wholePeriods; i++)
            {
                depreciation = Math.Min((cost - accumulated) * rate, cost - accumulated - salvage);
                if (startPeriod < i)
                    total += depreciation;
                accumulated += depreciation;
            }
            // Trims a fractional end period by the last charge times the part that was rounded up.
            return total - depreciation * (wholePeriods - endPeriod);
        }

        /// <summary>
        /// Discount rate from price and redemption: (1 - price / redemption) * yearDays / days.
        /// Price 97.75, redemption 100 and 90 days on basis 0 give 0.09.
        /// </summary>
        static internal object SecurityDiscountRate(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
        {
            if (price > 0 && redemption > 0 && basis >= 0 &&
                basis <= 4 && settlement < maturity)
            {
                double yearDays = YearBasisDays(settlement, maturity, basis);
                double days = DayCount(settlement, maturity, 1, basis);
                double discount = 1 - price / redemption;
                double result = discount * yearDays / days;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Reads the decimal digits of value as a numerator over fraction, scaled to the power of
        /// ten that is at least fraction. Value 1.02 with fraction 16 gives 1 + 0.02 / 16 * 100 =
        /// 1.125.
        /// </summary>
        static internal object FractionToDecimal(double value, double fraction)
        {
            if (fraction < 0) return ErrorValue.Num;
            if (fraction == 0) return ErrorValue.Div0;
            // Truncation and the % operator both keep the sign, so -1.02 with fraction 16 gives
            // -1.125.
            double whole = (int)value;
            double rest = value % 1;
            double result = whole + (rest / fraction) * Math.Pow(10, Math.Ceiling(Math.Log10(fraction)));
            return result;
        }

        /// <summary>
        /// Inverse of FractionToDecimal: 1.125 with fraction 16 gives 1 + 0.125 * 16 / 100 = 1.02.
        /// </summary>
        static internal object DecimalToFraction(double value, double fraction)
        {
            if (fraction < 0) return ErrorValue.Num;
            if (fraction == 0) return ErrorValue.Div0;
            double whole = (int)value;
            double rest = value % 1;
            double result = whole + rest * fraction / Math.Pow(10, Math.Ceiling(Math.Log10(fraction)));
            return result;
        }

        /// <summary>
        /// Effective yearly rate from a nominal rate compounded periods times a year: 0.12 monthly
        /// gives about 0.126825.
        /// </summary>
        static internal object NominalToEffectiveRate(double rate, int periods)
        {
            if (rate > 0 && periods >= 1)
            {
                double effective = Math.Pow(1 + rate / periods, periods) - 1;
                return effective;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Inverse of NominalToEffectiveRate: takes the periods-th root of 1 + rate and multiplies
        /// the per-period rate back up.
        /// </summary>
        static internal object EffectiveToNominalRate(double rate, int periods)
        {
            if (rate > 0 && periods >= 1)
            {
                double root = Math.Pow(rate + 1, 1d / periods);
                double result = (root - 1) * periods;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Yearly return from price to redemption by simple interest; price 98, redemption 100 and
        /// 180 days on basis 0 give 2 / 98 * 2, about 0.0408.
        /// </summary>
        static internal object PremiumOverYear(DateTime settlement, DateTime maturity, double price, double redemption, int basis)
        {
            if (price > 0 && redemption > 0 && basis >= 0 &&
                basis <= 4 && settlement < maturity)
            {
                double yearDays = YearBasisDays(settlement, maturity, basis);
                double days = DayCount(settlement, maturity, 1, basis);
                double result = (redemption - price) / price * yearDays / days;
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Amount received at maturity for a discounted security: price divided by one minus the
        /// discount for the term. Price 97.75, discount 0.09 and 90 days on basis 0 give 100.
        /// </summary>
        static internal object RedemptionValue(DateTime settlement, DateTime maturity, double price, double discount, int basis)
        {
            if (price > 0 && discount > 0 && basis >= 0
                && basis <= 4 && settlement < maturity)
            {
                double yearDays = YearBasisDays(settlement, maturity, basis);
                double days = DayCount(settlement, maturity, 1, basis);
                double discountPart = discount * days / yearDays;
                double result = price / (1 - discountPart);
                return result;
            }
            return ErrorValue.Num;
        }

        /// <summary>
        /// Compounds value through each rate in order: 1000 with rates 0.1 and 0.2 gives 1320; an
        /// empty array returns value unchanged.
        /// </summary>
        static internal double CompoundGrowthFactor(double value, double[] rates)
        {
            foreach (double k in rates)
            {
                double rate = (double)k;
                value *= 1 + rate;
            }

            return value;
        }

        /// <summary>
        /// Rolls the balance forward and sums the interest of periods startPeriod through
        /// endPeriod, with endPeriod truncated, returning the negated total. Rate 0.1, two periods
        /// and 1000 borrowed give about -152.38 for periods 1 to 2.
        /// </summary>
        static internal double CumulativeInterestBetween(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
        {
            double totalInterest = 0;
            double payment = Payment(rate, periods, presentValue, 0, type);
            int i = 1;
            // With start-of-period payments the first payment reduces the balance before any
            // interest, so period 1 carries no interest and counting starts at 2.
            if (type == 1)
            {
                presentValue += payment;
                i++;
            }
            while (i <= (int)endPeriod)
            {
                double interest = presentValue * rate;
                double change = payment + interest;
                presentValue += change;
                if (startPeriod <= i) totalInterest += interest;
                i++;
            }
            return -totalInterest;
        }

        /// <summary>
        /// Scales the part of amount not yet covered by elapsed equal shares by factor and negates
        /// it: factor 0.1, elapsed 2, count 10 and amount 1000 give -(1000 - 200) * 0.1 = -80.
        /// </summary>
        static internal double PrincipalPaid(double factor, double elapsed, double count, double amount)
        {
            double share = amount / count;
            return -(amount - share * elapsed) * factor;
        }

        /// <summary>
        /// Principal paid in a range as total payments minus interest; the interest total is
        /// already negative, so subtracting adds it back. For periods 1 to 2 of the earlier loan, 2
        /// * -576.19 + 152.38 is -1000, the whole principal.
        /// </summary>
        static internal double CumulativePrincipalBetween(double rate, double periods, double presentValue, double startPeriod, double endPeriod, double type)
        {
            double totalInterest = 0.0;
            totalInterest = CumulativeInterestBetween(rate, periods, presentValue, startPeriod, endPeriod, type);
            return (endPeriod - startPeriod + 1) * Payment(rate, periods, presentValue, 0, type) - totalInterest;
        }

        /// <summary>
        /// Discounts each value by one more period than its index, so the first value is treated as
        /// paid at the end of period 1. Rate 0.1 with values 110 and 121 gives 100 + 100 = 200; an
        /// empty array gives 0.
        /// </summary>
        static internal double NetPresentValue(double rate, double[] values)
        {
            double discount = rate + 1;
            double sum = 0;
            for (int j = 0; j < values.Length; j++)
            {
                sum += values[j] / discount;
                discount *= rate + 1;
            }
            return sum;
        }

        /// <summary>
        /// Modified internal rate of return: positive flows are compounded to the end at the
        /// reinvestment rate, negative flows are discounted to the start at the finance rate, and
        /// the rate linking them over the length minus one periods is returned.
        /// </summary>
        static internal object ModifiedInternalRateOfReturn(double[] values, double financeRate, double reinvestRate)
        {
            int negatives = 0;
            for (int i = 0; i < values.Length; i++)
                if (values[i] < 0) negatives++;
            // Returns Div0 unless the flows contain at least one negative and at least one value
            // that is not negative; zero values land in the positive array and add nothing.
            if (negatives == 0 || negatives == values.Length) return ErrorValue.Div0;
            double[] positive = new double[values.Length];
            double[] negative = new double[values.Length];
            int positiveIndex = 0;
            int negativeIndex = 0;
            // Both arrays keep the original indexes, with zeros elsewhere, so each flow is
            // discounted or compounded by its own position.
            for (int i = 0; i < values.Length; i++) if (values[i] < 0) negative[i] = values[i]; else positive[i] = values[i];
            // Multiplying by (1 + reinvestRate) to the array length turns the net present value
            // into a value at the last period. Values -100, 0 and 121 at rates 0.1 give -121 over
            // -100, and the square root of 1.21 minus 1 gives 0.1.
            double numerator = -NetPresentValue(reinvestRate, positive) * Math.Pow(1 + reinvestRate, positive.Length);
            double denominator = NetPresentValue(financeRate, negative) * (1 + financeRate);
            return Math.Pow(numerator / denominator, 1d / (values.Length - 1)) - 1;
        }
    }
}
