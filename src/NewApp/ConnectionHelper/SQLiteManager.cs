/*
 * Wraps one sqlite-net connection from the registered ISQLiteConnection implementation and exposes
 * create, read, update and delete calls for UserList rows and AppNotification rows. The
 * constructor creates both tables, so every other method depends on it having run, and Dispose
 * closes the shared connection. GetFirstUser, AddUserIfNotExist and RemoveUser all act only on the
 * first UserList row.
 */
using System.Collections.Generic;
using System.Linq;
using NewApp.Models;
using Xamarin.Forms;

namespace NewApp.ConnectionHelper
{
    public class SQLiteManager
    {
        
            SQLite.SQLiteConnection _sqlConnection;
        public SQLiteManager()
            {
                // DependencyService.Get returns null when no implementation is registered, and
                // construction then fails here.
                _sqlConnection = DependencyService.Get<ISQLiteConnection>().GetConnection();
                              // CreateTable adds missing columns when the table already exists, so
                              // existing rows are kept on repeated construction.
                              _sqlConnection.CreateTable<UserList>(); 
				_sqlConnection.CreateTable<AppNotification>(); 
            }
			
			public int Insert(UserList u)
			{
				return _sqlConnection.Insert(u);
			}

            public int Update(UserList u)
            {
                return _sqlConnection.Update(u); 
            }

            public int Delete(int Id) {
                // Returns the number of rows deleted, which is 0 when no row has this primary key.
                return _sqlConnection.Delete<UserList>(Id);
        }
			public void Dispose()
			{
				_sqlConnection.Dispose();
			}

        public IEnumerable<AppNotification> GetNotifications()
        {
            // Table<T> is a lazy query that runs again each time the result is enumerated.
            return _sqlConnection.Table<AppNotification>();
        }
        public int InsertNotification(AppNotification a)
        {
            return _sqlConnection.Insert(a);
        }

        public UserList GetFirstUser()
        {
            // Returns null on an empty table; otherwise a second query reads row 0.
            if (_sqlConnection.Table<UserList>().FirstOrDefault() != null)
            {
                return  _sqlConnection.Table<UserList>().ElementAt(0);
            }
            return null;
        }

        public int AddUserIfNotExist(UserList u)
        {
            // Inserts only when the table is empty, whatever u.Id is, and returns 0 otherwise.
            if (_sqlConnection.Table<UserList>().FirstOrDefault() == null)
            {
                return _sqlConnection.Insert(u);
            }
            return 0;
        }

        public int RemoveUser()
        {
            var first = _sqlConnection.Table<UserList>().FirstOrDefault();
            if (first != null)
            {
                first = _sqlConnection.Table<UserList>().ElementAt(0);
                // Deletes the first row by its primary key, returning 1.
                return _sqlConnection.Delete<UserList>(first.Id);
            }
            return 0;
        }
        public int InsertIfNotExist(UserList u)
        {
            // Matches by Id, so if a row with Id 5 exists and u.Id is 5, nothing is written and 0
            // is returned.
            var existing = _sqlConnection.Table<UserList>().Where(a => a.Id == u.Id).FirstOrDefault();
           
            if (existing == null)
            {
                return _sqlConnection.Insert(u);
            }
            return 0;
        }
            public IEnumerable<UserList> GetAll()
            {
                return (from t in _sqlConnection.Table<UserList>() select t);
            }
			
			
            public UserList Get(int Id)
            {
			  // Null when no row has this Id.
			  return _sqlConnection.Table<UserList>().Where(x => x.Id == Id).FirstOrDefault();
            }
			
            public int DeleteUser(int Id)
            {
                return _sqlConnection.Delete<UserList>(Id);
            }
    }
}
