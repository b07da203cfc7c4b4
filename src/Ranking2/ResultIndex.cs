/*
 * Collects values with integer ids and returns the ids ranked by value across kinds. AddValue
 * sends each value to a list by its type code. Numbers and dates become doubles in one sorted
 * list, strings go to a second sorted list, and booleans go to a true or a false list. A null goes
 * to a blank list when blanks are separated and counts as zero otherwise. GetOrderedIds
 * concatenates the lists in a fixed order of kinds, forward or mirrored depending on ReverseOrder,
 * into an array sized by the running count. Three of the methods return early when a numbered
 * feature flag is enabled.
 */
using System;
using System.Collections;

namespace Ranking2
{
    internal class ResultIndex
	{
        /// <summary>
        /// When set, null values are kept apart as blanks. When clear, they are ranked as the
        /// number zero.
        /// </summary>
        internal bool SeparateBlanks;
        /// <summary>
        /// When set, GetOrderedIds lists numbers and strings ascending with blanks last. When
        /// clear, it gives the mirrored order with blanks first.
        /// </summary>
        internal bool ReverseOrder;
        private ArrayList strings;
        private ArrayList numbers;
        private ArrayList trueIds;
        private ArrayList falseIds;
        private ArrayList blankIds;
        /// <summary>
        /// Counts each value that gets past the flag check in AddValue, blanks included, and sets
        /// the length of the array GetOrderedIds returns.
        /// </summary>
        private int count;
        private ArrayList slots;

        internal ResultIndex(bool separateBlanks, bool reverseOrder)
		{
            Runtime3.Bootstrap.Initialize();

            numbers = new ArrayList();
            SeparateBlanks = separateBlanks;
            ReverseOrder = reverseOrder;
            // The string list is created here only when blanks are not separated. AddString
            // creates it on first use in either case.
            if (!separateBlanks)
            {
                strings = new ArrayList();
            }
		}

		internal void AddValue(System.Object value, int id)
		{
            if (Config2.FeatureFlags.IsEnabled(16656))
            {
                return;
            }

            // Incremented before any type dispatch, so a blank kept in blankIds still takes a slot
            // in the result array.
            count = count + 1;
            if (value == null)
            {
                if (SeparateBlanks)
                {
                    if (blankIds == null)
                    {
                        blankIds = new System.Collections.ArrayList();
                    }

                    blankIds.Add(id);
                    return;
                }

                // Without separate blanks, a null ranks as the double 0 and sorts among the
                // numbers, after any zeros already added.
                value = 0d;
            }

            switch (System.Type.GetTypeCode(value.GetType()))
            {
                case System.TypeCode.Double:
                    {
                        AddNumber(System.Convert.ToDouble(value), id);
                        break;
                    }

                case System.TypeCode.DateTime:
                    {
                        System.DateTime date = (System.DateTime) value;
                        // Dates are mapped to a double by the spreadsheet helper and share the
                        // numeric list, so dates, doubles and Int32 values all rank against each
                        // other.
                        AddNumber(System.Convert.ToDouble(App.Spreadsheet3.SpreadsheetUtils.DateToDouble(date, false)), id);
                        break;
                    }

                case System.TypeCode.Decimal:
                    {
                        break;
                    }

                case System.TypeCode.String:
                    {
                        AddString((string) value, id);
                        break;
                    }

                case System.TypeCode.Int32:
                    {
                        AddNumber((int) value, id);
                        break;
                    }

                case System.TypeCode.Boolean:
                    {
                        AddBoolean((bool) value, id);
                        break;
                    }
            }
		}

		/// <summary>
		/// Keeps numbers in ascending order by scanning for the first slot with a greater value, so
		/// each insert is linear in the list length. A NaN fails the comparison at once and goes to
		/// the front.
		/// </summary>
		private void AddNumber(double value, int id)
		{
            ir.DoubleSlot entry = new ir.DoubleSlot();
            entry.Value = (double) value;
            entry.Id = id;
		    int index;
            for (index = 0; index < numbers.Count; index = index + 1)
            {
                ir.DoubleSlot slot = (ir.DoubleSlot) numbers[index];
                // Ties are passed over, so a value lands after earlier equal entries. With 1, 3,
                // 3, 5 a new 3 passes 1, 3 and 3, stops at 5 and is inserted at index 3.
                if (!(value >= slot.Value))
                {
                    break;
                }
            }

            numbers.Insert(index, entry);
		}

		/// <summary>
		/// Keeps strings in ascending order of String.Compare, which uses the current culture. The
		/// scan stops only at an entry that compares as -1, so equal strings keep their arrival
		/// order.
		/// </summary>
		private void AddString(string value, int id)
		{
            if (Config2.FeatureFlags.IsEnabled(16660))
            {
                return;
            }

            if (strings == null)
            {
                strings = new System.Collections.ArrayList();
            }

            bbe.StringSlot entry = new bbe.StringSlot();
            entry.Text = value;
            entry.Id = id;
		    int index;
            for (index = 0; index < strings.Count; index = index + 1)
            {
                bbe.StringSlot slot = (bbe.StringSlot) strings[index];
                if (System.String.Compare(value, slot.Text) == -1)
                {
                    break;
                }
            }

            strings.Insert(index, entry);
		}

		/// <summary>
		/// Booleans get no further sorting. Each list keeps ids in arrival order and is created
		/// only when first needed.
		/// </summary>
		private void AddBoolean(bool value, int id)
		{
            if (value)
            {
                if (trueIds == null)
                {
                    trueIds = new System.Collections.ArrayList();
                }

                trueIds.Add(id);
            }
            else
            {
                if (falseIds == null)
                {
                    falseIds = new System.Collections.ArrayList();
                }

                falseIds.Add(id);
            }
		}

		/// <summary>
		/// Builds the ranked array by copying each kind's list in turn and skipping kinds whose
		/// list is null. next advances once per copied id.
		/// </summary>
		internal int[] GetOrderedIds()
		{
            if (Config2.FeatureFlags.IsEnabled(16664))
            {
                return null;
            }

            int[] ids = new int[count];
            int next = 0;
            // Ascending layout: numbers low to high, strings in ascending compare order, false
            // before true, then slots, then blanks at the end.
            if (ReverseOrder)
            {
                if (numbers != null)
                {
                    for (int i = 0; i < numbers.Count; i++)
                    {
                        ir.DoubleSlot slot = (ir.DoubleSlot) numbers[i];
                        ids[next++] = slot.Id;
                    }
                }

                if (strings != null)
                {
                    for (int i = 0; i < strings.Count; i++)
                    {
                        bbe.StringSlot slot = (bbe.StringSlot) strings[i];
                        ids[next++] = slot.Id;
                    }
                }

                if (falseIds != null)
                {
                    for (int i = 0; i < falseIds.Count; i++)
                    {
                        ids[next++] = (int) falseIds[i];
                    }
                }

                if (trueIds != null)
                {
                    for (int i = 0; i < trueIds.Count; i++)
                    {
                        ids[next++] = (int) trueIds[i];
                    }
                }

                if (slots != null)
                {
                    for (int i = 0; i < slots.Count; i++)
                    {
                        amg.IdSlot slot = (amg.IdSlot) slots[i];
                        ids[next++] = slot.Id;
                    }
                }

                if (blankIds != null)
                {
                    for (int i = 0; i < blankIds.Count; i++)
                    {
                        ids[next++] = (int) blankIds[i];
                    }
                }
            }
            else
            {
                // Mirrored layout: blanks first, then slots, true before false, and strings and
                // numbers read from the end. The boolean lists keep arrival order in both
                // branches. With separated blanks, the values 2, "b" and null come out as blank,
                // "b", 2 here, and as 2, "b", blank in the branch above.
                if (blankIds != null)
                {
                    for (int i = 0; i < blankIds.Count; i++)
                    {
                        ids[next++] = (int) blankIds[i];
                    }
                }

                if (slots != null)
                {
                    for (int i = slots.Count - 1; i >= 0; i--)
                    {
                        amg.IdSlot slot = (amg.IdSlot) slots[i];
                        ids[next++] = slot.Id;
                    }
                }

                if (trueIds != null)
                {
                    for (int i = 0; i < trueIds.Count; i++)
                    {
                        ids[next++] = (int) trueIds[i];
                    }
                }

                if (falseIds != null)
                {
                    for (int i = 0; i < falseIds.Count; i++)
                    {
                        ids[next++] = (int) falseIds[i];
                    }
                }

                if (strings != null)
                {
                    for (int i = strings.Count - 1; i >= 0; i--)
                    {
                        bbe.StringSlot slot = (bbe.StringSlot) strings[i];
                        ids[next++] = slot.Id;
                    }
                }

                if (numbers != null)
                {
                    // Reading from the end also reverses ties, so equal numbers come out newest
                    // first.
                    for (int i = numbers.Count - 1; i >= 0; i--)
                    {
                        ir.DoubleSlot slot = (ir.DoubleSlot) numbers[i];
                        ids[next++] = slot.Id;
                    }
                }
            }

            return ids;
		}
	}
}
