/*
 * Keeps a bounded, sorted set of buckets, each holding one distinct value and the ids that share
 * it. Add sends null and doubles down the numeric path and any other value down the error path.
 * Numeric buckets stay in ascending order ahead of the error buckets, which are ordered by legacy
 * error code. After each insert, if the bucket count exceeds Capacity, one bucket is dropped: from
 * the low end when KeepLargest is set, from the high end otherwise. BuildIndex turns the surviving
 * buckets into a lookup keyed by id.
 */
using System;
using System.Collections;
using Buckets;

namespace Windowing
{
    internal class RecentWindow
	{
		internal bool KeepLargest;
        private ArrayList buckets;
        /// <summary>
        /// Limits the number of distinct-value buckets, not the number of ids.
        /// </summary>
        internal int Capacity;

        internal RecentWindow(bool keepLargest, int capacity)
		{
            Runtime3.Bootstrap.Initialize();

            KeepLargest = keepLargest;
            buckets = new System.Collections.ArrayList();
            Capacity = capacity;
		}

		internal void Add(System.Object value, int id)
		{
            if (value == null)
            {
                AddNumber(0d, id);
            }
            else
            {
                if (value is double)
                {
                    AddNumber((double) value, id);
                }
                else
                {
                    // Any value other than null or a boxed double must be a bcm.ErrorValue, or
                    // this cast throws InvalidCastException.
                    AddError((bcm.ErrorValue) value, id);
                }
            }
		}

		private void AddNumber(double value, int id)
		{
            if (Config2.FeatureFlags.IsEnabled(16668))
            {
                return;
            }

            bool placed = false;
            int index = 0;
            for (; index < buckets.Count; index = index + 1)
            {
                ValueBucket bucket = (ValueBucket) buckets[index];
                // The first error bucket marks the end of the numbers, so the new value goes just
                // before it.
                if (bucket.Value is bcm.ErrorValue)
                {
                    ValueBucket before = new ValueBucket();
                    before.Value = value;
                    before.Ids.Add(id);
                    buckets.Insert(index, before);
                    placed = true;
                    break;
                }
                else
                {
                    double existing = (double) bucket.Value;
                    // An equal value joins the existing bucket, so a repeated value adds no bucket
                    // and cannot push one out.
                    if (existing == value)
                    {
                        bucket.Ids.Add(id);
                        placed = true;
                        break;
                    }

                    if (!(value >= existing))
                    {
                        ValueBucket inserted = new ValueBucket();
                        inserted.Value = value;
                        inserted.Ids.Add(id);
                        buckets.Insert(index, inserted);
                        placed = true;
                        break;
                    }
                }
            }

            if (!placed)
            {
                ValueBucket last = new ValueBucket();
                last.Value = value;
                last.Ids.Add(id);
                buckets.Add(last);
            }

            // Each call adds at most one bucket, so removing one keeps the count from growing past
            // Capacity. With Capacity 2, KeepLargest set and buckets 1 and 5, adding 3 gives 1, 3,
            // 5 and then drops 1. The high end holds the error buckets when any exist.
            if (buckets.Count > Capacity)
            {
                if (KeepLargest)
                {
                    buckets.RemoveAt(0);
                }
                else
                {
                    buckets.RemoveAt(buckets.Count - 1);
                }
            }
		}

		private void AddError(bcm.ErrorValue value, int id)
		{
            // The error path runs only while this flag is enabled. Otherwise the value and id are
            // not recorded.
            if (Config2.FeatureFlags.IsEnabled(16672))
            {
                bool placed = false;
                int code = App.Spreadsheet.WorkbookUtilities.ToLegacyCode(value);
                int index = 0;
                for (; index < buckets.Count; index = index + 1)
                {
                    ValueBucket bucket = (ValueBucket) buckets[index];
                    // Numeric buckets are passed over, so an error lands after every number and
                    // takes its place among the errors by legacy code.
                    if (bucket.Value is bcm.ErrorValue)
                    {
                        int existing = App.Spreadsheet.WorkbookUtilities.ToLegacyCode((bcm.ErrorValue) bucket.Value);
                        if (code == existing)
                        {
                            bucket.Ids.Add(id);
                            placed = true;
                            break;
                        }

                        if (code < existing)
                        {
                            ValueBucket inserted = new ValueBucket();
                            inserted.Value = value;
                            inserted.Ids.Add(id);
                            buckets.Insert(index, inserted);
                            placed = true;
                            break;
                        }
                    }
                }

                if (!placed)
                {
                    ValueBucket last = new ValueBucket();
                    last.Value = value;
                    last.Ids.Add(id);
                    buckets.Add(last);
                }

                if (buckets.Count > Capacity)
                {
                    if (KeepLargest)
                    {
                        buckets.RemoveAt(0);
                    }
                    else
                    {
                        buckets.RemoveAt(buckets.Count - 1);
                    }
                }
            }
		}

		internal System.Collections.Hashtable BuildIndex()
		{
            var index = new System.Collections.Hashtable();
            for (int i = 0; i < buckets.Count; i = i + 1)
            {
                ValueBucket bucket = (ValueBucket) buckets[i];
                for (int j = 0; j < bucket.Ids.Count; j = j + 1)
                {
                    // Hashtable.Add throws on a duplicate key, so each id must appear only once
                    // across all kept buckets.
                    index.Add(bucket.Ids[j], true);
                }
            }

            return index;
		}
	}
}
