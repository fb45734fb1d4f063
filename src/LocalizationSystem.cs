/*
 * Loads a language table at start. It builds a remote config address from the system language and
 * switches to the English address if that one cannot be reached. When the download yields null, it
 * parses a Chinese or English text asset from Resources instead. The JSON array of objects becomes
 * id and content pairs, isReady turns true once parsing ends, and lookups scan the list by id.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using Newtonsoft.Json;
using sysalix.Common;

public class LanaguageManager : MonoBehaviour
{
    public static LanaguageManager Instance;

    private readonly string missingTextString = "";

    private string defaultConfigURL= "http://cdn.example/resource/lang/language_chinese.json";
    public List<LocalizedItemData> localizedText = new List<LocalizedItemData>();
    private bool isReady = false;
    public int _listCount;

    private string systemLanguage;
  
    private void Awake()
    {
        // The first instance is kept; later ones neither replace it nor are destroyed.
        if (Instance == null)
        {
            Instance = this;
        }
    }

    private void Start()
    {
        isReady = false;
        InitLanaguageSystem();
    }

    private void InitLanaguageSystem() {
        systemLanguage = Application.systemLanguage.ToString();

        //资源多语言配置文件
        defaultConfigURL = $"http://cdn.example/resource/lang/language_{systemLanguage}.json";
        // Reachability is probed before the download, and an unreachable language file switches to
        // the English address.
        if (!BaseTools.Instance.IsCanConnect(defaultConfigURL))
        {
            Debug.Log($"defaultConfigURL use English config ~~~");
            defaultConfigURL = $"http://cdn.example/resource/lang/language_English.json";
        }

        StartLoadConfigAsset(defaultConfigURL);
    }

    public  async void StartLoadConfigAsset(string configUrl)
    {
        // Callers cannot await this method, so GetIsReady is how other code learns that parsing
        // has finished.
        string _data = await DownloadHandle.Instance.StartAsyncResources(configUrl, downloadType.handle, OnDownloadCompleted) as string;
        
        if (_data == null)
        {
            string languagePath = string.Empty;
            // The local fallback follows the system language, so both Chinese variants load the
            // Chinese asset and everything else loads English.
            if (systemLanguage == "ChineseSimplified" || systemLanguage == "ChineseTraditional")
            {
                languagePath = "Config/Lanaguage/Chinese";
            }
            else
            {
                languagePath = "Config/Lanaguage/English";
            }
            Debug.Log($"testConfig == null , load local-----" + languagePath);

            ParsingContent(Resources.Load<TextAsset>(languagePath).text);
        }
        else
        {
            Debug.Log($"testConfig load finished:   "+_data);
            ParsingContent(_data);


        }
    }

    private void OnDownloadCompleted(object sender, sysalix.Common.ResourceLoadCompletedEventArgs args) {
        Debug.Log($"LanaguageManager :  Download completed." + args.ResourceName);
    }


    private void ParsingContent(string _data)
    {
        // Expects a JSON array of objects, and each object becomes one LocalizedItemData.
        List<Dictionary<string, object>> results = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(_data);
        _listCount = results.Count;

        for (int i = 0; i < results.Count; i++)
        {
            LocalizedItemData itemData = new LocalizedItemData(results[i]);
            // Entries are appended without clearing, so a second load adds its entries after the
            // first.
            localizedText.Add(itemData);
        }
        isReady = true;

        Debug.Log("LanaguageManager :  localizedText load finished !");
    }

    public bool GetIsReady()
    {
        return isReady;
    }

    public string GetLocalizedValue(string key)
    {
        string result = missingTextString;
        // The loop does not break, so the last matching id wins, and an unmatched key returns
        // missingTextString.
        for (int i = 0; i < localizedText.Count; i++)
        {
            if (localizedText[i].id == key)
            {
                result = localizedText[i].content;
            }
        }
        return result;
    }

}

[System.Serializable]
public class LocalizedItemData {
    public string id;
    public string content;

    public LocalizedItemData(Dictionary<string, object> data) {
        // A missing id or content key becomes the empty string.
        id = data.ContainsKey("id") ? data["id"].ToString() : "";
        content = data.ContainsKey("content") ? data["content"].ToString() : "";
    }
}
