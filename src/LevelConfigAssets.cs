/*
 * Fetches the level configuration at start and keeps its max_level_num as maxLevelNum. The remote
 * copy is awaited through DownloadHandle. When that gives no string, the bundled
 * Config/LevelConfig text is parsed instead, and until parsing finishes maxLevelNum stays 0.
 */
using System.Collections.Generic;
using sysalix.Common;
using Newtonsoft.Json;
using UnityEngine;

//关卡总配置读取脚本
public class LevelConfigAssets : MonoBehaviour
{
    private string levelConfigUrl = "http://cdn.example/resource/RabbitHome/JsonData/LevelConfig.json";
    public static LevelConfigAssets instance;
    public int maxLevelNum;


    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }
    void Start()
    {
        LoadLevelConfig();
    }
    public async void LoadLevelConfig()
    {
        // The "as string" cast gives null both when there is no result and when the result is not
        // a string, and either case falls back to the local file.
        string content = await DownloadHandle.Instance.StartAsyncResources(levelConfigUrl, downloadType.handle, OnDownloadConfigCompleted) as string;
        if (content == null)//如果网络配置没读到
        {
            Debug.Log("netConfig is null , load local");
            content = Resources.Load<TextAsset>(@"Config/LevelConfig").text;
            ParsingConfig(content);
        }
        else
        {
            ParsingConfig(content);
        }
    }

    /// <summary>
    /// Json解析
    /// </summary>
    /// <param name="content">读取到的内容</param>
    private void ParsingConfig(string content)
    {
        Dictionary<string, object> deserializeObject = JsonConvert
        .DeserializeObject<Dictionary<string, object>>(content);
        // The value may be any JSON type and is converted through its text, so 30 and "30" both
        // give 30; a missing key throws KeyNotFoundException.
        maxLevelNum=int.Parse(deserializeObject["max_level_num"].ToString());
        Debug.Log("Parsing Content finished !");
    }







    private void OnDownloadConfigCompleted(object sender, ResourceLoadCompletedEventArgs args)
    {
        Debug.Log("level  config :  Download completed." + args.ResourceName);

    }
}
//定义解析对象
[System.Serializable]
public class LevelConfig
{
   public string maxLevelNum;
}
