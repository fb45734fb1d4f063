/*
 * Level-complete screen. Start grants a random gold amount and two stars, raises the home level
 * and plays the victory sound. Finish receives the top-bar targets and shows the panel; after the
 * scale-in, Clearing flies the coin and star icons to those targets and refreshes the top bar. The
 * double reward goes through a rewarded video whose Double completion calls ADAward. Back and
 * NextLevel count an interstitial chance and then push the loading panel with a scene index.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using KKSDK;
public class FinishPanel : BaseReward
{
    /// <summary>
    /// Each icon's start, control and end transforms are the three points passed to the curve move;
    /// the end ones are overwritten in Finish.
    /// </summary>
    [Header("Bezier Move")]
    [UnityEngine.Space(10)]
    public Transform starStartTrans;

    public Transform coinStartTrans;

    public Transform starControlTrans;

    public Transform coinControlTrans;

    public Transform starEndTrans;

    public Transform coinEndTrans;

    public Text Star_text;

    public Text Gold_text;

    int AwardGold;

    int AwardStar;

    private void Start()
    {
        // Unity's integer Random.Range excludes the upper bound, so gold is 112 to 153.
        AwardGold = Random.Range(112, 154);
        AwardStar = 2;
        // Rewards are applied here before the player chooses anything, so skipping the double
        // reward keeps them.
        HomeManager.Instance.rabbitHome.level++;
        HomeManager.Instance.SetStar(AwardStar);
        HomeManager.Instance.SetGold(AwardGold);
        Gold_text.text = $"X{AwardGold.ToString()}";
        Star_text.text = $"X{AwardStar.ToString()}";

        SoundController.Instance.PlaySoundEffect(SoundKind.Victory);
    }
    public void Finish(RectTransform starRect, RectTransform coinRect)
    {
        starEndTrans = starRect;

        coinEndTrans = coinRect;

        transform.gameObject.SetActive(true);

        // Clearing waits until the scale-in completes before starting the fly animations.
        SAUtil.WindowScaleShow(this.transform.GetChild(0), 0.35f, () => {
           
            Clearing();
        });
    }

    public void Clearing()
    {
        // Setting parent keeps world position, so the start point read next is unchanged while the
        // icon joins the target's hierarchy.
        coinStartTrans.parent = coinEndTrans.parent;
        SAUtil.doBezierMoveFlyStar(coinStartTrans, coinStartTrans.position, coinControlTrans.position, coinEndTrans.position, 1.2f, 2, Ease.OutCubic, () =>
        {
            SAUtil.DoScale(coinStartTrans, Vector3.zero, 0.25f);
        });

        starStartTrans.parent = starEndTrans.parent;
        SAUtil.doBezierMoveFlyStar(starStartTrans, starStartTrans.position, starControlTrans.position, starEndTrans.position, 1.2f, 2, Ease.OutCubic, () =>
        {
            SAUtil.DoScale(starStartTrans, Vector3.zero, 0.25f);
            // Only the star flight's callback refreshes the top bar, and it passes both amounts at
            // once.
            TopUIController.instance.RefreshUI(AwardStar, AwardGold);
        });
    }
    public void ADAward()
    {
        Debug.LogError("双倍奖励广告");
        // The disabled button is the one the EventSystem has selected when the video completes.
        Button currentButton = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
        AwardPanel.rewardType = AwardType.DoubleGold;
        // Num must be set before the push so AwardPanel.Init reads it; 120 gold shows as 240.
        AwardPanel.Num = AwardGold * 2;
        UIManager.Instance.PushPanel(UIPanelType.Award);
        currentButton.enabled = false;
        // Passes the original AwardGold again, after Start already passed it once; the field is
        // doubled only afterwards, for the label.
        HomeManager.Instance.SetGold(AwardGold);
        SAUtil.DoScale(starStartTrans, Vector3.zero, 0.25f);
        // Star amount is 0 because Clearing already passed the stars to RefreshUI.
        TopUIController.instance.RefreshUI(0, AwardGold);
        AwardGold = AwardGold * 2;
        Gold_text.text = $"X{AwardGold.ToString()}";
    }

    public void GiveUpAeward()
    {
        Back();
    }

    public override void RewardVideoCompleted(RewardType rewardType)
    {
        base.RewardVideoCompleted(rewardType);
        if (rewardType == RewardType.Double)
        {
            ADAward();
        }
    }

    public void DoubleAward()
    {
        BaseStaticAnim.ButtonShiny(transform, () =>
        {
            ShowReward(RewardType.Double);
        });        
    }


    public void Back()
    {

        ShowInterstitial(InterstitialType.Exit);

        // The loading panel reads this static: Back uses 1 and NextLevel uses 0.
        LoadingPanel.NextScene = 1;
        UIManager.Instance.PushPanel(UIPanelType.Loading);
    }
    public void NextLevel()
    {
        ShowInterstitial(InterstitialType.Exit);

        LoadingPanel.NextScene = 0;
        UIManager.Instance.PushPanel(UIPanelType.Loading);
        TopUIController.instance.startTextAnim = false;
    }

    public void ShowInterstitial(InterstitialType type)
    {
        // The counter lives in PlayerPrefs, so it persists across sessions; the interstitial shows
        // on counts 4, 8, 12 and so on.
        int num = PlayerPrefs.GetInt("inter_num", 0);
        num++;
        PlayerPrefs.SetInt("inter_num", num);

        if (num % 4 == 0)
        {
            // Subscribed only when an ad is shown; its close removes the handler.
            ADController.InterstitialClosedCallBack += InterstitialVideoCompleted;
            Debug.LogError("插屏");
            ADMananger.instance.ShowInterstitial();
        }

    }

    private void InterstitialVideoCompleted(InterstitialType interType)
    {
        // Removes itself so a later interstitial close does not call back into this panel.
        ADController.InterstitialClosedCallBack -= InterstitialVideoCompleted;

    }

}
