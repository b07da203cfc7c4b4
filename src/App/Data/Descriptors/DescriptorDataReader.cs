/*
 * Presents an ICollection as a forward-only DataCursor whose values are read from the current item
 * through PropertyDescriptors, by position or by name. Reset must run before the first Advance;
 * until then the enumerator is null and Advance returns false. Count is the collection's size
 * whatever the cursor's position.
 */
namespace App.Data.Descriptors
{
    using System.Collections;
    using System.ComponentModel;

    internal class DescriptorDataReader : bmb.DataCursor
    {
        internal string[] ColumnNames;
        internal ICollection source;
        private Hashtable descriptorMap;
        private IEnumerator enumerator;
        private PropertyDescriptorCollection descriptors;

        public string[] Columns
        {
            get
            {
                return this.ColumnNames;
            }
        }

        public int Count
        {
            get
            {
                return this.source.Count;
            }
        }

        public void Reset()
        {
            this.enumerator = this.source.GetEnumerator();
        }

        /// <summary>
        /// Meaningful only after Advance has returned true; before that, or past the end, the
        /// enumerator has no current item.
        /// </summary>
        public object this[int idx]
        {
            get
            {
                return this.descriptors[idx].GetValue(this.enumerator.Current);
            }
        }

        public object this[string idx]
        {
            get
            {
                return ((PropertyDescriptor)this.descriptorMap[idx]).GetValue(this.enumerator.Current);
            }
        }

        public bool Advance()
        {
            if (this.enumerator == null)
            {
                return false;
            }
            return this.enumerator.MoveNext();
        }
    }
}
