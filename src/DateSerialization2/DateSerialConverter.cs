/*
 * Converts a date or serial number into the double used for an axis value. The result is a plain
 * date serial or, when a period unit is requested, a count of months or years from a base year
 * chosen by date1904.
 */
namespace DateSerialization2
{
    using App.Spreadsheet3;
    using hv;
    using Network.Packets;
    using System;

    internal class DateSerialConverter : PacketBase
    {
        /// <summary>
        /// A double is treated as an existing serial, and anything else is unboxed as DateTime,
        /// which throws for any other type or for null.
        /// </summary>
        internal double ToSerialValue(object value, bool usePeriod, AxisUnitSetting unit, bool date1904)
        {
            double num = 0.0;
            if (usePeriod)
            {
                if (value is double)
                {
                    num = SerialToPeriod((double) value, unit, date1904);
                }
                else
                {
                    num = DateToSerial((DateTime) value, unit, date1904);
                }
                return num;
            }
            if (value is double)
            {
                return (double) value;
            }
            return SpreadsheetUtils.DateToDouble((DateTime) value, date1904);
        }

        internal double DateToSerial(DateTime date, AxisUnitSetting unit, bool date1904)
        {
            switch (unit)
            {
                case AxisUnitSetting.Months:
                    // Counts months from January of the base year: for March 2021 with date1904
                    // false, (2021 - 0x76C) * 12 + 2 = 1454.
                    return (double) (((date.Year - (date1904 ? 0x770 : 0x76c)) * 12) + (date.Month - 1));

                case AxisUnitSetting.Years:
                    return (double) (date.Year - (date1904 ? 0x770 : 0x76c));

                default:
                    return SpreadsheetUtils.DateToDouble(date, date1904);
            }
        }

        internal double SerialToPeriod(double serial, AxisUnitSetting unit, bool date1904)
        {
            switch (unit)
            {
                case AxisUnitSetting.Months:
                {
                    DateTime date = SpreadsheetUtils.DoubleToDate(serial, date1904);
                    return (double) (((date.Year - (date1904 ? 0x770 : 0x76c)) * 12) + (date.Month - 1));
                }
                case AxisUnitSetting.Years:
                    return (double) (SpreadsheetUtils.DoubleToDate(serial, date1904).Year - (date1904 ? 0x770 : 0x76c));

                default:
                    // Units other than months and years return the serial unchanged.
                    return serial;
            }
        }
    }
}
