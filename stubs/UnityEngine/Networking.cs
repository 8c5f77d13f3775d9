// Stand-in for UnityEngine.Networking: not Unity. Each request is a real HTTP GET, made at once,
// through the proxy that http_proxy names.
using System.Net;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation { }

    public class UnityWebRequest
    {
        static readonly HttpClient http = new HttpClient();

        public string url;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) => new UnityWebRequest { url = uri };

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            try
            {
                using var response = http.Send(new HttpRequestMessage(HttpMethod.Get, url));
                if (response.IsSuccessStatusCode)
                    downloadHandler.data = response.Content.ReadAsByteArrayAsync().Result;
            }
            catch (Exception)
            {
                // the request failed: the body stays empty
            }
            return new UnityWebRequestAsyncOperation();
        }
    }

    public class DownloadHandler
    {
        public byte[] data = Array.Empty<byte>();   // empty when the request failed
        public string text => Encoding.UTF8.GetString(data);
    }

    public class DownloadHandlerTexture : DownloadHandler
    {
        public static Texture2D GetContent(UnityWebRequest www)
        {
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
