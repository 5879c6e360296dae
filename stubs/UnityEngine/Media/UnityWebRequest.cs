// Stand-in for Unity's UnityWebRequest (engine stand-in): Get reads a local path or file:// address; there is no network.
using System;
using System.IO;
using System.Text;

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
            DataProcessingError,
        }

        public string url { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;

        [Obsolete("UnityWebRequest.isNetworkError is deprecated. Use (UnityWebRequest.result == UnityWebRequest.Result.ConnectionError) instead.")]
        public bool isNetworkError
        {
            get { return result == Result.ConnectionError; }
        }

        [Obsolete("UnityWebRequest.isHttpError is deprecated. Use (UnityWebRequest.result == UnityWebRequest.Result.ProtocolError) instead.")]
        public bool isHttpError
        {
            get { return result == Result.ProtocolError; }
        }

        public static UnityWebRequest Get(string uri)
        {
            UnityWebRequest request = new UnityWebRequest();
            request.url = uri;
            request.downloadHandler = new DownloadHandler();
            return request;
        }

        /// <summary>
        /// Completes before returning: the file is read at once and the operation is already done,
        /// where Unity downloads in the background. Any http or other non-file address ends in
        /// ConnectionError, as there is no network.
        /// </summary>
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            string path = LocalPath(url);
            if (path != null && File.Exists(path))
            {
                if (downloadHandler != null)
                {
                    downloadHandler.data = File.ReadAllBytes(path);
                }
                result = Result.Success;
            }
            else
            {
                result = Result.ConnectionError;
            }
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation();
            operation.SetDone();
            return operation;
        }

        public void Dispose()
        {
            downloadHandler = null;
        }

        private static string LocalPath(string uri)
        {
            if (string.IsNullOrEmpty(uri))
            {
                return null;
            }
            if (uri.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                return new Uri(uri).LocalPath;
            }
            return uri.Contains("://") ? null : uri;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }

        public string text
        {
            get { return data != null ? Encoding.UTF8.GetString(data) : null; }
        }
    }
}
