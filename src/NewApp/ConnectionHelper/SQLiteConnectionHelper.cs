using System;
using System.IO;
using SQLite;

namespace NewApp.ConnectionHelper
{
    /// <summary>
    /// Opens App.DbName in the app's local data folder; a platform registers it with the
    /// Xamarin.Forms DependencyService.
    /// </summary>
    public class SQLiteConnectionHelper : ISQLiteConnection
    {
        public SQLiteConnection GetConnection()
        {
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            return new SQLiteConnection(Path.Combine(folder, App.DbName));
        }
    }
}
