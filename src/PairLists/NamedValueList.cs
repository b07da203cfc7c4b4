/*
 * Keeps an ordered list of NameValuePair entries and finds them by position or by name; the list
 * itself is also a pair whose name and value are both empty strings.
 */
using System;
using System.Collections;
using NamedValues2;
using Runtime3;

namespace PairLists
{
    [System.Reflection.DefaultMember("Item")]
    internal class NamedValueList : NameValuePair
    {
        /// <summary>
        /// Untyped list; GetItem and FindByName cast its entries back to NameValuePair.
        /// </summary>
        protected ArrayList items;

        public NamedValueList()
            : base("", "")
        {
            Bootstrap.SLV0fFIsptsZtjvFft17();
            this.items = new ArrayList();
        }


        public void Add(NameValuePair dataItem)
        {
            items.Add(dataItem);
        }

        public void Clear()
        {
            items.Clear();
        }

        /// <summary>
        /// 得到项目集合
        /// </summary>
        /// <returns></returns>
        public ArrayList GetItems()
        {
            // Returns the live list, so a caller that changes it changes this collection.
            return this.items;
        }
       
        /// <summary>
        /// 获取项目值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public NameValuePair GetItem(int index)
        {
            // Indexes past the end give null; negative indexes still reach ArrayList, which throws
            // ArgumentOutOfRangeException.
            if (index < items.Count)
            {
                return (NameValuePair)items[index];
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 获取项目值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public NameValuePair FindByName(string key)
        {
            int i = 0;
            for (; i < this.items.Count; i++)
            {
                // Both names go through ToUpper before comparing, so matching ignores case. The
                // first match in insertion order wins, and null entries are passed over.
                if (this.GetItem(i) != null && this.GetItem(i).GetName().ToUpper().Equals(key.ToUpper()))
                {
                    return this.GetItem(i);
                }
            }
            return null;
        }
    }

}
