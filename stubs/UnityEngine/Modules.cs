// Stand-ins for the smaller engine modules: SceneManager (by build index or name; the scene is built
// at the end of the frame), UnityWebRequest (real HTTP with a short timeout), Rendering's
// CompareFunction, and the U2D and Unity.Profiling namespaces the scripts name.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single }

    public static class SceneManager
    {
        /// <summary>
        /// This stub matches only the scene's file name without extension, while Unity's LoadScene
        /// also accepts the scene's path.
        /// </summary>
        public static void LoadScene(string sceneName) => Load(Array.FindIndex(Engine.buildList, p => Path.GetFileNameWithoutExtension(p) == sceneName));
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Load(sceneBuildIndex);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) => Load(sceneBuildIndex);

        static AsyncOperation Load(int index)
        {
            if (index < 0 || index >= Engine.buildList.Length)
            {
                Debug.LogError($"Scene with build index {index} couldn't be loaded because it is not in the build list.");
                return null;
            }
            Engine.pendingScene = Engine.buildList[index];
            return Engine.pendingSceneOperation = new AsyncOperation();
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Unity's UnityWebRequest has no timeout by default, but this stub sets a fixed 5 second
        /// timeout on a single shared client, so a slower response ends as a canceled task and
        /// reports a network error.
        /// </summary>
        internal static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };
        internal readonly string url;
        internal Task<HttpResponseMessage> response;
        internal byte[] data;
        internal UnityWebRequest(string url) { this.url = url; }

        public bool isNetworkError => response.IsFaulted || response.IsCanceled;
        public bool isHttpError => response.IsCompletedSuccessfully && !response.Result.IsSuccessStatusCode;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            response = http.GetAsync(url);
            return new UnityWebRequestAsyncOperation(this, response.ContinueWith(async t => data = await t.Result.Content.ReadAsByteArrayAsync(), TaskContinuationOptions.OnlyOnRanToCompletion).Unwrap());
        }

        /// <summary>Releases the response and its downloaded data.</summary>
        public void Dispose()
        {
            if (response != null && response.IsCompletedSuccessfully) response.Result.Dispose();
            data = null;
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        readonly UnityWebRequest request;
        readonly Task body;
        internal UnityWebRequestAsyncOperation(UnityWebRequest request, Task body) { this.request = request; this.body = body; }
        public override bool isDone => request.response.IsCompleted && (!request.response.IsCompletedSuccessfully || body.IsCompleted);
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri);
    }

    public static class DownloadHandlerTexture
    {
        /// <summary>The downloaded picture as a texture (a PNG; other data leaves a 2x2 texture).</summary>
        public static Texture2D GetContent(UnityWebRequest www)
        {
            var tex = new Texture2D(2, 2);
            tex.LoadImage(www.data);
            return tex;
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum CompareFunction { NotEqual = 6 }
}

namespace UnityEngine.U2D
{
    internal static class Namespace { }
}

namespace Unity.Profiling
{
    internal static class Namespace { }
}
