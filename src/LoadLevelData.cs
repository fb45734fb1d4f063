/*
 * Loads the current level's layout and fills levelDataDic with one LevelItemData per named item.
 * It first awaits an AssetBundle download for the level; if that yields nothing it reads the level
 * JSON from Resources instead, and otherwise from inside the bundle. ParsingContent walks the
 * JSON's skins, default section and sets levelLoadFinished, which GameViewController waits on
 * before building the scene. The bundle stays loaded so ScrapItem can pull sprites from it, and it
 * is unloaded on destroy.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using System;
using sysalix.Common;

public class LoadLevelData : MonoBehaviour
{
    private string levelDatatUrl = "http://assets.example/resource/RabbitHome/AssetBundle/";

    public static LoadLevelData instance;
    public Dictionary<string, LevelItemData> levelDataDic = new Dictionary<string, LevelItemData>();
    public bool levelLoadFinished = false;

    /// <summary>
    /// Null when the download fails; ScrapItem checks this to choose between bundle and Resources
    /// sprites.
    /// </summary>
    public AssetBundle levelBundle;

    public string localLevelUrl;
    public int currentLevel = 1;
    void Awake()
    {
        if (instance == null)
            instance = this;
    }
    void Start()
    {
        Init();
    }


    public void Init()
    {
        // Levels above maxLevelNum are clamped to it.
        currentLevel = HomeManager.Instance.rabbitHome.level;
        if (currentLevel >= LevelConfigAssets.instance.maxLevelNum)
        {
            currentLevel = LevelConfigAssets.instance.maxLevelNum;
        }
        StartLoadConfigAsset(currentLevel);
    }
    /// <summary>
    /// 进行关卡加载
    /// </summary>
    /// <param name="level">随机关卡 要不要0数量增加的标识符</param>
    public async void StartLoadConfigAsset(int level)
    {
        // Two-digit bundle suffix: level 7 gives "find-07", level 12 gives "find-12".
        string levelBudleNum = currentLevel.ToString();
        if (level < 10)
        {
            levelBudleNum = "0" + currentLevel.ToString();
        }

        levelBundle = await DownloadHandle.Instance.StartAsyncResources(levelDatatUrl + "find-" + levelBudleNum, downloadType.assetsBundle, OnDownloadCompleted) as AssetBundle;
        if (levelBundle == null)
        {
            Debug.Log("levelBundle == null ,net load failed ! -----------> start load loacl");
            // Fallback path, for example Levels/Level7/Level7 for level 7.
            localLevelUrl = "Levels/Level" + level.ToString();
            string levelName = "Level" + level.ToString();
            string textContent = Resources.Load<TextAsset>(localLevelUrl + "/" + levelName).text;
            ParsingContent(textContent);
        }
        else
        {
            Debug.Log("levelBundle ,load loacl ----------->");
            string levelName = "Level" + level.ToString();
            string levelBudleUrl = "Assets/Resources/Levels/Level" + level.ToString();
            string textContent = levelBundle.LoadAsset<TextAsset>(levelBudleUrl + "/" + levelName + ".json").text;
            ParsingContent(textContent);
        }
    }
    /// <summary>
    /// 没有assetBundle只有一个本地关卡文件的情况
    /// </summary>
    /// <param name="level"></param>
    public void StartLoadTestConfigAsset(int level)
    {
        Debug.Log("-------------------当前为本地测试状态-------------------");
        localLevelUrl = "Levels/Level" + level.ToString();
        string levelName = "Level" + level.ToString();
        string textContent = Resources.Load<TextAsset>(localLevelUrl + "/" + levelName).text;
        ParsingContent(textContent);
    }

    private void ParsingContent(string _data)
    {
        // Each nesting level is a JSON object re-serialised with ToString and parsed again: skins,
        // then default, then each slot's attachments, then one attachment's fields.
        var skeletonDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(_data);//json解析
        var skinDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(skeletonDic["skins"].ToString());
        var defaultDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(skinDic["default"].ToString());
        // Layer counter counts down from Count + 8: with three slots, the first gets 10, then 9
        // and 8, so earlier slots get higher orderLayer.
        int num = defaultDic.Count + 8;
        foreach (KeyValuePair<string, object> nameKeyValuePair in defaultDic)
        {
            num--;
            string goName = nameKeyValuePair.Key;
            var attachmentDic = JsonConvert.DeserializeObject<Dictionary<string, object>>(nameKeyValuePair.Value.ToString());
            foreach (KeyValuePair<string, object> keyValuePair in attachmentDic)
            {
                var attachment = JsonConvert.DeserializeObject<Dictionary<string, object>>(keyValuePair.Value.ToString());
                LevelItemData levelItemData = new LevelItemData(attachment, goName, num);

                // The slot name is the key, so a slot can contribute only one attachment; a second
                // with the same name makes Dictionary.Add throw.
                levelDataDic.Add(goName, levelItemData);
            }
        }
        levelLoadFinished = true;
    }

    void OnDownloadCompleted(object sender, ResourceLoadCompletedEventArgs args)
    {
        Debug.Log("Level Data :  Download completed." + args.ResourceName);
    }
    private void OnDestroy()
    {
        if (levelBundle != null)
            levelBundle.Unload(false);    
    }
}
[System.Serializable]
public class LevelItemData
{
    public string Name;
    public float pos_x;
    public float pos_y;
    public float width;
    public float height;
    public int orderLayer;
    /// <summary>
    /// Missing x, y, width or height keys default to 0; layoutNum comes from ParsingContent's
    /// countdown.
    /// </summary>
    public LevelItemData(Dictionary<string, object> data, string name, int layoutNum)
    {
        Name = name;
        pos_x = data.ContainsKey("x") ? float.Parse(data["x"].ToString()) : 0;
        pos_y = data.ContainsKey("y") ? float.Parse(data["y"].ToString()) : 0;
        width = data.ContainsKey("width") ? float.Parse(data["width"].ToString()) : 0;
        height = data.ContainsKey("height") ? float.Parse(data["height"].ToString()) : 0;
        orderLayer = layoutNum;
    }
}
