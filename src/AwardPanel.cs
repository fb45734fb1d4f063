/*
 * Shows a reward popup whose icon and count label come from the static rewardType and Num, which
 * callers set before pushing the Award panel. OnEnter fills the view and scales the first child
 * in. OnExit scales it out, then pushes the main menu unless the reward was a doubled gold one,
 * and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
public enum AwardType
{
    Gold,
    Diamond,
    DoubleGold
}

/// <summary>
/// 领取星星后的面板
/// 
/// </summary>
public class AwardPanel : BasePanel
{
    public Sprite AwardGoldImage;
    public Sprite AwardDiamondImage;
    public Image AwardImage;
    public Text AwardText;
    /// <summary>
    /// Static so a caller can set it before any panel instance exists; Init reads it once on entry.
    /// </summary>
    public static AwardType rewardType;
    public static int Num;
    bool Ispush = false;

    public override void OnEnter()
    {
        
        Init();
        SAUtil.WindowScaleShow(this.transform.GetChild(0), 0.35f);
    }

    public void Init()
    {
        switch (rewardType)
        {
            case AwardType.Gold:
                AwardImage.sprite = AwardGoldImage;
                AwardText.text = $"金币X{Num.ToString()}";
                break;
            case AwardType.Diamond:
                AwardImage.sprite = AwardDiamondImage;
                AwardText.text = $"钻石X{Num.ToString()}";
                break;
            case AwardType.DoubleGold:
                AwardImage.sprite = AwardGoldImage;
                AwardText.text = $"金币X{Num.ToString()}";
                // DoubleGold is set by FinishPanel.ADAward, so skipping the main-menu push leaves
                // the player on the finish screen behind this popup.
                Ispush = true;
                break;
        }
    }

    public void Back()
    {
        OnCloseButtonClick();
    }

    public override void OnExit()
    {
        base.OnExit();
        // The push and Destroy wait for the scale-out callback, so the panel stays visible until
        // the animation ends.
        SAUtil.HideWindowScale(this.transform.GetChild(0), 0.35f, () =>
        {
            if (!Ispush)
            {
                UIManager.Instance.PushPanel(UIPanelType.MainMenu);
            }
            Destroy(gameObject);
        });
    }
}
