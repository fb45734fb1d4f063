/*
 * Loads and saves the player's home state and the home scene's furniture configuration as a
 * singleton that survives scene loads. Awake keeps the first instance and destroys later ones.
 * Start then reads or creates RabbitHome.txt under persistentDataPath and builds lookup tables
 * from Resources config: replacement skins, grade rewards, purchase entries and, through
 * ParsingContent, one FurnitureItemData per furniture slot. homeLoadFinished turns true only once
 * slot data is parsed. FurnitureData reads FurnitureList, replacementData and imagePath through
 * Instance, and each currency or experience change rewrites the whole save file.
 */
using sysalix.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
public class HomeManager : MonoBehaviour
{
    public static HomeManager Instance;

    //当前数据状态
    public RabbitHomeData rabbitHome;
    public string rabbitHome_url;

    public Dictionary<string, FurnitureItemData> FurnitureList = new Dictionary<string, FurnitureItemData>();
    /// <summary>
    /// Maps a slot name to its replacement skin names, loaded from Config/ReplacementItem; index 0
    /// is the skin applied on unlock.
    /// </summary>
    public Dictionary<string, List<string>> replacementData = new Dictionary<string, List<string>>();

    public string replacement_url;
    /// <summary>
    /// Keyed by each entry's furniture name.
    /// </summary>
    public Dictionary<string,FurniturePurchaseItem> PurchaseItem = new Dictionary<string, FurniturePurchaseItem>();
    /// <summary>
    /// Key等级  String 家具
    /// </summary>
    public Dictionary<int, string> GradeAward = new Dictionary<int, string>();
    public string imagePath = "";
    string HomedatatUrl = "";
    [HideInInspector]

    public bool homeLoadFinished;
    private void Awake()
    {
        if (Instance == null)
        {

            Instance = this;
            // Only the first instance shows the loading panel and survives scene changes.
            UIManager.Instance.PushPanel(UIPanelType.MainLoading);
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            // A second HomeManager shows the main menu and restarts the background music instead,
            // then removes itself so the first instance and its loaded data stay in use.
            UIManager.Instance.PushPanel(UIPanelType.MainMenu);
            SoundController.Instance.PlayMusic(SoundKind.MainBackgroundMusic);
            Destroy(this.gameObject);
        }
        // Set in Awake so the path is ready before Start loads the save.
        rabbitHome_url = Application.persistentDataPath + "/RabbitHome.txt";
    }

    void Start()
    {
        LoadHomeData();
        // Slot parsing converts positions with CreateHomeScence.Instance.MainCamera, so that
        // object and its camera must exist by now.
        InitHomeScene();
        
    }

    public void LoadHomeData()
    {
        if (File.Exists(rabbitHome_url))
        {
            byte[] bytes = File.ReadAllBytes(rabbitHome_url);
            //加载到程序里

            string json = Encoding.UTF8.GetString(bytes);
            rabbitHome = JsonUtility.FromJson<RabbitHomeData>(json);
        }
        else
        {
            // On the first run the constructor defaults are written at once, so the file exists on
            // the next load.
            rabbitHome = new RabbitHomeData();
            SaveHomeData();
            Debug.Log(rabbitHome_url);
        }
    }

    public void SaveHomeData()
    {
        string json = JsonUtility.ToJson(rabbitHome);
        File.WriteAllBytes(rabbitHome_url, Encoding.UTF8.GetBytes(json));
    }
    public int GetStar()
    {
        return rabbitHome.Star;
    }
    /// <summary>
    /// Adds value instead of replacing the total, with no bound; e.g. Star 5 and SetStar(-2) leaves
    /// 3, which is saved at once.
    /// </summary>
    public void SetStar(int value)
    {
        rabbitHome.Star += value;
        SaveHomeData();
    }

    public int GetGold()
    {
        return rabbitHome.Gold;
    }
    /// <summary>
    /// Adds like SetStar; a negative value spends gold.
    /// </summary>
    public void SetGold(int value)
    {
        rabbitHome.Gold += value;
        SaveHomeData();
    }
    public int GetDianmond()
    {
        return rabbitHome.Diamond;
    }
    /// <summary>
    /// Adds to Diamond like SetStar.
    /// </summary>
    public void SetDianmond(int value)
    {
        rabbitHome.Diamond += value;
        SaveHomeData();
    }


    /// <summary>
    /// Adds to Experience only; MaxExperience, level and Grade are not checked or changed here.
    /// </summary>
    public void SetExp(int value)
    {
        rabbitHome.Experience += value;        
        SaveHomeData();
    }






    public void InitHomeScene()
    {

        string ReplacementString = Resources.Load<TextAsset>("Config/ReplacementItem").text;
        // Newtonsoft reads these dictionary tables, which JsonUtility cannot; in GradeAward the
        // JSON object keys are converted to int grades, so each key must be a whole number.
        replacementData = (Dictionary<string, List<string>>)JsonConvert.DeserializeObject(ReplacementString, typeof(Dictionary<string, List<string>>));

        string GradeAwardString = Resources.Load<TextAsset>("Config/GradeAwardItem").text;
        GradeAward = (Dictionary<int, string>)JsonConvert.DeserializeObject(GradeAwardString, typeof(Dictionary<int, string>));

        string furnitureItemData = Resources.Load<TextAsset>("Config/FurnitureItemData").text;
        
        // JsonUtility needs the wrapper type as root; each entry's OnAfterDeserialize sets
        // purchase from Acquire.
        FurniturePurchaseItems purchaseItems = (FurniturePurchaseItems)JsonUtility.FromJson(furnitureItemData, typeof(FurniturePurchaseItems));
        for (int i = 0; i < purchaseItems.PurchaseItems.Count; i++)
        {
            // Add throws on a repeated furniture name, and on a second InitHomeScene call, because
            // the table is never cleared.
            PurchaseItem.Add(purchaseItems.PurchaseItems[i].furniture, purchaseItems.PurchaseItems[i]);
        }

        
        // Slot data comes from the local Config/rabbithomeData asset; StartLoadConfigAsset is the
        // download route.
        StartLoadTestConfigAsset();
    }

    /// <summary>
    /// 开始加载家所有的数据
    /// </summary>
    public async void StartLoadConfigAsset()
    {
        // The result is cast with as, so a null download and a non-string result both fall back to
        // Config/locaPostion. As an async void method it cannot be awaited, so check
        // homeLoadFinished instead.
        string testConfig = await DownloadHandle.Instance.StartAsyncResources(HomedatatUrl, downloadType.handle, new AsyncResourceLoader.OnResourceDownloadedEventHandler(OnDownloadCompleted)) as string;
        Debug.Log("testConfig: " + testConfig);
        if (testConfig == null)
        {
            Debug.Log("testConfig == null , load local");
            string point = Resources.Load<TextAsset>("Config/locaPostion").text;
            ParsingContent(point);
        }
        else
        {
            ParsingContent(testConfig);
        }
    }
    private void OnDownloadCompleted(object sender, ResourceLoadCompletedEventArgs args)
    {
        Debug.Log("HomeManager :  Download completed." + args.ResourceName);
    }
    /// <summary>
    /// 本地加载家里的所有板件数据
    /// </summary>
    public void StartLoadTestConfigAsset()
    {
        Debug.Log("-------------------当前为本地测试状态-------------------");
        string point = Resources.Load<TextAsset>("Config/rabbithomeData").text;
        ParsingContent(point);

    }
    /// <summary>
    /// 数据解析
    /// </summary>
    /// <param name="_data"></param>
    private void ParsingContent(string _data)
    {
        // Expected JSON: skeleton (with an optional images path) and skins.default, which maps
        // slot name to attachment name to x, y, width, height and CanClick. Each level is parsed
        // again from its ToString text.
        Dictionary<string, object> skeletonDic = (Dictionary<string, object>)JsonConvert.DeserializeObject(_data, typeof(Dictionary<string, object>));
        Dictionary<string, object> SkeletonData = (Dictionary<string, object>)JsonConvert.DeserializeObject(skeletonDic["skeleton"].ToString(), typeof(Dictionary<string, object>));
        // Without images, imagePath keeps its previous value, which is empty at start.
        if (SkeletonData.ContainsKey("images"))
        {
            SkeletonData.TryGetValue("images", out object images);
            imagePath = images.ToString();
        }

        Dictionary<string, object> skinDic = (Dictionary<string, object>)JsonConvert.DeserializeObject(skeletonDic["skins"].ToString(), typeof(Dictionary<string, object>));
        Dictionary<string, object> defaultDic = (Dictionary<string, object>)JsonConvert.DeserializeObject(skinDic["default"].ToString(), typeof(Dictionary<string, object>));

        // layoutNum grows before each slot, so slots get sorting orders 9, 10, 11 and so on, in
        // dictionary enumeration order.
        int layoutNum = 8;

        foreach (KeyValuePair<string, object> SkinAttachmentkvp in defaultDic)
        {
            layoutNum += 1;
            string FitmentName = SkinAttachmentkvp.Key;
            Dictionary<string, object> NameAttachmentDic = (Dictionary<string, object>)JsonConvert.DeserializeObject(SkinAttachmentkvp.Value.ToString(), typeof(Dictionary<string, object>));
            foreach (KeyValuePair<string, object> skin in NameAttachmentDic)
            {
                Dictionary<string, object> ItemData = (Dictionary<string, object>)JsonConvert.DeserializeObject(skin.Value.ToString(), typeof(Dictionary<string, object>));
                FurnitureItemData furnitureItemData = new FurnitureItemData(ItemData, FitmentName, layoutNum);
                // Keyed by slot name, not attachment name; Add throws if that slot is already
                // present, including on a second parse.
                FurnitureList.Add(FitmentName, furnitureItemData);
            }
        }

        // Set only after every slot has parsed; an exception above leaves it false.
        homeLoadFinished = true;

    }



    /// <summary>
    /// For each clickable slot, adds the names slot_1, slot_2 and slot_3 to replacementData (e.g.
    /// sofa gives sofa_1 to sofa_3) and logs the table as JSON; Add throws for a slot already in
    /// the table.
    /// </summary>
    public void ToEquence()
    {
        foreach (KeyValuePair<string, FurnitureItemData> item in FurnitureList)
        {
            if (item.Value.CanClick)
            {
                List<string> list = new List<string>()
                {
                    item.Key+"_1",
                    item.Key+"_2",
                    item.Key+"_3"
                };
                replacementData.Add(item.Key, list);
            }
        }
        JsonUtility.ToJson(replacementData);
        Debug.LogError(JsonConvert.SerializeObject(replacementData));
    }

    /// <summary>
    /// 通过名称获取装饰物
    /// </summary>
    /// <param name="_furnitureName">装饰物名称</param>
    /// <returns></returns>
    public FurnitureItemData GetFurnitureByName(string _furnitureName)
    {
        // An unknown name gives null.
        FurnitureList.TryGetValue(_furnitureName, out FurnitureItemData furnitureItemData);
        return furnitureItemData;
    }



}

[Serializable]
public class FurnitureItemData
{
    public string skinName;
    public float pos_x;
    public float pos_y;
    public float width;
    public float height;
    /// <summary>
    /// unity中的真实坐标位置
    /// </summary>
    public Vector3 localPostion;

    public bool CanClick;
    public bool IsDefault;

    public int orderLayer;

    public FurnitureItemData(Dictionary<string, object> data, string name, int layoutNum)
    {
        skinName = name;     
        // pos_x and pos_y are screen pixels; a missing x, y, width or height becomes 0.
        pos_x = data.ContainsKey("x") ? float.Parse(data["x"].ToString()) : 0;
        pos_y = data.ContainsKey("y") ? float.Parse(data["y"].ToString()) : 0;
        width = data.ContainsKey("width") ? float.Parse(data["width"].ToString()) : 0;
        height = data.ContainsKey("height") ? float.Parse(data["height"].ToString()) : 0;

        orderLayer = layoutNum;
        // The value is unboxed as bool, so CanClick must be a JSON boolean; a quoted "true" throws
        // InvalidCastException.
        CanClick = (bool)(data.ContainsKey("CanClick") ? data["CanClick"] : false);
        // IsDefault is true whenever the CanClick key exists, whatever its value.
        IsDefault = data.ContainsKey("CanClick");

        Vector3 screenpos = new Vector3(pos_x, pos_y, 0);
        // Screen (0, 0) maps to the bottom-left corner of the camera's view at zero distance from
        // the camera; the z of the result is dropped below.
        Vector3 worldpos = CreateHomeScence.Instance.MainCamera.ScreenToWorldPoint(screenpos);

        localPostion = new Vector3(worldpos.x, worldpos.y, 0);
    }

}
/// <summary>
/// 家数据
/// </summary>
[Serializable]
public class RabbitHomeData
{
    public int Diamond;
    public int Gold;
    public int Star;
    public int level;
    public int Grade;
    public int MaxExperience;
    public int Experience;
    public int PropNum;

    /// <summary>
    /// First-run values that LoadHomeData saves when no file exists.
    /// </summary>
    public RabbitHomeData()
    {
        Diamond = 0;
        Gold = 0;
        Star = 0;
        level = 1;
        Grade = 1;
        MaxExperience = 10;
        Experience = 0;
        PropNum = 2;
    }
}
