/*
 * Holds a title and a flag for whether it is visible.
 */
using NewApp.Expandable;


namespace NewApp.Expandable
{
    public class Product
    {
        public string Title { get; set; }
        public bool IsVisible { get; set; }
    }
}
