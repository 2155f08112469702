// Stand-in for UnityEngine.Networking: UnityWebRequest and WWWForm doing real HTTP through HttpClient.
// SendWebRequest starts the request; the returned operation is done when the answer (or the failure) is in.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, string value, Encoding e) => AddField(fieldName, value);
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] bytes = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes);
        public byte[] data => bytes;
        public void Dispose() { }
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public string url { get; set; }
        public string method { get; set; }
        public int timeout { get; set; }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandlerBuffer();
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isDone => result != Result.InProgress;

        HttpContent content;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET");

        public static UnityWebRequest Post(string uri, WWWForm formData) =>
            new UnityWebRequest(uri, "POST") { content = new FormUrlEncodedContent(formData.fields) };

        public static UnityWebRequest Post(string uri, string postData) =>
            new UnityWebRequest(uri, "POST") { content = new StringContent(postData ?? "", Encoding.UTF8, "application/x-www-form-urlencoded") };


        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            var request = new HttpRequestMessage(new HttpMethod(method), url) { Content = content };
            var cts = timeout > 0 ? new System.Threading.CancellationTokenSource(TimeSpan.FromSeconds(timeout)) : new System.Threading.CancellationTokenSource();
            Task.Run(async () =>
            {
                try
                {
                    using var response = await client.SendAsync(request, cts.Token);
                    responseCode = (long)response.StatusCode;
                    downloadHandler.bytes = await response.Content.ReadAsByteArrayAsync();
                    if (response.IsSuccessStatusCode) result = Result.Success;
                    else { error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase; result = Result.ProtocolError; }
                }
                catch (Exception e)
                {
                    error = e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host";
                    result = Result.ConnectionError;
                }
                op.Finish();
            });
            return op;
        }

        public void Dispose() { }
    }
}
