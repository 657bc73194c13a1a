// Stand-in for the game engine (UnityEngine): WWW and WWWForm over real HTTP (one HttpClient, the environment's
// proxy settings such as http_proxy); a coroutine that yields a WWW waits until it is done.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public class WWW : CustomYieldInstruction, IDisposable {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task task;

        public WWW(string url) : this(url, (HttpContent)null) { }
        public WWW(string url, WWWForm form) : this(url, form.Content()) { }
        WWW(string url, HttpContent content) {
            this.url = url;
            task = Fetch(content);
        }

        async Task Fetch(HttpContent content) {
            try {
                using (var r = content == null ? await client.GetAsync(url) : await client.PostAsync(url, content)) {
                    bytes = await r.Content.ReadAsByteArrayAsync();
                    if ((int)r.StatusCode >= 400) error = (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception e) { error = e.Message; }
        }

        public string url { get; }
        public bool isDone => task.IsCompleted;
        public override bool keepWaiting => !isDone;
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public Texture2D texture { get { var t = new Texture2D(2, 2); t.LoadImage(bytes); return t; } }
        /// <summary>
        /// An empty body: the request keeps running, whereas Unity's Dispose aborts it.
        /// </summary>
        public void Dispose() { }
    }

    public class WWWForm {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString(CultureInfo.InvariantCulture));
        internal HttpContent Content() => new FormUrlEncodedContent(fields);
    }
}
