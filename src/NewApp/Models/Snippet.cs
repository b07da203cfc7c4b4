using System;
using System.Collections.Generic;

namespace NewApp.Models
{
    /// <summary>
    /// A video's snippet part; thumbnails are keyed by size ("default", "medium", "high").
    /// </summary>
    public class Snippet
    {
        public DateTime publishedAt { set; get; }
        public string title { set; get; }
        public string channelTitle { set; get; }
        public Dictionary<string, Thumbnail> thumbnails { set; get; }
    }
}
