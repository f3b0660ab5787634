using System.Net;

namespace Utilities;

internal static class HttpRequestFactory
{
    /// <summary>A GET request for the url, with the given cookies, timeout in ms and proxy (null: none).</summary>
    public static HttpWebRequest Create(string url, CookieContainer cookies, int timeout = 30000, IWebProxy proxy = null)
    {
        var request = (HttpWebRequest)WebRequest.Create(url);
        request.CookieContainer = cookies;
        request.Timeout = timeout;
        request.Proxy = proxy;
        return request;
    }
}
