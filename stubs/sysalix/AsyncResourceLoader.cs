// Stand-in for the sysalix asset downloader: real HTTP downloads with a short timeout, turned into an
// AssetBundle, a texture, text or an audio clip. A failed download gives null (the callers then take
// their own fallbacks); a finished one raises ResourceLoadingCompleted. DownloadProgress is 0 to 1
// while a download runs and -1 otherwise.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using UnityEngine;

namespace sysalix.Common
{
    public class ResourceLoadCompletedEventArgs : EventArgs
    {
        public ResourceLoadCompletedEventArgs(string resourceName) { ResourceName = resourceName; }
        public string ResourceName { get; }
    }

    public class AsyncResourceLoader
    {
        public delegate void OnResourceDownloadedEventHandler(object sender, ResourceLoadCompletedEventArgs args);
        public event OnResourceDownloadedEventHandler ResourceLoadingCompleted;
        public float DownloadProgress { get; private set; } = -1;

        async Task<byte[]> Download(string url)
        {
            DownloadProgress = 0;
            try
            {
                using var response = await UnityEngine.Networking.UnityWebRequest.http.GetAsync(url, HttpCompletionOption.ResponseHeadersRead);
                response.EnsureSuccessStatusCode();
                long total = response.Content.Headers.ContentLength ?? -1;
                using var body = await response.Content.ReadAsStreamAsync();
                var data = new MemoryStream();
                var buffer = new byte[16384];
                int n;
                while ((n = await body.ReadAsync(buffer, 0, buffer.Length)) > 0)
                {
                    data.Write(buffer, 0, n);
                    if (total > 0) DownloadProgress = (float)data.Length / total;
                }
                DownloadProgress = -1;
                ResourceLoadingCompleted?.Invoke(this, new ResourceLoadCompletedEventArgs(Path.GetFileName(new Uri(url).AbsolutePath)));
                return data.ToArray();
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is InvalidOperationException || e is UriFormatException)
            {
                DownloadProgress = -1;
                Debug.Log($"Download failed: {url} ({e.Message})");
                return null;
            }
        }

        public async Task<AssetBundle> LoadPrefab(string url)
        {
            var data = await Download(url);
            return data == null ? null : AssetBundle.FromZip(data);
        }

        public async Task<Texture2D> LoadTexture2D(string url)
        {
            var data = await Download(url);
            if (data == null) return null;
            var tex = new Texture2D(2, 2);
            return tex.LoadImage(data) ? tex : null;
        }

        public async Task<string> LoadHandle(string url)
        {
            var data = await Download(url);
            return data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        }

        public async Task<AudioClip> LoadAudio(string url, AudioType audioType)
        {
            var data = await Download(url);
            return data == null ? null : AudioClip.FromFile(data);
        }
    }
}
