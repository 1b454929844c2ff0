// Stand-in for UnityEngine.Networking's web request: not the engine. The request is real, made
// with HttpClient in the background. UNITY_WEBREQUEST_HOST (for example http://127.0.0.1:8085)
// replaces the scheme and host of every request URL, so a call reaches a stand-in service on this
// machine; without it the request goes where the code says.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text { get; internal set; }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        /// <summary>
        /// Every request here gives up after a fixed 15 seconds and then reports a network error,
        /// unlike Unity, whose UnityWebRequest timeout defaults to 0, meaning no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
        readonly string url;
        readonly string method;

        public DownloadHandler downloadHandler { get; set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        public string error { get; private set; }

        public UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }

        static string Redirect(string url)
        {
            string host = Environment.GetEnvironmentVariable("UNITY_WEBREQUEST_HOST");
            if (string.IsNullOrEmpty(host)) return url;
            return host.TrimEnd('/') + new Uri(url).PathAndQuery;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            Task task = Task.Run(async () =>
            {
                try
                {
                    using (var request = new HttpRequestMessage(new HttpMethod(method), Redirect(url)))
                    using (HttpResponseMessage response = await client.SendAsync(request))
                    {
                        string body = await response.Content.ReadAsStringAsync();
                        if (downloadHandler != null) downloadHandler.text = body;
                        if (!response.IsSuccessStatusCode)
                        {
                            isHttpError = true;
                            error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = e.InnerException?.Message ?? e.Message;
                }
            });
            return new UnityWebRequestAsyncOperation { finished = () => task.IsCompleted };
        }
    }
}
