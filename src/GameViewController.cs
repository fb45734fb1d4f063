/*
 * Drives the find-the-object level screen. Once LoadLevelData reports its data ready, it creates
 * one clickable scrap per entry, passes the non-backdrop entries to the top bar, starts the guide
 * and plays a zoom-in on the pivot. Clicks report back through LevelClickCoupleback, which shows a
 * correct or failed marker; a failed click blocks further scrap clicks for one second through
 * IsClick. A bottom tip line cycles through fixed messages every eight seconds or so.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GameViewController : MonoBehaviour
{
    float mapWidth = 4000f;

    float mapHeight = 4000f;

    public static GameViewController Instance;
    public Canvas canvas;
    public GameObject ScrapPrefab;//地图中碎片预制件
    public GameObject BGOutLinePrefab;//地图背后黑色遮罩
    public Transform ScrapParents;//地图中碎片预制件
    [Header("Top UI")]
    public TopUIController topController;//【UI】

    List<LevelItemData> scollViewList;

    List<LevelItemData> centerList;
    public GameObject ClickFailed;
    public GameObject ClickCorrect;
    /// <summary>
    /// True only while a failure marker is shown; ScrapItem ignores clicks while it is set.
    /// </summary>
    public bool IsClick = false;
    public Text bottomText;
    string[] loopContentArray = { "使用道具可以快速找到物品", "结束后不要忘记双倍奖励哦",
                                    "仔细寻找,往往细节才是魔鬼", "不要忘记领取等级奖励哦",
                                    "找到物品有几率获得钻石", "跟你朋友比试一下谁先找到",
                                    "每天都可以获得免费钻石哦", "解锁家具可以快速升级"};
    private float showwingTime = 0;
    private bool startLoop = false;
    public Transform backdrop;
    public GameObject errorPrefeb;
    private void Awake()
    {
        if (Instance == null)
            Instance = this;
    }

	void Start()
    {

        Init();
    }

    public Transform pivot;
    
    public void Init()
    {
        scollViewList = new List<LevelItemData>();
        centerList = new List<LevelItemData>();
        StartCoroutine(InitLevel());
        InitLoopTip();
    }
    IEnumerator InitLevel()
    {
        // Polls each frame until ParsingContent has filled levelDataDic.
        yield return new WaitUntil(() => LoadLevelData.instance.levelLoadFinished == true);
        foreach (KeyValuePair<string, LevelItemData> keyValuePair in LoadLevelData.instance.levelDataDic)
        {
            centerList.Add(keyValuePair.Value);
        }
        // Walks the list from last to first; the backdrop still gets a scrap but is kept out of
        // the top bar's list.
        for (int i = centerList.Count - 1; i > -1; i--)
        {
            if (centerList[i].Name != "backdrop")
            {
                scollViewList.Add(centerList[i]);
            }
            GameObject scrap = Instantiate(ScrapPrefab, ScrapParents, false);
            scrap.name = centerList[i].Name;
            scrap.GetComponent<ScrapItem>().InitData(centerList[i]);
        }

        topController.InitData(scollViewList);
        GameGuidance.Instance.InitGameGuide();
        // Duration zero sets scale 2 at once, so the following tween reads as a half-second
        // zoom-in to normal size.
        pivot.transform.DOScale(Vector2.one * 2, 0);
        pivot.transform.DOScale(Vector2.one * 1, 0.5f);
        
    }

    public void LevelClickCoupleback(bool click)
    {
        if (click)
        {
            // Treats the screen centre as the anchor origin: a click at (960,540) on a 1920x1080
            // screen places the marker at (0,0).
            Instantiate(ClickCorrect, transform, false).GetComponent<RectTransform>().anchoredPosition =
                Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2);

        }
        else
        {
            // Blocks further clicks until CloseGameObj clears the flag one second later.
            IsClick = true;
            GameObject failedMark = Instantiate(ClickFailed, transform, false);
            failedMark.GetComponent<RectTransform>().anchoredPosition =
                Input.mousePosition - new Vector3(Screen.width / 2, Screen.height / 2);
            StartCoroutine(CloseGameObj(failedMark));
        }
    }

    IEnumerator CloseGameObj(GameObject obj)
    {
        yield return new WaitForSeconds(1f);
        IsClick = false;
        Destroy(obj);
    }

    public void InitLoopTip()
    {
        startLoop = true;
        bottomText.text = loopContentArray[0];
    }
    /// <summary>
    /// Finds the tip currently shown and switches to the next one, wrapping: with eight tips, index
    /// 7 goes back to 0. If the text matches no tip, nothing changes.
    /// </summary>
    private void ChangeContent()
    {
        for (int i = 0; i < loopContentArray.Length; i++)
        {
            if (bottomText.text == loopContentArray[i])
            {
                if (i >= loopContentArray.Length - 1)
                {
                    BaseTools.Instance.ChangeText(bottomText.transform, loopContentArray[0]);
                }
                else
                {
                    BaseTools.Instance.ChangeText(bottomText.transform, loopContentArray[i + 1]);
                }
                return;
            }
        }
    }

    void Update()
    {
        if (startLoop)
        {
            // Time builds up until it passes 8 s, then the tip changes and the timer restarts from
            // zero.
            if (showwingTime <= 8f)
            {
                showwingTime += Time.deltaTime;
                return;   
            }
            ChangeContent();
            showwingTime = 0;
        }
    }
}
