/*
 * Keeps CustomProperty items in an ArrayList in insertion order and finds them by name without
 * regard to case, scanning linearly and lowercasing both names. AddItem does not check for an
 * existing name, so with duplicates the indexer and IndexOf both find the first match. Removing by
 * index also drops the first remaining item that carries a link bit and whose flags without it
 * equal the removed item's flags.
 */
namespace App.Collections.Named
{
    using Documents = global::Documents;
    [System.Runtime.InteropServices.ComVisible(true)]
    public abstract class NamedItemCollection : System.Collections.IEnumerable
    {
        private System.Collections.ArrayList items;

        protected NamedItemCollection()
        {
            this.items = new System.Collections.ArrayList();
        }

        public int Count()
        {
            return this.items.Count;
        }

        /// <summary>
        /// A name without text raises FormulaException with InvalidArgument before any scan; a name
        /// that matches nothing returns null rather than throwing.
        /// </summary>
        public virtual Documents.Properties.CustomProperty this[string name]
        {
            get
            {
                if (!global::Spreadsheet.Common.BinaryHelper.HasText(name))
                    throw new Errors2.FormulaException(Codes3.ErrorCode.InvalidArgument, Config2.FeatureFlags.atbh(237892));
                global::Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.atbh(237984));
                for (int i = 0; i < this.items.Count; i++)
                {
                    Documents.Properties.CustomProperty tc = (Documents.Properties.CustomProperty)this.items[i];
                    if (tc.GetName().ToLower() == name.ToLower())
                    {
                        return tc;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Positions follow insertion order and shift down after any removal; an out-of-range index
        /// throws from the ArrayList.
        /// </summary>
        public Documents.Properties.CustomProperty ItemAt(int index)
        {
            return (Documents.Properties.CustomProperty)this.items[index];
        }

        /// <summary>
        /// GetEnumerator
        /// </summary>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.items.GetEnumerator();
        }

        /// <summary>
        /// Add
        /// </summary>
        internal Documents.Properties.CustomProperty AddItem(ceo.FieldKind kind, int index, string name, object value, bool readOnly)
        {
            // The new item gets this collection as its owner and is appended with no duplicate
            // check.
            Documents.Properties.CustomProperty tc = new Documents.Properties.CustomProperty(this, kind, index, name, value, readOnly);
            this.items.Add(tc);
            return tc;
        }

        public bool Contains(string name)
        {
            int indexBy = this.IndexOf(name);

            return (!(indexBy == -1));
        }

        /// <summary>
        /// GetIndex
        /// </summary>
        public int IndexOf(string name)
        {
            // i lives outside the loop so that, with no match, it ends equal to Count and turns
            // into -1 below.
            int i;
            for (i = 0; i < this.items.Count; i++)
            {
                Documents.Properties.CustomProperty tc = (Documents.Properties.CustomProperty)this.items[i];
                if (tc.GetName().ToLower() == name.ToLower())
                {
                    break;
                }
            }

            if (i == this.items.Count)
            {
                return -1;
            }

            return i;
        }

        /// <summary>
        /// Remove
        /// </summary>
        public void RemoveByName(string name)
        {
            global::Spreadsheet.Common.BinaryHelper.RequireText(name, Config2.FeatureFlags.atbh(237996));
            // An unknown name is silently ignored.
            int indexBy = this.IndexOf(name);

            if (indexBy != -1)
            {
                this.RemoveItemAt(indexBy);
            }
        }

        public void RemoveItemAt(int index)
        {
            // The removed item is kept so its flags can be matched against a linked partner once
            // it has left the list.
            Documents.Properties.CustomProperty tc = (Documents.Properties.CustomProperty)this.items[index];
            this.items.RemoveAt(index);

            // Only one partner is removed. The break also ends the scan right after RemoveAt
            // shifts later items down, so no index is skipped.
            for (int indexBy = 0; indexBy < this.Count(); indexBy++)
            {
                Documents.Properties.CustomProperty other = (Documents.Properties.CustomProperty)this.items[indexBy];
                if (other.HasLinkBit() && other.GetFlagsWithoutLinkBit() == tc.GetFlags())
                {
                    this.items.RemoveAt(indexBy);
                    break;
                }
            }
        }

        /// <summary>
        /// Clear
        /// </summary>
        public void ClearItems()
        {
            this.items.Clear();
        }
    }
}
