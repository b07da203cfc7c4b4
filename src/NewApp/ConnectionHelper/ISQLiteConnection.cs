/*
 * Contract that supplies the sqlite-net connection SQLiteManager obtains through
 * DependencyService.
 */
using SQLite;
using Xamarin.Forms;

namespace NewApp.ConnectionHelper
{
    public interface ISQLiteConnection
    {
        SQLiteConnection GetConnection();
    }


}
