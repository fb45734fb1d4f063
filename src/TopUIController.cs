/*
 * Drives the top bar of a level. It builds a scrollable row of TopScrapItem entries, scrolls to a
 * chosen item, opens the finish panel once every entry is unlocked, and shows gold, star, diamond,
 * grade and prop counts from HomeManager. RefreshUI starts a count-up of the star and coin texts
 * that Update advances every 0.1 s until both reach their targets, then runs the stored callback.
 * The magnifier spends one prop to point guidance at the first unfound item; with none left it
 * requests a rewarded video, and a completed reward grants one prop.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TopUIController : MonoBehaviour, IRewardHandler
{
    /// <summary>
    /// Set in Awake by the first instance only; later instances leave it unchanged.
    /// </summary>
    public static TopUIController instance;

    //滑动的物体
    public List<GameObject> topScrapListObj;

    [Space(10)]
    [Header("Scoll View")]
    public RectTransform viewContent;
    public ScrollRect topScrollRect;
    public GameObject taskItem;

    //钻石飞入的预制体
    public GameObject DiamondPre;
    //结算界面
    public GameObject FinishUi;
    //道具按钮
    public Button PropButton;

    //钻石飞入的终点
    public Transform DiamondEnd;
    public FingerTouch fingerTouch;
    //缩放
    public PinchZoom pinchZoom;
    //钻石
    public Text Diamond;
    //游戏币
    public Text Gold;
    //游戏等级
    public Text GradeText;
    //星星数量
    public Text StarText;

    //item大小
    Vector2 itemSizeDelta;
    float spacing;

    [Space(10)]
    [Header("Finish")]
    public RectTransform starImageRect;
    //过关金币图标
    public RectTransform coinImageRect;
    public bool startTextAnim;
    /// <summary>
    /// Callback stored by RefreshUI and run once both counters reach their targets.
    /// </summary>
    UnityAction refreshComplete;
    /// <summary>
    /// Time since the last count-up step; a step happens once it passes 0.1 s.
    /// </summary>
    float AddTime;
    public int newStarNum;
    public int oldStarNum;
    public int newCoinNum;
    public int oldCoinNum;
    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    // Start is called before the first frame update
    void Start()
    {
        PropButton.onClick.AddListener(MagnifyingGlass);
    }

    #region 顶部碎片
    public void InitData(List<LevelItemData> _topScrapList)
    {
        InitTopScrollListView(_topScrapList);
        InitStarsUI();
    }

    private void InitTopScrollListView(List<LevelItemData> initScrapList)
    {
        for (int i = 0; i < initScrapList.Count; i++)
        {
            GameObject item = Instantiate(taskItem, viewContent.transform);
            item.GetComponent<TopScrapItem>().InitItem(initScrapList[i]);
            topScrapListObj.Add(item);
        }
        itemSizeDelta = taskItem.GetComponent<RectTransform>().sizeDelta;
        spacing = viewContent.GetComponent<HorizontalLayoutGroup>().spacing;
        // Width fits every item plus a gap before each and one after, e.g. 5 items 150 wide with
        // spacing 10 give 5 × 160 + 10 = 810; height is fixed at 182.
        viewContent.sizeDelta =
            new Vector2((itemSizeDelta.x + spacing) * initScrapList.Count + spacing, 182f);
    }

    public void ChangeListViewIndex(LevelItemData focusItem,UnityAction completeEvent = null)
    {
        int index = 0;
        for (int i = 0; i < topScrapListObj.Count; i++)
        {
            if (topScrapListObj[i].GetComponent<TopScrapItem>().ItemData == focusItem)
            {
                // The index is one-based and the last match wins; with no match it stays 0 and the
                // view scrolls to the start.
                index = i +1;
            }

        }
        // Example: the third of five items gives 3/5 = 0.6, and the last item scrolls fully right.
        topScrollRect.horizontalNormalizedPosition = (float)index / topScrapListObj.Count;
        completeEvent?.Invoke();

    }

    #endregion

    /// <summary>
    /// 寻找顶部碎片
    /// </summary>
    public void SuccessFindOne()
    {
        // Starts true, so an empty list also counts as finished.
        bool GameOver = true;
        foreach (var item in topScrapListObj)
        {
            if (item.GetComponent<TopScrapItem>().Unlock==false)
            {
                GameOver = false;
            }
        }
        if (GameOver)
        {
            // Each call made while everything is unlocked schedules another GameFinish one second
            // later.
            Invoke("GameFinish", 1.0f);
        }
    }

   
    /// <summary>
    /// 游戏结束
    /// </summary>
    public void GameFinish()
    {
        FinishUi.GetComponent<FinishPanel>().Finish(starImageRect, coinImageRect);
    }

    //放大镜
    public void MagnifyingGlass()
    {
        if (HomeManager.Instance.rabbitHome.PropNum >= 1)
        {
            fingerTouch.Isopen = true;
            pinchZoom.Isopen = true;
            fingerTouch.OriginalSize(() => {
                // The prop is spent only once the view is back at its original size, inside the
                // callback.
                HomeManager.Instance.rabbitHome.PropNum--;
                HomeManager.Instance.SaveHomeData();
                InitStarsUI();
                for (int i = 0; i < topScrapListObj.Count; i++)
                {
                    if (topScrapListObj[i].GetComponent<TopScrapItem>().Unlock == false)
                    {
                        // Entry i is matched to ScrapParents child i + 1, so the first child there
                        // is not one of the items.
                        GuidanceManager.Instance.Prop(GameViewController.Instance.ScrapParents.GetChild(i + 1).GetComponent<RectTransform>());
                        break;
                    }
                }
            });
        }
        else
        {
            Debug.LogError("道具广告");
            AdOnClick();
        }
    }


    public void OpenGameimage()
    {
        fingerTouch.Isopen = false;
        pinchZoom.Isopen = false;
    }

    public void InitStarsUI()
    {
        Gold.text = HomeManager.Instance.GetGold().ToString();
        StarText.text = HomeManager.Instance.GetStar().ToString();
        Diamond.text = HomeManager.Instance.GetDianmond().ToString();
        GradeText.text = HomeManager.Instance.rabbitHome.Grade.ToString();
        // Child 2 is shown when no props are left and child 1, which holds the count text,
        // otherwise.
        if (HomeManager.Instance.rabbitHome.PropNum == 0)
        {
            PropButton.transform.GetChild(1).gameObject.SetActive(false);
            PropButton.transform.GetChild(2).gameObject.SetActive(true);
        }
        else
        {
            PropButton.transform.GetChild(1).gameObject.SetActive(true);
            PropButton.transform.GetChild(2).gameObject.SetActive(false);
        }
        PropButton.transform.GetChild(1).GetComponent<Text>().text = HomeManager.Instance.rabbitHome.PropNum.ToString();
    }

    public void RefreshUI(int starAddNum, int coinAddNum, UnityAction Complete = null)
    {
        refreshComplete = Complete;

        // Both counters start from the numbers already on screen; int.Parse throws if a text is
        // not a plain integer.
        oldStarNum = int.Parse(StarText.text);
        newStarNum = oldStarNum + starAddNum;

        oldCoinNum = int.Parse(Gold.text);
        newCoinNum = oldCoinNum + coinAddNum;
        startTextAnim = true;
    }

    void UpdateTextUI()
    {
        if (startTextAnim)
        {
            // Time is gathered until more than 0.1 s has passed, then one step of each counter
            // runs.
            if (AddTime <= 0.1f)
            {
                AddTime += Time.deltaTime;
            }
            else
            {
                if (newCoinNum > oldCoinNum)
                {
                    // Coins count up in steps of 10 per 0.1 s, the last step stopping at the target.
                    oldCoinNum = Math.Min(oldCoinNum + 10, newCoinNum);
                    Gold.text = oldCoinNum.ToString();
                    AddTime = 0;
                }
                if (newCoinNum <= oldCoinNum)
                {
                    // This pulse starts again on every step while the coins are done and the stars
                    // are still counting.
                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(Gold.transform.DOScale(1.2f, 0.35f));
                    sequence.Append(Gold.transform.DOScale(1f, 0.25f));
                }

                if (newStarNum > oldStarNum)
                {
                    // Stars rise by one per step, so adding 5 stars takes five steps.
                    oldStarNum +=1;
                    StarText.text = oldStarNum.ToString();
                    AddTime = 0;
                }
                if (newStarNum <= oldStarNum)
                {
                    Sequence sequence = DOTween.Sequence();
                    sequence.Append(StarText.transform.DOScale(1.2f, 0.35f));
                    sequence.Append(StarText.transform.DOScale(1f, 0.25f));
                }
                // Only when both counters are done does the callback run and the animation stop.
                if (newCoinNum <= oldCoinNum && newStarNum <= oldStarNum)
                {
                    refreshComplete?.Invoke();
                    startTextAnim = false;
                }
            }
        }

    }
    /// <summary>
    /// 游戏获得钻石
    /// </summary>
    public void GameGetDiamond(Vector3 vector)
    {
        GameObject diamond = Instantiate(DiamondPre, transform.parent.parent, false);
        // The diamond flies from the given position to DiamondEnd over 1.2 s, then shrinks away
        // before the reward is added.
        SAUtil.doBezierMoveFlyStar(diamond.transform, vector,vector,  DiamondEnd.position, 1.2f, 2, Ease.OutCubic, () => {
            SAUtil.DoScale(diamond.transform, Vector3.zero, 0.25f, () => {
                // Random.Range with ints excludes the upper bound, so 1 to 3 diamonds are added.
                HomeManager.Instance.SetDianmond(UnityEngine.Random.Range(1, 4));
                InitStarsUI();
                Destroy(diamond);
            });
        });
    }
    private void Update()
    {
        UpdateTextUI();
    }


    public GameObject GetTopScrapObj(LevelItemData findItem)
    {
        foreach (GameObject item in topScrapListObj)
        {
            if (item.GetComponent<TopScrapItem>().ItemData == findItem)
            {
                return item;
            }
        }
        // Null when no entry holds that item data.
        return null;
    }

    /// <summary>
    /// 广告
    /// </summary>
	public void AdOnClick()
    {
        ShowReward(RewardType.Prop);
    }
    public void RewardVideoClosed(RewardType rewardType)
    {
        // Closing the video also detaches both handlers, so a later ad cannot run them twice.
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    public virtual void RewardVideoCompleted(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;

        // Only a Prop reward adds a prop, saves the home data and refreshes the counts.
        if (rewardType == RewardType.Prop)
        {
            HomeManager.Instance.rabbitHome.PropNum++;
            HomeManager.Instance.SaveHomeData();
            InitStarsUI();
        }
    }
    public void RewardVideoNotAvailable()
    {
        Debug.Log("广告未准备好 ---- ");
    }


    public void ShowReward(RewardType rewardType)
    {
        // The reward type is set even when no video is available.
        ADController.Instance.SetRewardType(rewardType);
        // Subscribed only when an ad is shown, and once however often this is called.
        if (ADMananger.instance.IsAvailableRewardVideo())
        {
            // Removing both handlers before adding them again keeps a single subscription however
            // many times this runs.
            ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
            ADController.RewardedClosedCallBack -= RewardVideoClosed;
            ADController.RewardedCompletedCallBack += RewardVideoCompleted;
            ADController.RewardedClosedCallBack += RewardVideoClosed;
            ADMananger.instance.ShowRewardVideo(rewardType.ToString());
        }
        else
        {
            RewardVideoNotAvailable();
        }
    }
   

}
