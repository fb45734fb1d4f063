/*
 * Relays ad events from ADMananger.instance to three static events that game code subscribes to. A
 * rewarded video's completion or interruption is reported with the RewardType last passed to
 * SetRewardType, and an interstitial close with currentInterType. The type is read only when
 * ADMananger raises the event, so callers record it before showing the ad, and changing it before
 * the result arrives relabels that result. Banner, load, open, click and error events are only
 * logged.
 */
using UnityEngine;
using UnityEngine.Events;

// 激励授权完成状态类型
public enum AuthorizationState
{
    Succeed,  // 成功
    Failed,   // 失败
    Normal    // 无状态
}
// 广告展示完成状态类型
public enum ZoneState
{
    NoReward, // 没有奖励
    Completed,  // 完成
    Interrupted,  // 观看打断
    Clicked    // 点击
}

/// <summary>
/// Identifies why a rewarded video is shown; BaseReward passes the member's name from ToString to
/// ShowRewardVideo, so renaming a member changes the string sent to ADMananger.
/// </summary>
public enum RewardType
{
    none,
    //福袋领取
    SpinReward,

    //开启宝箱
    GiftReward,

    //队长图标出现
    CaptainReward,
    
    //升级机场
    AirportReward,

    //双倍奖励
    DoubleReward,

    //解锁滑出
    UnLockReward,

    //解锁拖拽
    UnLockReward2,

    //解锁旋转
    UnLockReward3,

    //解锁传送
    UnLockReward4,

    //解锁炸弹
    UnLockReward5,

    //升级
    LevelUpReward,

    //恢复体力
    ResumeStrength,

    //解锁关卡
    LockStageReward,

    //好友助力
    FriendhelpReward,

    //免费金币
    FreeCoin,

    //免费钻石
    FreeDiamond,

    //解锁家具
    UnlockFurniture,

    //结算双倍
    Double,

    //道具
    Prop,
}

public enum InterstitialType
{ 
    none,
    //体力不足
    LessStrengthType,

    //退出关卡
    Exit,
}

/// <summary>
/// Handlers receive the type ADController had recorded when the ad result arrived.
/// </summary>
public delegate void RewardHandle(RewardType rewardType);

public delegate void InterstitialHandle(InterstitialType interstitialType);

public class ADController : MonoBehaviour
{

    /// <summary>
    /// Set by the first ADController whose Awake runs; later copies leave it as it is.
    /// </summary>
    public static ADController Instance;

    // 声明banner和激励广告点位枚举
    private RewardType currentRewardType;
    private InterstitialType currentInterType;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
    }
    void Start()
    {
        // Subscribes in Start, so ADMananger.instance must exist before this object starts. Only
        // the kept instance subscribes, so a reloaded scene's copy adds no second set of handlers.
        if (Instance == this)
            AdCallBcakHandle();
    }
    void AdCallBcakHandle()
    {
        // 横幅广告事件
        ADMananger.instance.onBannerLoadedFailed += () => { Debug.Log("Banner加载失败"); };
        ADMananger.instance.onBannerImpression += () => { Debug.Log("Banner展示"); };
        ADMananger.instance.onBannerClick += () => { Debug.Log("点击banner"); };

        // 插屏广告事件
        ADMananger.instance.onInterstitialRequest += () => { Debug.Log("插屏广告正在加载中"); };
        ADMananger.instance.onInterstitialLoaded += () => { Debug.Log("插屏广告加载成功"); };
        ADMananger.instance.onInterstitialLoadedFailed += () => { Debug.Log("插屏广告加载失败"); };
        ADMananger.instance.onInterstitialOpen += () => { Debug.Log("插屏广告打开"); };
        ADMananger.instance.onInterstitialClose += () => {
            Debug.Log("插屏广告关闭");
            InterstitialClosedCallBack?.Invoke(currentInterType);
        };
        ADMananger.instance.onInterstitialClick += () => { Debug.Log("点击插屏"); };

        // 激励广告事件
        ADMananger.instance.onRewardRequest += () => { Debug.Log("激励视频正在加载中"); };
        ADMananger.instance.onRewardLoadFialed += () => { Debug.Log("激励视频加载失败"); };
        ADMananger.instance.onRewardLoaded += () => { Debug.Log("激励加载成功"); };
        ADMananger.instance.onRewardOpen += () => { Debug.Log("激励打开"); };
        ADMananger.instance.onRewardPlayError += () => { Debug.Log("激励视频播放失败"); };
        // Only completion and interruption are forwarded for rewarded videos; after a play error
        // neither event fires, so BaseReward's handlers stay subscribed until a later ad completes
        // or is interrupted.
        ADMananger.instance.onRewardComplete += () =>
        {
            RewardedCompletedCallBack?.Invoke(currentRewardType);
        };
        ADMananger.instance.onRewardInterrupt += () => { Debug.Log("激励观看打断");
            RewardedClosedCallBack?.Invoke(currentRewardType);
        };
        ADMananger.instance.onRewardClick += () => { Debug.Log("点击激励"); };

    }

    /// <summary>
    /// Overwrites any earlier value, and nothing here resets it after an ad, so it keeps the last
    /// type until the next call.
    /// </summary>
    public void SetRewardType(RewardType rewardType)
    {
        currentRewardType = rewardType;
    }

    /// <summary>
    /// 激励授权完成回调
    /// </summary>
    public static event RewardHandle RewardedCompletedCallBack;

    /// <summary>
    /// 激励广告关闭回调
    /// </summary>
    public static event RewardHandle RewardedClosedCallBack;

    /// <summary>
    /// 插屏广告关闭回调
    /// </summary>
    public static event InterstitialHandle InterstitialClosedCallBack;
}
