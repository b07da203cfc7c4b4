namespace Obritix.Platform.Utils.Core.Encoding
{
    /// <summary>
    /// URL encoding of request values in a named code page.
    /// </summary>
    public static class UrlEncoder
    {
        /// <summary>
        /// Encodes value for a query string, taking the bytes of each character from the code
        /// page named by codePage (for example "utf-8" or "gb2312").
        /// </summary>
        public static string Encode(string value, string codePage)
        {
            if (value == null)
                return string.Empty;
            return System.Web.HttpUtility.UrlEncode(value, System.Text.Encoding.GetEncoding(codePage));
        }
    }
}
