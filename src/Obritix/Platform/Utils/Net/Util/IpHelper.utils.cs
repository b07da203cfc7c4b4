/*
 * Finds the machine's public IP address by downloading a web page with HttpHelper, decoding it as
 * gb2312, and cutting out the text between a fixed marker and the next closing span tag.
 */
using System;
using System.Text;
using Obritix.Platform.Utils.Net.Http;
namespace Obritix.Platform.Utils.Net.Util
{
    public class IpHelper
    {
        public static string GetPublicIP()
        {
            try
            {
                string url = "http://ip.qq.com/cgi-bin/myip";
                HttpHelper httpHelper = new HttpHelper();
                httpHelper.Charset = System.Text.Encoding.GetEncoding("gb2312");

                string result = httpHelper.Get(new HttpHeader() {Url = url });
                string tempStart = "您当前的IP为：<span class=\"red\">";
                string tempEnd = "</span>";
                int start = result.IndexOf(tempStart);
                // This test skips a missing marker (-1) and also a marker found at index 0.
                if (start > 0)
                {
                    start += tempStart.Length;
                    int end = result.IndexOf(tempEnd, start);
                    return result.Substring(start, end - start);
                }
            }
            catch
            {
            }

            // Reached when the marker is not found or when anything fails, such as a network error
            // or a missing end tag that makes Substring throw.
            return "";
        }
    }
}
