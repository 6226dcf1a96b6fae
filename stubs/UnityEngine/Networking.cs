// Stand-in for the game engine's web requests (UnityEngine.Networking): real HTTP over HttpClient, yieldable from a coroutine.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        private static readonly HttpClient client = new HttpClient();

        private readonly string uri;
        private readonly string body;
        private readonly string contentType;
        private Task task;

        private UnityWebRequest(string uri, string body, string contentType)
        {
            this.uri = uri;
            this.body = body;
            this.contentType = contentType;
        }

        public Result result { get; private set; } = Result.InProgress;

        public string error { get; private set; }

        public DownloadHandler downloadHandler { get; } = new DownloadHandler();

        public static UnityWebRequest Post(string uri, string postData, string contentType) => new UnityWebRequest(uri, postData, contentType);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call here hands back another operation on the same request, whereas Unity
            // throws an InvalidOperationException once a request has been sent.
            task ??= Send();
            return new UnityWebRequestAsyncOperation(task);
        }

        private async Task Send()
        {
            try
            {
                using var content = new StringContent(body, Encoding.UTF8, contentType);
                using HttpResponseMessage response = await client.PostAsync(uri, content).ConfigureAwait(false);
                downloadHandler.text = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (response.IsSuccessStatusCode) result = Result.Success;
                else
                {
                    result = Result.ProtocolError;
                    error = $"HTTP/1.1 {(int)response.StatusCode} {response.ReasonPhrase}";
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                result = Result.ConnectionError;
                error = "Cannot connect to destination host";
            }
        }

        /// <summary>
        /// Does nothing in this stub; in Unity, Dispose releases the request's native resources and
        /// its handlers.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloadHandler
    {
        public string text { get; internal set; } = "";
    }

    /// <summary>Done once the reply is in. The stand-in waits for it on the frame that asks, so that runs repeat frame for frame.</summary>
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        private readonly Task task;

        internal UnityWebRequestAsyncOperation(Task task) => this.task = task;

        public override bool isDone => task.Wait(TimeSpan.FromSeconds(30));
    }
}
