/*
 * Adapts an open IDataReader to a DataCursor: Advance calls Read and both indexers read the
 * reader's current record. Column names are fixed at construction, and Count is the number the
 * caller passed in, not one taken from the reader.
 */
namespace App.Data.Readers
{
    using System.Data;
    using System.Data.OleDb;

    internal class DataReaderWrapper : bmb.DataCursor
    {
        internal int RowCount;
        internal string[] ColumnNames;
        internal IDataReader DataReader;

        /// <summary>
        /// Wraps an open reader; its column names are taken now, and recordCount is the number of
        /// records the caller reports as Count.
        /// </summary>
        internal DataReaderWrapper(IDataReader reader, int recordCount)
        {
            this.DataReader = reader;
            this.RowCount = recordCount;
            this.ColumnNames = new string[reader.FieldCount];
            for (int i = 0; i < this.ColumnNames.Length; i++)
            {
                this.ColumnNames[i] = reader.GetName(i);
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
                return this.RowCount;
            }
        }

        /// <summary>
        /// A data reader only moves forward, so this does nothing; a second pass continues where
        /// the reader stands and sees only rows not yet read.
        /// </summary>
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
            return this.DataReader.Read();
        }
    }
}
