// Stands in for the Unity engine's WWW: reads an http(s):// or file:// address (or a plain file
// path) on a background task; isDone tells when it has finished, error when it failed.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine {
    public sealed class WWW : IDisposable {
        static readonly HttpClient http = new HttpClient();

        readonly Task task;
        byte[] m_Bytes;
        string m_Error;

        public WWW(string url) {
            this.url = url;
            task = Task.Run(() => Fetch(url));
        }

        public string url { get; private set; }

        public bool isDone { get { return task.IsCompleted; } }

        // Reading a result waits for the download to finish.
        public string error {
            get { task.Wait(); return m_Error; }
        }

        public byte[] bytes {
            get { task.Wait(); return m_Bytes ?? new byte[0]; }
        }

        public string text {
            get { return Encoding.UTF8.GetString(bytes); }
        }

        void Fetch(string address) {
            try {
                Uri uri;
                if (Path.IsPathRooted(address) && !address.Contains("://")) {
                    m_Bytes = File.ReadAllBytes(address);
                } else if (!Uri.TryCreate(address, UriKind.Absolute, out uri)) {
                    m_Error = "<url> malformed";
                } else if (uri.IsFile) {
                    m_Bytes = File.ReadAllBytes(uri.LocalPath);
                } else if (uri.Scheme == "http" || uri.Scheme == "https") {
                    using (HttpResponseMessage response = http.GetAsync(uri).GetAwaiter().GetResult()) {
                        m_Bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                        if (!response.IsSuccessStatusCode) m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                } else {
                    m_Error = "unsupported URL";
                }
            } catch (Exception e) {
                m_Error = e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where Dispose halts a download still running;
        /// here the fetch task runs on.
        /// </summary>
        public void Dispose() {
        }
    }
}
