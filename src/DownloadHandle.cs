using System;
using System.Threading.Tasks;

using UnityEngine;

public enum downloadType
{
    assetsBundle,
    texture2D,
    handle,
    audio
}

public class DownloadHandle : MonoBehaviour
{

    public static DownloadHandle s_Instance;


    /// <summary>
    /// Lazily created accessor. The instance is added to a GameObject of its own, since a
    /// component made with new compares equal to null and would be made again on every access.
    /// </summary>
    public static DownloadHandle Instance
    {
        get
        {
            if (s_Instance == null)
                s_Instance = new GameObject("DownloadHandle").AddComponent<DownloadHandle>();

            return s_Instance;
        }

    }

    public sysalix.Common.AsyncResourceLoader loader;


   public async Task<System.Object>  StartAsyncResources(string _targetUrl , downloadType downloadType , sysalix.Common.AsyncResourceLoader.OnResourceDownloadedEventHandler OnDownloadCompleted)
   {

        // Each call's completion handler is attached once, so every caller hears of completions.
        if (loader == null)
        {
            loader = new sysalix.Common.AsyncResourceLoader();
        }
        loader.ResourceLoadingCompleted -= OnDownloadCompleted;
        loader.ResourceLoadingCompleted += OnDownloadCompleted;


        switch (downloadType)
        {
            case downloadType.assetsBundle:
                return await loader.LoadPrefab(_targetUrl);
            case downloadType.texture2D:
                return await loader.LoadTexture2D(_targetUrl);
            case downloadType.handle:
                return await loader.LoadHandle(_targetUrl);
            case downloadType.audio:
               return await loader.LoadAudio(_targetUrl, AudioType.WAV);
            // Any other download type yields null without starting a download.
            default:
               return null;
                 
        }
   }
}
