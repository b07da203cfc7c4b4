namespace Obritix.Platform.Utils.Net.Util
{
    /// <summary>
    /// The address and options of one HTTP request made with HttpHelper.
    /// </summary>
    public class HttpHeader
    {
        public string Url { get; set; }
    }
}
