/*
 * Holds a title and description as two settable strings.
 */
namespace NewApp.Models
{
    public class Localized
    {
        public string title { set; get; }
        public string description { set; get; }

    }
}
