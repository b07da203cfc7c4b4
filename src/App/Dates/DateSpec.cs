using bk = Cells4;
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

namespace App.Dates
{
    /// <summary>
    /// Stores a date only down to the precision named by kind. Fields below that precision are
    /// kept, but matching and ToDateTime ignore them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]

    public class DateSpec
    {
        private aaq.AreaKind kind; // Tipo de secuencia, diariaDia, diariaHoras, etc...
        /// <summary>
        /// year is a ushort and the other parts are bytes, so the constructor and the setters
        /// truncate larger values.
        /// </summary>
        private ushort year; // El año Desde el que empieza a aplicarse la secuencia
        private byte month; // El mes
        private byte day; // El día del mes
        private byte hour; // Las horas
        private byte minute; // Minutos
        private byte second; // Segundos
        /// <summary>
        /// El constructor de copia por si hay que idear un deep copy
        /// </summary>
        /// <param name="source">Es el objeto del que se copia esta secuencia</param>
        internal void CopyFrom(DateSpec source)
        {
            // Copies all seven fields, so the copy matches and converts exactly like the source. A
            // null source throws NullReferenceException.
            kind = source.kind;
            year = source.year;
            month = source.month;
            day = source.day;
            hour = source.hour;
            minute = source.minute;
            second = source.second;
            return;
        }
        /// <summary>
        /// El constructor interno por defecto
        /// </summary>
        internal DateSpec()
        {
        }
        /// <summary>
        /// Comprueba la fecha de la celda con el tipo de secuencia definido
        /// </summary>
        /// <param name="cell">es la celda con la fecha a comprobar</param>
        /// <returns>true si la lectura tiene que aplicarse la secuencia</returns>
        internal bool MatchesRecord(Evaluation2.Cell cell)
        {
            DateTime date;

            // Only Date and DateTime cells are compared. Any other kind returns false without
            // reading the value.
            bk.CellKind valueKind = cell.GetValueKind();
            if (valueKind != bk.CellKind.Date &&
              valueKind != bk.CellKind.DateTime)
              return false;

            date = cell.GetDateValue();

            // Each kind compares from the year down to its own precision. For DiariaHoras with
            // hour 9, any time from 9:00:00 to 9:59:59 on that day matches.
            switch (kind)
            {
                case aaq.AreaKind.DiariaDia:
                    return (date.Year == year && date.Month == month && date.Day == day);
                case aaq.AreaKind.DiariaHoras:
                    if (date.Year != year || date.Month != month || date.Day != day)
                        return false;
                    return (date.Hour == hour);
                case aaq.AreaKind.DiariaMinutos:
                    if ((date.Year == year) && (date.Month == month) &&
                        (date.Day == day) && (date.Hour == hour))
                        return (date.Minute == minute);
                    return false;
                // MensualMes ignores day and time, so every day of that month matches.
                case aaq.AreaKind.MensualMes:
                    if (date.Year == year)
                        return date.Month == month;
                    return false;
                // TotalSegundos stops at seconds, so milliseconds never take part.
                case aaq.AreaKind.TotalSegundos:
                    if (date.Year == year && date.Month == month &&
                        date.Day == day && date.Hour == hour &&
                        date.Minute == minute)
                        return (date.Second == second);
                    return false;
                case aaq.AreaKind.AnualAno:
                    return date.Year == year;
            }
            // A kind with no case here never matches.
            return false;
        }
        /// <summary>
        /// Comprueba la fecha con el tipo de secuencia definido por el system.dateTime
        /// </summary>
        /// <param name="value">es fecha a comprobar</param>
        /// <returns>true si la lectura tiene que aplicarse la secuencia</returns>
        internal bool MatchesDate(object value)
        {
            DateTime date;

            // The unboxing cast throws InvalidCastException unless value is a boxed DateTime, and
            // NullReferenceException when value is null.
            date = (System.DateTime)value;
            // Same rules as MatchesRecord. Keep both switches in step when a kind is added or
            // changed.
            switch (kind)
            {
                case aaq.AreaKind.DiariaDia:
                    return (date.Year == year && date.Month == month && date.Day == day);
                case aaq.AreaKind.DiariaHoras:
                    if (date.Year != year || date.Month != month || date.Day != day)
                        return false;
                    return (date.Hour == hour);
                case aaq.AreaKind.DiariaMinutos:
                    if (date.Year != year || date.Month != month || date.Day != day ||
                        date.Hour != hour)
                        return false;
                    return (date.Minute == minute);
                case aaq.AreaKind.MensualMes:
                    if (date.Year == year)
                        return date.Month == month;
                    return false;
                case aaq.AreaKind.TotalSegundos:
                    if (date.Year == year && date.Month == month &&
                        date.Day == day && date.Hour == hour &&
                        date.Minute == minute)
                        return date.Second == second;
                    return false;
                case aaq.AreaKind.AnualAno:
                    return date.Year == year;
            }
            return false;
        }
        /// <summary>
        /// La property de comprobación
        /// </summary>
        /// <returns>una system.dateTime con la fecha</returns>
        [System.Runtime.CompilerServices.SpecialName]
        public DateTime ToDateTime()
        {
            // A kind with no case returns the current time, not a stored value.
            switch (kind)
            {
                default:
                    return DateTime.Now; // por si las moscas!
                // These constructors throw ArgumentOutOfRangeException when the stored parts do
                // not form a valid date, such as month 0 or day 31 in a 30-day month.
                case aaq.AreaKind.DiariaDia:
                    return new System.DateTime(year, month, day);
                case aaq.AreaKind.DiariaHoras:
                    return new System.DateTime(year, month, day, hour, 0, 0);
                case aaq.AreaKind.DiariaMinutos:
                    return new System.DateTime(year, month, day, hour, minute, 0);
                // Month precision gives day 1 at midnight, and year precision gives month 1, day
                // 1.
                case aaq.AreaKind.MensualMes:
                    return new System.DateTime(year, month, 1);
                case aaq.AreaKind.TotalSegundos:
                    return new System.DateTime(year, month, day, hour, minute, second);
                case aaq.AreaKind.AnualAno:
                    return new System.DateTime(year, 1, 1);
            }
        }
        /// <summary>
        /// Constructor por defecto con el tipo de secuencia y fecha de inicio
        /// </summary>
        /// <param name="monthValue">Mes</param>
        /// <param name="dayValue">La fecha (el día de un mes)</param>
        public DateSpec(aaq.AreaKind kindValue, int yearValue, int monthValue, int dayValue, int hourValue, int minuteValue, int secondValue)
        {
            kind = kindValue;
            // In the default unchecked context these casts keep only the low bits, with no
            // exception. A year of 70000 is stored as 4464, and an hour of 256 as 0.
            year = (ushort)yearValue;
            month = (byte)monthValue;
            day = (byte)dayValue;
            hour = (byte)hourValue;
            minute = (byte)minuteValue;
            second = (byte)secondValue;

            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public aaq.AreaKind Precision()
        {
            return kind;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Precision(aaq.AreaKind value)
        {
            kind = value;
            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int Year()
        {
            return year;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Year(int value)
        {
            // Same truncation as the constructor: a value of -1 is stored as 65535.
            year = (ushort)value;
            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int Month()
        {
            return month;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Month(int value)
        {
            // A value of -1 is stored as 255, and ToDateTime then throws for that month.
            month = (byte)value;
            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int Day()
        {
            return day;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Day(int value)
        {
            day = (byte)value;
            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int Hour()
        {
            return hour;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Hour(int value)
        {
            hour = (byte)value;
            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int Minute()
        {
            return minute;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Minute(int value)
        {
            minute = (byte)value;
            return;
        }
        /// <summary>
        /// en teoría y en duro lo último que debería tocar
        /// </summary>
        [System.Runtime.CompilerServices.SpecialName]
        public int Second()
        {
            return second;
        }
        [System.Runtime.CompilerServices.SpecialName]
        public void Second(int value)
        {
            second = (byte)value;
            return;
        }
    }
}
