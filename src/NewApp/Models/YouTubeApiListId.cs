/*
 * Pairs a kind string with a videoId string, with neither set or checked here.
 */
namespace NewApp.Models
{
    public class YouTubeApiListId
    {
        public string kind { get; set; }

        public string videoId { get; set; }
    }
}
