/*
 * Keeps Record2 samples ordered by ascending record id and looks them up by id. GetOrAddSample
 * keeps that order, appending when the id is past the last one and otherwise inserting at the
 * binary-search position. FindSample, FindIndexInRange, FirstKey and LastKey read the list
 * assuming that order. SetValueAt and GetValueAt pass field writes and reads to the sample for a
 * key, and the attribute bag is created on first access.
 */
namespace Timelines {
    using System;
    using System.Collections;
    using aos;
    using Storage.Records;

    internal class RowSet {
        /// <summary>
        /// Record2 objects in ascending record id order; the binary searches and FindIndexInRange's
        /// early stop depend on it.
        /// </summary>
        internal ArrayList samples;
        internal AttributeBag attributes;

        /// <summary>
        /// Created on first read, so this getter never returns null.
        /// </summary>
        internal AttributeBag Attributes {
            get {
                if (this.attributes == null) {
                    this.attributes = new AttributeBag();
                }

                return this.attributes;
            }
        }

        internal RowSet() {
            this.samples = new ArrayList();
        }

        /// <summary>
        /// Replaces samples with new Record2 objects copied from source, keeping their order;
        /// attributes are left as they are.
        /// </summary>
        internal void CopyFrom(RowSet source) {
            this.samples = new ArrayList(source.samples.Count);
            for (int index = 0; index < source.samples.Count; ++index)
            {
                Record2 sourceRecord = (Record2) source.samples[index];
                Record2 record = new Record2(sourceRecord.GetRecordId());
                this.samples.Add((object) record);
                record.CopyFrom(sourceRecord);
            }
        }

        /// <summary>
        /// Returns 0 for an empty set, which cannot be told apart from a real record id of 0;
        /// FirstKey behaves the same way.
        /// </summary>
        internal int LastKey {
            get {
                if (this.samples.Count == 0)
                    return 0;
                return ((Record2)this.samples[this.samples.Count - 1]).GetRecordId();
            }
        }

        internal int FirstKey {
            get {
                if (this.samples.Count == 0)
                    return 0;
                return ((Record2) this.samples[0]).GetRecordId();
            }
        }

        internal bool HasSamples {
            get { return this.samples.Count != 0; }
        }

        /// <summary>
        /// Linear scan for the first sample whose id lies in from..to inclusive, stopping once ids
        /// pass to. Example: ids 2, 5, 9 with from 3 and to 6 give 1; with from 6 and to 8 the scan
        /// stops at 9 and gives -1.
        /// </summary>
        internal int FindIndexInRange(int from, int to) {
            if (this.samples.Count == 0)
                return -1;
            for (int index = 0; index < this.samples.Count; ++index)
            {
                Record2 record = (Record2) this.samples[index];
                if (record.GetRecordId() > to)
                    return -1;
                if (record.GetRecordId() >= from)
                    return index;
            }

            return -1;
        }

        /// <summary>
        /// Checks the last sample first, so a key above the largest id returns null without a
        /// search; otherwise runs a binary search over the sorted list.
        /// </summary>
        internal Record2 FindSample(int key) {
            if (this.samples.Count == 0)
                return (Record2)null;
            int low = 0;
            int high = this.samples.Count - 1;
            Record2 record = (Record2) this.samples[high];
            if (record.GetRecordId() == key)
                return record;
            if (record.GetRecordId() < key)
                return (Record2)null;
            while (low <= high)
            {
                int middle = (low + high) / 2;
                record = (Record2) this.samples[middle];
                if (record.GetRecordId() == key)
                    return record;
                if (record.GetRecordId() < key)
                    low = middle + 1;
                else
                    high = middle - 1;
            }

            return (Record2)null;
        }

        internal object GetValueAt(int key, int field) {
            Record2 record = this.FindSample(key);
            if (record != null)
                return record.FindValue(field);

            return (object)null;
        }

        /// <summary>
        /// Appends directly when id is above the last one; otherwise runs a binary search and, on a
        /// miss, inserts next to the last probed sample. Example: for ids 2, 5, 9 and id 6, the
        /// search probes 5, then 9; 9 is larger, so the new sample goes in at index 2, giving 2, 5,
        /// 6, 9.
        /// </summary>
        internal Record2 GetOrAddSample(int id) {
            if (this.samples.Count == 0)
            {
                Record2 record = new Record2(id);
                this.samples.Add((object) record);
                return record;
            }

            int low = 0;
            int high = this.samples.Count - 1;
            int middle = 0;
            Record2 current = (Record2) this.samples[high];
            if (current.GetRecordId() == id)
                return current;
            if (current.GetRecordId() < id)
            {
                Record2 appended = new Record2(id);
                this.samples.Add((object) appended);
                return appended;
            }

            while (low <= high)
            {
                middle = (low + high) / 2;
                current = (Record2) this.samples[middle];
                if (current.GetRecordId() == id)
                    return current;
                if (current.GetRecordId() < id)
                    low = middle + 1;
                else
                    high = middle - 1;
            }

            Record2 created = new Record2(id);
            if (current.GetRecordId() < id)
                this.samples.Insert(middle + 1, (object) created);
            else
                this.samples.Insert(middle, (object) created);

            return created;
        }

        /// <summary>
        /// Creates the sample for key when it is missing, then writes the field on it.
        /// </summary>
        internal void SetValueAt(int key, int field, object value) {
            this.GetOrAddSample(key).WriteValue(field, value);
        }
    }
}
