using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using NewApp.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace NewApp.ViewModels
{
    /// <summary>
    /// Page model of Pages.YouTubeChannelPage: loads the channel's latest videos into Items.
    /// </summary>
    public class YouTubeChannelPageModel
    {
        public static string ApiKey { get; set; } = "YOUR_YOUTUBE_API_KEY";
        public static string ChannelId { get; set; } = "YOUR_CHANNEL_ID";

        /// <summary>
        /// Bound by the page before the load ends; rows are added when it does.
        /// </summary>
        public ObservableCollection<YouTubeItem> Items { get; } = new ObservableCollection<YouTubeItem>();

        public YouTubeChannelPageModel()
        {
            // Not awaited, like the pages' own loads; failures are caught inside.
            LoadVideos();
        }

        static string Url(string resource, string query)
        {
            return App.YouTubeApiUrl + "/youtube/v3/" + resource + "?key=" + ApiKey + "&" + query;
        }

        /// <summary>
        /// Reads the channel's video ids from search, then their snippet and statistics from videos.
        /// </summary>
        async void LoadVideos()
        {
            try
            {
                using (var client = new HttpClient())
                {
                    var search = JObject.Parse(await client.GetStringAsync(Url("search", "part=id&order=date&maxResults=20&channelId=" + ChannelId)));
                    // Channels and playlists in the results carry no videoId.
                    List<string> ids = search["items"].Select(i => i["id"].ToObject<YouTubeApiListId>().videoId).Where(v => v != null).ToList();
                    if (ids.Count == 0)
                        return;

                    var details = JsonConvert.DeserializeObject<YouTubeApiDetailsRoot>(await client.GetStringAsync(Url("videos", "part=snippet,statistics&id=" + string.Join(",", ids))));
                    foreach (var item in details.items)
                    {
                        Thumbnail high = null;
                        item.snippet.thumbnails?.TryGetValue("high", out high);
                        Items.Add(new YouTubeItem
                        {
                            VideoId = item.id,
                            Title = item.snippet.title,
                            ChannelTitle = item.snippet.channelTitle,
                            HighThumbnailUrl = high?.url,
                            ViewCount = item.statistics?.viewCount,
                            PublishedAt = item.snippet.publishedAt
                        });
                    }
                }
            }
            catch (Exception)
            {
                await Application.Current.MainPage.DisplayAlert("Uyarı", "Bir sorunla karşılaşıldı.", "Ok");
            }
        }
    }
}
