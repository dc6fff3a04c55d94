// Stand-in for the Unity engine's UnityEngine.Networking.UnityWebRequest: a real HTTP GET through
// HttpClient; the reply is handed over on the main thread and the yielded operation is then done.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3 }

        static readonly HttpClient s_Client = new HttpClient();

        string url;
        public Result result { get; private set; }
        public string error { get; private set; }
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                Result r;
                string err = null;
                byte[] body = null;
                try
                {
                    using (HttpResponseMessage response = await s_Client.GetAsync(url))
                    {
                        body = await response.Content.ReadAsByteArrayAsync();
                        r = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                        if (r != Result.Success)
                        {
                            err = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                        }
                    }
                }
                catch (Exception e)
                {
                    r = Result.ConnectionError;
                    // A failed connection reports the exception's own message here, not the error
                    // text Unity would give.
                    err = e.Message;
                }
                Frame.RunOnMainThread(() =>
                {
                    result = r;
                    error = err;
                    downloadHandler.data = body;
                    op.isDone = true;
                });
            });
            return op;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose frees the resources the request holds.
        /// </summary>
        public void Dispose() { }
    }
}
