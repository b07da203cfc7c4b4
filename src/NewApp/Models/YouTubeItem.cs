using System;

namespace NewApp.Models
{
    /// <summary>
    /// One row of the video list, built from a details item.
    /// </summary>
    public class YouTubeItem
    {
        public string VideoId { get; set; }
        public string Title { get; set; }
        public string ChannelTitle { get; set; }
        public string HighThumbnailUrl { get; set; }
        public int? ViewCount { get; set; }
        public DateTime PublishedAt { get; set; }

        /// <summary>
        /// Age of the video in its largest whole unit, e.g. "3 days ago".
        /// </summary>
        public string PublishedAtHumanized
        {
            get
            {
                TimeSpan age = DateTime.UtcNow - PublishedAt.ToUniversalTime();
                if (age.TotalDays >= 365)
                    return Ago((int)(age.TotalDays / 365), "year");
                if (age.TotalDays >= 30)
                    return Ago((int)(age.TotalDays / 30), "month");
                if (age.TotalDays >= 1)
                    return Ago((int)age.TotalDays, "day");
                if (age.TotalHours >= 1)
                    return Ago((int)age.TotalHours, "hour");
                return Ago(Math.Max(0, (int)age.TotalMinutes), "minute");
            }
        }

        static string Ago(int count, string unit)
        {
            return count + " " + unit + (count == 1 ? "" : "s") + " ago";
        }
    }
}
