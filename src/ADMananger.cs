/*
 * Connects game code to an ad manager object on the Android side. Awake fetches that object's
 * singleton through AndroidJavaClass and initialises it with the current activity. Show, hide and
 * availability methods then forward by Java method name. Ad status comes back as plain strings
 * through Callback, which matches each one against the message constants and raises the matching
 * UnityAction field. Awake must run before any other call, because it is the only place
 * AndroidADsManager gets assigned.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;

public class ADMananger : MonoBehaviour
{
    /// <summary>
    /// Holds the first ADMananger to run Awake; a later one leaves it unchanged but still builds
    /// its own Android reference and calls Init.
    /// </summary>
    static public ADMananger instance;

    /// <summary>
    /// Written only by Callback: true after INIT_SUCCEED, false after INIT_FAIL, and false by
    /// default before either message arrives.
    /// </summary>
    bool isInitAdsSucceed;

    /// <summary>
    /// Stays null until Awake sets it; Init checks for null, but the Show, Hide and Has methods
    /// call through it directly.
    /// </summary>
    AndroidJavaObject AndroidADsManager = null;



    #region message

    #region common

    //初始化成功InitSucceed
    const string INIT_SUCCEED = "INIT_SUCCEED";
    //初始化失败InitFail
    const string INIT_FAIL = "INIT_FAIL";

    #endregion


    #region splash

    //splash requst
    const string SPLASH_REQUEST = "SPLASH_REQUEST";

    //splash loaded
    const string SPLASH_LOADED = "SPLASH_LOADED";


    //splash loaded failed
    const string SPLASH_FAILED = "SPLASH_FAILED";


    //splash impression
    const string SPLASH_IMPRESSION = "SPLASH_IMPRESSION";

    #endregion

    #region banner

    //banner impression
    const string BANNER_IM = "BANNER_IMPRESSION";

    //banner click
    const string BANNER_CLICK = "BANNER_CLICK";

    //banner failed
    const string BANNER_FAILED = "BANNER_FAILED";



    #endregion

    #region interstitial

    //interstitial requesst
    const string INTERSTITIAL_REQUESTING = "INTERSTITIAL_REQUESTING";

    //interstitial loaded
    const string INTERSTITIAL_LOADED = "INTERSTITIAL_LOADED";


    //interstitial load failed
    const string INTERSTITIAL_FAILED = "INTERSTITIAL_FAILED";

    //interstitial open
    const string INTERSTITIAL_OPEN = "INTERSTITIAL_OPEN";


    //interstitial close
    const string INTERSTITIAL_CLOSE = "INTERSTITIAL_CLOSE";

    //interstitial click
    const string INTERSTITIAL_CLICK = "INTERSTITIAL_CLICK";

    #endregion

    #region reward

    //RewardVideo  request

    const string REWARD_REQUESTING = "REWARD_REQUESTING";


    //RewardVideo load
    const string REWARD_LOADED = "REWARD_LOADED";


    //RewardVideo load failed
    const string REWARD_FAILED = "REWARD_FAILED";


    //RewardVideo open
    const string REWARD_OPEN = "REWARD_OPEN";

    //RewardVideo close
    const string REWARD_CLOSE = "REWARD_CLOSE";

    //RewardVideo play error
    const string REWARD_PLAY_ERROR = "REWARD_PLAY_ERROR";

    //RewardVideo complete
    const string REWARD_COMPLETE = "REWARD_COMPLETE";

    //RewardVideo click
    const string REWARD_CLICK = "REWARD_CLICK";

    #endregion

    #endregion


    //初始化成功事件
    public UnityAction onInitAdsSucceed;

    //初始化失败事件
    public UnityAction onInitAdsFailed;

    //splash广告发起了请求
    public UnityAction onSplashRequest;


    //splash广告加载出错
    public UnityAction onSplashLoadedFailed;

    //splash广告加载成功
    public UnityAction onSplashLoaded;

    //splash广告播放完成
    public UnityAction onSplashImpression;


    //Banner广告开始播放
    public UnityAction onBannerImpression;


    //Banner广告加载出错
    public UnityAction onBannerLoadedFailed;

    //Banner广告点击
    public UnityAction onBannerClick;


    //插屏广告发起了请求
    public UnityAction onInterstitialRequest;

    //插屏广告加载成功
    public UnityAction onInterstitialLoaded;

    //插屏广告加载出错
    public UnityAction onInterstitialLoadedFailed;

    //插屏广告点击
    public UnityAction onInterstitialClick;

    //插屏广告显示
    public UnityAction onInterstitialOpen;

    //插屏广告关闭
    public UnityAction onInterstitialClose;


    //激励视频广告发起了请求
    public UnityAction onRewardRequest;

    //激励视频广告加载成功
    public UnityAction onRewardLoaded;


    //激励视频广告加载出错
    public UnityAction onRewardLoadFialed;

    //激励视频广告完整地展示了出来
    public UnityAction onRewardOpen;

    //激励视频广告被点击
    public UnityAction onRewardClick;

    //激励视频广告播放错误
    public UnityAction onRewardPlayError;


    //激励视频广告播放中断
    public UnityAction onRewardInterrupt;


    //激励视频广告完整播放完成
    public UnityAction onRewardComplete;



    /// <summary>
    /// Kept across scene loads so the object still exists whenever ad messages arrive in Callback.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);

        if (instance == null)
        {
            instance = this;
        }

        //获取一个安卓ADsManager
        AndroidADsManager = new AndroidJavaClass("com.jf.ads.ADsManager").CallStatic<AndroidJavaObject>("getInstance");

        // Called right after the Android object is fetched, so SDK initialisation starts as soon
        // as this component wakes.
        Init();

    }




    public void Init()
    {
        Debug.Log("初始化广告");
        if (AndroidADsManager != null)
        {
            // The activity is passed as the single element of the argument array; success or
            // failure is reported later as INIT_SUCCEED or INIT_FAIL in Callback, not by a return
            // value.
            AndroidADsManager.Call("initSDK", new object[]{ AndroidManager.GetCurrentlyActivity() });

           
        }
        else
        {
            // Reached when the Android object could not be obtained; no initialisation is
            // attempted and no failure event is raised.
            Debug.LogError("广告初始化异常");
        }
    }


    /// <summary>
    /// Calls the Java method LoadSplash; its progress returns through the SPLASH_* messages handled
    /// in Callback.
    /// </summary>
    public void ShowSplash()
    {
        AndroidADsManager.Call("LoadSplash");
    }


    public void ShowBanner()
    {
        AndroidADsManager.Call("ShowBanner");
    }


    public void HideBanenr()
    {
        
        AndroidADsManager.Call("HideBanner");
    }


    /// <summary>
    /// Queries the Java side synchronously and returns its bool directly; nothing is cached on the
    /// C# side.
    /// </summary>
    public bool IsAvailableInterstitial()
    {

        return AndroidADsManager.Call<bool>("HasInterstitial");
      
    }

    public void ShowInterstitial()
    {
        AndroidADsManager.Call("ShowInterstitial");
    }

    public bool IsAvailableRewardVideo()
    {
        return AndroidADsManager.Call<bool>("hasRewardAd");
    }

    /// <summary>
    /// Only the current activity is sent to the Java call; the outcome is reported through the
    /// REWARD_* messages.
    /// </summary>
    public void ShowRewardVideo(string rewardType)
    {
        AndroidADsManager.Call("showRewardAd", new object[] { AndroidManager.GetCurrentlyActivity() }); 

    }


    public int CheckIDFAState()
    {
        return -10;


    }


    public void RequestIDFAUI()
    {
    }


    /// <summary>
    /// Routes one status string to its event. Matching is exact and case-sensitive, and a string
    /// that matches no constant falls through the switch with no effect.
    /// </summary>
    public void Callback(string message)
    {
        switch (message)
        {
            // Records the result before raising the event, so a listener reading the flag sees the
            // new value.
            case INIT_SUCCEED:
                isInitAdsSucceed = true;
                // Each event is raised only when a listener exists. Because these are public
                // fields, assigning with = replaces earlier listeners, while += adds to them.
                if (onInitAdsSucceed != null)
                {
                    onInitAdsSucceed();
                }

                break;
            case INIT_FAIL:
                isInitAdsSucceed = false;
                if (onInitAdsFailed != null)
                {
                    onInitAdsFailed();
                }

                break;
            case SPLASH_REQUEST:
                if (onSplashRequest != null)
                {
                    onSplashRequest();
                }
                break;
            case SPLASH_LOADED:
                if (onSplashLoaded != null)
                {
                    onSplashLoaded();
                }
                break;
            case SPLASH_FAILED:
                if (onSplashLoadedFailed != null)
                {
                    onSplashLoadedFailed();
                }
                break;
            case SPLASH_IMPRESSION:
                if (onSplashImpression != null)
                {
                    onSplashImpression();
                }
                break;
            // BANNER_IM holds the text BANNER_IMPRESSION, so that is the exact message the Java
            // side must send.
            case BANNER_IM:
                if (onBannerImpression != null)
                {
                    onBannerImpression();
                }
                break;
            case BANNER_FAILED:
                if (onBannerLoadedFailed != null)
                {
                    onBannerLoadedFailed();
                }
                break;
            case BANNER_CLICK:
                if (onBannerClick != null)
                {
                    onBannerClick();
                }
                break;
            case INTERSTITIAL_REQUESTING:
                if (onInterstitialRequest != null)
                {
                    onInterstitialRequest();
                }
                break;
            case INTERSTITIAL_LOADED:
                if (onInterstitialLoaded != null)
                {
                    onInterstitialLoaded();
                }
                break;
            case INTERSTITIAL_FAILED:
                if (onInterstitialLoadedFailed != null)
                {
                    onInterstitialLoadedFailed();
                }
                break;
            case INTERSTITIAL_OPEN:
                if (onInterstitialOpen != null)
                {
                    onInterstitialOpen();
                }
                break;
            case INTERSTITIAL_CLICK:
                if (onInterstitialClick != null)
                {
                    onInterstitialClick();
                }
                break;
            case INTERSTITIAL_CLOSE:
                if (onInterstitialClose != null)
                {
                    onInterstitialClose();
                }
                break;
            case REWARD_REQUESTING:
                if (onRewardRequest != null)
                {
                    onRewardRequest();
                }
                break;
            case REWARD_LOADED:
                if (onRewardLoaded != null)
                {
                    onRewardLoaded();
                }
                break;
            // A load failure raises onRewardLoadFialed, so listeners must subscribe under that
            // exact field name.
            case REWARD_FAILED:
                if (onRewardLoadFialed != null)
                {
                    onRewardLoadFialed();
                }
                break;
            case REWARD_OPEN:
                if (onRewardOpen != null)
                {
                    onRewardOpen();
                }
                break;
            case REWARD_PLAY_ERROR:
                if (onRewardPlayError != null)
                {
                    onRewardPlayError();
                }
                break;
            case REWARD_CLICK:
                if (onRewardClick != null)
                {
                    onRewardClick();
                }
                break;
            // REWARD_CLOSE raises onRewardInterrupt; there is no separate close event, so code
            // that reacts to a closed reward ad subscribes to onRewardInterrupt.
            case REWARD_CLOSE:
                if (onRewardInterrupt != null)
                {
                    onRewardInterrupt();
                }
                break;
            // Completion has its own message, separate from REWARD_CLOSE. The code assumes no
            // order between the two; each one raises only its own event.
            case REWARD_COMPLETE:
                if (onRewardComplete != null)
                {
                    onRewardComplete();
                }
                break;
        }
    }

}
