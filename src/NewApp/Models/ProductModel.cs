/*
 * Plain product record with an integer id and a name, with no SQLite key attributes.
 */
namespace NewApp.Models
{
    public class ProductModel
    {
        public int Id { get; set; }

        public string ProductName { get; set; }
    }
}
