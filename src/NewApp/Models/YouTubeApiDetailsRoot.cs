/*
 * Holds kind and etag strings plus a list of YouTubeApiDetailsItem entries.
 */
using System.Collections.Generic;

namespace NewApp.Models
{
    public class YouTubeApiDetailsRoot
    {
        public string kind { set; get; }
        public string etag { set; get; }
        public List<YouTubeApiDetailsItem>items { set; get; }
    }
}
