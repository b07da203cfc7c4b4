/*
 * Holds the explicit values a column filter keeps. Text entries are compared with a cell's
 * formatted text or a value's string form, and DateSpec entries match dates at their own
 * precision. A separate allowBlanks flag decides whether empty cells and null values pass. Matches
 * and MatchesValue return true at the first entry that matches. RemoveMatching and RemoveValue
 * each delete at most one entry.
 */
using bk = Cells4;
namespace ValueFilters
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ValueFilterList : System.Collections.CollectionBase
    {
        /// <summary>
        /// Lets blank cells and null values pass. It is set through SetExclude and cleared by
        /// RemoveValue(null).
        /// </summary>
        private bool allowBlanks;
        internal string label;

        /// <summary>
        /// Removes the first DateSpec with the same precision whose fields agree down to that
        /// precision. For Month, only year and month are compared, and the day, hour, minute and
        /// second arguments are ignored. A precision without a case leaves matches false, so
        /// nothing is removed.
        /// </summary>
        internal void RemoveMatching(aaq.AreaKind precision, int year, int month, int day, int hour, int minute, int second)
        {
            for (int i = 0; i < this.Count; i++)
            {
                object item = this[i];
                if (item is App.Dates.DateSpec)
                {
                    App.Dates.DateSpec spec = (App.Dates.DateSpec)item;
                    if (spec.Precision() == precision)
                    {
                        bool matches = false;
                        switch (precision)
                        {
                            case aaq.AreaKind.Day:
                                matches = spec.Year() == year && spec.Month() == month && spec.Day() == day;
                                break;
                            case aaq.AreaKind.Hour:
                                matches = spec.Year() == year && spec.Month() == month && spec.Day() == day && spec.Hour() == hour;
                                break;
                            case aaq.AreaKind.Minute:
                                matches = spec.Year() == year && spec.Month() == month && spec.Day() == day && spec.Hour() == hour && spec.Minute() == minute;
                                break;
                            case aaq.AreaKind.Month:
                                matches = spec.Year() == year && spec.Month() == month;
                                break;
                            case aaq.AreaKind.Second:
                                matches = spec.Year() == year && spec.Month() == month && spec.Day() == day && spec.Hour() == hour && spec.Minute() == minute && spec.Second() == second;
                                break;
                            case aaq.AreaKind.Year:
                                matches = spec.Year() == year;
                                break;
                        }

                        if (matches)
                        {
                            // Returning right after the removal avoids continuing with indexes
                            // that have shifted, and it limits the call to one entry.
                            this.InnerList.RemoveAt(i);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null value clears the blank flag instead of removing an entry. Otherwise the method
        /// removes the first string equal by ordinal, case-sensitive ==. DateSpec entries are never
        /// removed here.
        /// </summary>
        internal void RemoveValue(string value)
        {
            if (value == null)
            {
                this.allowBlanks = false;
                return;
            }

            for (int i = 0; i < this.Count; i++)
            {
                object item = this[i];
                if (item is string)
                    if ((string)item == value)
                    {
                        this.InnerList.RemoveAt(i);
                        return;
                    }
            }
        }

        /// <summary>
        /// Appends to any existing items without clearing them. DateSpec entries are cloned, while
        /// strings and other items are added as the same references.
        /// </summary>
        internal void CopyFrom(ValueFilterList other)
        {
            this.allowBlanks = other.allowBlanks;
            for (int i = 0; i < other.Count; i++)
            {
                object item = other[i];
                if (item is App.Dates.DateSpec)
                {
                    App.Dates.DateSpec source = (App.Dates.DateSpec)item;
                    App.Dates.DateSpec copy = new App.Dates.DateSpec();
                    copy.CopyFrom(source);
                    this.InnerList.Add((object)copy);
                }
                else
                {
                    this.InnerList.Add(item);
                }
            }
        }

        public bool AllowBlanks()
        {
            return this.allowBlanks;
        }

        // The readers set the blank entry under these names.
        internal void SetExclude(bool value) { this.allowBlanks = value; }
        internal object GetValue(int index) { return this[index]; }

        public object this[int index]
        {
            get
            {
                return this.InnerList[index];
            }
        }

        /// <summary>
        /// Performs no duplicate check, so the same text can be stored more than once.
        /// </summary>
        internal void AddText(string text)
        {
            this.InnerList.Add((object)text);
        }

        internal void AddFilter(App.Dates.DateSpec spec)
        {
            this.InnerList.Add((object)spec);
        }

        internal bool Matches(Evaluation2.Cell cell)
        {
            // Blank cells and null cells pass only when allowBlanks is set. Otherwise they skip
            // the entry loop and return false.
            if (this.AllowBlanks())
                if (cell == null || cell.GetValueKind() == bk.CellKind.Blank)
                {
                    return true;
                }

            if (cell != null && cell.GetValueKind() != bk.CellKind.Blank)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    object item = this[i];
                    if (item is App.Dates.DateSpec)
                    {
                        if (((App.Dates.DateSpec)item).MatchesRecord(cell))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        // Exact, case-sensitive comparison with the displayed text: an entry "12"
                        // does not match a cell shown as "12.00".
                        if (item.ToString().Equals(cell.GetFormattedText()))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Value version of Matches. DateSpec entries test the raw value with MatchesDate, and
        /// other entries compare string forms exactly.
        /// </summary>
        internal bool MatchesValue(object value)
        {
            if (this.AllowBlanks())
                if (value == null)
                {
                    return true;
                }

            if (value != null)
            {
                for (int i = 0; i < this.Count; i++)
                {
                    object item = this[i];
                    if (item is App.Dates.DateSpec)
                    {
                        if (((App.Dates.DateSpec)item).MatchesDate(value))
                        {
                            return true;
                        }
                    }
                    else
                    {
                        if (item.ToString().Equals(value.ToString()))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public ValueFilterList()
        {
        }
    }
}
