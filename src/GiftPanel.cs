/*
 * Free-gift shop. Award1 and Award2 start rewarded videos for coins or diamonds. Completion adds
 * 100 gold or 5 diamonds to the home data, saves, closes the panel and opens AwardPanel with the
 * matching type and count. The static num, set by the opener, scrolls the list to an entry, and -1
 * leaves the list where it is.
 */
using UnityEngine;
using UnityEngine.UI;

public class GiftPanel : BasePanel, IRewardHandler
{
    /// <summary>
    /// 兔子之家数据
    /// </summary>
    RabbitHomeData rabbit;

    Button Gift_back;

    public RectTransform CommodityList;

    public Button[] Gift_button;


    /// <summary>
    /// Set before the panel is pushed, because OnEnter reads it; -1 skips SkipPos.
    /// </summary>
    public static int num;

    private void Awake()
    {
        Gift_back = transform.Find("GiftUi/Back").GetComponent<Button>();
        Gift_back.onClick.AddListener(Back);
    }

    public void Back()
    {
        OnCloseButtonClick();
        UIManager.Instance.PushPanel(UIPanelType.MainMenu);
    }

    #region 换取资源
    public void Award1()
    {
        ShowReward(RewardType.FreeCoin);
    }

    public void Award2()
    {
        ShowReward(RewardType.FreeDiamond);
    }

    /// <summary>
    /// 广告领取奖励
    /// </summary>
    public void AdAwardGold()
    {
        // rabbit is assigned in OnEnter, so this relies on the panel having entered first.
        rabbit.Gold += 100;
        HomeManager.Instance.SaveHomeData();
        Debug.LogError("免费礼物1广告");
        OnCloseButtonClick();
        // The statics only need to be set before the push that follows, so closing this panel
        // first is harmless.
        AwardPanel.rewardType = AwardType.Gold;
        AwardPanel.Num = 100;
        UIManager.Instance.PushPanel(UIPanelType.Award);

    }


    public void AdAwardDiamond()
    {
        rabbit.Diamond += 5;
        HomeManager.Instance.SaveHomeData();
        Debug.LogError("免费礼物2广告");
        OnCloseButtonClick();
        AwardPanel.rewardType = AwardType.Diamond;
        AwardPanel.Num = 5;
        UIManager.Instance.PushPanel(UIPanelType.Award);
    }
    #endregion

    public override void OnEnter()
    {
        SAUtil.WindowScaleShow(this.transform.GetChild(0), 0.35f);
        rabbit = HomeManager.Instance.rabbitHome;
        if(num != -1)
        SkipPos();

    }

    public void SkipPos()
    {
        // Each entry step is 282 units, so num 2 sets the anchored y to 564.
        CommodityList.anchoredPosition = new Vector2(0, 282 * num);
    }

    public override void OnExit()
    {
        base.OnExit();
        // A pending ad no longer calls back into the closed panel.
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
        Destroy(gameObject);
    }


    #region  广告回调
    /// <summary>
    /// 关闭广告回调
    /// </summary>
    /// <param name="rewardType"></param>
    public void RewardVideoClosed(RewardType rewardType)
    {
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;
    }

    /// <summary>
    /// 奖励回调
    /// </summary>
    public virtual void RewardVideoCompleted(RewardType rewardType)
    {

        // Both handlers are removed before the reward is handled, so a close arriving afterwards
        // finds nothing to call.
        ADController.RewardedCompletedCallBack -= RewardVideoCompleted;
        ADController.RewardedClosedCallBack -= RewardVideoClosed;

        // Each branch returns after handling, so any other reward type is ignored.
        if (rewardType == RewardType.FreeCoin)
        {
            AdAwardGold();
            return;

        }
        if (rewardType == RewardType.FreeDiamond)
        {
            AdAwardDiamond();
            return;
        }

    }
    public void RewardVideoNotAvailable()
    {
        Debug.Log($"广告未准备好 ---- ");
    }
    #endregion
    public void ShowReward(RewardType rewardType)
    {
        ADController.Instance.SetRewardType(rewardType);
        // Subscribed only when an ad is shown, and once however often this is called.
        if (ADMananger.instance.IsAvailableRewardVideo())
        {
            // Removing before adding is harmless when nothing is subscribed, because -= on an
            // absent handler does nothing.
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
