/*
 * Entity Framework context whose DbSets expose the five ad-category tables; its settings come from
 * the configuration connection string it names.
 */
namespace newApp.Models
{
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;

    public class Database1Entities4 : DbContext
    {
        public Database1Entities4()
            : base("name=Database1Entities4")
        {
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // The model comes from that connection string's metadata, so Code First model building
            // must never run for this context.
            throw new UnintentionalCodeFirstException();
        }

        public DbSet<book> books { get; set; }
        public DbSet<car> cars { get; set; }
        public DbSet<cell> cells { get; set; }
        public DbSet<cloth> clothes { get; set; }
        public DbSet<electonic> electonics { get; set; }
    }
}
