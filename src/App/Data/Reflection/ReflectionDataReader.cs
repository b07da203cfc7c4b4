namespace App.Data.Reflection
{
    using System.Collections;
    using System.Data.OleDb;
    using System.Reflection;

    /// <summary>
    /// Cursor over a collection that reads columns through PropertyInfo. The enumerator stays null
    /// until Reset, so Advance returns false before that.
    /// </summary>
    internal class ReflectionDataReader : bmb.DataCursor
    {
        internal string[] ColumnNames;
        internal ICollection source;
        private Hashtable propertyMap;
        private IEnumerator enumerator;
        private PropertyInfo[] properties;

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
                // Valid only after Advance has returned true, because it reads enumerator.Current.
                return this.properties[idx].GetValue(this.enumerator.Current, (object[])null);
            }
        }

        public object this[string idx]
        {
            get
            {
                // An unknown name gives null from the map, which throws NullReferenceException.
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
