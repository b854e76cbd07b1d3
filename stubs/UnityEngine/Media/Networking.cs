// Plain stand-in for Unity's UnityEngine.Networking: UnityWebRequest does real HTTP GETs through
// HttpClient; the yielded operation is done once the response (or the failure) is in.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal byte[] mData;
        public byte[] data => mData;
        public string text => mData == null ? null : Encoding.UTF8.GetString(mData);
    }

    public class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest
    {
        static readonly HttpClient sClient = new HttpClient();
        readonly Uri mUri;

        public UnityWebRequest(Uri uri) { mUri = uri; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }

        /// <summary>Starts the GET; a failed connection sets isNetworkError, a status of 400 or more isHttpError.</summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            Task.Run(async () =>
            {
                try
                {
                    using HttpResponseMessage response = await sClient.GetAsync(mUri);
                    byte[] bytes = await response.Content.ReadAsByteArrayAsync();
                    if (downloadHandler != null) downloadHandler.mData = bytes;
                    isHttpError = (int)response.StatusCode >= 400;
                }
                catch (Exception) { isNetworkError = true; }
                op.isDone = true;
            });
            return op;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(Uri uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerBuffer() };
    }
}
