namespace newApp.Models
{
    using System;


    /// <summary>
    /// A book ad: a row of the books table.
    /// </summary>
    public class book
    {
        public int bid { get; set; }
        public string name { get; set; }
        public string adTitle { get; set; }
        public string sname { get; set; }
        public string email { get; set; }
        public string num { get; set; }
        public string url { get; set; }
        public string type { get; set; }
        public string city { get; set; }
        public Nullable<double> price { get; set; }
        public string disc { get; set; }
    }
}
