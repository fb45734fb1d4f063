/*
 * Shows an asset-bundle download on an Image fill. StartAsyncResources creates the loader on first
 * use, subscribes the completion handler and awaits LoadPrefab. Update copies DownloadProgress
 * into fillAmount whenever it is 0 or more, and completion sets the fill to 1. OnEnable and
 * OnDisable attach and detach the handler.
 */
using System.Threading.Tasks;
using sysalix.Common;
using UnityEngine;
using UnityEngine.UI;

public class DownloadProgress : MonoBehaviour
{
    AsyncResourceLoader loader;

    public Image progressFill;

    public async Task<AssetBundle> StartAsyncResources(string _targetUrl)
    {
        Debug.Log("download   --------- ");


        if (loader == null)
        {
            loader = new AsyncResourceLoader();
            loader.ResourceLoadingCompleted += OnDownloadCompleted;
        }

        return await loader.LoadPrefab(_targetUrl);
    }

    private void Update()
    {
        if (loader != null && loader.DownloadProgress >= 0)
        {
            // Truncates to two decimals; for example, 0.12345 becomes 1234 / 100 = 12.34%.
            Debug.Log("Downloading......" + ((int)(loader.DownloadProgress * 10000) / 100f + "%"));

            progressFill.fillAmount = loader.DownloadProgress;
        }


    }

    void OnEnable()
    {
        // Subscribes again when enabled after OnDisable, so completion still fills the bar.
        if (loader != null)
        {
            loader.ResourceLoadingCompleted += OnDownloadCompleted;
        }
    }

    void OnDisable()
    {
        if (loader != null)
        {
            loader.ResourceLoadingCompleted -= OnDownloadCompleted;
        }

    }

    private void OnDownloadCompleted(object sender, ResourceLoadCompletedEventArgs args)
    {


        Debug.Log("Download completed." + args.ResourceName);


        progressFill.fillAmount = 1;

    }
}
