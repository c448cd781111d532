// Stand-in for the Unity engine (headless): WWW and WWWForm doing real HTTP through System.Net.Http.
using System;
using System.Threading;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
    }

    public class WWW : CustomYieldInstruction
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] m_Bytes = Array.Empty<byte>();
        string m_Error;

        public WWW(string url) : this(url, HttpMethod.Get, null) { }
        public WWW(string url, WWWForm form) : this(url, HttpMethod.Post, new FormUrlEncodedContent(form.fields)) { }
        public WWW(string url, byte[] postData) : this(url, HttpMethod.Post, Octets(postData)) { }

        static HttpContent Octets(byte[] data)
        {
            var c = new ByteArrayContent(data ?? Array.Empty<byte>());
            c.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
            return c;
        }

        WWW(string url, HttpMethod method, HttpContent content)
        {
            Interlocked.Increment(ref InFlight);
            Task.Run(async () =>
            {
                try
                {
                    using var req = new HttpRequestMessage(method, url) { Content = content };
                    using var resp = await client.SendAsync(req).ConfigureAwait(false);
                    var body = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (resp.IsSuccessStatusCode) m_Bytes = body;
                    else m_Error = $"{(int)resp.StatusCode} {resp.ReasonPhrase}";
                }
                catch (Exception e) { m_Error = e.Message; }
                finally { done = true; Interlocked.Decrement(ref InFlight); }
            });
        }

        // Requests not yet answered; tests wait on it.
        internal static int InFlight;
        public bool isDone => done;
        public string error => done ? m_Error : null;
        public byte[] bytes => done ? m_Bytes : Array.Empty<byte>();
        /// <summary>
        /// Always decoded as UTF-8 in this stub, whereas Unity picks the encoding from the charset
        /// in the response's Content-Type.
        /// </summary>
        public string text => Encoding.UTF8.GetString(bytes);
        public override bool keepWaiting => !done;
    }
}
