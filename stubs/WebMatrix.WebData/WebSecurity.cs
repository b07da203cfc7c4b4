// Stands in for WebMatrix.WebData.WebSecurity (ASP.NET Web Pages' SimpleMembership): only the member
// newApp.Filters.InitializeSimpleMembershipAttribute calls.
using System.Configuration;
using System.Data.Common;

namespace WebMatrix.WebData
{
    /// <summary>
    /// Points membership at a user table of a configured database.
    /// </summary>
    public static class WebSecurity
    {
        /// <summary>
        /// Opens the connection string named <paramref name="connectionStringName"/> and, when
        /// <paramref name="autoCreateTables"/> is set, creates the user table where it is missing.
        /// </summary>
        public static void InitializeDatabaseConnection(string connectionStringName, string userTableName, string userIdColumn, string userNameColumn, bool autoCreateTables)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[connectionStringName];
            using (DbConnection connection = DbProviderFactories.GetFactory(settings.ProviderName).CreateConnection())
            {
                connection.ConnectionString = settings.ConnectionString;
                connection.Open();
                if (autoCreateTables)
                {
                    DbCommand command = connection.CreateCommand();
                    command.CommandText = "CREATE TABLE IF NOT EXISTS " + userTableName + " (" + userIdColumn + " INTEGER PRIMARY KEY, " + userNameColumn + " TEXT)";
                    command.ExecuteNonQuery();
                }
            }
        }
    }
}
