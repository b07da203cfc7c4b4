namespace NewApp.Models
{
    /// <summary>
    /// One video of the details response; lower-case names match the incoming JSON fields.
    /// </summary>
    public class YouTubeApiDetailsItem
    {
        public string kind { set; get; }
        public string etag { set; get; }
        public string id { set; get; }
        public Snippet snippet { set; get; }
        public Statistics statistics { set; get; }
    }
}
