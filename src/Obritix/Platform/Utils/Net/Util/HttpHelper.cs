using System.IO;
using System.Net;

namespace Obritix.Platform.Utils.Net.Util
{
    /// <summary>
    /// Makes simple HTTP requests and reads the answer as text in the charset set on it.
    /// </summary>
    public class HttpHelper
    {
        /// <summary>
        /// The charset the response body is read with; null reads it as UTF-8.
        /// </summary>
        public System.Text.Encoding Charset { get; set; }

        /// <summary>
        /// Sends a GET request to header.Url and returns the whole response body.
        /// </summary>
        public string Get(HttpHeader header)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(header.Url);
            request.Method = "GET";
            using (WebResponse response = request.GetResponse())
            using (Stream stream = response.GetResponseStream())
            using (StreamReader reader = new StreamReader(stream, Charset ?? System.Text.Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
