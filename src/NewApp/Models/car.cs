namespace newApp.Models
{
    using System;


    /// <summary>
    /// A car ad: a row of the cars table.
    /// </summary>
    public class car
    {
        public int cid { get; set; }
        public string adTitle { get; set; }
        public string sname { get; set; }
        public string email { get; set; }
        public string contact { get; set; }
        public string url { get; set; }
        public string type { get; set; }
        public string city { get; set; }
        public string make { get; set; }
        public string model { get; set; }
        public int year { get; set; }
        public string milage { get; set; }
        public string condition { get; set; }
        public string VIN { get; set; }
        public string cat { get; set; }
    }
}
