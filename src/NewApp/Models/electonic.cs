/*
 * Entity class mapped to the electonics set, shaped like cloth minus its type field: key Id,
 * string details and a nullable price.
 */
namespace newApp.Models
{
    using System;


    public class electonic
    {
        public int Id { get; set; }
        public string adTitle { get; set; }
        public string name { get; set; }
        public string sname { get; set; }
        public string email { get; set; }
        public string num { get; set; }
        public string url { get; set; }
        public Nullable<double> price { get; set; }
        public string city { get; set; }
    }
}
