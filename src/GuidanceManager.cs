/*
 * Drives the first-run tutorial across scenes. MainGuide loads the guidance list, then either
 * plays the opening plot from entry 0 through DialogueController or, once the plot is recorded and
 * until MainGuidance is, highlights entry 1 on the top UI panel. GameGuide walks the in-game
 * targets in step with the entries from index 2 onward. Progress is stored only as whether the
 * PlayerPrefs keys MainPlot, MainGuidance and GameGuidance exist, not by their values. GuidanceNum
 * is the shared cursor into GuidanceList, advanced by MainPlot, GameScenesGuidance and
 * CloseGuidanceUI.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 新手指引管理器
/// </summary>
public class GuidanceManager : MonoBehaviour
{
    public static GuidanceManager Instance;
    public GuidanceController GuidanceController;
    public DialogueController DialogueController;
    public PlotManager PlotManager;
    public Camera Camera;
    /// <summary>
    /// 新手指引类型
    /// </summary>
    public List<GuidanceData> GuidanceList;                 //所有指引对话列表
    public int GuidanceNum;                               //第几条指引对话
    public int GameNum;                                   //游戏界面指引对话内容
    public bool IsShowGuidance=false;                     //是否展示主界面教学

    private void Awake()
    {
        if(Instance ==null)
        {
            Instance = this;
            // The first instance survives scene loads and any later copy destroys itself, so one
            // cursor lasts through the whole tutorial.
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }


    public  void ChangeCamera()
    {
        // The camera is looked up by name on every call because each scene has its own Main
        // Camera, and the canvas must render with it.
        Camera = GameObject.Find("Main Camera").GetComponent<Camera>();
        GetComponent<Canvas>().worldCamera= Camera;   
    }


    public void Prop(RectTransform rect)
    {

        ChangeCamera();                   //改变相机渲染模式
        IsShowGuidance = true;
        // With GameNum at 10, the next GameScenesGuidance call ends the game guidance when there
        // are at most 10 targets.
        GameNum = 10;
        // The empty text hides the dialogue box, so only the highlight shows.
        GuidanceController.ApertureGuidance(rect, "");
    }
  
    /// <summary>
    /// 主引导
    /// </summary>
    public void MainGuide()
    {
        LoadGuidanceData();
        if(!PlayerPrefs.HasKey("MainPlot"))    //剧情是否被初始化
        {
            ChangeCamera();                   //改变相机渲染模式
            CameraMove.IsMove=false;           //不允许移动
            GuidanceNum = 0;
            PlotDialogue();                   //展开剧情对话界面
            return;
        }
        if(!PlayerPrefs.HasKey("MainGuidance"))    //指导是否被初始化
        {
            ChangeCamera();                   //改变相机渲染模式
            CameraMove.IsMove = false;           //不允许移动
            IsShowGuidance = true;
            GuidanceNum = 1;
            MainScenesGuidance(GuidanceList[GuidanceNum].Content);
        }
    }
    /// <summary>
    /// 游戏模式下的指引
    /// </summary>
    public void GameGuide()
    {
        // GuidanceList must already be filled, because this method does not call LoadGuidanceData.
        if (!PlayerPrefs.HasKey("GameGuidance"))    //指导是否被初始化
        {
            ChangeCamera();                   //改变相机渲染模式
            IsShowGuidance = true;
            GameNum = 0;
            GuidanceNum = 2;
            GameScenesGuidance();             //对话内容初始化
        }
    }

    /// <summary>
    /// 接入数据
    /// </summary>
    public void LoadGuidanceData()
    {
        GuidanceDatas Data = JsonUtility.FromJson<GuidanceDatas>(Resources.Load<TextAsset>(@"Config/Guidance").text);
        GuidanceList  = Data.guidances;

    }
    /// <summary>
    /// 处理剧情对话
    /// </summary>
    public void MainPlot()
    {
        // Each call moves on to the next entry; past the end of the list, nothing more is shown.
        GuidanceNum++;
        if(GuidanceNum<GuidanceList.Count)
        {
            // MainPlot is also the default when neither the JSON nor OnAfterDeserialize set kind.
            // Reaching one records the plot as seen and switches to highlighting.
            if(GuidanceList[GuidanceNum].kind == GuidanceKind.MainPlot)
            {
                PlayerPrefs.SetString("MainPlot", "true");
                MainScenesGuidance(GuidanceList[GuidanceNum].Content);
                return;
            }
         
            DialogueController.TextPlot(GuidanceList[GuidanceNum].Content);
        }
    }
    /// <summary>
    /// 剧情对话
    /// </summary>
    public void PlotDialogue()
    {
        DialogueController.TextPlot(GuidanceList[GuidanceNum].Content);
    }

    /// <summary>
    /// 游戏界面
    /// </summary>
    public void GameScenesGuidance()
    {
 
        // Example: with three targets, the first three calls show targets 0 to 2 with entries 2 to
        // 4, and the fourth call hides the guide and records GameGuidance.
        if(GameNum >= GameGuidance.Instance.guidance.Length)
        {
            GuidanceController.gameObject.SetActive(false);
            PlayerPrefs.SetString("GameGuidance","true");
            IsShowGuidance = false;
            return;
        }
        TopUIController.instance.pinchZoom.Isopen = true;
        TopUIController.instance.fingerTouch.Isopen = true;
        GuidanceController.ApertureGuidance(GameGuidance.Instance.guidance[GameNum],GuidanceList[GuidanceNum].Content);
        GameNum++;
        GuidanceNum++;
    }

    /// <summary>
    /// 主界面教学
    /// </summary>
    /// <param name="s"></param>
    public void MainScenesGuidance(string s)
    {
        CameraMove.IsMove = false;
        IsShowGuidance = true;
        // Click[2] stops receiving raycasts, so taps pass through it to whatever lies beneath.
        GuidanceController.Click[2].GetComponent<Image>().raycastTarget = false;
        // The highlight target is the Guidance object of the panel on top of UIManager's stack, so
        // that stack must not be empty here.
        GuidanceController.ApertureGuidance(UIManager.Instance.panelStack.Peek().Guidance.GetComponent<RectTransform>(),s);
    }
    public void CloseGuidanceUI()
    {
        // The guard and its reset mean repeated calls after closing do not advance GuidanceNum again.
        if(IsShowGuidance)
        {
            IsShowGuidance = false;
            GuidanceNum++;
            GuidanceController.gameObject.SetActive(false);
            PlayerPrefs.SetString("MainGuidance", "true");
        }
    }

}
