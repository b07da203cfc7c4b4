using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace newApp.Models
{
    /// <summary>
    /// A site user: the table, key and name column that SimpleMembership is pointed at.
    /// </summary>
    [Table("UserProfile")]
    public class UserProfile
    {
        [Key]
        public int UserId { get; set; }
        public string UserName { get; set; }
    }
}
