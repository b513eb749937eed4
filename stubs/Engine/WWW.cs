// Stand-in for Unity's WWW: an HTTP request sent in the background with HttpClient to EngineHost.ServerBaseUrl (never to the host the URL names); header names are upper-cased as Unity does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        /// <summary>
        /// Requests here time out after thirty seconds, unlike Unity's WWW, which sets no timeout.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        volatile bool done;
        string m_Error;
        byte[] m_Bytes = new byte[0];
        Dictionary<string, string> m_ResponseHeaders = new Dictionary<string, string>();

        public override bool keepWaiting { get { return !done; } }
        public string error { get { return m_Error; } }
        public string text { get { return Encoding.UTF8.GetString(m_Bytes); } }
        public Dictionary<string, string> responseHeaders { get { return m_ResponseHeaders; } }

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string method = postData != null ? "POST" : "GET";
            string actual = Redirect(url);
            Debug.Log("[WWW] " + method + " " + url + " -> " + (actual ?? "(no server)"));
            // With no server configured, the request finishes at once with this error and nothing
            // is sent.
            if (actual == null) { m_Error = "no server"; done = true; return; }
            Task task = Task.Run(() => Send(method, actual, postData, headers));
            lock (pending) pending.Add(task);
        }

        // The host runs game time faster than the wall clock: each frame first lets the requests in flight finish.
        static readonly List<Task> pending = new List<Task>();
        internal static void WaitPending()
        {
            Task[] tasks;
            lock (pending) { tasks = pending.ToArray(); pending.Clear(); }
            // Requests still running after ten seconds are dropped from the list and are not
            // waited for again on later frames.
            if (tasks.Length > 0) Task.WaitAll(tasks, TimeSpan.FromSeconds(10));
        }

        static string Redirect(string url)
        {
            string baseUrl = EngineHost.ServerBaseUrl;
            if (string.IsNullOrEmpty(baseUrl)) return null;
            string pathAndQuery = Uri.TryCreate(url, UriKind.Absolute, out Uri u) ? u.PathAndQuery : "/" + url.TrimStart('/');
            return baseUrl.TrimEnd('/') + pathAndQuery;
        }

        async Task Send(string method, string actual, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, actual);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                    req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                if (headers != null)
                    foreach (var h in headers)
                    {
                        if (req.Content != null && h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                using (HttpResponseMessage res = await client.SendAsync(req))
                {
                    var rh = new Dictionary<string, string>();
                    rh["STATUS"] = "HTTP/" + res.Version.ToString(2) + " " + (int)res.StatusCode + " " + res.ReasonPhrase;
                    foreach (var h in res.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    foreach (var h in res.Content.Headers) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                    m_Bytes = await res.Content.ReadAsByteArrayAsync();
                    m_ResponseHeaders = rh;
                    if (!res.IsSuccessStatusCode) m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
                }
            }
            catch (Exception e) { m_Error = e.InnerException != null ? e.InnerException.Message : e.Message; }
            finally { done = true; }
        }
    }
}
