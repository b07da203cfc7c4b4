/*
 * Defines the Entity Framework context over the "DefaultConnection" database with its UserProfile
 * set, which the membership setup filter uses, and a form model for choosing a user name at an
 * external login.
 */
using System.ComponentModel.DataAnnotations;
using System.Data.Entity;
using System.Web;
using System.Web.Security;
using WebMatrix.WebData;

namespace newApp.Models
{
    public class UsersContext : DbContext
    {
        public UsersContext()
            : base("DefaultConnection")
        {
        }

        public DbSet<UserProfile> UserProfiles { get; set; }
    }
    

    public class RegisterExternalLoginModel
    {
        [Required]
        [Display(Name = "User name")]
        public string UserName { get; set; }

        public string ExternalLoginData { get; set; }
    }
}
