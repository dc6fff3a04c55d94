// Stand-in for BestHTTP (HTTPRequest, HTTPResponse): a real HTTP request through HttpClient on a
// background task; the callback runs on the main thread (Frame.RunOnMainThread). A failed
// connection gives the callback a null response, as BestHTTP does.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    /// <summary>
    /// This stub has only Get and Post. BestHTTP's HTTPMethods also has Head, Put, Delete, Patch
    /// and others.
    /// </summary>
    public enum HTTPMethods { Get, Post }

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public class HTTPRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly Uri uri;
        readonly HTTPMethods method;
        readonly OnRequestFinishedDelegate callback;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public byte[] RawData { get; set; }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            this.uri = uri;
            method = methodType;
            this.callback = callback;
        }

        public void AddHeader(string name, string value)
        {
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        public void Send()
        {
            var message = new HttpRequestMessage(method == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, uri);
            foreach (var h in headers) message.Headers.TryAddWithoutValidation(h.Key, h.Value);
            if (RawData != null) message.Content = new ByteArrayContent(RawData);
            Task.Run(async () =>
            {
                HTTPResponse response = null;
                try
                {
                    using (var reply = await client.SendAsync(message))
                        response = new HTTPResponse(await reply.Content.ReadAsByteArrayAsync());
                }
                catch (Exception e)
                {
                    Debug.LogError("HTTPRequest " + uri + " failed: " + e.Message);
                }
                if (callback != null) Frame.RunOnMainThread(() => callback(this, response));
            });
        }
    }

    public class HTTPResponse
    {
        readonly byte[] data;

        internal HTTPResponse(byte[] data)
        {
            this.data = data;
        }

        /// <summary>
        /// Decodes every body as UTF-8. BestHTTP's HTTPResponse also gives StatusCode, Data and
        /// headers, which this stub leaves out.
        /// </summary>
        public string DataAsText { get { return Encoding.UTF8.GetString(data); } }
    }
}
