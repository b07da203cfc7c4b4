namespace newApp.Models
{
    using System;


    /// <summary>
    /// A phone ad: a row of the cells table.
    /// </summary>
    public class cell
    {
        public int Id { get; set; }
        public string name { get; set; }
        public string adTitle { get; set; }
        public string sname { get; set; }
        public string email { get; set; }
        public string num { get; set; }
        public string url { get; set; }
        public string type { get; set; }
        public string city { get; set; }
        public Nullable<double> price { get; set; }
    }
}
