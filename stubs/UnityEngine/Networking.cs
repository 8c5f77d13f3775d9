// Stand-in for UnityEngine.Networking: not Unity. Each request is a real HTTP GET, made at once,
// through the proxy that http_proxy names.
using System.Net;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient http = new HttpClient();

        public enum Result { InProgress, Success, ConnectionError, ProtocolError }

        public string url;
        public Result result;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
                result = response.IsSuccessStatusCode ? Result.Success : Result.ProtocolError;
                if (response.IsSuccessStatusCode)
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception)
            {
                result = Result.ConnectionError;   // the request failed: the body stays empty
            }
            return new UnityWebRequestAsyncOperation();
        }

        public void Dispose() { }   // the stand-in holds no native buffers
    }

    public class DownloadHandler
    {
        public byte[] data = Array.Empty<byte>();   // empty when the request failed
        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        // As in Unity, a request that did not succeed has no texture to give.
        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www.result != UnityWebRequest.Result.Success)
                throw new InvalidOperationException("Cannot get content from an unsuccessful UnityWebRequest: " + www.url);
            var texture = new Texture2D(2, 2);
            texture.LoadImage(www.downloadHandler.data);
            return texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => UnityWebRequest.Get(uri);
    }
}
