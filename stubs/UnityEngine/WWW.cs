// Stand-in for the Unity engine: WWW and WWWForm doing real HTTP through HttpClient.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        static readonly List<WWW> open = new List<WWW>();
        readonly Task task;
        byte[] body;
        string failure;

        public string url { get; private set; }
        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.fields)) { }
        WWW(string url, HttpContent content)
        {
            this.url = url;
            lock (open) open.Add(this);
            task = Send(content);
        }

        async Task Send(HttpContent content)
        {
            try
            {
                HttpResponseMessage r = content == null ? await client.GetAsync(url).ConfigureAwait(false) : await client.PostAsync(url, content).ConfigureAwait(false);
                body = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception e) { failure = e.InnerException?.Message ?? e.Message; }
            finally { lock (open) open.Remove(this); }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone ? body ?? new byte[0] : new byte[0]; } }
        public string text { get { return isDone && body != null ? Encoding.UTF8.GetString(body) : ""; } }
        /// <summary>
        /// This always gives a blank 2 by 2 texture named after the url and ignores the downloaded
        /// bytes, whereas Unity decodes the image.
        /// </summary>
        public Texture2D texture { get { return new Texture2D(2, 2) { name = url }; } }
        /// <summary>
        /// Dispose does nothing here, while in Unity it aborts a pending request and frees it.
        /// </summary>
        public void Dispose() { }

        /// <summary>Blocks until every open request has finished, or the deadline passes (keeps frame runs deterministic).</summary>
        internal static void WaitAll(DateTime deadline)
        {
            Task[] tasks;
            lock (open) tasks = open.Select(w => w.task).ToArray();
            TimeSpan left = deadline - DateTime.UtcNow;
            if (tasks.Length > 0 && left > TimeSpan.Zero) Task.WaitAll(tasks, left);
        }
    }
}
