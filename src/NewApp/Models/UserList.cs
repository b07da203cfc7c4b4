/*
 * Stores one user per SQLite row, with name, email and ResimUrl, keyed by an auto-incremented id.
 */
using SQLite;

namespace NewApp.Models
{
    public class UserList
    {
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string UserName { get; set; }

        public string Email { get; set; }

        public string ResimUrl { get; set; }

    }
}
