namespace NewApp.Models
{
    /// <summary>
    /// One thumbnail size of a snippet; url is the image address.
    /// </summary>
    public class Thumbnail
    {
        public string url { set; get; }
    }
}
