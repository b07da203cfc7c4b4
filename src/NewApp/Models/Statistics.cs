/*
 * Each count is nullable, so a count that is never set stays null rather than zero.
 */
using System;
namespace NewApp.Models
{
    public class Statistics
    {
        public Nullable<int> viewCount { set; get; }
        public Nullable<int> likeCount { set; get; }
        public Nullable<int> dislikeCount { set; get; }
        public Nullable<int> favoriteCount { set; get; }
        public Nullable<int> commentCount { set; get; }
    }
}
