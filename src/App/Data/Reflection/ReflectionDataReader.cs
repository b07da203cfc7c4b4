/*
 * Presents the items of an ICollection as a forward-only DataCursor. The columns are the public,
 * readable, non-indexed instance properties of the first non-null item's type. Reset must run
 * before Advance, which returns false until then. The indexers read the current item's property by
 * position or by name through reflection.
 */
namespace App.Data.Reflection
{
    using System.Collections;
    using System.Data.OleDb;
    using System.Reflection;

    internal class ReflectionDataReader : bmb.DataCursor
    {
        internal string[] ColumnNames;
        internal ICollection source;
        private Hashtable propertyMap;
        private IEnumerator enumerator;
        private PropertyInfo[] properties;

        /// <summary>
        /// Reads the readable public properties of the first non-null item's type as the
        /// columns.
        /// </summary>
        internal ReflectionDataReader(ICollection source)
        {
            this.source = source;
            this.propertyMap = new Hashtable();
            System.Type type = null;
            // One item's type decides the columns, so every later item must be of that type or
            // derive from it. A null item fails on read because instance properties need a target.
            // An empty or all-null collection gives no columns.
            foreach (object item in source)
            {
                if (item != null)
                {
                    type = item.GetType();
                    break;
                }
            }
            ArrayList readable = new ArrayList();
            if (type != null)
            {
                foreach (PropertyInfo property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    // Indexed properties are left out because values are read below with a null
                    // index argument list.
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                        readable.Add(property);
                }
            }
            this.properties = (PropertyInfo[])readable.ToArray(typeof(PropertyInfo));
            this.ColumnNames = new string[this.properties.Length];
            for (int i = 0; i < this.properties.Length; i++)
            {
                this.ColumnNames[i] = this.properties[i].Name;
                // properties[i] and ColumnNames[i] share one order, and the name map is what
                // this[string] uses.
                this.propertyMap[this.properties[i].Name] = this.properties[i];
            }
        }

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

        public object this[int idx]
        {
            get
            {
                return this.properties[idx].GetValue(this.enumerator.Current, (object[])null);
            }
        }

        public object this[string idx]
        {
            get
            {
                return ((PropertyInfo)this.propertyMap[idx]).GetValue(this.enumerator.Current, (object[])null);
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
