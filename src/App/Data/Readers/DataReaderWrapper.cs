namespace App.Data.Readers
{
    using System.Data;
    using System.Data.OleDb;

    /// <summary>
    /// Forward-only: Reset does nothing, and Count is the stored RowCount rather than anything read
    /// from the reader.
    /// </summary>
    internal class DataReaderWrapper : bmb.DataCursor
    {
        internal int RowCount;
        internal string[] ColumnNames;
        internal IDataReader DataReader;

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
                return this.RowCount;
            }
        }

        public void Reset()
        {
        }

        public object this[int idx]
        {
            get
            {
                return this.DataReader[idx];
            }
        }

        public object this[string idx]
        {
            get
            {
                return this.DataReader[idx];
            }
        }

        public bool Advance()
        {
            // The indexers read the current record, so this must return true first.
            return this.DataReader.Read();
        }
    }
}
