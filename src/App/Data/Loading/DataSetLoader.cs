/*
 * Builds a DataSet from the data source names of a workbook binder. ParseSourceFields turns the
 * names into a map from table to set of columns. LoadDataSet then runs one query per table,
 * through SqlClient for a SqlConnection and through OleDb otherwise, so any other connection type
 * fails the cast. Every query fills the same DataSet and its table is renamed to the source table
 * name. A null connection or an empty map gives null.
 */
namespace App.Data.Loading
{
    /// <summary>
    /// 数据库导出工具类
    /// </summary>
    internal class DataSetLoader
    {       
        #region 获取数据
        internal static System.Data.DataSet LoadDataSet(DataBinding.WorkbookDataBinder cd, object conn)
        {
            if (conn != null)
            {
                System.Collections.Hashtable tables = ParseSourceFields(cd);
                if (tables.Count > 0)
                {
                    System.Data.DataSet rcore;

                    if (conn is System.Data.SqlClient.SqlConnection)
                    {
                        rcore = LoadFromSql(tables, conn);
                    }
                    else
                    {
                        rcore = LoadFromOleDb(tables, conn);
                    }

                    return rcore;
                }
            }

            return null;
        }

        /// <summary>
        /// 从Access获取数据
        /// </summary>
        private static System.Data.DataSet LoadFromOleDb(System.Collections.Hashtable tables, object conn)
        {
            System.Data.OleDb.OleDbDataAdapter da = new System.Data.OleDb.OleDbDataAdapter();
            da.SelectCommand = new System.Data.OleDb.OleDbCommand();
            da.SelectCommand.Connection = (System.Data.OleDb.OleDbConnection)conn;
            System.Data.DataSet rcore = new System.Data.DataSet();

            // Hashtable keys have no set order, so tables and columns come in hash order, not the
            // order the source names were listed.
            foreach (string table in tables.Keys)
            {
                System.Text.StringBuilder qu =
                    new System.Text.StringBuilder(Config2.FeatureFlags.atbh(238032));
                System.Collections.Hashtable columns = (System.Collections.Hashtable)tables[table];
                foreach (string col in columns.Keys)
                {
                    qu.Append(QuoteIdentifier(col));
                    qu.Append(',');
                }
                // Drops the trailing comma; every table in the map has at least one column, so
                // this never cuts into the prefix text.
                qu.Remove(qu.Length - 1, 1);
                qu.Append(Config2.FeatureFlags.atbh(238050));
                qu.Append(QuoteIdentifier(table));
                da.SelectCommand.CommandText = qu.ToString();

                // Fill(DataSet) adds a table under the adapter's default name. Renaming it at once
                // lets the next Fill create a new table instead of adding rows to this one.
                da.Fill(rcore);

                rcore.Tables[rcore.Tables.Count - 1].TableName = table;
            }
            return rcore;
        }

        /// <summary>
        /// 从Sql获取数据
        /// </summary>
        private static System.Data.DataSet LoadFromSql(System.Collections.Hashtable tables, object conn)
        {
            System.Data.SqlClient.SqlDataAdapter da = new System.Data.SqlClient.SqlDataAdapter();
            da.SelectCommand = new System.Data.SqlClient.SqlCommand();
            da.SelectCommand.Connection = (System.Data.SqlClient.SqlConnection)conn;
            System.Data.DataSet rcore = new System.Data.DataSet();

            foreach (string table in tables.Keys)
            {
                System.Text.StringBuilder qu =
                    new System.Text.StringBuilder(Config2.FeatureFlags.atbh(238066));
                System.Collections.Hashtable columns = (System.Collections.Hashtable)tables[table];
                foreach (string col in columns.Keys)
                {
                    qu.Append(QuoteIdentifier(col));
                    qu.Append(',');
                }

                qu.Remove(qu.Length - 1, 1);

                qu.Append(Config2.FeatureFlags.atbh(238084));
                qu.Append(QuoteIdentifier(table));
                da.SelectCommand.CommandText = qu.ToString();

                da.Fill(rcore);

                // Same rename as the OleDb path, for the same reason.
                rcore.Tables[rcore.Tables.Count - 1].TableName = table;
            }
            return rcore;
        }

        private static string QuoteIdentifier(string name)
        {
            // Brackets the name and doubles each closing bracket, so a]b becomes [a]]b]; opening
            // brackets are left as written.
            return "[" + name.Replace("]", "]]") + "]";
        }
        #endregion

        #region 用于解析源字段
        private static System.Collections.Hashtable ParseSourceFields(DataBinding.WorkbookDataBinder cd)
        {
            string[] ds = cd.GetDataSourceNames();
            System.Collections.Hashtable ht = new System.Collections.Hashtable();

            foreach (string str in ds)
            {
                // The first two characters are dropped and only names with exactly one dot are
                // used; for xx[Orders].[Id] this gives table Orders with column Id.
                string fes = str.Substring(2);
                string[] cms = fes.Split('.');

                if (cms.Length == 2)
                {
                    string s0 = cms[0];
                    if (s0[0] == '[' && s0[s0.Length - 1] == ']')
                    {
                        s0 = s0.Substring(1, s0.Length - 2);
                        if (s0 == null || s0 == "")
                            continue;
                    }

                    string s1 = cms[1];

                    // The column is unbracketed only when it both starts and ends with a bracket,
                    // and an empty inside skips the name; a part like [Id stays as written.
                    if (s1[0] == '[')
                    {
                        if (s1[s1.Length - 1] == ']')
                        {
                            s1 = s1.Substring(1, s1.Length - 2);
                            if (s1 == null || s1 == "")
                                continue;
                        }
                    }

                    System.Collections.Hashtable rec = null;

                    if (ht[s0] == null)
                    {
                        rec = new System.Collections.Hashtable();
                        ht[s0] = rec;
                    }
                    else
                        rec = (System.Collections.Hashtable)ht[s0];

                    // Columns form a set keyed by name, so a repeated column is queried once; keys
                    // compare case-sensitively.
                    if (rec[s1] == null)
                        rec[s1] = s1;
                }
            }

            return ht;
        }

        #endregion
    }
}
