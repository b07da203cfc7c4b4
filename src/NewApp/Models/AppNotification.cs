using SQLite;

namespace NewApp.Models
{
    public class AppNotification
    {
        /// <summary>
        /// SQLite assigns Id on insert; leave it zero for new rows.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Id { get; set; }

        public string Message { get; set; }
    }
}
