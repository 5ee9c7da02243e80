// Stands in for UnityEngine.WWW: a real HTTP GET started at once; a coroutine waits on it until it is done.
// The environment variable UNITY_WWW_REDIRECT (e.g. http://127.0.0.1:8090) replaces the scheme, host and
// port of every requested address; path and query are kept.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        readonly Task<string> request;

        public WWW(string url)
        {
            request = Get(url);
        }

        public bool isDone { get { return request.IsCompleted; } }

        public override bool keepWaiting { get { return !isDone; } }

        public string error
        {
            get
            {
                if (!isDone || request.IsCompletedSuccessfully) return null;
                if (request.IsCanceled) return "Request timeout";
                return request.Exception.GetBaseException().Message;
            }
        }

        public string text { get { return request.IsCompletedSuccessfully ? request.Result : ""; } }

        static async Task<string> Get(string url)
        {
            string redirect = Environment.GetEnvironmentVariable("UNITY_WWW_REDIRECT");
            if (!string.IsNullOrEmpty(redirect))
            {
                var to = new Uri(redirect);
                url = new UriBuilder(url) { Scheme = to.Scheme, Host = to.Host, Port = to.Port }.Uri.ToString();
            }
            return await client.GetStringAsync(url);
        }
    }
}
